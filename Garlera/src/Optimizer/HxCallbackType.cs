namespace Garlera.Optimizer
{
    /**
     * \brief Types of callback an user can register into Garlera Optimizer.
     */
    public enum HxCallbackType
    {
        //! Called when a phase starts.
        PhaseStarted = 0,
        //! Called when a phase ends.
        PhaseEnded = 1,
        //! Called each time a solution is displayed.
        Display = 2,
        //! Called each time the clock is ticked.
        TimeTicked = 3,
        //! Called each time an iteration is ticked.
        IterationTicked = 4
    }
}
