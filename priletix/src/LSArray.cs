/*
 * Wraps native arrays and collections returned by the solver so .NET code can read them. Each
 * wrapper holds the shared LSHandle and a native pointer. Every public member first calls
 * handle.Check() and then forwards the pointer to an EntryPoint function. Nested arrays and
 * collections are wrapped with the same handle. A collection built with an expression id can also
 * be changed through the solver's solution, and that call returns a new handle which the wrapper
 * keeps. Two wrappers are equal when their handle and pointer match, and for collections their
 * expression id as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace priletix   
{
    public class  LSArray {
        private readonly LSHandle handle;
        /// <summary>
        /// Native address of the array. It is compared and hashed by value, so two wrappers over
        /// the same address with equal handles count as the same array.
        /// </summary>
        private readonly nint arrayPtr;

        /// <summary>
        /// Internal so that only library code, such as GetArrayValue, builds wrappers. Those
        /// callers always pass the handle they already hold.
        /// </summary>
        internal LSArray(LSHandle handle, nint arrayPtr) {
            this.handle = handle;
            this.arrayPtr = arrayPtr;
        }

        public int Count() {
            handle.Check();
            return EntryPoint.LsArrayCount(arrayPtr);
        }

        /// <summary>
        /// A value counts as boolean only if IsInt accepts it and it then reads back as exactly 0
        /// or 1. For example, an Int holding 1 reports true here, while one holding 2 reports
        /// false.
        /// </summary>
        public bool IsBool(int pos) {
            if (!IsInt(pos))
                return false;
            long val = GetIntValue(pos);
            return val == 0 || val == 1;
        }

        /// <summary>
        /// Both the Int and Bool type codes are accepted, so boolean entries can also be read
        /// through GetIntValue.
        /// </summary>
        public bool IsInt(int pos) {
            handle.Check();
            int type = EntryPoint.LsArrayType(arrayPtr);
            return (type == (int) LSValueType.Int || type == (int) LSValueType.Bool);
        }

        public bool IsDouble(int pos) {
            handle.Check();
            return EntryPoint.LsArrayType(arrayPtr) == (int) LSValueType.Double;
        }

        public bool IsInterval(int pos) {
            handle.Check();
            return EntryPoint.LsArrayType(arrayPtr) == (int) LSValueType.Interval;
        }

        public bool IsArray(int pos) {
            handle.Check();
            return EntryPoint.LsArrayType(arrayPtr) == (int) LSValueType.Array;
        }

        public bool IsCollection(int pos) {
            handle.Check();
            return EntryPoint.LsArrayType(arrayPtr) == (int) LSValueType.Collection;
        }

        public bool IsUndefined(int pos) {
            handle.Check();
            return EntryPoint.LsArrayIsUndefined(arrayPtr, pos);
        }
        
        public long GetIntValue(int pos) {
            handle.Check();
            return EntryPoint.LsArrayGetInt(arrayPtr, pos);
        }

        public double GetDoubleValue(int pos) {
            handle.Check();
            return EntryPoint.LsArrayGetDouble(arrayPtr, pos);
        }

        public LSInterval GetIntervalValue(int pos) {
            handle.Check();
            return EntryPoint.LsArrayGetInterval(arrayPtr, pos);
        }

        /// <summary>
        /// The nested wrapper gets this array's handle, so every call on it goes through the same
        /// Check.
        /// </summary>
        public LSArray GetArrayValue(int pos) {
            handle.Check();
            return new LSArray(handle, EntryPoint.LsArrayGetArray(arrayPtr, pos));
        }

        public LSCollection GetCollectionValue(int pos) {
            handle.Check();
            return new LSCollection(handle, EntryPoint.LsArrayGetCollection(arrayPtr, pos));
        }

        public override string ToString() {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.LsArrayToString, arrayPtr);
        }

        /// <summary>
        /// The native copy receives values.Length as its capacity. A null array fails on that
        /// Length access, after Check and before any native call.
        /// </summary>
        public void CopyTo(long[] values) {
            handle.Check();
            EntryPoint.LsArrayCopyInt(arrayPtr, values, values.Length);
        }

        public void CopyTo(double[] values) {
            handle.Check();
            EntryPoint.LsArrayCopyDouble(arrayPtr, values, values.Length);
        }

        /// <returns>Whether this is equal to another object</returns>
        protected bool Equals(LSArray other)
        {
            return Equals(handle, other.handle) && arrayPtr.Equals(other.arrayPtr);
        }
        
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Unchecked lets the multiply by 397 wrap on overflow instead of throwing in a checked
            // build. It combines the same two fields that Equals compares.
            unchecked
            {
                var hashCode = handle.GetHashCode();
                hashCode = (hashCode * 397) ^ arrayPtr.GetHashCode();
                return hashCode;
            }
        }
        
        /// <returns>Whether this is equal to another object</returns>
        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring an exact runtime type means a subclass instance never equals an LSArray,
            // which keeps Equals symmetric.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((LSArray) obj);
        }
    }

    public class LSCollection : IEnumerable<long> {
        private LSHandle handle;
        private readonly nint collectionPtr;
        private readonly int exprId; // opened for RW if != -1

        /// <summary>
        /// Collections built by the two-argument constructor hold -1 and throw an Api-coded
        /// LSException here, before any change reaches the solver.
        /// </summary>
        private void CheckReadWriteCollection() {
            if (exprId == -1)
                throw new LSException((int) LSErrorCode.Api, nameof(LSCollection) + ".cs", -1, "CheckReadWriteCollection", 
                    "This collection is read-only and cannot be modified");
        }
        
        internal LSCollection(LSHandle handle, nint collectionPtr) {
            this.handle = handle;
            this.collectionPtr = collectionPtr;
            this.exprId = -1;
        }

        internal LSCollection(LSHandle handle, nint collectionPtr, int exprId) {
            this.handle = handle;
            this.collectionPtr = collectionPtr;
            this.exprId = exprId;
        }

        public void Add(long val) {
            handle.Check();
            CheckReadWriteCollection();
            // CollectionAdd on the solution returns a handle, and it replaces the stored one so
            // that later Check calls use it. For this reason the handle field is not readonly.
            handle = handle.Solver.GetSolution().CollectionAdd(exprId, val);
        }

        public void Clear() {
            handle.Check();
            CheckReadWriteCollection();
            handle = handle.Solver.GetSolution().CollectionClear(exprId);
        }

        public int Count() {
            handle.Check();
            return EntryPoint.LsCollectionCount(collectionPtr);
        }

        public long Get(int position) {
            handle.Check();
            return EntryPoint.LsCollectionGet(collectionPtr, position);
        }

        public bool Contains(long val) {
            handle.Check();
            return EntryPoint.LsCollectionContains(collectionPtr, val);
        }

        /// Typical access syntax: collection[position]
        public long this[int position] => Get(position);

        /// <summary>
        /// Count is read once, so the loop runs from 0 up to that number. Each element is then
        /// fetched by its own Get call, which checks the handle every time.
        /// </summary>
        public IEnumerator<long> GetEnumerator() {
            int count = Count();
            for (int i = 0; i < count; ++i) {
                yield return Get(i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void CopyTo(long[] values) {
            handle.Check();
            EntryPoint.LsCollectionCopy(collectionPtr, values, values.Length);
        }

        public override string ToString() {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.LsCollectionToString, collectionPtr);
        }

        /// <summary>
        /// Hash code
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                hashCode = (hashCode * 397) ^ collectionPtr.GetHashCode();
                // The expression id is mixed into the hash as well, so a read-only wrapper and a
                // writable one over the same pointer differ in both hash and Equals.
                hashCode = (hashCode * 397) ^ exprId;
                return hashCode;
            }
        }

        protected bool Equals(LSCollection other)
        {
            return Equals(handle, other.handle) && collectionPtr.Equals(other.collectionPtr) && exprId == other.exprId;
        }

        /// <returns>true if and only if this LSCollection instance is equal to another one</returns>
        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((LSCollection) obj);
        }
    }
}
