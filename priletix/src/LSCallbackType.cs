namespace priletix
{
    /// <summary>
    /// Type of callbacks.
    /// </summary>
    public enum LSCallbackType
    {
        /// <summary>Phase started.</summary>
        PhaseStarted,
        /// <summary>Phase ended.</summary>
        PhaseEnded,
        /// <summary>Display.</summary>
        Display,
        /// <summary>Time ticked.</summary>
        TimeTicked,
        /// <summary>Iteration ticked</summary>
        IterationTicked
    }
}
