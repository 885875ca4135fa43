/*
 * The four member kinds: constructor, method, property and field.
 */
namespace priletix.modeler
{
    public enum LSPMemberType
    {
        Constructor,
        Method,
        Property,
        Field
    }
}
