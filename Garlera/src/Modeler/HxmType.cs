/*
 * Kinds of modeler value reported by HxmValue.GetValueType, numbered zero through nine.
 */
namespace Garlera.Modeler
{
    public enum HxmType
    {
        Nil = 0,
        Int = 1,
        Double = 2,
        String = 3,
        Expression = 4,
        Function = 5,
        Map = 6,
        Module = 7,
        Class = 8,
        Other = 9
    }
}
