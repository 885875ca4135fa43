using System;

namespace priletix
{
	/// <summary>
	/// LSSolution is a class that represents the result of a solve.
	/// </summary>
	public class LSSolution
	{
		/// <summary>
		/// Solver handle this solution came from; CheckSameModel compares expressions against it by
		/// reference.
		/// </summary>
		private readonly LSHandle handle;
		private readonly IntPtr solutionPtr;

		/// <summary>
		/// Child handle that collection and array values read through it are bound to. Any edit to
		/// the solution disposes or replaces it, so values read before an edit are tied to a
		/// disposed handle.
		/// </summary>
		private LSHandle exprHandle;

		internal LSSolution(LSHandle handle)
		{
			this.handle = handle;
			// The native pointer is taken once here, so this object always addresses the solver's
			// best solution as it stood at construction.
			solutionPtr = EntryPoint.LsBestSolution(handle.SolverPtr);
			exprHandle = new LSHandle(handle);
		}

		/// <summary>
		/// Disposes the current child handle and hands back a fresh one. Callers that change a
		/// collection get a handle that is not shared with earlier reads.
		/// </summary>
		internal LSHandle ResetExprHandle()
		{
			exprHandle?.Dispose();
			exprHandle = new LSHandle(handle);
			return exprHandle;
		}

		internal void DisposeExprHandle()
		{
			exprHandle?.Dispose();
			exprHandle = null;
		}

		/// <summary>
		/// Creates a child handle lazily, because SetValue and Clear set it to null. Reads between
		/// two edits share one handle.
		/// </summary>
		internal LSHandle AutoCreateExprHandle()
		{
			if (exprHandle == null)
				exprHandle = new LSHandle(handle);
			return exprHandle;
		}

		private void CheckSameModel(LSExpression expr)
		{
			// A null expression passes this check, so the caller then fails on expr.ExprId instead
			// of getting this exception.
			if (expr != null && handle != expr.Handle)
			{
				throw new LSException((int) LSErrorCode.Api, "LSSolution", 0, "CheckSameModel",
					"The given element does not belong to the same PrileTix instance");
			}
		}

		/// <summary>
		/// Returns the PrileTix instance that created this structure.
		/// </summary>
		public PrileTix GetPrileTix()
		{
			handle.Check();
			return handle.Solver;
		}

		/// <summary>
		/// Changes a collection in place and then resets the child handle. Values read earlier stay
		/// bound to the disposed handle.
		/// </summary>
		internal LSHandle CollectionAdd(int exprId, long val)
		{
			handle.Check();
			EntryPoint.LsSolutionCollectionAdd(solutionPtr, exprId, val);
			return ResetExprHandle();
		}

		internal LSHandle CollectionClear(int exprId)
		{
			handle.Check();
			EntryPoint.LsSolutionCollectionClear(solutionPtr, exprId);
			return ResetExprHandle();
		}

		/// <summary>
		/// Sets the value of a variable stored in the solution.
		/// </summary>
		public void SetValue(LSExpression expr, long value)
		{
			handle.Check();
			CheckSameModel(expr);
			EntryPoint.LsSolutionSetIntValue(solutionPtr, expr.ExprId, value);
			// The solution has changed, so the child handle is dropped. Collections and arrays
			// read before this point are not reused.
			DisposeExprHandle();
		}

		/// <summary>
		/// Sets the value of a variable stored in the solution.
		/// </summary>
		public void SetValue(LSExpression expr, double value)
		{
			handle.Check();
			CheckSameModel(expr);
			EntryPoint.LsSolutionSetDoubleValue(solutionPtr, expr.ExprId, value);
			DisposeExprHandle();
		}

		/// <summary>
		/// Sets the value of a variable stored in the solution.
		/// </summary>
		public void SetValue(LSExpression expr, LSInterval value)
		{
			handle.Check();
			CheckSameModel(expr);
			EntryPoint.LsSolutionSetIntervalValue(solutionPtr, expr.ExprId, value);
			DisposeExprHandle();
		}

		/// <summary>
		/// Sets the value of a variable stored in the solution.
		/// </summary>
		public void SetIntValue(LSExpression expr, long value)
		{
			handle.Check();
			CheckSameModel(expr);
			EntryPoint.LsSolutionSetIntValue(solutionPtr, expr.ExprId, value);
			DisposeExprHandle();
		}

		/// <summary>
		/// Sets the value of a variable stored in the solution.
		/// </summary>
		public void SetDoubleValue(LSExpression expr, double value)
		{
			handle.Check();
			CheckSameModel(expr);
			EntryPoint.LsSolutionSetDoubleValue(solutionPtr, expr.ExprId, value);
			DisposeExprHandle();
		}


		/// <summary>
		/// Sets the value of a variable stored in the solution.
		/// </summary>
		/// <param name="expr">The expression to set</param>
		/// <param name="value">The new value</param>
		public void SetIntervalValue(LSExpression expr, LSInterval value)
		{
			handle.Check();
			CheckSameModel(expr);
			EntryPoint.LsSolutionSetIntervalValue(solutionPtr, expr.ExprId, value);
			DisposeExprHandle();
		}


		/// <summary>
		/// Gets the value of a variable in the solution,
		/// or the value of an expression that depends on variables.
		/// </summary>
		/// <param name="expr">The expression to get.</param>
		/// <returns>The value of the expression.</returns>
		public long GetValue(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			return EntryPoint.LsSolutionIntValue(solutionPtr, expr.ExprId);
		}

		/// <summary>
		/// Gets the value of a variable in the solution,
		/// or the value of an expression that depends on variables.
		/// </summary>
		/// <param name="expr">The expression to get.</param>
		/// <returns>The value of the expression.</returns>
		public double GetDoubleValue(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			return EntryPoint.LsSolutionDoubleValue(solutionPtr, expr.ExprId);
		}

		/// <summary>
		/// Gets the value of a variable in the solution,
		/// or the value of an expression that depends on variables.
		/// </summary>
		/// <param name="expr">The expression to get.</param>
		/// <returns>The value of the expression.</returns>
		public long GetIntValue(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			return EntryPoint.LsSolutionIntValue(solutionPtr, expr.ExprId);
		}

		/// <summary>
		/// Gets the value of a variable in the solution,
		/// or the value of an expression that depends on variables.
		/// </summary>
		/// <param name="expr">The expression to get.</param>
		/// <returns>The value of the expression.</returns>
		public LSInterval GetIntervalValue(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			return EntryPoint.LsSolutionIntervalValue(solutionPtr, expr.ExprId);
		}

		/// <summary>
		/// Gets the value of a variable in the solution,
		/// or the value of an expression that depends on variables.
		/// </summary>
		/// <param name="expr">The expression to get.</param>
		/// <returns>The value of the expression.</returns>
		public LSCollection GetCollectionValue(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			// Collections that are decisions use the solver handle and survive later edits. Other
			// collections use the child handle and are invalidated by the next edit.
			return new LSCollection(
				EntryPoint.LsExprIsDecision(handle.SolverPtr, expr.ExprId) ? handle : AutoCreateExprHandle(),
				EntryPoint.LsSolutionCollectionValue(solutionPtr, expr.ExprId),
				expr.ExprId
			);
		}

		/// <summary>
		/// Gets the value of a variable in the solution,
		/// or the value of an expression that depends on variables.
		/// </summary>
		/// <param name="expr">The expression to get.</param>
		/// <returns>The value of the expression.</returns>
		public LSArray GetArrayValue(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			// Arrays always use the child handle, so any later SetValue or Clear invalidates them.
			return new LSArray(AutoCreateExprHandle(), EntryPoint.LsSolutionArrayValue(solutionPtr, expr.ExprId));
		}

		/// <summary>
		/// Returns true if a condition is violated in the solution.
		/// </summary>
		public bool IsViolated(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			return EntryPoint.LsSolutionIsViolated(solutionPtr, expr.ExprId);
		}

		/// <summary>
		/// Returns true if the value of an expression is undefined in the solution.
		/// </summary>
		/// <param name="expr">The expression to query.</param>
		/// <returns>True iff the expression is undefined in the solution.</returns>
		public bool IsUndefined(LSExpression expr)
		{
			handle.Check();
			CheckSameModel(expr);
			return EntryPoint.LsSolutionIsUndefined(solutionPtr, expr.ExprId);
		}

		/// <summary>
		/// Returns the status of the solution.
		/// </summary>
		/// <returns>The status of the solution.</returns>
		public LSSolutionStatus GetStatus()
		{
			handle.Check();
			// The native int is cast straight to the enum with no range check, so an unknown code
			// becomes an unnamed enum value.
			return (LSSolutionStatus) EntryPoint.LsSolutionStatus(solutionPtr);
		}

		/// <summary>
		/// Returns the best known bound for an objective at the end of the search.
		/// </summary>
		/// <param name="objectiveIndex">The index of the objective.</param>
		/// <returns>The bound of the objective on the solution.</returns>
		public long GetObjectiveBound(int objectiveIndex)
		{
			handle.Check();
			// Same native call as GetIntObjectiveBound. For a double objective, use
			// GetDoubleObjectiveBound instead.
			return EntryPoint.LsSolutionIntObjectiveBound(solutionPtr, objectiveIndex);
		}

		/// <summary>
		/// Returns the best known bound for an objective at the end of the search.
		/// </summary>
		/// <param name="objectiveIndex">The index of the objective.</param>
		/// <returns>The bound of the objective on the solution.</returns>
		public long GetIntObjectiveBound(int objectiveIndex)
		{
			handle.Check();
			return EntryPoint.LsSolutionIntObjectiveBound(solutionPtr, objectiveIndex);
		}

		/// <summary>
		/// Returns the best known bound for an objective at the end of the search.
		/// </summary>
		/// <param name="objectiveIndex">The index of the objective.</param>
		/// <returns>The bound of the objective on the solution.</returns>
		public double GetDoubleObjectiveBound(int objectiveIndex)
		{
			handle.Check();
			return EntryPoint.LsSolutionDoubleObjectiveBound(solutionPtr, objectiveIndex);
		}

		/// <summary>
		/// Returns the optimality gap for an objective at the end of the search.
		/// </summary>
		public double GetObjectiveGap(int objectiveIndex)
		{
			handle.Check();
			return EntryPoint.LsSolutionObjectiveGap(solutionPtr, objectiveIndex);
		}

		/// <summary>
		/// Clears the solution.
		/// </summary>
		public void Clear()
		{
			handle.Check();
			EntryPoint.LsSolutionClear(solutionPtr);
			// Clearing also invalidates every collection and array value read from this solution.
			DisposeExprHandle();
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = handle.GetHashCode();
				// Combines both fields with multiplier 397. The unchecked block lets the multiply
				// wrap silently instead of throwing on overflow.
				hashCode = hashCode * 397 ^ solutionPtr.GetHashCode();
				return hashCode;
			}
		}

		/// <summary>
		/// Two wrappers are equal when they share the same handle and the same native solution
		/// pointer.
		/// </summary>
		protected bool Equals(LSSolution other)
		{
			return Equals(handle, other.handle) && solutionPtr.Equals(other.solutionPtr);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Exact type match is required, so a subclass instance never equals a base instance.
			if (obj.GetType() != GetType()) return false;
			return Equals((LSSolution) obj);
		}
	}
}
