namespace Garlera.Optimizer
{
    //! \brief Expression's value types.
    //!
    //! Its number values must be given by powers of 2.
    internal enum HxValueType
    {
        /// <summary>
        /// Flags are single bits so types can be combined and tested with masks, for example Int |
        /// Double is 6.
        /// </summary>
        Bool = 1,
        //! integer value.
        Int = 2,
        //! floating point value.
        Double = 4,
        //! array.
        Array = 8,
        //! collection.
        Collection = 16,
        //! function.
        Function = 32,
        /// <summary>
        /// Next added type must use 128 to keep one bit per type.
        /// </summary>
        Interval = 64,
    }
}
