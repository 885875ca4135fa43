/*
 * Internal value kinds, each a distinct power of two from 1 to 64.
 */
namespace priletix
{
    internal enum LSValueType
    {
        Bool = 1,
        Int = 2,
        Double = 4,
        Array = 8,
        Collection = 16,
        Function = 32,
        Interval = 64
    }
}
