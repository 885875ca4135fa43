namespace Garlera.Optimizer
{
    /**
     * \brief External function that takes a n-\ref HxExternalArgumentValue object as argument and returns a vector of
     * doubles.
     *
     * When using such a function, gradients should be used.
     *
     * \param[in] argumentValues object that contains all the values of the n arguments. It is implemented as a native array
     * of \ref HxExternalArgumentValue indexed from 0 to n-1.
     *
     */
    public delegate double[] HxDoubleExternalGradient(HxExternalArgumentValues argumentValues);
}
