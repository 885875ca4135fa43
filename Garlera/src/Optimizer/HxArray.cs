using System;

using Garlera.Optimizer;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Garlera.Optimizer
{
	/// <summary>
	/// Array instance.
	/// </summary>
	public class HxArray
	{
		/// <summary>
		/// Shared with the owning optimizer. Each accessor checks it first, so reads fail once the
		/// optimizer is disposed.
		/// </summary>
		private readonly HxHandle handle;
		private readonly IntPtr arrayPtr;

		internal HxArray(HxHandle handle, IntPtr arrayPtr)
		{
			this.handle = handle;
			this.arrayPtr = arrayPtr;
		}

		/// <summary>
		/// Number of elements in the array.
		/// </summary>
		/// <returns> The number of elements in the array.</returns>
		public int Count()
		{
			handle.Check();
			return EntryPoint.HxArrayCount(arrayPtr);
		}
        
		/// <summary>
		/// Checks if the element at this position is a boolean.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is a boolean.</returns>
		public bool IsBool(int pos)
		{
			// Any integer element equal to 0 or 1 counts as a boolean. For example, an integer
			// element holding 1 gives true, and one holding 2 gives false.
			if (!IsInt(pos)) return false;
			long val = GetIntValue(pos);
			return val == 0 || val == 1;
		}
        
		/// <summary>
		/// Checks if the element at this position is an integer.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is an integer.</returns>
		public bool IsInt(int pos)
		{
			handle.Check();
			// The type is read for the whole array. pos is not passed, so every position gives the
			// same answer. Int and Bool codes are both accepted as integer.
			int type = EntryPoint.HxArrayType(arrayPtr);
			return type == (int) HxValueType.Int || type == (int) HxValueType.Bool;
		}
        
		/// <summary>
		/// Checks if the element at this position is a double.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is a double.</returns>
		public bool IsDouble(int pos)
		{
			handle.Check();
			return EntryPoint.HxArrayType(arrayPtr) == (int) HxValueType.Double;
		}
        
		/// <summary>
		/// Checks if the element at this position is an interval.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is an interval.</returns>
		public bool IsInterval(int pos)
		{
			handle.Check();
			return EntryPoint.HxArrayType(arrayPtr) == (int) HxValueType.Interval;
		}
        
		/// <summary>
		/// Checks if the element at this position is an array.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is an array.</returns>
		public bool IsArray(int pos)
		{
			handle.Check();
			return EntryPoint.HxArrayType(arrayPtr) == (int) HxValueType.Array;
		}
        
		/// <summary>
		/// Checks if the element at this position is a collection.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is a collection.</returns>
		public bool IsCollection(int pos)
		{
			handle.Check();
			return EntryPoint.HxArrayType(arrayPtr) == (int) HxValueType.Collection;
		}
        
		/// <summary>
		/// Checks if the element at this position is undefined.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> True if the element at this position is undefined.</returns>
		public bool IsUndefined(int pos)
		{
			handle.Check();
			// The only type check here that passes pos to the engine.
			return EntryPoint.HxArrayIsUndefined(arrayPtr, pos);
		}
        
		/// <summary>
		/// Value of the integer element at this position.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> The integer value at the provided position.</returns>
		public long GetIntValue(int pos)
		{
			handle.Check();
			return EntryPoint.HxArrayGetInt(arrayPtr, pos);
		}
        
		/// <summary>
		/// Value of the double element at this position.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> The double value at the provided position.</returns>
		public double GetDoubleValue(int pos)
		{
			handle.Check();
			return EntryPoint.HxArrayGetDouble(arrayPtr, pos);
		}
        
		/// <summary>
		/// Value of the interval element at this position.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> The interval value at the provided position.</returns>
		public HxInterval GetIntervalValue(int pos)
		{
			handle.Check();
			return new HxInterval(EntryPoint.HxArrayGetInterval(arrayPtr, pos));
		}
        
		/// <summary>
		/// Value of the array element at this position.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> The array value at the provided position.</returns>
		public HxArray GetArrayValue(int pos)
		{
			handle.Check();
			// Nested wrappers reuse this handle, so they become unusable together with the
			// optimizer.
			return new HxArray(handle, EntryPoint.HxArrayGetArray(arrayPtr, pos));
		}
        
		/// <summary>
		/// Value of the collection element at this position.<br></br>
		/// Indices are 0-based.
		/// </summary>
		/// <param name="pos"> The position in the array.</param>
		/// <returns> The collection value at the provided position.</returns>
		public HxCollection GetCollectionValue(int pos)
		{
			handle.Check();
			// Built with the two-argument constructor, so the returned collection is read-only.
			return new HxCollection(handle, EntryPoint.HxArrayGetCollection(arrayPtr, pos));
		}
        
		/// <summary>
		/// ToString().
		/// </summary>
		/// <returns> The string representation of this <see cref="HxArray"/> object.</returns>
		public override string ToString()
		{
			handle.Check();
			return EntryPoint.RetrieveString(EntryPoint.HxArrayToString, arrayPtr);
		}
        
		/// <summary>
		/// Fills the provided <code>long</code> array with the element values of this array instance.<br></br>
		/// The length of the provided array must match the number of elements.
		/// </summary>
		/// <param name="values"> The preallocated long array to be filled with the element values of the array.</param>
		public void CopyTo(long[] values)
		{
			handle.Check();
			// values.Length is sent as the element count and must equal Count(). A null array
			// throws before the native call.
			EntryPoint.HxArrayCopyInt(arrayPtr, values, values.Length);
		}
        
		/// <summary>
		/// Fills the provided <code>double</code> array with the element values of this array instance.<br></br>
		/// The length of the provided array must match the number of elements.
		/// </summary>
		/// <param name="values"> The preallocated double array to be filled with the element values of the array.</param>
		public void CopyTo(double[] values)
		{
			handle.Check();
			EntryPoint.HxArrayCopyDouble(arrayPtr, values, values.Length);
		}

		protected bool Equals(HxArray other)
		{
			// Equality depends on the shared handle and the native pointer, so two wrappers for
			// the same native array compare equal.
			return Equals(handle, other.handle) && arrayPtr.Equals(other.arrayPtr);
		}

		/// <summary>
		/// Provides a hash function making it possible to place object in containers such as dictionary or hash sets.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = handle.GetHashCode();
				// Multiplication binds tighter than XOR. For example, a handle hash of 3 and a
				// pointer hash of 5 give (3 * 397) ^ 5 = 1191 ^ 5 = 1186. unchecked lets the
				// product wrap instead of throwing.
				hashCode = hashCode * 397 ^ arrayPtr.GetHashCode();
				return hashCode;
			}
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
			return Equals((HxArray) obj);
		}
	}
}
