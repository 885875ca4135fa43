namespace Garlera.Optimizer
{
    /**
     * \brief External function that takes a n-\ref HxExternalArgumentValue object as argument and returns a
     * vector of ints.
     *
     * When using such a function, gradients will no be used.
     *
     * \param[in] argumentValues object that contains all the values of the n arguments. It is implemented as a native array
     * of \ref HxExternalArgumentValue indexed from 0 to n-1.
     *
     */
    public delegate long[] HxIntArrayExternalFunction(HxExternalArgumentValues argumentValues);
}
