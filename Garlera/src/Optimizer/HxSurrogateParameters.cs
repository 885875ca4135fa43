using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// Parameters for a surrogate function defined by points.
    /// </summary>
    public class HxSurrogateParameters {
        private readonly HxHandle handle;
        private readonly IntPtr attrsPtr;
        /// <summary>
        /// funcId addresses the function in the evaluation-point calls, while attrsPtr holds only
        /// its attributes, such as evaluationLimit.
        /// </summary>
        private readonly int funcId;

        internal HxSurrogateParameters(HxHandle handle, int funcId)
        {
            this.handle = handle;
            this.attrsPtr = EntryPoint.HxExprAttrs(handle.OptimizerPtr, funcId);
            this.funcId = funcId;
        }
        
        /// <summary>
        /// Returns the evaluation limit for calls with new evaluation points.
        /// </summary>
        /// Retrieves the parameters of the function from this object.
        /// <returns>The evaluation limit.</returns>
        public int GetEvaluationLimit()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("evaluationLimit"));
        }

        /// <summary>
        /// Sets the evaluation limit for calls with new evaluation points.
        /// </summary>
        /// Set the parameters of the function from this object.
        /// <param name="evaluationLimit">The new evaluation limit.</param>
        public void SetEvaluationLimit(int evaluationLimit)
        {
            handle.Check();
            // Writing the limit goes through HxCheckModelingOrStopped first; reading it has no
            // such check.
            EntryPoint.HxCheckModelingOrStopped(handle.OptimizerPtr);
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("evaluationLimit"), evaluationLimit);
        }

        /// <summary>
        /// Creates a new evaluation point.
        /// </summary>
        public HxEvaluationPoint CreateEvaluationPoint()
        {
            handle.Check();
            // Each call asks native code for a new point, and the wrapper is bound to the
            // long-lived handle.
            return new HxEvaluationPoint(handle, EntryPoint.HxCreateEvaluationPoint(handle.OptimizerPtr, funcId));
        }

        /// <summary>
        /// Returns the number of evaluation points that define this function.
        /// </summary>
        /// <returns>Number of evaluation points</returns>
        public int GetNbEvaluationPoints()
        {
            handle.Check();
            return EntryPoint.HxNbEvaluationPoints(handle.OptimizerPtr, funcId);
        }
        
        /// <summary>
        /// Returns the evaluation point at the given position.
        /// </summary>
        /// <param name="pos">The position of the evaluation point.</param>
        /// <returns>The evaluation point.</returns>
        public HxEvaluationPoint GetEvaluationPoint(int pos)
        {
            handle.Check();
            // pos is passed on unchecked; any range check is left to the native call.
            return new HxEvaluationPoint(handle, EntryPoint.HxGetEvaluationPoint(handle.OptimizerPtr, funcId, pos));
        }

        protected bool Equals(HxSurrogateParameters other)
        {
            // object.Equals boxes the pointer and the id but still compares them by value.
            return object.Equals(handle, other.handle) && Equals(attrsPtr, other.attrsPtr) && Equals(funcId, other.funcId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HxSurrogateParameters) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                hashCode = (hashCode * 397) ^ attrsPtr.GetHashCode();
                // funcId is mixed in directly as its own hash, after the same 397 step used for
                // the pointer.
                hashCode = (hashCode * 397) ^ funcId;
                return hashCode;
            }
        }
    }
}
