namespace priletix
{
    /// <summary>
    /// Direction of an objective (minimization or maximization).
    /// </summary>
    public enum LSObjectiveDirection
    {
        /// <summary>Minimize the objective.</summary>
        Minimize,

        /// <summary>Maximize the objective.</summary>
        Maximize
    }
}
