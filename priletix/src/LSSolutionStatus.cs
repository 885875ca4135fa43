namespace priletix
{
    /// <summary>
    /// Status of the best known solutions.
    /// </summary>
    public enum LSSolutionStatus
    {
        /// <summary>The model is inconsistent.</summary>
        Inconsistent,

        /// <summary>
        /// The solution is infeasible.
        /// </summary>
        Infeasible,

        /// <summary>
        /// A feasible solution is found.
        /// </summary>
        Feasible,

        /// <summary>
        /// The returned solution have been proven to be optimal with a gap of 0.0 (see
        /// <see cref="LSStatistics.GetObjectiveGap()" />).
        /// </summary>
        Optimal
    }
}
