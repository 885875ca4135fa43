namespace Garlera.Optimizer
{
    /**
     * \brief Describes the status of the solution in terms of constraint violations.
     */
    public enum HxSolutionStatus
    {
        //! No variable value of the model is valid: some of them are not
        //! defined or inconsistent w.r.t. the constraints or declared domains.
        Inconsistent = 0,
        //! All defined constraints are not satisfied.
        Infeasible = 1,
        //! All defined constraints are satisfied.
        Feasible = 2,
        //! Solution is proven optimal.
        Optimal = 3
    }
}
