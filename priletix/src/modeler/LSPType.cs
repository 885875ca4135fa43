namespace priletix.modeler
{
    /// <summary>
    /// Defines the different types in the modeling language.
    /// </summary>
    public enum LSPType
    {
        /// <summary>
        /// Empty value.
        /// </summary>
        Nil,
        /// <summary>
        /// An integer value.
        /// </summary>
        Int,
        /// <summary>
        /// A float value.
        /// </summary>
        Double,
        /// <summary>
        /// A string value.
        /// </summary>
        String,
        /// <summary>
        /// A model expression.
        /// </summary>
        Expression,
        /// <summary>
        /// A function value.
        /// </summary>
        Function,
        /// <summary>
        /// A map value.
        /// </summary>
        Map,
        /// <summary>
        /// A module.
        /// </summary>
        Module,
        /// <summary>
        /// A class value.
        /// </summary>
        Class,
        /// <summary>
        /// Some other value.
        /// </summary>
        Other
    }
}
