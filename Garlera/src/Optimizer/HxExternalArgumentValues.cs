using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// An HxExternalArgumentValues object represents the value of the operands 
    /// of an external function.
    ///
    /// External functions are functions defined by the user in a native client 
    /// programming language (not in HxScript). These function can be used inside the optimizer
    /// for mathematical modeling.
    /// </summary>
    public class HxExternalArgumentValues
    {
        /// <summary>
        /// The handle and the pointer are set once by the constructor and never reassigned.
        /// </summary>
        private HxHandle handle;

        /// <summary>
        /// This is a raw native pointer supplied by the caller. handle.Check guards only the
        /// optimizer, not this pointer.
        /// </summary>
        private IntPtr arguments;

        internal HxExternalArgumentValues(HxHandle handle, IntPtr arguments)
        {
            this.handle = handle;
            this.arguments = arguments;
        }

        /// <summary>
        /// Returns the enclosing GarleraOptimizer object.
        /// </summary>
        public GarleraOptimizer GetOptimizer()
        {
            handle.Check();
            return handle.Optimizer;
        }

        /// <summary>
        /// Returns true if the argument at the given position is undefined, false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        /// <returns>the boolean flag</returns>
        public bool IsUndefined(int pos)
        {
            handle.Check();
            // Positions are passed to the native side unchecked. Count() gives the valid range 0
            // to Count() - 1.
            return EntryPoint.HxArgumentsIsUndefined(arguments, pos);
        }

        /// <summary>
        /// Returns true if the argument at the given position is a boolean, false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        public bool IsBool(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Bool;
        }

        /// <summary>
        /// Returns true if the argument at the given position is an integer or a boolean,
        /// false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        public bool IsInt(int pos)
        {
            handle.Check();
            // Bool counts as integer, so boolean arguments are also read through GetIntValue. The
            // type is fetched twice, one native call per comparison.
            return EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Int || EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Bool;
        }

        /// <summary>
        /// Returns true if the argument at the given position is a float, false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        public bool IsDouble(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Double;
        }

        /// <summary>
        /// Returns true if the argument at the given position is an interval, false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        public bool IsInterval(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Interval;
        }

        /// <summary>
        /// Returns true if the argument at the given position is a collection, false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        public bool IsCollection(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Collection;
        }

        /// <summary>
        /// Returns true if the argument at the given position is an array, false otherwise.
        /// </summary>
        /// <param name="pos">the argument position</param>
        public bool IsArray(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsType(arguments, pos) == (int) HxValueType.Array;
        }

        /// <summary>
        /// Retrieves the integer value of the argument at the given position.
        ///
        /// This value corresponds to the value computed with the user-defined model.
        /// </summary>
        /// <param name="pos">the argument position</param>
        /// <returns>the integer value</returns>
        public long GetIntValue(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsGetInt(arguments, pos);
        }

        /// <summary>
        /// Retrieves the float value of the argument at the given position.
        ///
        /// This value corresponds to the value computed with the user-defined model.
        /// </summary>
        /// <param name="pos">the argument position</param>
        /// <returns>the float value</returns>
        public double GetDoubleValue(int pos)
        {
            handle.Check();
            return EntryPoint.HxArgumentsGetDouble(arguments, pos);
        }

        /// <summary>
        /// Retrieves the interval value of the argument at the given position.
        ///
        /// This value corresponds to the value computed with the user-defined model.
        /// </summary>
        /// <param name="pos">the argument position</param>
        /// <returns>the interval value</returns>
        public HxInterval GetIntervalValue(int pos)
        {
            handle.Check();
            // Each call wraps the native interval in a new HxInterval.
            return new HxInterval(EntryPoint.HxArgumentsGetInterval(arguments, pos));
        }

        /// <summary>
        /// Retrieves the collection value of the argument at the given position.
        ///
        /// This value corresponds to the value computed with the user-defined model.
        /// </summary>
        /// <param name="pos">the argument position</param>
        /// <returns>the collection</returns>
        public HxCollection GetCollectionValue(int pos)
        {
            handle.Check();
            // The collection is wrapped together with this handle, and a new wrapper is returned
            // on every call.
            return new HxCollection(handle, EntryPoint.HxArgumentsGetCollection(arguments, pos));
        }

        /// <summary>
        /// Retrieves the array value of the argument at the given position.
        ///
        /// This value corresponds to the value computed with the user-defined model.
        /// </summary>
        /// <param name="pos">the argument position</param>
        /// <returns>the array</returns>
        public HxArray GetArrayValue(int pos)
        {
            handle.Check();
            return new HxArray(handle, EntryPoint.HxArgumentsGetArray(arguments, pos));
        }

        /// <summary>
        /// Returns the number of arguments of the external function.
        /// </summary>
        public int Count()
        {
            handle.Check();
            return EntryPoint.HxArgumentsCount(arguments);
        }

        /// <summary>
        /// Copy the integer values of the external function arguments in values (supports constants, decisions, and expressions).
        /// At most values.Length arguments are copied; positions whose argument is not an integer are left unchanged.
        ///
        /// <para>The CopyTo() method expects the user to allocate the memory for the array, in order to avoid unnecessary memory copies.</para>
        ///
        /// Examples:
        /// \code{.cs}
        /// // Get the arguments
        /// var arguments = new HxExternalArgumentValues(...);
        ///
        /// // Initialize the array
        /// var values = new long[arguments.Count()];
        ///
        /// // Fill the array with the external expression arguments
        /// arguments.CopyTo(values);
        /// \endcode
        /// </summary>
        /// <param name="values">the array receiving the values</param>
        public void CopyTo(long[] values)
        { 
            // Count() is read once, and the shorter of the array and the argument list bounds the
            // loop. With 3 arguments and an array of 5, at most indices 0 to 2 are written and 3
            // to 4 keep their contents. A null array throws before Count() is read.
            int nbValues = Math.Min(values.Length, Count());
            for (int i = 0; i < nbValues; ++i)
            {
                // Non-integer positions are skipped, not zeroed, so the array keeps whatever it
                // already held there. Each step also runs handle.Check and the native type query
                // again.
                if (!IsInt(i)) continue;
                values[i] = GetIntValue(i);
            }
        }
        
        /// <summary>
        /// Copy the float values of external expression arguments into an array. Float values means that the expression is a: constant, decision or expression with a
        /// float value. 
        /// At most values.Length arguments are copied; positions whose argument is not a float are left unchanged.
        ///
        /// <para>The CopyTo() method expects the user to allocate the memory for the array, in order to avoid unnecessary memory copies.</para>
        ///
        /// Examples:
        /// \code{.cs}
        /// // Get the arguments
        /// var arguments = new HxExternalArgumentValues(...);
        ///
        /// // Initialize the array
        /// double[] values = new double[arguments.Count()];
        ///
        /// // Fill the array with the external expression arguments
        /// arguments.CopyTo(values);
        /// \endcode
        /// </summary>
        /// <param name="values">the array receiving the values</param>
        public void CopyTo(double[] values)
        {
            // Same bounds as the long version: the loop stops at the shorter of the array and the
            // argument list.
            int nbValues = Math.Min(values.Length, Count());
            for (int i = 0; i < nbValues; ++i)
            {
                // Only Double arguments are copied. Integer and boolean arguments are skipped, not
                // converted.
                if (!IsDouble(i)) continue;
                values[i] = GetDoubleValue(i);
            }
        }
        
        protected bool Equals(HxExternalArgumentValues other)
        {
            // The pointer is compared by value and the handle by reference, since HxHandle does
            // not override Equals.
            return Equals(arguments, other.arguments) && Equals(handle, other.handle);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type test means a derived instance never equals a base one.
            if (obj.GetType() != GetType()) return false;
            return Equals((HxExternalArgumentValues)obj);
        }
        
        public override int GetHashCode()
        {
            int hashCode = handle.GetHashCode();
            // The hash is handle hash * 397 ^ pointer hash. It uses the same two fields as Equals,
            // so equal objects hash alike.
            hashCode = (hashCode * 397) ^ this.arguments.GetHashCode();
            return hashCode;
        }
    }
}
