using System;

namespace priletix
{
    /// <summary>
    /// Wraps a native evaluation point for user functions. Every member checks the owning handle
    /// first, and the wrapper itself stores no values.
    /// </summary>
    public class LSEvaluationPoint {
        private readonly LSHandle handle;
        private readonly nint evaluationPointPtr;

        internal LSEvaluationPoint(LSHandle handle, nint evaluationPointPtr) {
            this.handle = handle;
            this.evaluationPointPtr = evaluationPointPtr;
        }

        /// <summary>
        /// Add a Long value argument to this evaluation point.
        ///
        /// <param name="value">A Long value.</param>
        /// </summary>
        public void AddArgument(long value) {
            handle.Check();
            // C# overload resolution decides which native entry point is called. AddArgument(3)
            // binds to the long overload, because int converts better to long than to double, and
            // AddArgument(3.0) binds to the double overload.
            EntryPoint.LsEvaluationPointAddIntArgument(evaluationPointPtr, value);
        }

        /// <summary>
        /// Add a Double value argument to this evaluation point.
        ///
        /// <param name="value">A Double value.</param>
        /// </summary>
        public void AddArgument(double value) {
            handle.Check();
            EntryPoint.LsEvaluationPointAddDoubleArgument(evaluationPointPtr, value);
        }

        /// <summary>
        /// Set a Long value argument for an already existing argument value.
        ///
        /// <param name="pos">The index of the argument to set.</param>
        /// <param name="value">The new value of the argument to set.</param>
        /// </summary>
        public void SetArgument(int pos, long value) {
            handle.Check();
            // Replaces the value at an existing position rather than appending a new argument.
            EntryPoint.LsEvaluationPointSetIntArgument(evaluationPointPtr, pos, value);
        }

        /// <summary>
        /// Set a Double value argument for an already existing argument value.
        ///
        /// <param name="pos">The index of the argument to set.</param>
        /// <param name="value">The new value of the argument to set.</param>
        /// </summary>
        public void SetArgument(int pos, double value) {
            handle.Check();
            EntryPoint.LsEvaluationPointSetDoubleArgument(evaluationPointPtr, pos, value);
        }

        /// <summary>
        /// Set a Long value for the return value.
        ///
        /// <param name="value">A Long value.</param>
        /// </summary>
        public void SetReturnValue(long value) {
            handle.Check();
            EntryPoint.LsEvaluationPointSetIntReturnValue(evaluationPointPtr, value);
        }

        /// <summary>
        /// Set a Double value for the return value.
        ///
        /// <param name="value">A Double value.</param>
        /// </summary>
        public void SetReturnValue(double value) {
            handle.Check();
            EntryPoint.LsEvaluationPointSetDoubleReturnValue(evaluationPointPtr, value);
        }

        /// <summary>
        /// Set a Long array value for the return value.
        ///
        /// <param name="value">A Long array value.</param>
        /// </summary>
        public void SetReturnValue(long[] value) {
            handle.Check();
            // The length is passed explicitly, so an empty array sends a count of 0.
            EntryPoint.LsEvaluationPointSetIntArrayReturnValue(evaluationPointPtr, value, value.Length);
        }

        /// <summary>
        /// Set a Double array value for the return value.
        ///
        /// <param name="value">A Double array value.</param>
        /// </summary>
        public void SetReturnValue(double[] value) {
            handle.Check();
            EntryPoint.LsEvaluationPointSetDoubleArrayReturnValue(evaluationPointPtr, value, value.Length);
        }

        /// <summary>
        /// Test if return value is a Long.
        ///
        /// <returns type="bool">true if return value is a Long.</returns>
        /// </summary>
        public bool IsIntReturnValue() {
            handle.Check();
            // Only the INT type counts here, whereas IsIntArgument also accepts BOOL.
            return EntryPoint.LsEvaluationPointReturnType(evaluationPointPtr) == (int) LSValueType.Int;
        }

        /// <summary>
        /// Test if return value is a Double.
        ///
        /// <returns type="bool">true if return value is a Double.</returns>
        /// </summary>
        public bool IsDoubleReturnValue() {
            handle.Check();
            return EntryPoint.LsEvaluationPointReturnType(evaluationPointPtr) == (int) LSValueType.Double;
        }

        /// <summary>
        /// Test if return value is an Array.
        ///
        /// <returns type="bool">true if return value is an Array.</returns>
        /// </summary>
        public bool IsArrayReturnValue() {
            handle.Check();
            return EntryPoint.LsEvaluationPointReturnType(evaluationPointPtr) == (int) LSValueType.Array;
        }

        /// <summary>
        /// Test if argument at position pos is a Long.
        ///
        /// <param name="pos">Argument position.</param>
        /// <returns type="bool">true if argument at position pos is a Long, else false.</returns>
        /// </summary>
        public bool IsIntArgument(int pos) {
            handle.Check();
            int type = EntryPoint.LsEvaluationPointArgumentType(evaluationPointPtr, pos);
            // Boolean arguments are treated as int, so they are read with GetIntArgument.
            return (type == (int) LSValueType.Int || type == (int) LSValueType.Bool);
        }

        /// <summary>
        /// Test if argument at position pos is a Double.
        ///
        /// <param name="pos">Argument position.</param>
        /// <returns type="bool">true if argument at position pos is a Double, else false.</returns>
        /// </summary>
        public bool IsDoubleArgument(int pos) {
            handle.Check();
            return EntryPoint.LsEvaluationPointArgumentType(evaluationPointPtr, pos) == (int) LSValueType.Double;
        }

        /// <summary>
        /// Get the Long value for the return value.
        ///
        /// <returns type="long">The Long value of the return value.</returns>
        /// </summary>
        public long GetIntReturnValue() {
            handle.Check();
            return EntryPoint.LsEvaluationPointIntReturnValue(evaluationPointPtr);
        }

        /// <summary>
        /// Get the Double value for the return value.
        ///
        /// <returns type="double">The Double value of the return value.</returns>
        /// </summary>
        public double GetDoubleReturnValue() {
            handle.Check();
            return EntryPoint.LsEvaluationPointDoubleReturnValue(evaluationPointPtr);
        }

        /// <summary>
        /// Get the LSArray value for the return value.
        ///
        /// <returns type="LSArray">The LSArray of the return value.</returns>
        /// </summary>
        public LSArray GetArrayReturnValue() {
            handle.Check();
            // A new LSArray is built on each call. Two results compare equal when they share this
            // handle and native returns the same pointer.
            return new LSArray(handle, EntryPoint.LsEvaluationPointArrayReturnValue(evaluationPointPtr));
        }

        /// <summary>
        /// Get the Long value for the argument at position pos.
        ///
        /// <param name="pos">Argument position.</param>
        /// <returns type="long">The Long value of the argument at position pos.</returns>
        /// </summary>
        public long GetIntArgument(int pos) {
            handle.Check();
            return EntryPoint.LsEvaluationPointIntArgument(evaluationPointPtr, pos);
        }

        /// <summary>
        /// Get the Double value for the argument at position pos.
        ///
        /// <param name="pos">Argument position.</param>
        /// <returns type="double">The Double value of the argument at position pos.</returns>
        /// </summary>
        public double GetDoubleArgument(int pos) {
            handle.Check();
            return EntryPoint.LsEvaluationPointDoubleArgument(evaluationPointPtr, pos);
        }

        /// <summary>
        /// Hash code
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                // Same combine as LSArray, so equal points produce equal hashes.
                hashCode = (hashCode * 397) ^ evaluationPointPtr.GetHashCode();
                return hashCode;
            }
        }
        /// <returns>true if and only if this LSEvaluationPoint instance is equal to another one</returns>
        protected bool Equals(LSEvaluationPoint other)
        {
            return Equals(handle, other.handle) && evaluationPointPtr.Equals(other.evaluationPointPtr);
        }

        /// <returns>true if and only if this LSEvaluationPoint instance is equal to another one</returns>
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

            // Requires an exact runtime type match, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((LSEvaluationPoint) obj);
        }
    }
}
