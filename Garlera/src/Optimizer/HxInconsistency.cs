using System;
using System.Linq;

namespace Garlera.Optimizer
{
    /// <summary>
    /// An HxInconsistency object represents the results of the computation of
    /// the minimum inconsistent set of an inconsistent model.
    /// </summary>
    public class HxInconsistency
    {
        /// <summary>
        /// A handle to the inner Optimizer handle.
        /// </summary>
        private readonly HxHandle handle;

        internal HxInconsistency(HxHandle handle)
        {
            // Only the handle is stored. Every query reads the inconsistency data from the
            // optimizer at call time instead of caching it.
            this.handle = handle;
        }

        /// <summary>
        /// Returns the number of expressions that are part of the 
        /// minimum inconsistent set.
        /// </summary>
        /// <returns>the number of causes</returns>
        public int GetNbCauses()
        {
            handle.Check();
            return EntryPoint.HxIisNbCauses(handle.OptimizerPtr);
        }
        
        /// <summary>
        /// Returns an expression that is part of the 
        /// minimum inconsistent set.
        ///
        /// <para>Causes are indexed from 0 up to GetNbCauses()-1.</para>
        /// </summary>
        /// <param name="causeIndex"> the cause index</param>
        /// <returns>the expression</returns>
        public HxExpression GetCause(int causeIndex)
        {
            handle.Check();
            // The cause count is fetched and its value discarded before the cause is read. Keep
            // this call ahead of HxIisCause.
            EntryPoint.HxIisNbCauses(handle.OptimizerPtr);
            // causeIndex is passed on unchecked. The valid range is 0 to GetNbCauses() - 1.
            return new HxExpression(handle, EntryPoint.HxIisCause(handle.OptimizerPtr, causeIndex));
        }

        /// <summary>
        /// Returns the Iis object as string
        /// </summary>
        /// <returns>the string format</returns>
        public override string ToString()
        {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.HxIisToString, handle.OptimizerPtr);
        }

        protected bool Equals(HxInconsistency other)
        {
            // Equality rests on the handle alone, by reference. Two HxInconsistency objects on the
            // same handle are equal.
            return Equals(handle, other.handle);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((HxInconsistency) obj);
        }

        public override int GetHashCode()
        {
            // The hash is the handle's identity hash, which matches Equals.
            return handle.GetHashCode();
        }
    }
}
