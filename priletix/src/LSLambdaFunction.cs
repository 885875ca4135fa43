namespace priletix
{
    /// <summary>Defines the signature of a lambda function with variable size.</summary>
    /// <param name="arguments">The arguments of the function.</param>
    public delegate LSExpression LSLambdaFunction(LSExpression[] arguments);

    /// <summary>Defines the signature of a lambda function with no argument.</summary>
    public delegate LSExpression LSLambdaFunction0();

    /// <summary>Defines the signature of a lambda function with one argument.</summary>
    /// <param name="a">First argument of the function.</param>
    public delegate LSExpression LSLambdaFunction1(LSExpression a);

    /// <summary>Defines the signature of a lambda function with two arguments.</summary>
    /// <param name="a">First argument of the function.</param>
    /// <param name="b">Second argument of the function.</param>
    public delegate LSExpression LSLambdaFunction2(LSExpression a, LSExpression b);

    /// <summary>Defines the signature of a lambda function with three arguments.</summary>
    /// <param name="a">First argument of the function.</param>
    /// <param name="b">Second argument of the function.</param>
    /// <param name="c">Third argument of the function.</param>
    public delegate LSExpression LSLambdaFunction3(LSExpression a, LSExpression b, LSExpression c);
}
