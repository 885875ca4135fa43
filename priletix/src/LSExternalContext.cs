using System;

namespace priletix
{

	/// <summary>
	/// Class allowing to configure external context of PrileTix external function.
	/// </summary>
	public class LSExternalContext
	{
		private readonly LSHandle handle;
		/// <summary>
		/// Fetched once in the constructor; every getter and setter reuses it without fetching it
		/// again.
		/// </summary>
		private readonly IntPtr attrsPtr;
		private readonly int funcId;

		internal LSExternalContext(LSHandle handle, int funcId)
		{
			this.handle = handle;
			// The attributes are resolved from funcId at construction, so the context stays tied
			// to that one node.
			this.attrsPtr = EntryPoint.LsExprAttrs(handle.SolverPtr, funcId);
			this.funcId = funcId;
		}

		/// <summary>
		/// Gets the lower bound for the external function's integer output. The bound is used to compute the model's
		/// automatic lower bounds.
		/// </summary>
		public long GetIntLowerBound ()
		{
			handle.Check ();
			// Each getter first checks the function's output subtype, so asking a float function
			// for an int bound throws before any read.
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Int);
			// The key strings are shared with the setters below. A key must match exactly on both
			// sides, or a getter reads a value no setter writes.
			return EntryPoint.LsAttrsGetLong (attrsPtr, EntryPoint.EncodeString ("intLowerBound"));
		}

		/// <summary>
		/// Gets the upper bound for the external function's integer output. The bound is used to compute the model's
		/// automatic upper bounds.
		/// </summary>
		public long GetIntUpperBound ()
		{
			handle.Check ();
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Int);
			return EntryPoint.LsAttrsGetLong (attrsPtr, EntryPoint.EncodeString ("intUpperBound"));
		}

		/// <summary>
		/// Gets the lower bound for the external function's float output. The bound is used to compute the model's
		/// automatic lower bounds.
		/// </summary>
		public double GetDoubleLowerBound ()
		{
			handle.Check ();
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			return EntryPoint.LsAttrsGetDouble (attrsPtr, EntryPoint.EncodeString ("doubleLowerBound"));
		}

		/// <summary>
		/// Gets the upper bound for the external function's float output. The bound is used to compute the model's
		/// automatic upper bounds.
		/// </summary>
		public double GetDoubleUpperBound ()
		{
			handle.Check ();
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			return EntryPoint.LsAttrsGetDouble (attrsPtr, EntryPoint.EncodeString ("doubleUpperBound"));
		}

		/// <summary>
		/// Tests whether the external function may output NaN.
		/// </summary>
		public bool IsNanable ()
		{
			handle.Check ();
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			return EntryPoint.LsAttrsGetBool (attrsPtr, EntryPoint.EncodeString ("nanable"));
		}

		/// <summary>
		/// Specifies a lower bound for the external function's output. The bound is used to compute the model's
		/// automatic lower bounds.
		/// The function's return type must be integer.
		/// </summary>
		///
		/// <param name="lowerBound"> The lower bound to set for the output of the external function. </param>
		public void SetLowerBound (long lowerBound)
		{
			handle.Check ();
			// Setters also require the solver to be in the modeling state. That check runs before
			// the subtype check, so one of these two errors is raised first.
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Int);
			// SetLowerBound(long) and SetIntLowerBound write the same key, so whichever runs last
			// decides the bound.
			EntryPoint.LsAttrsSetLong (attrsPtr, EntryPoint.EncodeString ("intLowerBound"), lowerBound);
		}

		/// <summary>
		/// Specifies a lower bound for the external function's output. The bound is used to compute the model's
		/// automatic lower bounds.
		/// The function's return type must be float.
		/// </summary>
		///
		/// <param name="lowerBound"> The lower bound to set for the output of the external function. </param>
		public void SetLowerBound (double lowerBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			// SetLowerBound(double) and SetDoubleLowerBound share the key doubleLowerBound.
			EntryPoint.LsAttrsSetDouble (attrsPtr, EntryPoint.EncodeString ("doubleLowerBound"), lowerBound);
		}

		/// <summary>
		/// Specifies an upper bound for the external function's output. The bound is used to compute the model's
		/// automatic upper bounds.
		/// The function's return type must be integer.
		/// </summary>
		///
		/// <param name="upperBound"> The upper bound to set for the output of the external function. </param>
		public void SetUpperBound (long upperBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Int);
			EntryPoint.LsAttrsSetLong (attrsPtr, EntryPoint.EncodeString ("intUpperBound"), upperBound);
		}

		/// <summary>
		/// Specifies an upper bound for the external function's output. The bound is used to compute the model's
		/// automatic upper bounds.
		/// The function's return type must be float.
		/// </summary>
		///
		/// <param name="upperBound"> The upper bound to set for the output of the external function. </param>
		public void SetUpperBound (double upperBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			EntryPoint.LsAttrsSetDouble (attrsPtr, EntryPoint.EncodeString ("doubleUpperBound"), upperBound);
		}

		/// <summary>
		/// Specifies a lower bound for the external function's output. The bound is used to compute the model's
		/// automatic lower bounds.
		/// The function's return type must be integer.
		/// </summary>
		///
		/// <param name="lowerBound"> The lower bound to set for the output of the external function. </param>
		public void SetIntLowerBound (long lowerBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Int);
			EntryPoint.LsAttrsSetLong (attrsPtr, EntryPoint.EncodeString ("intLowerBound"), lowerBound);
		}

		/// <summary>
		/// Specifies an upper bound for the external function's output. The bound is used to compute the model's
		/// automatic upper bounds.
		/// The function's return type must be integer.
		/// </summary>
		///
		/// <param name="upperBound"> The upper bound to set for the output of the external function. </param>
		public void SetIntUpperBound (long upperBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Int);
			EntryPoint.LsAttrsSetLong (attrsPtr, EntryPoint.EncodeString ("intUpperBound"), upperBound);
		}

		/// <summary>
		/// Specifies a lower bound for the external function's output. The bound is used to compute the model's
		/// automatic lower bounds.
		/// The function's return type must be float.
		/// </summary>
		///
		/// <param name="lowerBound"> The lower bound to set for the output of the external function. </param>
		public void SetDoubleLowerBound (double lowerBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			EntryPoint.LsAttrsSetDouble (attrsPtr, EntryPoint.EncodeString ("doubleLowerBound"), lowerBound);
		}

		/// <summary>
		/// Specifies an upper bound for the external function's output. The bound is used to compute the model's
		/// automatic upper bounds.
		/// The function's return type must be float.
		/// </summary>
		///
		/// <param name="upperBound"> The upper bound to set for the output of the external function. </param>
		public void SetDoubleUpperBound (double upperBound)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			EntryPoint.LsAttrsSetDouble (attrsPtr, EntryPoint.EncodeString ("doubleUpperBound"), upperBound);
		}

		/// <summary>
		/// Specifies that this function can return NaN. If not set, the search may send a non-nanable function a NaN value
		/// as an argument, which has unpredictable results. The search may also assume that a non-nanable function cannot
		/// return NaN which has unpredictable results.
		/// The function's return type must be float.
		/// </summary>
		///
		/// <param name="nanable"> Whether the external function may output NaN. </param>
		public void SetNanable (bool nanable)
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			EntryPoint.LsCheckExprSubType (handle.SolverPtr, funcId, (int)LSValueType.Double);
			// Only float functions accept this; an integer function throws at the subtype check.
			EntryPoint.LsAttrsSetBool (attrsPtr, EntryPoint.EncodeString ("nanable"), nanable);
		}

		/// <summary>
		/// Enables surrogate modeling. This method returns surrogate parameters instance which allows to specify training
		/// and evaluation points and surrogate model choice.
		/// </summary>
		///
		/// <returns> Surrogate parameters. </returns>
		public LSSurrogateParameters EnableSurrogateModeling ()
		{
			handle.Check ();
			EntryPoint.LsCheckModeling (handle.SolverPtr);
			// No subtype check here, unlike the bound setters. The returned parameters are bound
			// to the same funcId.
			EntryPoint.LsAttrsSetBool (attrsPtr, EntryPoint.EncodeString ("surrogateEnabled"), true);
			return new LSSurrogateParameters (handle, funcId);
		}

		protected bool Equals (LSExternalContext other)
		{
			// Equal when the handle, the attribute pointer and the function index all match.
			return object.Equals(handle, other.handle) && object.Equals(attrsPtr, other.attrsPtr) && object.Equals(funcId, other.funcId);
		}

		public override bool Equals (object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((LSExternalContext) obj);
		}

		public override int GetHashCode ()
		{
			unchecked {
				int hc = handle.GetHashCode ();
				hc = hc * 397 ^ attrsPtr.GetHashCode ();
				// Example: a running hash of 3969 and funcId 2 give 3969 * 397 = 1575693, and
				// 1575693 ^ 2 = 1575695.
				hc = hc * 397 ^ funcId;
				return hc;
			}
		}
	}
}
