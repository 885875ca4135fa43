using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// A phase of the Garlera Optimizer algorithm.
    /// </summary>
    public class HxPhase
    {
        private readonly HxHandle handle;
        private readonly IntPtr phasePtr;
        private readonly IntPtr attrsPtr;

        internal HxPhase(HxHandle handle, IntPtr phasePtr)
        {
            this.handle = handle;
            this.phasePtr = phasePtr;
            // The phase's own attribute set is derived from phasePtr once. Settings here apply to
            // this phase, not to the HxParam set, even where keys such as timeLimit are the same.
            this.attrsPtr = EntryPoint.HxPhaseParams(phasePtr);
        }

        /// <summary>
        /// Return the optimizer containing this object.
        /// </summary>
        public GarleraOptimizer GetOptimizer()
        {
            handle.Check();
            return handle.Optimizer;
        }

        /// <summary>
        /// Sets the time limit for a specific phase of the Garlera Optimizer.
        /// </summary>
        /// <param name="timeLimit"> The time limit in seconds.</param>
        public void SetTimeLimit(int timeLimit)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"), timeLimit);
        }

        /// <summary>
        /// Retrieve the time limit of a specific phase of the Garlera Optimizer.
        /// </summary>
        /// <returns> The time limit in seconds.</returns>
        public int GetTimeLimit()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"));
        }

        /// <summary>
        /// Sets the iteration limit of a specific phase of the Garlera Optimizer.
        /// </summary>
        /// <param name="iterationLimit"> The iteration limit.</param>
        public void SetIterationLimit(long iterationLimit)
        {
            handle.Check();
            // The Long setter matches the 64-bit iteration count, as in HxParam.
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"), iterationLimit);
        }

        /// <summary>
        ///  Retrieve the iteration limit of a specific phase of the Garlera Optimizer.
        /// </summary>
        /// <returns> The iteration limit.</returns>
        public long GetIterationLimit()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"));
        }

        /// <summary>
        /// Sets the index of the objective optimized by the phase of the Garlera Optimizer. This parameter will have effects only for
        /// optimization phases.
        /// </summary>
        /// <param name="objectiveIndex"> The index of the objective to optimize.</param>
        public void SetOptimizedObjective(int objectiveIndex)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("optimizedObjective"), objectiveIndex);
        }
        
        /// <summary>
        /// Retrieve the index of the objective optimized by the phase of the Garlera Optimizer. This parameter has effects only for
        /// optimization phases.
        /// </summary>
        /// <returns> The index of the optimized objective of this phase.</returns>
        public int GetOptimizedObjective()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("optimizedObjective"));
        }

        /// <summary>
        /// Enable or disable a phase of the optimizer.
        /// </summary>
        /// <param name="enabled">If true, the phase is enabled.</param>
        public void SetEnabled(bool enabled)
        {
            handle.Check();
            // Stored through the Bool setter; IsEnabled reads it back with the matching Bool
            // getter.
            EntryPoint.HxAttrsSetBool(attrsPtr, EntryPoint.EncodeString("enabled"), enabled);
        }
        
        /// <summary>
        /// Retrieve if a phase of the optimizer is enabled or disabled.
        /// </summary>
        /// <returns>true if the phase is enabled.</returns>
        public bool IsEnabled()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetBool(attrsPtr, EntryPoint.EncodeString("enabled"));
        }
        
        public override string ToString()
        {
            handle.Check();
            // Unlike HxParam, the text comes from the phase pointer rather than from its attribute
            // set.
            return EntryPoint.RetrieveString(EntryPoint.HxPhaseToString, phasePtr);
        }

        protected bool Equals(HxPhase other)
        {
            // Equality requires the handle and both native pointers to match. attrsPtr is derived
            // from phasePtr but is still compared.
            return object.Equals(handle, other.handle) && phasePtr.Equals(other.phasePtr) && attrsPtr.Equals(other.attrsPtr);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HxPhase) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                hashCode = (hashCode * 397) ^ phasePtr.GetHashCode();
                // Uses the same 397 mixing as HxParam, over three fields; unchecked lets it wrap.
                hashCode = (hashCode * 397) ^ attrsPtr.GetHashCode();
                return hashCode;
            }
        }
    }
}
