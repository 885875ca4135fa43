namespace Garlera.Optimizer
{
    //! \brief Type of error code.
    public enum HxErrorCode
    {
        //! Used when an API exception occurs.
        Api = 0,
        //! Used when an file exception occurs.
        File = 1,
        //! Used when an model exception occurs.
        Model = 2,
        //! Used when an callback exception occurs.
        Callback = 3,
        //! Used when an license exception occurs.
        License = 4,
        //! Used when an solver exception occurs.
        Solver = 5,
        //! Used when an internal exception occurs.
        Internal = 6,
        /// <summary>
        /// Errors raised by the modeling language layer.
        /// </summary>
        Modeler = 7,
        /// <summary>
        /// Errors raised by remote solving.
        /// </summary>
        Cloud = 8
    }
}
