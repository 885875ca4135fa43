using System;
using System.Collections.Generic;

using Garlera.Optimizer;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Garlera.Optimizer
{
	/// <summary>
	/// List class in GarleraOptimizer.
	/// </summary>
	public class HxCollection : IEnumerable<long>
	{
		private HxHandle handle;
        private readonly IntPtr collectionPtr;
		/// <summary>
		/// -1 marks a read-only collection. Any other value is the expression id that writes are
		/// routed through.
		/// </summary>
		private readonly int exprId;

		private void CheckReadWriteCollection()
		{
			if (exprId == -1)
				throw new HxException((int) HxErrorCode.Api, "HxCollection.cs", -1, "CheckReadWriteCollection",
					"This collection is read-only and cannot be modified");
		}

		/// <summary>
		/// Collections built without an expression id are read-only. Add, AddAll and Clear throw
		/// for them.
		/// </summary>
		internal HxCollection(HxHandle handle, IntPtr collectionPtr)
        {
            this.handle = handle;
            this.collectionPtr = collectionPtr;
            exprId = -1;
        }

        internal HxCollection(HxHandle handle, IntPtr collectionPtr, int exprId)
        {
            this.handle = handle;
            this.collectionPtr = collectionPtr;
            this.exprId = exprId;
        }
        
        /// <summary>
		/// Add a value to the collection.
		/// </summary>
        /// <param name="val">The value to be added.</param>
		public void Add(long val)
        {
			handle.Check();
			CheckReadWriteCollection();
            // Writes go through the optimizer's solution by expression id, not through
            // collectionPtr.
            handle.Optimizer.GetSolution().CollectionAdd(exprId, val);
        }

		/// <summary>
		/// Add all the elements of an array.
		/// </summary>
		/// <param name="values">An array containing values to be added.</param>
		public void AddAll(long[] values)
		{
			handle.Check();
			CheckReadWriteCollection();
            handle.Optimizer.GetSolution().CollectionAddAll(exprId, values);
		}

        /// <summary>
        /// Make this collection empty.
        /// </summary>
        public void Clear()
        {
            handle.Check();
            CheckReadWriteCollection();
            handle.Optimizer.GetSolution().CollectionClear(exprId);
        }
        
        /// <summary>
		/// Number of elements in the collection.
		/// </summary>
		/// <returns> The number of elements in the collection.</returns>
		public int Count()
        {
            handle.Check();
			return EntryPoint.HxCollectionCount(collectionPtr);
        }

		/// <summary>
		/// Getter for the <code>position</code>-th element in the collection.
		/// </summary>
        /// <param name="position">The position of the element in the collection.</param>
		/// <returns> The element at this position.</returns>
		public long Get(int position)
        {
			handle.Check();
			return EntryPoint.HxCollectionGet(collectionPtr, position);
        }
        
		/// <summary>
		/// Checks if the collection contains a given value.
		/// </summary>
		/// <param name="val"> The value to search for.</param>
		/// <returns> True if the collection contains the searched value.</returns>
		public bool Contains(long val)
        {
			handle.Check();
			return EntryPoint.HxCollectionContains(collectionPtr, val);
        }

		/// <summary>
		/// Getter for the element at the given position in the collection.
		/// </summary>
		/// <param name="position">The position of the element in the collection.</param>
		public long this[int position]
		{
			get { return Get(position); }
		}

		/// <summary>
		/// Returns an enumerator over the elements of the collection.
		/// </summary>
		/// <returns> An enumerator over the elements of the collection.</returns>
		public IEnumerator<long> GetEnumerator()
		{
			// The count is read once before iterating. Elements added or removed during
			// enumeration do not change the loop bound.
			int count = Count();
			for (int i = 0; i < count; i++)
				yield return Get(i);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Fills the provided <code>long</code> array with the element values of this collection instance.<br></br>
		/// The length of the provided array must match the number of elements.
		/// </summary>
		/// <param name="values"> The preallocated long array to be filled with the element values of the collection.</param>
		public void CopyTo(long[] values)
        {
			handle.Check();
			// values.Length is sent as the element count and must equal Count(). A null array
			// throws before the native call.
			EntryPoint.HxCollectionCopy(collectionPtr, values, values.Length);
        }
        
		/// <summary>
		/// ToString().
		/// </summary>
		/// <returns> The string representation of this <see cref="HxCollection"/> object.</returns>
		public override string ToString()
        {
			handle.Check();
			return EntryPoint.RetrieveString(EntryPoint.HxCollectionToString, collectionPtr);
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
				hashCode = (hashCode * 397) ^ collectionPtr.GetHashCode();
				// exprId is part of both the hash and equality. The same native pointer with a
				// different exprId gives an unequal wrapper.
				hashCode = (hashCode * 397) ^ exprId;
				return hashCode;
			}
		}

		protected bool Equals(HxCollection other)
		{
			return Equals(handle, other.handle) && collectionPtr.Equals(other.collectionPtr) && exprId == other.exprId;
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
			return Equals((HxCollection) obj);
		}
	}
}
