using System;

namespace priletix
{
	/// <summary>
	/// The LSSurrogateParameters class allows to define parameters on surrogate expressions.
	/// </summary>
	public class LSSurrogateParameters
	{
		private readonly LSHandle handle;
		private readonly IntPtr attrsPtr;
		private readonly int funcId;

		/// <summary>
		/// attrsPtr holds the attributes of the expression funcId. funcId is also kept for the
		/// evaluation-point calls, which go through the solver pointer instead.
		/// </summary>
		internal LSSurrogateParameters(LSHandle handle, int funcId)
		{
			this.handle = handle;
			attrsPtr = EntryPoint.LsExprAttrs(handle.SolverPtr, funcId);
			this.funcId = funcId;
		}

		/// <summary>
		/// Returns the maximum number of times the problem can be evaluated for the construction of the surrogate expression.
		/// </summary>
		public int GetEvaluationLimit()
		{
			handle.Check();
			return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("evaluationLimit"));
		}

		/// <summary>
		/// Sets the maximum number of times the problem can be evaluated for the construction of the surrogate expression.
		/// </summary>
		public void SetEvaluationLimit(int evaluationLimit)
		{
			handle.Check();
			// Native code checks the solver state before the limit is written, so an out-of-state
			// call is reported there and the write does not happen.
			EntryPoint.LsCheckModelingOrStopped(handle.SolverPtr);
			EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("evaluationLimit"), evaluationLimit);
		}

		/// <summary>
		/// Creates and returns a new evaluation point for the surrogate expression.
		/// </summary>
		public LSEvaluationPoint CreateEvaluationPoint()
		{
			handle.Check();
			// Each call adds a new point on the native side, so the count returned by
			// GetNbEvaluationPoints grows by one.
			return new LSEvaluationPoint(handle, EntryPoint.LsCreateEvaluationPoint(handle.SolverPtr, funcId));
		}

		/// <summary>
		/// Returns the number of evaluation points of the surrogate expression.
		/// </summary>
		public int GetNbEvaluationPoints()
		{
			handle.Check();
			return EntryPoint.LsNbEvaluationPoints(handle.SolverPtr, funcId);
		}

		/// <summary>
		/// Returns the evaluation point of the surrogate expression at the given position.
		/// </summary>
		public LSEvaluationPoint GetEvaluationPoint(int pos)
		{
			handle.Check();
			// pos is passed as is; no bounds check is done against GetNbEvaluationPoints here.
			return new LSEvaluationPoint(handle, EntryPoint.LsGetEvaluationPoint(handle.SolverPtr, funcId, pos));
		}

		protected bool Equals(LSSurrogateParameters other)
		{
			// Uses object.Equals on the IntPtr and the int, which boxes them but still compares by
			// value.
			return Equals(handle, other.handle) && Equals(attrsPtr, other.attrsPtr) && Equals(funcId, other.funcId);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((LSSurrogateParameters) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = handle.GetHashCode();
				hashCode = hashCode * 397 ^ attrsPtr.GetHashCode();
				// Hash combines handle, pointer and funcId in the same order the equality check
				// uses.
				hashCode = hashCode * 397 ^ funcId;
				return hashCode;
			}
		}
	}
}
