using System;

namespace priletix
{

	/// <summary>
	/// Class providing PrileTix external function arguments' values.
	/// </summary>
	public class LSExternalArgumentValues
	{
		/// <summary>
		/// Used only for Check() and GetPrileTix. The argument values themselves are read through
		/// the arguments pointer alone.
		/// </summary>
		private LSHandle handle;
		/// <summary>
		/// Native pointer to the argument list of the running external function. Equals and
		/// GetHashCode compare it by address value.
		/// </summary>
		private IntPtr arguments;

		internal LSExternalArgumentValues(LSHandle handle, IntPtr arguments)
		{
			this.handle = handle;
			this.arguments = arguments;
		}

		/// <summary>
		/// Gets the PrileTix instance that owns these values.
		/// </summary>
		///
		/// <returns> The PrileTix instance. </returns>
		public PrileTix GetPrileTix ()
		{
			handle.Check ();

			return handle.Solver;
		}

		/// <summary>
		/// Return true if the argument at the position in parameter is undefined.
		/// </summary>
		///
		/// <returns> True if the element is undefined, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsUndefined (int pos)
		{
			handle.Check ();

			// The position is passed to native code unchecked, so an out-of-range pos is reported
			// by the native call.
			return EntryPoint.LsArgumentsIsUndefined (arguments, pos);
		}

		/// <summary>
		/// Returns true if the argument at the position in parameter is a bool.
		/// </summary>
		///
		/// <param name="pos"> The position of the bool value inside the executed function's arguments. </param>
		/// <returns> True if the element is a bool, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsBool (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Bool;
		}

		/// <summary>
		/// Returns true if the argument at the position in parameter is an integer.
		/// </summary>
		///
		/// <param name="pos"> The position of the integer inside the executed function's arguments. </param>
		/// <returns> True if the element is an integer, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsInt (int pos)
		{
			handle.Check ();

			// Bool counts as integer here, matching LSExpression.IsInt.
			return EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Int ||
				EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Bool;
		}

		/// <summary>
		/// Returns true if the argument at the position in parameter is an float.
		/// </summary>
		///
		/// <param name="pos"> The position of the float inside the executed function's arguments. </param>
		/// <returns> True if the element is a float, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsDouble (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Double ;
		}

		/// <summary>
		/// Returns true if the argument at the position in parameter is an interval.
		/// </summary>
		///
		/// <param name="pos"> The position of the interval inside the executed function's arguments. </param>
		/// <returns> True if the element is an interval, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsInterval (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Interval;
		}

		/// <summary>
		/// Returns true if the argument at the position in parameter is a collection.
		/// </summary>
		///
		/// <param name="pos"> The position of the collection inside the executed function's arguments. </param>
		/// <returns> True if the element is a collection, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsCollection (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Collection;
		}

		/// <summary>
		/// Returns true if the argument at the position in parameter is an array.
		/// </summary>
		///
		/// <param name="pos"> The position of the array inside the executed function's arguments. </param>
		/// <returns> True if the element is an array, false otherwise. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public bool IsArray (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsType (arguments, pos) == (int)LSValueType.Array;
		}

		/// <summary>
		/// Returns boolean / integer value corresponding to the position in parameter. Make sure the value in the
		/// function's argument list can be cast in integer.
		/// </summary>
		///
		/// <param name="pos"> The position of the integer value inside the executed function's arguments. </param>
		/// <returns> The integer value of the element corresponding to the position in parameter, or an exception is thrown if
		/// this value is undefined. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public long GetIntValue (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsGetInt (arguments, pos);
		}

		/// <summary>
		/// Returns float value corresponding to the position in parameter. Make sure the value in the function's argument
		/// list can be cast in double.
		/// </summary>
		///
		/// <param name="pos"> The position of the float value inside the executed function's arguments. </param>
		/// <returns> The double value of the element corresponding to the position in parameter, or an exception is thrown if
		/// this value is undefined. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public double GetDoubleValue (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsGetDouble (arguments, pos);
		}

		/// <summary>
		/// Returns interval corresponding to the position in parameter, or an exception is thrown if this value is
		/// undefined. Make sure the value in the function's argument list can be cast in interval.
		/// </summary>
		///
		/// <param name="pos"> The position of the interval value inside the executed function's arguments. </param>
		/// <returns> The LSInterval value of the element corresponding to the position in param. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public LSInterval GetIntervalValue (int pos)
		{
			handle.Check ();

			return EntryPoint.LsArgumentsGetInterval(arguments, pos);
		}

		/// <summary>
		/// Returns PrileTix collection corresponding to the position in parameter, or an exception is thrown if this
		/// value is undefined. Make sure the value in the function's argument list can be cast in LSCollection.
		/// </summary>
		///
		/// <param name="pos"> The position of the collection inside the executed function's arguments. </param>
		/// <returns> The LSCollection of the element corresponding to the position in param. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public LSCollection GetCollectionValue (int pos)
		{
			handle.Check ();

			// The collection wrapper shares this object's handle, so disposing the solver
			// invalidates it too.
			return new LSCollection (handle,
				EntryPoint.LsArgumentsGetCollection (arguments, pos));
		}

		/// <summary>
		/// Returns PrileTix array corresponding to the position in parameter, or an exception is thrown if this value
		/// is undefined. Make sure the value in the function's argument list can be cast in LSArray.
		/// </summary>
		///
		/// <param name="pos"> The position of the array inside the executed function's arguments. </param>
		/// <returns> The LSArray of the element corresponding to the position in param. </returns>
		/// <exception cref="LSException">If no value was found at the specified position. </exception>
		public LSArray GetArrayValue (int pos)
		{
			handle.Check ();

			return new LSArray (handle,
				EntryPoint.LsArgumentsGetArray (arguments, pos));
		}

		/// <summary>
		/// Returns the total number of values during function execution.
		/// </summary>
		///
		/// <returns> The number of values. </returns>
		public int Count ()
		{
			handle.Check ();

			return EntryPoint.LsArgumentsCount (arguments);
		}

		/// <summary>
		/// Copies all integer values from this object to another integer array.
		/// </summary>
		///
		/// <param name="values"> The integer array to fill with the function's arguments. </param>
		public void CopyTo (long[] values)
		{
			// Copies only the first min(values.Length, Count()) positions. Example: with 5
			// arguments and an array of 3, positions 0 to 2 are read; with 2 arguments and an
			// array of 4, values[2] and values[3] are left untouched.
			int length = Math.Min (values.Length, Count ());
			for (int i = 0; i < length; i++) {
				// Positions whose argument is neither int nor bool are skipped and keep their
				// previous value. Bools are copied as their integer value.
				if (!IsInt(i)) continue;
				values [i] = GetIntValue (i);
			}
		}

		/// <summary>
		/// Copies all float values from this object to another double array.
		/// </summary>
		///
		/// <param name="values"> The double array to fill with the function's arguments. </param>
		public void CopyTo (double[] values)
		{
			int length = Math.Min (values.Length, Count ());
			for (int i = 0; i < length; i++) {
				// Only float arguments are copied. Integer arguments are not converted; their
				// slots keep their previous value.
				if (!IsDouble(i)) continue;
				values [i] = GetDoubleValue (i);
			}
		}

		protected bool Equals (LSExternalArgumentValues other)
		{
			// The argument pointer is compared by address, the handle by reference.
			return object.Equals (arguments, other.arguments) && object.Equals (handle, other.handle);
		}

		public override bool Equals (object obj)
		{
			if (ReferenceEquals (null, obj)) return false;
			if (ReferenceEquals (this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals ((LSExternalArgumentValues)obj);
		}

		public override int GetHashCode ()
		{
			unchecked {
				int hc = handle.GetHashCode ();
				// Example: handle hash 10 and pointer hash 3 give 3970 ^ 3 = 3969; unchecked lets
				// the product wrap on overflow.
				hc = hc * 397 ^ arguments.GetHashCode ();
				return hc;
			}
		}
	}

}
