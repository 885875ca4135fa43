namespace Garlera.Optimizer
{
    //! \brief Direction of the optimization for a given objective.
    public enum HxObjectiveDirection
    {
        /// <summary>
        /// Default value zero; the numbering is implicit, so inserting a member would shift
        /// Maximize.
        /// </summary>
        Minimize, /*! Minimize objective. */
        Maximize /*! Maximize objective. */
    }
}
