namespace priletix
{
    /// <summary>
    /// Defines the operators supported by PrileTix.
    /// </summary>
    public enum LSOperator
    {
        /// <summary>
        /// Decision operator on boolean.
        /// </summary>
        Bool,
        /// <summary>
        /// Decision operator on float.
        /// </summary>
        Float,
        /// <summary>
        /// Constant operator.
        /// </summary>
        Const,
        /// <summary>
        /// Sum operator.
        /// </summary>
        Sum,
        /// <summary>
        /// Subtraction operator.
        /// </summary>
        Sub,
        /// <summary>
        /// Multiplication operator.
        /// </summary>
        Prod,
        /// <summary>
        /// Maximum operator.
        /// </summary>
        Max,
        /// <summary>
        /// Minimum operator.
        /// </summary>
        Min,
        /// <summary>
        /// Equal operator.
        /// </summary>
        Eq,
        /// <summary>
        /// Not equal operator.
        /// </summary>
        Neq,
        /// <summary>
        /// Greater than or equal operator.
        /// </summary>
        Geq,
        /// <summary>
        /// Less than or equal operator.
        /// </summary>
        Leq,
        /// <summary>
        /// Greater than operator.
        /// </summary>
        Gt,
        /// <summary>
        /// Less than operator.
        /// </summary>
        Lt,
        /// <summary>
        /// If-then-else operator.
        /// </summary>
        If,
        /// <summary>
        /// Logical "not" operator.
        /// </summary>
        Not,
        /// <summary>
        /// Logical "and" operator.
        /// </summary>
        And,
        /// <summary>
        /// Logical "or" operator.
        /// </summary>
        Or,
        /// <summary>
        /// Logical "exclusive or" operator.
        /// </summary>
        Xor,
        /// <summary>
        /// Absolute value operator.
        /// </summary>
        Abs,
        /// <summary>
        /// Distance operator.
        /// </summary>
        Dist,
        /// <summary>
        /// Division operator.
        /// </summary>
        Div,
        /// <summary>
        /// Modulo operator.
        /// </summary>
        Mod,
        /// <summary>
        /// Array operator.
        /// </summary>
        Array,
        /// <summary>
        /// Access operator on arrays.
        /// </summary>
        At,
        /// <summary>
        /// Scalar operator.
        /// </summary>
        Scalar,
        /// <summary>
        /// Ceiling operator on floats.
        /// </summary>
        Ceil,
        /// <summary>
        /// Floor operator on floats.
        /// </summary>
        Floor,
        /// <summary>
        /// Round operator on floats.
        /// </summary>
        Round,
        /// <summary>
        /// Square root operator.
        /// </summary>
        Sqrt,
        /// <summary>
        /// Natural logarithm operator.
        /// </summary>
        Log,
        /// <summary>
        /// Exponential operator.
        /// </summary>
        Exp,
        /// <summary>
        /// Exponentiation operator.
        /// </summary>
        Pow,
        /// <summary>
        /// Cosine operator.
        /// </summary>
        Cos,
        /// <summary>
        /// Sine operator.
        /// </summary>
        Sin,
        /// <summary>
        /// Tangent operator.
        /// </summary>
        Tan,
        /// <summary>
        /// Decision operator on integer.
        /// </summary>
        Int,
        /// <summary>
        /// Piecewise linear function operator.
        /// </summary>
        Piecewise,
        /// <summary>
        /// List operator.
        /// </summary>
        List,
        /// <summary>
        /// Count operator.
        /// </summary>
        Count,
        /// <summary>
        /// Index of operator in expression.
        /// </summary>
        IndexOf,
        /// <summary>
        /// Partition operator.
        /// </summary>
        Partition,
        /// <summary>
        /// Disjoint operator.
        /// </summary>
        Disjoint,
        /// <summary>
        /// Operator to create a variable for an expression defined outside PrileTix.
        /// </summary>
        ExternalFunction,
        /// <summary>
        /// Call of a lambda function.
        /// </summary>
        Call,
        /// <summary>
        /// Lambda function operator.
        /// </summary>
        LambdaFunction,
        /// <summary>
        /// Argument operator for lambda function.
        /// </summary>
        Argument,
        /// <summary>
        /// Range operator (represents a set of consecutive integers).
        /// </summary>
        Range,
        /// <summary>
        /// Returns 1 if a value belongs to a set, 0 otherwise.
        /// </summary>
        Contains,
        /// <summary>
        /// Set operator.
        /// </summary>
        Set,
        /// <summary>
        /// Deprecated.
        /// </summary>
        Deprecated,
        /// <summary>
        /// Cover operator.
        /// </summary>
        Cover,
        /// <summary>
        /// Find operator.
        /// </summary>
        Find,
        /// <summary>
        /// Sorts the items according to a comparison function.
        /// </summary>
        Sort,
        /// <summary>
        /// Creates an interval.
        /// </summary>
        Interval,
        /// <summary>
        /// Returns the start of an interval.
        /// </summary>
        Start,
        /// <summary>
        /// Returns the end of an interval.
        /// </summary>
        End,
        /// <summary>
        /// Returns the length of an interval.
        /// </summary>
        Length,
        /// <summary>
        /// Returns distinct values from a list.
        /// </summary>
        Distinct,
        /// <summary>
        /// Gives intersection between two intervals.
        /// </summary>
        Intersection,
        /// <summary>
        /// Gives smaller interval containing two intervals.
        /// </summary>
        Hull,
        /// <summary>
        /// Create an array of steps.
        /// </summary>
        StepArray
    }
}
