using System;

namespace priletix
{
    /// <summary>
    /// Class to represent a phase in the search.
    /// </summary>
    public class LSPhase
    {
        private readonly LSHandle handle;
        /// <summary>
        /// Pointer to the 'C' phase object.
        /// </summary>
        private readonly IntPtr phasePtr;
        private readonly IntPtr attrsPtr;

        /// <summary>
        /// The attribute pointer is derived from phasePtr rather than from the solver pointer that
        /// LSParam uses. The "timeLimit" and "iterationLimit" keys below are therefore read and
        /// written on this phase's attribute set.
        /// </summary>
        internal LSPhase(LSHandle handle, IntPtr phasePtr)
        {
            this.handle = handle;
            this.phasePtr = phasePtr;
            attrsPtr = EntryPoint.LsPhaseParams(phasePtr);
        }

        /// <summary>
        /// Get the solver associated to this object.
        /// </summary>
        /// <returns>(Local)Solver.</returns>
        public PrileTix GetPrileTix()
        {
            handle.Check();
            return handle.Solver;
        }

        /// <summary>
        /// Set the time limit of the phase.
        /// After this period of time, the phase will terminate.
        /// </summary>
        /// <param name="timeLimit">Time limit for the phase (in seconds).</param>
        public void SetTimeLimit(int timeLimit)
        {
            handle.Check();
            // The same key name as the solver-level time limit is used here, but through the
            // phase's attribute pointer.
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"), timeLimit);
        }

        /// <summary>
        /// Get the time limit of the phase.
        /// </summary>
        /// <returns>Time limit of the phase (in seconds).</returns>
        public int GetTimeLimit()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"));
        }

        /// <summary>
        /// Set the iteration limit of the phase.
        /// After these iterations, the phase will stop.
        /// </summary>
        /// <param name="iterationLimit">Iteration limit for the phase.</param>
        public void SetIterationLimit(long iterationLimit)
        {
            handle.Check();
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"), iterationLimit);
        }

        /// <summary>
        /// Get the iteration limit of the phase.
        /// </summary>
        /// <returns>Iteration limit of the phase.</returns>
        public long GetIterationLimit()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"));
        }

        /// <summary>
        /// Set the optimized objective of the phase.
        /// </summary>
        /// <param name="objectiveIndex">Objective index.</param>
        public void SetOptimizedObjective(int objectiveIndex)
        {
            handle.Check();
            // The objective index is stored as a plain int attribute, with no range check on this
            // side.
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("optimizedObjective"), objectiveIndex);
        }

        /// <summary>
        /// Get the optimized objective.
        /// </summary>
        /// <returns>Objective index.</returns>
        public int GetOptimizedObjective()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("optimizedObjective"));
        }

        /// <summary>
        /// Enable or disable the phase.
        /// </summary>
        /// <param name="enabled">True to enable the phase.</param>
        public void SetEnabled(bool enabled)
        {
            handle.Check();
            EntryPoint.LsAttrsSetBool(attrsPtr, EntryPoint.EncodeString("enabled"), enabled);
        }

        /// <summary>
        /// Indicate if phase is enabled.
        /// </summary>
        /// <returns>True if phase is enabled.</returns>
        public bool IsEnabled()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetBool(attrsPtr, EntryPoint.EncodeString("enabled"));
        }

        /// <summary>
        /// Write the content of the phase to a human-readable string.
        /// </summary>
        /// <returns>To string.</returns>
        public override string ToString()
        {
            handle.Check();
            // ToString reads from phasePtr, not attrsPtr, unlike LSParam.ToString, which formats
            // the attribute set.
            return EntryPoint.RetrieveString(EntryPoint.LsPhaseToString, phasePtr);
        }

        #region Object's members

        /// <summary>
        /// Is Equal to another LSPhase.
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns><c>true</c> if equal to another instance.</returns>
        protected bool Equals(LSPhase other)
        {
            // Equality requires all three fields to match, even though attrsPtr is obtained from
            // phasePtr in the constructor.
            return Equals(handle, other.handle) && phasePtr.Equals(other.phasePtr) && attrsPtr.Equals(other.attrsPtr);
        }

        /// <summary>
        /// Overridden Equals.
        /// </summary>
        /// <param name="obj">The other instance.</param>
        /// <returns>Boolean.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing exact runtime types means a subclass instance never equals a plain
            // LSPhase, even with identical fields. This keeps Equals symmetric.
            if (obj.GetType() != GetType()) return false;
            return Equals((LSPhase) obj);
        }

        /// <summary>
        /// Overridden GetHashCode.
        /// </summary>
        /// <returns>Integer hash code.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash combines the same three fields Equals compares, so equal phases always
                // hash alike. unchecked lets the 397 multiplications wrap on overflow.
                var hashCode = handle.GetHashCode();
                hashCode = (hashCode * 397) ^ phasePtr.GetHashCode();
                hashCode = (hashCode * 397) ^ attrsPtr.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
