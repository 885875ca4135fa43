namespace Garlera.Optimizer
{
    //! \brief User-defined function
    //!
    //! \return The result of the function evaluation.
    public delegate HxExpression HxLambdaFunction0();

    //! \brief User-defined function
    //!
    //! \param a An expression representing a function argument.
    //! \return The result of the function evaluation.
    public delegate HxExpression HxLambdaFunction1(HxExpression a);

    //! \brief User-defined function
    //!
    //!
    //! \param a An expression representing the first function argument.
    //! \param b An expression representing the second function argument.
    //!
    //! \return The result of the function evaluation.
    public delegate HxExpression HxLambdaFunction2(HxExpression a, HxExpression b);

    //! \brief User-defined function
    //!
    //! Other versions of \ref HxLambdaFunction2.
    public delegate HxExpression HxLambdaFunction3(HxExpression a, HxExpression b, HxExpression c);

    /// <summary>
    /// Variadic form: receives all arguments as one array, for any argument count not covered by
    /// the fixed-arity delegates.
    /// </summary>
    public delegate HxExpression HxLambdaFunction(HxExpression[] arguments);
}
