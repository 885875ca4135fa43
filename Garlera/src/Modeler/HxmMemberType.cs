/*
 * Enumerates the kinds of class member: constructor, method, property, field.
 */
namespace Garlera.Modeler
{
    public enum HxmMemberType
    {
        Constructor = 0,
        Method = 1,
        Property = 2,
        Field = 3,
    }
}
