using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// Contains decision variable values, and objective bounds.
    /// Used to retrieve best solutions found, or to initialize or modify new solutions.
    /// </summary>
    public class HxSolution
    {
        private readonly HxHandle handle;
        private readonly IntPtr solutionPtr;
        /// <summary>
        /// This handle is given to arrays and non-decision collections read from this solution.
        /// Every change to the solution disposes or replaces it, so objects obtained earlier stay
        /// tied to a disposed handle. It is null after DisposeExprHandle until the next read
        /// recreates it.
        /// </summary>
        private HxHandle exprHandle;

        internal HxSolution(HxHandle handle)
        {
            this.handle = handle;
            // This is always the optimizer's best solution, fetched once at construction.
            this.solutionPtr = EntryPoint.HxBestSolution(handle.OptimizerPtr);

            // Created from the long-lived handle, so readers can use it before any change to the
            // solution.
            this.exprHandle = new HxHandle(handle);
        }

        /// <summary>
        /// Used after collection edits. The old handle is disposed and a new one is returned, so
        /// the caller continues with a handle that earlier wrappers do not share.
        /// </summary>
        internal HxHandle ResetExprHandle()
        {
            if (exprHandle != null)
                exprHandle.Dispose();
            this.exprHandle = new HxHandle(handle);
            return this.exprHandle;
        }

        /// <summary>
        /// Setting null instead of creating a replacement defers the new handle until a getter
        /// needs one.
        /// </summary>
        internal void DisposeExprHandle()
        {
            if (exprHandle != null)
                exprHandle.Dispose();
            this.exprHandle = null;
        }

        /// <summary>
        /// Recreates the handle lazily after DisposeExprHandle or Clear left it null.
        /// </summary>
        internal HxHandle AutoCreateExprHandle()
        {
            if (this.exprHandle == null)
                this.exprHandle = new HxHandle(handle);
            return this.exprHandle;
        }

        private void CheckSameModel(HxExpression expr)
        {
            // Handles are compared by reference, so an expression from another optimizer is
            // rejected even if its id exists here. A null expr passes this check, and the caller's
            // next access to expr.ExprId throws.
            if ((object) expr != null && !ReferenceEquals(this.handle, expr.Handle))
            {
                throw new HxException((int) HxErrorCode.Api, "HxSolution", 0, "CheckSameModel", "The given element does not belong to the same GarleraOptimizer instance");
            }
        }

        /// <summary>
        /// Return the optimizer containing this object.
        /// </summary>
        public GarleraOptimizer GetOptimizer()
        {
            handle.Check();
            return handle.Optimizer;
        }

        internal HxHandle CollectionAdd(int exprId, long val)
        {
            handle.Check();
            EntryPoint.HxSolutionCollectionAdd(solutionPtr, exprId, val);
            return ResetExprHandle();
        }

        internal HxHandle CollectionAddAll(int exprId, long[] values)
        {
            handle.Check();
            // values.Length is read before the native call, so a null array throws here. An empty
            // array passes a count of 0.
            EntryPoint.HxSolutionCollectionAddAll(solutionPtr, exprId, values, values.Length);
            return ResetExprHandle();
        }

        internal HxHandle CollectionClear(int exprId)
        {
            handle.Check();
            EntryPoint.HxSolutionCollectionClear(solutionPtr, exprId);
            return ResetExprHandle();
        }

        /// <summary>
        /// Emulates that a decision variable got the given value during search.
        /// </summary>
        /// <param name="expr"> The decision variable.</param>
        /// <param name="value"> The integer value.</param>
        public void SetValue(HxExpression expr, long value)
        {
            handle.Check();
            CheckSameModel(expr);
            // The native write comes first, so if it throws, exprHandle is left intact.
            EntryPoint.HxSolutionSetIntValue(solutionPtr, expr.ExprId, value);
            DisposeExprHandle();
        }

        /// <summary>
        /// Emulates that a decision variable got the given value during search.
        /// </summary>
        /// <param name="expr"> The decision variable.</param>
        /// <param name="value">The floating point value.</param>
        public void SetValue(HxExpression expr, double value)
        {
            handle.Check();
            CheckSameModel(expr);
            EntryPoint.HxSolutionSetDoubleValue(solutionPtr, expr.ExprId, value);
            DisposeExprHandle();
        }

        /// <summary>
        /// Emulates that a given interval variable got the specified value during search.
        /// </summary>
        /// <param name="expr"> The interval variable.</param>
        /// <param name="value"> The interval value for the interval variable.</param>
        public void SetValue(HxExpression expr, HxInterval value)
        {
            handle.Check();
            CheckSameModel(expr);
            EntryPoint.HxSolutionSetIntervalValue(solutionPtr, expr.ExprId, value.Data);
            DisposeExprHandle();
        }

        /// <summary>
        /// Emulates that a decision variable got the given value during search.
        /// </summary>
        /// <param name="expr"> The decision variable.</param>
        /// <param name="value"> The integer value for the decision variable.</param>
        public void SetIntValue(HxExpression expr, long value)
        {
            handle.Check();
            CheckSameModel(expr);
            EntryPoint.HxSolutionSetIntValue(solutionPtr, expr.ExprId, value);
            DisposeExprHandle();
        }

        /// <summary>
        /// Emulates that a decision variable got the given value during search.
        /// </summary>
        /// <param name="expr"> The decision variable.</param>
        /// <param name="value"> The floating point value for the decision variable.</param>
        public void SetDoubleValue(HxExpression expr, double value)
        {
            handle.Check();
            CheckSameModel(expr);
            EntryPoint.HxSolutionSetDoubleValue(solutionPtr, expr.ExprId, value);
            DisposeExprHandle();
        }

        /// <summary>
        /// Emulates that a given interval variable got the specified value during search.
        /// </summary>
        /// <param name="expr"> The interval variable.</param>
        /// <param name="value"> The interval value for the interval variable.</param>
        public void SetIntervalValue(HxExpression expr, HxInterval value)
        {
            handle.Check();
            CheckSameModel(expr);
            EntryPoint.HxSolutionSetIntervalValue(solutionPtr, expr.ExprId, value.Data);
            DisposeExprHandle();
        }

        /// <summary>
        /// Gets a computed value of a variable or of an expression as an integer. May this object contain an undefined violated value, the returned value is then 0.
        /// </summary>
        /// <param name="expr"> The expression that is to be evaluated with this solution. </param>
        /// <returns> The value of the expression. </returns>
        public long GetValue(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            return EntryPoint.HxSolutionIntValue(solutionPtr, expr.ExprId);
        }

        /// <summary>
        /// Gets a computed value of a variable or of an expression as a double. May this object contain an undefined violated value, returned value is then NaN.
        /// </summary>
        /// <param name="expr"> The expression that is to be evaluated with this solution. </param>
        /// <returns> The value of the expression. </returns>
        public double GetDoubleValue(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            return EntryPoint.HxSolutionDoubleValue(solutionPtr, expr.ExprId);
        }

        /// <summary>
        /// Gets a computed value of a variable or of an expression as an integer. May this object contain an undefined violated value, the returned value is then 0.
        /// </summary>
        /// <param name="expr"> The expression that is to be evaluated with this solution. </param>
        /// <returns> The value of the expression. </returns>
        public long GetIntValue(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            return EntryPoint.HxSolutionIntValue(solutionPtr, expr.ExprId);
        }

        /// <summary>
        /// Gets a computed value of a variable or of an expression as an interval. May this object contain an undefined violated value, returned value is then the empty interval.
        /// </summary>
        /// <param name="expr"> The expression that is to be evaluated with this solution. </param>
        /// <returns> The value of the expression. </returns>
        public HxInterval GetIntervalValue(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            return new HxInterval(EntryPoint.HxSolutionIntervalValue(solutionPtr, expr.ExprId));
        }

        /// <summary>
        /// Gets a computed value of a variable or of an expression as a collection. May this object contain an undefined violated value, the collection will appear empty.
        /// The returned HxCollection object is quite cheap however, it is thus recommended to call this function many times rather than store the returned collection.
        /// </summary>
        /// <param name="expr"> The expression that is to be evaluated with this solution. </param>
        /// <returns> The value of the expression. </returns>
        public HxCollection GetCollectionValue(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            IntPtr collectionPtr = EntryPoint.HxSolutionCollectionValue(solutionPtr, expr.ExprId);
            // A decision collection is bound to the long-lived handle and carries its expression
            // id. Any other collection is bound to exprHandle, and so to the current solution
            // content.
            if (EntryPoint.HxExprIsDecision(handle.OptimizerPtr, expr.ExprId))
            {
                return new HxCollection(handle, collectionPtr, expr.ExprId);
            }
            else
            {
                return new HxCollection(AutoCreateExprHandle(), collectionPtr);
            }
        }

        /// <summary>
        /// Gets a computed value of a variable or of an expression as an array. May this object contain an undefined violated value, the array will appear empty.
        /// The returned HxArray object is quite cheap however, it is thus recommended to call this function many times rather than store the returned array.
        /// </summary>
        /// <param name="expr"> The expression that is to be evaluated with this solution. </param>
        /// <returns> The value of the expression. </returns>
        public HxArray GetArrayValue(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            // Arrays are always bound to exprHandle, even for decision variables.
            return new HxArray(AutoCreateExprHandle(), EntryPoint.HxSolutionArrayValue(solutionPtr, expr.ExprId));
        }

        /// <summary>
        /// Returns if an expression is violated.
        /// </summary>
        /// <param name="expr">The expression to evaluate.</param>
        /// <returns>True true if the expression is violated.</returns>
        public bool IsViolated(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            return EntryPoint.HxSolutionIsViolated(solutionPtr, expr.ExprId);
        }

        /// <summary>
        /// Returns if an expression is undefined
        /// </summary>
        /// <param name="expr">The expression to evaluate.</param>
        /// <returns>True true if the expression is undefined.</returns>
        public bool IsUndefined(HxExpression expr)
        {
            handle.Check();
            CheckSameModel(expr);
            return EntryPoint.HxSolutionIsUndefined(solutionPtr, expr.ExprId);
        }

        /// <summary>
        /// Gets the status of the solution.
        /// </summary>
        ///  <returns>The solution status.</returns>
        public HxSolutionStatus GetStatus()
        {
            handle.Check();
            // The cast does not check range, so a status the enum does not declare comes through
            // as an unnamed value.
            return (HxSolutionStatus)EntryPoint.HxSolutionStatus(solutionPtr);
        }

        /// <summary>
        /// Returns the integer objective bound for a given objective.
        /// Same as getIntObjectiveBound.
        /// </summary>
        /// <param name="objectiveIndex">Index of the objective</param>
        /// <returns>The integer objective bound, or 0 if the objective does not exist.</returns>
        public long GetObjectiveBound(int objectiveIndex)
        {
            handle.Check();
            // This is the same native call as GetIntObjectiveBound.
            return EntryPoint.HxSolutionIntObjectiveBound(solutionPtr, objectiveIndex);
        }

        /// <summary>
        /// Returns the integer objective bound for a given objective.
        /// </summary>
        /// <param name="objectiveIndex">Index of the objective</param>
        /// <returns>The integer objective bound, or 0 if the objective does not exist.</returns>
        public long GetIntObjectiveBound(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.HxSolutionIntObjectiveBound(solutionPtr, objectiveIndex);
        }


        /// <summary>
        /// Returns the floating point bound of a given objective.
        /// </summary>
        /// <param name="objectiveIndex">Index of the objective</param>
        /// <returns>The floating point objective bound, or NaN if the objective does not exist.</returns>
        public double GetDoubleObjectiveBound(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.HxSolutionDoubleObjectiveBound(solutionPtr, objectiveIndex);
        }

        /// <summary>
        /// Returns the gap of the objective at its index in the model.
        /// Also know as the relative difference between the value of the incumbent solution and the bound.
        /// </summary>
        /// <param name="objectiveIndex">The index of objective in the model.</param>
        /// <returns>The gap value, as a floating point number.</returns>
        public double GetObjectiveGap(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.HxSolutionObjectiveGap(solutionPtr, objectiveIndex);
        }

        /// <summary>
        /// Clears the content of this solution.
        /// </summary>
        public void Clear()
        {
            handle.Check();
            // Clearing also disposes exprHandle, like every other change to the solution.
            EntryPoint.HxSolutionClear(solutionPtr);
            DisposeExprHandle();
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                // Uses the same 397 mixing as the other wrappers, over the handle and the solution
                // pointer.
                hashCode = (hashCode * 397) ^ solutionPtr.GetHashCode();
                return hashCode;
            }
        }

        protected bool Equals(HxSolution other)
        {
            return object.Equals(handle, other.handle) && solutionPtr.Equals(other.solutionPtr);
        }
        
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HxSolution) obj);
        }

    }
}
