namespace Garlera.Optimizer
{

    //! \brief Represents the Garlera optimizer callback functions.
    //!
    //! Give the opportunity to call custom functions at various step
    //! during search.
    //!
    //! Register a callback to a \ref GarleraOptimizer.
    //!
    //! To find when a callback will be called call,
    //! check \ref HxCallbackType .
    //!
    //! \param[in] optimizer Handle to the \ref GarleraOptimizer.
    //! \param[in] type Type of callback that raised the call.
    //!
    //! \sa GarleraOptimizer- Callback section.
    public delegate void HxCallback(GarleraOptimizer optimizer, HxCallbackType type);
}
