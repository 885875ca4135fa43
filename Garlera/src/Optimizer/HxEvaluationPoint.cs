using Garlera.Optimizer;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Garlera.Optimizer
{
	/// <summary>
	/// EvaluationPoint object.<br></br>
	/// Used to describe a known point in search space to add by the user to guide the solver in the solution search
	/// </summary>
	public class HxEvaluationPoint
	{
		/// <summary>
		/// Shares the optimizer's handle. Every method checks it before touching
		/// evaluationPointPtr.
		/// </summary>
		private readonly HxHandle handle;
		private readonly System.IntPtr evaluationPointPtr;

		internal HxEvaluationPoint(HxHandle handle, System.IntPtr evaluationPointPtr)
		{
			this.handle = handle;
			this.evaluationPointPtr = evaluationPointPtr;
		}

		/// <summary>
		/// AddArgument.<br></br>
		/// Used to add a new argument to the existing known point (argument of the function to guide the solver on)
		/// </summary>
		/// <param name="value"> Value of argument</param>
		public void AddArgument(long value)
		{
			handle.Check();
			// Arguments are appended in call order. The first one added is at position 0.
			EntryPoint.HxEvaluationPointAddIntArgument(evaluationPointPtr, value);
		}

		/// <summary>
		/// AddArgument.<br></br>
		/// Used to add a new argument to the existing known point (argument of the function to guide the solver on)
		/// </summary>
		/// <param name="value"> Value of argument</param>
		public void AddArgument(double value)
		{
			handle.Check();
			EntryPoint.HxEvaluationPointAddDoubleArgument(evaluationPointPtr, value);
		}

		/// <summary>
		/// SetArgument at a given position.<br></br>
		/// Used to set a new value to an existing argument of the known point.
		/// </summary>
		/// <param name="pos"> Position to set the value. Position starts at 0.</param>
		/// <param name="value"> New value of the argument</param>
		public void SetArgument(int pos, long value)
		{
			handle.Check();
			// Only negative positions are rejected here. An index past the last argument is passed
			// to the engine unchecked.
			CheckPositiveArgumentPos(pos);
			EntryPoint.HxEvaluationPointSetIntArgument(evaluationPointPtr, pos, value);
		}

		/// <summary>
		/// SetArgument at a given position.<br></br>
		/// Used to set a new value to an existing argument of the known point.
		/// </summary>
		/// <param name="pos"> Position to set the value. Position starts at 0.</param>
		/// <param name="value"> New value of the argument</param>
		public void SetArgument(int pos, double value)
		{
			handle.Check();
			CheckPositiveArgumentPos(pos);
			EntryPoint.HxEvaluationPointSetDoubleArgument(evaluationPointPtr, pos, value);
		}

		/// <summary>
		/// SetReturnValue.<br></br>
		/// Used to set the return value of the known point.
		/// </summary>
		/// <param name="value"> Return value</param>
		public void SetReturnValue(long value)
		{
			handle.Check();
			EntryPoint.HxEvaluationPointSetIntReturnValue(evaluationPointPtr, value);
		}

		/// <summary>
		/// SetReturnValue.<br></br>
		/// Used to set the return value of the known point.
		/// </summary>
		/// <param name="value"> Return value</param>
		public void SetReturnValue(double value)
		{
			handle.Check();
			EntryPoint.HxEvaluationPointSetDoubleReturnValue(evaluationPointPtr, value);
		}

		/// <summary>
		/// SetReturnValue.<br></br>
		/// Used to set the return value of the known point.
		/// </summary>
		/// <param name="value"> Return value</param>
		public void SetReturnValue(long[] value)
		{
			handle.Check();
			// value.Length is sent as the element count. A null array throws before the native
			// call.
			EntryPoint.HxEvaluationPointSetIntArrayReturnValue(evaluationPointPtr, value, value.Length);
		}
        
		/// <summary>
		/// SetReturnValue.<br></br>
		/// Used to set the return value of the known point.
		/// </summary>
		/// <param name="value"> Return value</param>
		public void SetReturnValue(double[] value)
		{
			handle.Check();
			EntryPoint.HxEvaluationPointSetDoubleArrayReturnValue(evaluationPointPtr, value, value.Length);
		}

		/// <summary>
		/// Used to check the type of the return value of the known point.
		/// </summary>
		/// <returns> True if an integer</returns>
		public bool IsIntReturnValue()
		{
			handle.Check();
			// Compares the engine's return-type code. The same codes are used in HxArray's type
			// checks.
			return EntryPoint.HxEvaluationPointReturnType(evaluationPointPtr) == (int) HxValueType.Int;
		}

		/// <summary>
		/// Used to check the type of the return value of the known point 
		/// </summary>
		/// <returns> True if a double</returns>
		public bool IsDoubleReturnValue()
		{
			handle.Check();
			return EntryPoint.HxEvaluationPointReturnType(evaluationPointPtr) == (int) HxValueType.Double;
		}

		/// <summary>
		/// Used to check the type of the return value of the known point
		/// </summary>
		/// <returns> True if an array</returns>
		public bool IsArrayReturnValue()
		{
			handle.Check();
			return EntryPoint.HxEvaluationPointReturnType(evaluationPointPtr) == (int) HxValueType.Array;
		}

		/// <summary>
		/// Used to check the type of the <code>pos</code>-th argument of the known point.
		/// </summary>
		/// <param name="pos"> Position of the argument</param>
		/// <returns> True if an integer or a boolean</returns>
		public bool IsIntArgument(int pos)
		{
			handle.Check();
			CheckPositiveArgumentPos(pos);
			int type = EntryPoint.HxEvaluationPointArgumentType(evaluationPointPtr, pos);
			// Both codes are accepted, matching the documented "integer or a boolean".
			return type == (int) HxValueType.Int || type == (int) HxValueType.Bool;
		}

		/// <summary>
		/// Used to check the type of the <code>pos</code>-th argument of the known point.
		/// </summary>
		/// <param name="pos"> Position of the argument</param>
		/// <returns> True if a double</returns>
		public bool IsDoubleArgument(int pos)
		{
			handle.Check();
			CheckPositiveArgumentPos(pos);
			return EntryPoint.HxEvaluationPointArgumentType(evaluationPointPtr, pos) == (int) HxValueType.Double;
		}

		/// <summary>
		/// GetReturnValue
		/// </summary>
		/// <returns> Return value of the known point</returns>
		public long GetIntReturnValue()
		{
			handle.Check();
			return EntryPoint.HxEvaluationPointIntReturnValue(evaluationPointPtr);
		}

		/// <summary>
		/// GetReturnValue
		/// </summary>
		/// <returns> Return value of the known point</returns>
		public double GetDoubleReturnValue()
		{
			handle.Check();
			return EntryPoint.HxEvaluationPointDoubleReturnValue(evaluationPointPtr);
		}

		/// <summary>
		/// GetReturnValue
		/// </summary>
		/// <returns> Return value of the known point</returns>
		public HxArray GetArrayReturnValue()
		{
			handle.Check();
			// The returned array shares this point's handle.
			return new HxArray(handle, EntryPoint.HxEvaluationPointArrayReturnValue(evaluationPointPtr));
		}

		/// <summary>
		/// Get the `pos`-th argument of the known point
		/// </summary>
		/// <param name="pos"> Position of the argument </param>
		/// <returns> Argument of the known point</returns>
		public long GetIntArgument(int pos)
		{
			handle.Check();
			CheckPositiveArgumentPos(pos);
			return EntryPoint.HxEvaluationPointIntArgument(evaluationPointPtr, pos);
		}

		/// <summary>
		/// Get the `pos`-th argument of the point
		/// </summary>
		/// <param name="pos"> Position of the argument </param>
		/// <returns> Argument of the known point</returns>
		public double GetDoubleArgument(int pos)
		{
			handle.Check();
			CheckPositiveArgumentPos(pos);
			return EntryPoint.HxEvaluationPointDoubleArgument(evaluationPointPtr, pos);
		}

		/// <summary>
		/// Provides a hash function making it possible to place object in containers such as dictionary or hash sets.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = handle.GetHashCode();
				hashCode = (hashCode * 397) ^ evaluationPointPtr.GetHashCode();
				return hashCode;
			}
		}

		protected bool Equals(HxEvaluationPoint other)
		{
			return Equals(handle, other.handle) && evaluationPointPtr.Equals(other.evaluationPointPtr);
		}

		/// <summary>
		/// Checks whether the current object is equal to the object provided.
		/// </summary>
		/// <param name="obj">Object to compare with.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((HxEvaluationPoint) obj);
		}

		/// <summary>
		/// Zero is accepted despite the "positive" wording. For example, pos = 0 passes and pos =
		/// -1 throws.
		/// </summary>
		private void CheckPositiveArgumentPos(int pos)
		{
			if (pos < 0)
                throw new HxException((int) HxErrorCode.Api, "HxEvaluationPoint.cs", -1, "CheckPositiveArgumentPos", $"Index out of bounds. Argument index must be positive but {pos} provided.");
		}
	}
}
