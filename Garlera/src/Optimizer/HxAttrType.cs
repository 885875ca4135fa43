/*
 * Internal attribute value types: bool, int, long, double and string.
 */
using System;

namespace Garlera.Optimizer
{
    //! \brief Attribute types.
    internal enum HxAttrType
    {
        Bool = 0,
        Int = 1,
        Long = 2,
        Double = 3,
        String = 4
    }
}
