using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// An HxExternalContext object represents interaction between the optimizer and external functions
    ///
    /// External functions are functions defined by the user in a native client 
    /// programming language (not in HxScript). These function can be used inside the optimizer
    /// for mathematical modeling.
    /// </summary>
    public class HxExternalContext
    {
        private readonly HxHandle handle;
        /// <summary>
        /// The pointer is fetched once in the constructor and reused by every getter and setter.
        /// Nothing refreshes it later.
        /// </summary>
        private readonly IntPtr attrsPtr;
        private readonly int funcId;

        internal HxExternalContext(HxHandle handle, int funcId)
        {
            this.handle = handle;
            // Attributes are read from funcId at once. HxExpression.GetExternalContext checks that
            // the node is an external function before calling this constructor.
            this.attrsPtr = EntryPoint.HxExprAttrs(handle.OptimizerPtr, funcId);
            this.funcId = funcId;
        }

        /// <summary>
        /// Returns the integer lower bound of the external function.
        /// This value is defined by the user in the model definition.
        /// </summary>
        public long GetIntLowerBound()
        {
            // Getters check only the handle, not the modeling phase, so bounds and flags can be
            // read at any time.
            handle.Check();
            // Attribute keys are plain strings. Each getter must use the same literal as its
            // matching setter.
            return EntryPoint.HxAttrsGetLong(attrsPtr, EntryPoint.EncodeString("intLowerBound"));
        }

        /// <summary>
        /// Returns the integer upper bound of the external function.
        /// This value is defined by the user in the model definition.
        /// </summary>
        public long GetIntUpperBound()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetLong(attrsPtr, EntryPoint.EncodeString("intUpperBound"));
        }

        /// <summary>
        /// Returns the float lower bound of the external function.
        /// This value is defined by the user in the model definition.
        /// </summary>
        public double GetDoubleLowerBound()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetDouble(attrsPtr, EntryPoint.EncodeString("doubleLowerBound"));
        }

        /// <summary>
        /// Returns the float upper bound of the external function.
        /// This value is defined by the user in the model definition.
        /// </summary>
        public double GetDoubleUpperBound()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetDouble(attrsPtr, EntryPoint.EncodeString("doubleUpperBound"));
        }

        /// <summary>
        /// Returns true if the function may evaluate to 'undefined', false otherwise.
        /// </summary>
        public bool IsNanable()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetBool(attrsPtr, EntryPoint.EncodeString("nanable"));
        }

        /// <summary>
        /// Sets the integer lower bound of the external function.
        ///
        /// <para>The integer lower bound is a static integer value. Note that an HxExternalContext with 
        /// the default integer lower bound (passed as INT64_MIN) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="lowerBound">the lower bound</param>
        public void SetLowerBound(long lowerBound)
        {
            handle.Check();
            // Check runs before HxCheckModeling. Dispose sets the pointer to IntPtr.Zero, and
            // Check turns that case into an HxException before any native call. Setters also
            // require the optimizer to be in the modeling phase.
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // This writes the same key as SetIntLowerBound, so the two calls are interchangeable.
            // SetLowerBound(5) picks the long overload and sets intLowerBound; SetLowerBound(5.0)
            // sets doubleLowerBound.
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intLowerBound"), lowerBound);
        }

        /// <summary>
        /// Sets the float lower bound of the external function.
        ///
        /// <para> The float lower bound is a static numerical value. Note that an HxExternalContext with 
        /// the default float lower bound (passed as -INF) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="lowerBound">the lower bound</param>
        public void SetLowerBound(double lowerBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // Float bounds use their own keys, so setting a float bound leaves the integer bound
            // untouched.
            EntryPoint.HxAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleLowerBound"), lowerBound);
        }
        
        /// <summary>
        /// Sets the integer upper bound of the external function.
        ///
        /// <para>The integer static upper bound is a static integer value. Note that an HxExternalContext with 
        /// the default integer upper bound (passed as INT64_MAX) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="upperBound">the upper bound</param>
        public void SetUpperBound(long upperBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // This writes the same key as SetIntUpperBound.
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intUpperBound"), upperBound);
        }

        /// <summary>
        /// Sets the float upper bound of the external function.
        ///
        /// <para>The float upper bound is a static numerical value. Note that an HxExternalContext with 
        /// the default float upper bound (passed as INF) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="upperBound">the upper bound</param>
        public void SetUpperBound(double upperBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            EntryPoint.HxAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleUpperBound"), upperBound);
        }

        /// <summary>
        /// Sets the integer lower bound of the external function.
        /// <para>Only valid with an HxOptimizer instance.</para>
        ///
        /// <para>The integer lower bound is a static integer value. Note that an HxExternalContext with 
        /// the default integer lower bound (passed as INT64_MIN) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="lowerBound">the lower bound</param>
        public void SetIntLowerBound(long lowerBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // Same key and checks as SetLowerBound(long).
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intLowerBound"), lowerBound);
        }

        /// <summary>
        /// Sets the integer upper bound of the external function.
        /// <para>Only valid with an HxOptimizer instance.</para>
        ///
        /// <para>The integer upper bound is a static integer value. Note that an HxExternalContext with 
        /// the default integer upper bound (passed as INT64_MAX) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="upperBound">the upper bound</param>
        public void SetIntUpperBound(long upperBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intUpperBound"), upperBound);
        }

        /// <summary>
        /// Sets the float lower bound of the external function.
        /// <para>Only valid with an HxOptimizer instance.</para>
        ///
        /// <para>The float lower bound is a static numerical value. Note that an HxExternalContext with 
        /// the default float lower bound (passed as -INF) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para>
        /// </summary>
        /// <param name="lowerBound">the lower bound</param>
        public void SetDoubleLowerBound(double lowerBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // Same key and checks as SetLowerBound(double).
            EntryPoint.HxAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleLowerBound"), lowerBound);
        }

        /// <summary>
        /// Sets the float upper bound of the external function.
        /// <para>Only valid with an HxOptimizer instance.</para>
        ///
        /// <para>The float upper bound is a static numerical value. Note that an HxExternalContext with 
        /// the default float upper bound (passed as INF) is not consistent with a constituent of a
        /// constraint (ex: HxExpression::Leq(), HxExpression::Geq(), HxExpression::Lt(), HxExpression::Gt())
        /// nor a rand operator.
        /// </para> 
        /// </summary>
        /// <param name="upperBound">the upper bound</param>
        public void SetDoubleUpperBound(double upperBound)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            EntryPoint.HxAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleUpperBound"), upperBound);
        }

        /// <summary>
        /// Set whether or not the external function may evaluate to 'undefined'. If the function is not set nanable, its value is set to 0 when undefined.
        /// <para>Only valid with an HxOptimizer instance.</para> 
        /// </summary>
        /// <param name="nanable">the boolean flag</param>
        public void SetNanable(bool nanable)
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // The flag is written only in the modeling phase, like the bounds.
            EntryPoint.HxAttrsSetBool(attrsPtr, EntryPoint.EncodeString("nanable"), nanable);
        }

        /// <summary>
        /// Enables the modeling of the function as surrogate.
        ///
        /// The surrogate has to support the computing of the value of the function:
        /// - given the values of its operands.
        /// - given the values of its operands after the value change of a single operand.
        ///
        /// Additionnaly, optional methods may be implemented in order to provide 
        /// more efficient evaluation of the surrogate:
        /// - update its internal state given a change of a single operand value
        /// - restore its internal state given an internal state
        /// - check if the internal state of the surrogate is consistent with 
        ///   the value of its operands
        /// - commit a value change
        ///
        /// <para>Only valid with an HxOptimizer instance.</para>
        /// </summary>
        /// <returns>the surrogate parameters</returns> 
        public HxSurrogateParameters EnableSurrogateModeling()
        {
            handle.Check();
            EntryPoint.HxCheckModeling(handle.OptimizerPtr);
            // The flag is set before the parameters object is created. Each call sets it again and
            // returns a new HxSurrogateParameters for the same funcId.
            EntryPoint.HxAttrsSetBool(attrsPtr, EntryPoint.EncodeString("surrogateEnabled"), true);
            return new HxSurrogateParameters(handle, funcId);
        }
        
        protected bool Equals(HxExternalContext other)
        {
            // The handle is compared by reference, and the pointer and funcId by value.
            return Equals(handle, other.handle) && Equals(attrsPtr, other.attrsPtr) && Equals(funcId, other.funcId);
        }
        
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((HxExternalContext) obj);
        }
        
        public override int GetHashCode()
        {
            int hashCode = handle.GetHashCode();
            hashCode = (hashCode * 397) ^ this.attrsPtr.GetHashCode();
            // The hash mixes the same three fields that Equals compares, so equal objects hash
            // alike.
            hashCode = (hashCode * 397) ^ this.funcId;
            return hashCode;
        }
    }
}
