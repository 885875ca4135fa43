namespace priletix
{
    /// <summary>
    /// Defines the possible arities for an operator.
    /// </summary>
    public enum LSOperatorArity
    {
        /// <summary>
        /// Arity of the operator is 0 (this operator has no operand).
        /// </summary>
        Nullary,

        /// <summary>
        /// Arity of the operator is 1.
        /// </summary>
        Unary,

        /// <summary>
        /// Arity of the operator is 2.
        /// </summary>
        Binary,

        /// <summary>
        /// Arity of the operator is 3.
        /// </summary>
        Ternary,

        /// <summary>
        /// This operator accepts a variable number of operands.
        /// </summary>
        MultiArity
    }
}
