namespace Garlera.Optimizer
{
    //! \brief This enumeration contains the operators which are used to form arithmetic and logical expressions in Garlera optimizer models.
    public enum HxOperator
    {
        /// <summary>
        /// Members are numbered implicitly from zero in declaration order and those numbers are
        /// shared with the engine, so new operators may only be appended after Presence.
        /// </summary>
        Bool,
        Float,
        Const,
        Sum, /*! The arithmetic expression is the sum of two given arithmetic expressions. */
        Sub, /*! The arithmetic expression is the difference between two given arithmetic expressions. */
        Prod, /*! The arithmetic expression is the product of two given arithmetic expressions. */
        Max, /*! The arithmetic expression is the maximum of two given arithmetic expressions. */
        Min, /*! The arithmetic expression is the minimum of two given arithmetic expressions. */
        Eq, /*! The logical expression is true if and only if an arithmetic expression * is equal to* another arithmetic expression. */
        Neq, /*! The logical expression is true if and only if an arithmetic expression * is different to* another arithmetic expression. */
        Geq, /*! The logical expression is true if and only if an arithmetic expression * is greater than* another arithmetic expression. */
        Leq, /*! The logical expression is true if and only if an arithmetic expression * is smaller than* another arithmetic expression. */
        Gt, /*! The logical expression is true if and only if an arithmetic expression * is strictly greater than* another arithmetic expression. */
        Lt, /*! The logical expression is true if and only if an arithmetic expression * is strictly smaller than* another arithmetic expression. */
        /// <summary>
        /// Ternary choice between two expressions according to a condition.
        /// </summary>
        If,
        Not, /*! The logical expression is true if and only if the condition (logical expression) is false. */
        And, /*! The logical expression is true if and only if both conditions (logical expressions) are simultaneously true. */
        Or, /*! The logical expression is true if and only if one of the two conditions (logical expressions) is true. */
        Xor, /*! The logical expression is true if and only one of the two conditions (logical expressions) is true and not the other. */
        Abs, /*! The arithmetic expression is the absolute value of an arithmetic expression. */
        Dist, /*! The arithmetic expression is the distance between two given arithmetic expressions, it corresponds to the absolute value of the difference. */
        Div, /*! The arithmetic expression is the pratical division of two given arithmetic expressions. The second expression can be an integer or float for the resulting formula to be linear. */
        Mod, /*! The arithmetic expression is the remainder after an euclidian division of two given arithmetic expressions, in other words the arithmetic expression is the remainer of the pratical division of two given arithmetic expressions. */
        Array, /*! The array expression is a concatenation of operands that can be arrays, objects or floats. It is precomputed when possible. */
        At, /*! If the given array expressions represents a \ref HxOperator::Array, returns the expression matching the given index. */
        /// <summary>
        /// Placeholder values precede the keyword-level members here; reordering any of them
        /// changes every later code.
        /// </summary>
        Scalar,
        Ceil, /*! The arithmetic expression is an upper rounding of an arithmetic expression. */
        Floor, /*! The arithmetic expression is a lower rounding of an arithmetic expression. */
        Round, /*! The arithmetic expression is a rounding to the nearest of an arithmetic expression. */
        Sqrt, /*! The arithmetic expression is the square root of an arithmetic expression.*/
        Log, /*! The arithmetic expression is the natural logarithm of an arithmetic expression.*/
        Exp, /*! The arithmetic expression is the natural exponential of an arithmetic expression. */
        Pow, /*! The arithmetic expression raises a an arithmetic expression to the power of an arithmetic expression. */
        Cos, /*! The arithmetic expression is the cosine of an arithmetic expression. */
        Sin, /*! The arithmetic expression is the sine of an arithmetic expression. */
        Tan, /*! The arithmetic expression is the tangent of an arithmetic expression. */
        Int,
        Piecewise, /*! The arithmetic expression is an evaluation of a piecewise linear function in a given x value. */
        List,
        Count,
        IndexOf,
        Partition,
        Disjoint,
        ExternalFunction, /*! The arithmetic expression represents defined externally. */
        Call, /*!<  The expression represents a call to a HxLambdaFunction. */
        LambdaFunction, /*!<  The expression represents a \ref HxLambdaFunction. The purpose of this operator is to refer to the lambda function. */
        Argument, /*<! The expression represents a argument of a lambda function whose pasent is a \ref HxOperator::Call. the purpose of this operator is to refer to the argument expression of a lambda function. */
        Range, /*<! The expression matches the list of interger values between two bounds. */
        Contains, /*<! The expression matches if some value is contained in a list */
        Set, /* <! The expression represents a set defined with an initial content and with a capacity. */
        /// <summary>
        /// Kept in place only to preserve the numbering of the operators after it.
        /// </summary>
        Deprecated, /*!< Deprecated operator (deprecetated cast operators "int", "float" should not be used anymore )*/
        Cover, /*<! If list1 and list2 are two lists, the expression matches if every element of list1 is an index in the list list2. */
        Find, /*<! If list1 and list2 are two lists, the expression represents the value associated with the element of list1 (index) if it exist in list 2. */
        Sort, /*<! Sorted version of an array containing array, lists, or interval. */
        Interval,
        Start,
        End,
        Length,
        Distinct,
        Intersection,
        Hull,
        StepArray,
        ConstArray,
        Union,
        OptionalInterval,
        /// <summary>
        /// Last member; append new operators below this one.
        /// </summary>
        Presence
    }
}
