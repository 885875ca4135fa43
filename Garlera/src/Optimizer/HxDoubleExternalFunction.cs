namespace Garlera.Optimizer
{
    /**
     * \brief External function that takes a n-\ref HxExternalArgumentValue object as argument and returns a
     * double.
     *
     * When using such a function, gradients will not be used.
     *
     * \param[in] context object that contains all the values of the n arguments. It is implemented as a native array
     * of \ref HxExternalArgumentValue indexed from 0 to n-1.
     *
     */
    public delegate double HxDoubleExternalFunction(HxExternalArgumentValues context);
}
