namespace Garlera.Optimizer
{
    /**
     * \brief Current status of Garlera optimizer.
     *
     */
    public enum HxState
    {
        /// <summary>
        /// Implicit numbering from zero; the order must match the engine's states.
        /// </summary>
        Modeling, /*!< Initial status: during modeling but before optimization. */
        Running, /*!< During optimization. */
        Paused, /*!< After a pause happens. This status is reachable asynchronously. */
        /// <summary>
        /// Reached once results are available and no search is running.
        /// </summary>
        Stopped /*!< Terminal status: result is retrieved and no optimization is running. */
    }
}
