using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// Object giving access to execution statistics of the Garlera Optimizer.
    /// </summary>
    public class HxStatistics
    {
        private readonly HxHandle handle;
        private readonly IntPtr attrsPtr;

        internal HxStatistics(HxHandle handle)
        {
            this.handle = handle;
            // Fetched once. Each getter reads the value from the native set on every call; nothing
            // is cached here.
            this.attrsPtr = EntryPoint.HxStats(handle.OptimizerPtr);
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
        /// Returns the duration of the optimization, in seconds.
        /// </summary>
        ///  <returns> The duration of the optimization.</returns>
        public int GetRunningTime()
        {
            handle.Check();
            // Running time is whole seconds as an int, while the iteration count below needs a
            // long.
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("runningTime"));
        }

        /// <summary>
        /// Retrieve the number of iterations performed by the Garlera Optimizer.
        /// </summary>
        /// <returns> The number of iterations.</returns>
        public long GetNbIterations()
        {
            handle.Check();
            // The Long getter matches the 64-bit iteration count that HxParam and HxPhase also
            // use.
            return EntryPoint.HxAttrsGetLong(attrsPtr, EntryPoint.EncodeString("nbIterations"));
        }

        public override string ToString()
        {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsToString, attrsPtr);
        }
        
        protected bool Equals(HxStatistics other)
        {
            // Two wrappers are equal when both the handle and the native statistics pointer match.
            return object.Equals(handle, other.handle) && attrsPtr.Equals(other.attrsPtr);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HxStatistics) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                hashCode = (hashCode * 397) ^ attrsPtr.GetHashCode();
                return hashCode;
            }
        }
    }
}
