using System.Collections.Generic;

namespace priletix
{

	/// <summary>
	/// This class represents a node in an expression.
	///
	/// Such a node is a sub-expression that has a specific operator and a list of operands. The operands of a node are
	/// themselves expressions and so are made of sub-expressions.
	/// An expression node may have a name which can be used in the textual representation of the model.
	///
	/// An expression node is typed. Some of its methods can be used only if it is of a given type,
	/// else an exception is thrown.
	/// The types of operands of an expression may determine the type of the node when the node is created and these
	/// types may be checked at this moment to ensure the validity of the node.
	/// The type of an expression node is determined by its operator. See the method GetOperator().
	/// </summary>
	public class LSExpression
	{

		/// <summary>
		/// Shared handle of the owning solver. Every public member calls Check() on it first.
		/// Equals compares it by reference, so all wrappers for one solver must hold the same
		/// handle object.
		/// </summary>
		internal readonly LSHandle Handle;
		/// <summary>
		/// Native index of the node. The wrapper holds nothing else, so several wrapper objects can
		/// stand for one node; compare them with Equals, never by reference.
		/// </summary>
		internal readonly int ExprId;

		/// <summary>
		/// Rejects an operand that belongs to a different solver instance, judged by handle
		/// identity. A null argument passes this check untouched; only a non-null expression with
		/// another handle throws.
		/// </summary>
		internal void CheckSameModel (LSExpression expr)
		{
			// ReferenceEquals is required here because == and != on LSExpression are overloaded to
			// build Eq and Neq nodes instead of comparing.
			if (!ReferenceEquals (expr, null) && !ReferenceEquals (expr.Handle, Handle)) {
				throw new LSException ((int) LSErrorCode.Api, "LSExpression", 0, "CheckSameModel",
					"The given element does not belong to the same PrileTix instance");
			}
		}

		/// <summary>
		/// Does no validation. A wrapper built on a disposed handle is only detected at its first
		/// method call, through Check().
		/// </summary>
		internal LSExpression (LSHandle handle, int exprId)
		{
			this.Handle = handle;
			this.ExprId = exprId;
		}

		/// <summary>
		/// Returns the model that owns this expression.
		/// </summary>
		/// 
		/// <returns> The model that owns this expression. </returns>
		/// 
		/// <seealso cref="LSModel"/>
		public LSModel GetModel ()
		{
			// Check() comes first so a disposed handle throws LSException before Solver, which is
			// then null, is dereferenced. Every public member in this class follows the same
			// order.
			Handle.Check ();

			// The model is not stored on the expression; it is fetched from the owning solver on
			// each call.
			return Handle.Solver.GetModel ();
		}

		/// <summary>
		/// Returns the PrileTix instance that owns this expression.
		/// </summary>
		/// 
		/// <returns> The PrileTix instance that owns this expression. </returns>
		/// 
		/// <seealso cref="PrileTix"/>
		public PrileTix GetPrileTix ()
		{
			Handle.Check ();

			return Handle.Solver;
		}

		/// <summary>
		/// Gets the operator of this expression.
		/// </summary>
		///
		/// <returns> The operator of this expression. </returns>
		/// <seealso cref="LSOperator"/>
		public LSOperator GetOperator ()
		{
			Handle.Check ();

			// The cast does not validate: an int with no named LSOperator member still converts
			// silently.
			return (LSOperator) EntryPoint.LsExprOperator (Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Gets the index of this expression.
		/// </summary>
		/// <returns> The index of this expression. </returns>
		public int GetIndex ()
		{
			Handle.Check ();

			// The index is only meaningful within the solver that owns this expression.
			return ExprId;
		}

		/// <summary>
		/// Returns true if this expression is the constant operator.
		/// </summary>
		public bool IsConstant ()
		{
			Handle.Check ();

			// Tests the operator, not the type. A constant node still reports Int, Double or Bool
			// from the type queries below.
			return EntryPoint.LsExprOperator (Handle.SolverPtr, ExprId) == (int)LSOperator.Const;
		}

		/// <summary>
		/// Returns true if this expression is a decision.
		/// </summary>
		public bool IsDecision ()
		{
			Handle.Check ();

			return EntryPoint.LsExprIsDecision (Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Returns true if this expression is a constraint, meaning it is attached to the model by a
		/// addConstraint() method.
		/// </summary>
		public bool IsConstraint ()
		{
			Handle.Check ();

			return EntryPoint.LsExprIsConstraint (Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Returns true if this expression is an objective, meaning it is attached to the model by a
		/// addObjective() method.
		/// </summary>
		public bool IsObjective ()
		{
			Handle.Check ();

			return EntryPoint.LsExprIsObjective (Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Returns true if this expression is a float expression. An expression is a float when its operator type is a
		/// float type.
		/// </summary>
		public bool IsDouble ()
		{
			Handle.Check ();

			// Only the Double type matches; integer and bool expressions return false.
			return EntryPoint.LsExprType(Handle.SolverPtr, ExprId) == (int)LSValueType.Double;
		}

		/// <summary>
		/// Returns true if this expression is an integer expression. An expression is an integer when its operator type
		/// is an integer type.
		/// </summary>
		public bool IsInt ()
		{
			Handle.Check ();

			// Bool counts as integer here, so IsInt is true whenever IsBool is.
			return EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Bool ||
			       EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Int;
		}

		/// <summary>
		/// Returns true if this expression is a bool expression. An expression is a bool when its operator type is a bool
		/// type.
		/// </summary>
		public bool IsBool ()
		{
			Handle.Check ();

			return EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Bool;
		}

		/// <summary>
		/// Returns true if this expression is an interval expression. An expression is an interval when its operator
		/// type is an interval type.
		/// </summary>
		public bool IsInterval ()
		{
			Handle.Check ();

			return EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Interval;
		}

		/// <summary>
		/// Returns true if this expression is an array expression. An expression is an array when its operator type is
		/// an array type.
		/// </summary>
		public bool IsArray ()
		{
			Handle.Check ();

			return EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Array;
		}

		/// <summary>
		/// Returns true if this expression is a collection expression. An expression is a collection when its operator
		/// type is a collection type.
		/// </summary>
		public bool IsCollection ()
		{
			Handle.Check ();

			return EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Collection;
		}

		/// <summary>
		/// Returns true if this expression is a function expression. An expression is a function when its operator is of function type.
		/// </summary>
		public bool IsFunction ()
		{
			Handle.Check ();

			return EntryPoint.LsExprType (Handle.SolverPtr, ExprId) == (int)LSValueType.Function;
		}

		/// <summary>
		/// Adds an operand to this expression. The order in which the operands are added to the expression is kept.
		/// </summary>
		///
		/// <param name="expr"> The operand to add to this expression. It must not be null. </param>
		public void AddOperand (LSExpression expr)
		{
			Handle.Check ();
			// A null operand passes CheckSameModel; the dereference of expr.ExprId below is what
			// fails for null.
			CheckSameModel (expr);

			EntryPoint.LsExprAddOperand (Handle.SolverPtr, ExprId, expr.ExprId);
		}

		/// <summary>
		/// Adds an operand to this expression, building the corresponding constant expression. The order in which the
		/// operands are added to the expression is kept.
		/// </summary>
		///
		/// <param name="constant"> The operand to add to this expression. </param>
		public void AddOperand (long constant)
		{
			Handle.Check ();

			// Each call creates a new constant node in the model, even when the same value was
			// added before. The constant is created first and then attached.
			EntryPoint.LsExprAddOperand (Handle.SolverPtr, ExprId, EntryPoint.LsCreateIntConstant (Handle.SolverPtr, constant));
		}

		/// <summary>
		/// Adds an operand to this expression, building the corresponding constant expression. The order in which the
		/// operands are added to the expression is kept.
		/// </summary>
		///
		/// <param name="constant"> The operand to add to this expression. </param>
		public void AddOperand (double constant)
		{
			Handle.Check ();

			// Same as the long overload: one new double constant node per call.
			EntryPoint.LsExprAddOperand (Handle.SolverPtr, ExprId,
				EntryPoint.LsCreateDoubleConstant (Handle.SolverPtr, constant));
		}

		/// <summary>
		/// Adds operands to this expression. The order in which the operands are added in the enumerable is kept.
		/// </summary>
		///
		/// <param name="operands"> The enumerable providing operands to add to this expression. It must not be null, or contain null elements. </param>
		public void AddOperands (IEnumerable<LSExpression> operands)
		{
			Handle.Check ();
			// Operands are attached one at a time. If an element fails CheckSameModel, the
			// elements before it stay attached. An empty sequence adds nothing.
			foreach (LSExpression e in operands) {
				CheckSameModel (e);
				EntryPoint.LsExprAddOperand (Handle.SolverPtr, ExprId, e.ExprId);
			}
		}

		/// <summary>
		/// Adds operands to this expression, building the corresponding constant expressions. The order in which the
		/// operands are added in the enumerable is kept.
		/// </summary>
		///
		/// <param name="operands"> The enumerable providing operands to add to this expression. </param>
		public void AddOperands (IEnumerable<long> operands)
		{
			Handle.Check ();

			foreach (long constant in operands) {
				// One new int constant node is created per element, in enumeration order.
				EntryPoint.LsExprAddOperand (Handle.SolverPtr, ExprId, EntryPoint.LsCreateIntConstant (Handle.SolverPtr, constant));
			}
		}

		/// <summary>
		/// Adds operands to this expression, building the corresponding constant expressions. The order in which the
		/// operands are added in the enumerable is kept.
		/// </summary>
		///
		/// <param name="operands"> The enumerable providing operands to add to this expression. It must not be null. </param>
		public void AddOperands (IEnumerable<double> operands)
		{
			Handle.Check ();

			foreach (var operand in operands) {
				// One new double constant node is created per element, in enumeration order.
				EntryPoint.LsExprAddOperand (Handle.SolverPtr, ExprId,
					EntryPoint.LsCreateDoubleConstant (Handle.SolverPtr, operand));
			}
		}

		/// <summary>
		/// Adds operands to this expression. The order in which the operands are added in the array is kept.
		/// </summary>
		///
		/// <param name="operands"> The array providing operands to add to this expression. It must not be null, or contain null elements. </param>
		public void AddOperands (params LSExpression[] operands)
		{
			// The cast makes the call bind to the IEnumerable overload. Passing the array directly
			// would pick this params overload again and recurse without end.
			AddOperands ((IEnumerable<LSExpression>)operands);
		}

		/// <summary>
		/// Adds operands to this expression, building the corresponding constant expressions. The order in which the
		/// operands are added in the array is kept.
		/// </summary>
		///
		/// <param name="operands"> The array providing operands to add to this expression. It must not be null. </param>
		public void AddOperands (params double[] operands)
		{
			// The cast routes the call to the IEnumerable<double> overload and avoids recursing
			// into this method.
			AddOperands ((IEnumerable<double>)operands);
		}

		/// <summary>
		/// Adds operands to this expression, building the corresponding constant expressions. The order in which the
		/// operands are added in the array is kept.
		/// </summary>
		///
		/// <param name="operands"> The array providing operands to add to this expression. </param>
		public void AddOperands (params long[] operands)
		{
			// The cast routes the call to the IEnumerable<long> overload and avoids recursing into
			// this method.
			AddOperands ((IEnumerable<long>)operands);
		}

		/// <summary>
		/// Gets the operand at the given index.
		/// </summary>
		/// 
		/// <param name="operandIndex"> Index of the operand to retrieve. </param>
		public LSExpression GetOperand (int operandIndex)
		{
			Handle.Check ();

			// Always returns a new wrapper. Two calls for the same index give distinct objects
			// that are equal by Equals.
			return new LSExpression (Handle,
				EntryPoint.LsExprOperand (Handle.SolverPtr, ExprId, operandIndex));
		}

		/// <summary>
		/// Sets the operand at the given index.
		/// </summary>
		///
		/// <param name="operandIndex"> Index of the operand to replace. </param>
		/// <param name="operand"> The new operand expression at the given index. </param>
		public void SetOperand (int operandIndex, LSExpression operand)
		{
			Handle.Check ();
			// A null operand passes CheckSameModel and fails at operand.ExprId below.
			CheckSameModel (operand);

			EntryPoint.LsExprSetOperand (Handle.SolverPtr, ExprId, operandIndex, operand.ExprId);
		}

		/// <summary>
		/// Sets the operand at the given index, setting a constant expression.
		/// </summary>
		///
		/// <param name="operandIndex"> Index of the operand to replace. </param>
		/// <param name="constant"> The new constant operand. </param>
		public void SetOperand (int operandIndex, long constant)
		{
			Handle.Check ();

			// The constant node is created first and then placed at operandIndex.
			EntryPoint.LsExprSetOperand (Handle.SolverPtr, ExprId, operandIndex,
				EntryPoint.LsCreateIntConstant (Handle.SolverPtr, constant));
		}

		/// <summary>
		/// Sets the operand at the given index, setting a constant expression.
		/// </summary>
		///
		/// <param name="operandIndex"> Index of the operand to replace. </param>
		/// <param name="constant"> The new constant operand. </param>
		public void SetOperand (int operandIndex, double constant)
		{
			Handle.Check ();

			EntryPoint.LsExprSetOperand (Handle.SolverPtr, ExprId, operandIndex,
				EntryPoint.LsCreateDoubleConstant (Handle.SolverPtr, constant));
		}

		/// <summary>
		/// Gets the number of operands of this expression.
		/// </summary>
		///
		/// <returns> The number of operands of this expression. </returns>
		public int GetNbOperands ()
		{
			Handle.Check ();

			return EntryPoint.LsExprNbOperands (Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Sets the value of this expression in the current solution. This expression must be an integer, bool, float, or
		/// interval, or the method does nothing.
		/// </summary>
		///
		/// <param name="value"> The value of the expression. </param>
		public void SetValue (long value)
		{
			Handle.Check ();

			// The solution is fetched from the solver on every call. These value accessors only
			// delegate, so the type rules come from the solution methods.
			Handle.Solver.GetSolution ().SetValue (this, value);
		}

		/// <summary>
		/// Sets the value of this expression in the current solution. This expression must be an integer, bool, float, or
		/// interval, or the method does nothing.
		/// </summary>
		///
		/// <param name="value"> The value of the expression. </param>
		public void SetValue (double value)
		{
			Handle.Check ();

			Handle.Solver.GetSolution ().SetValue (this, value);
		}

		/// <summary>
		/// Sets the value of this expression in the current solution. This expression must be an integer, bool, float, or
		/// interval, or the method does nothing.
		/// </summary>
		///
		/// <param name="value"> The value of the expression. </param>
		public void SetValue (LSInterval value)
		{
			Handle.Check ();

			Handle.Solver.GetSolution ().SetValue (this, value);
		}

		/// <summary>
		/// Sets the value of this expression in the current solution. This expression must be an integer or bool, or an
		/// exception is thrown.
		/// </summary>
		///
		/// <param name="value"> The value of the expression. </param>
		public void SetIntValue (long value)
		{
			Handle.Check ();

			Handle.Solver.GetSolution ().SetIntValue (this, value);
		}

		/// <summary>
		/// Sets the value of this expression in the current solution. This expression must be a float, or an
		/// exception is thrown.
		/// </summary>
		///
		/// <param name="value"> The value of the expression. </param>
		public void SetDoubleValue (double value)
		{
			Handle.Check ();

			Handle.Solver.GetSolution ().SetDoubleValue (this, value);
		}

		/// <summary>
		/// Sets the value of this expression in the current solution. This expression must be an interval, or an
		/// exception is thrown.
		/// </summary>
		///
		/// <param name="value"> The value of the expression. </param>
		public void SetIntervalValue (LSInterval value)
		{
			Handle.Check ();

			Handle.Solver.GetSolution ().SetIntervalValue (this, value);
		}

		/// <summary>
		/// Convenient method to get the value of this expression in the current solution.
		///
		/// This method is equivalent to expr.getSolution().getValue(expr).
		/// </summary>
		///
		/// <returns> The value of this expression as an integer or bool if it is an integer or bool, 0 if the expression is a
		/// collection or function,
		///  else an exception is thrown. If the expression is undefined, or if it violates a constraint,
		/// the returned value makes no sense. </returns>
		public long GetValue ()
		{
			Handle.Check ();

			// Returns long for every type. A float expression goes through the solution's
			// GetValue, so use GetDoubleValue when the fraction matters.
			return Handle.Solver.GetSolution ().GetValue (this);
		}

		/// <summary>
		/// Convenient method to get the integer or bool value of this expression in the current solution, or an exception
		/// is thrown.
		/// </summary>
		///
		/// <returns> The value of this expression as an integer or bool. If the expression is undefined, or if it violates
		/// a constraint, the returned value makes no sense. </returns>
		public long GetIntValue ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().GetIntValue (this);
		}

		/// <summary>
		/// Convenient method to get the float value of this expression in the current solution, or an exception is
		/// thrown.
		/// </summary>
		///
		/// <returns> The value of this expression as a float. If the expression is undefined, or if it violates a
		/// constraint, the returned value makes no sense. </returns>
		public double GetDoubleValue ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().GetDoubleValue (this);
		}

		/// <summary>
		/// Convenient method to get the interval value of this expression in the current solution, or an exception is
		/// thrown.
		/// </summary>
		///
		/// <returns> The value of this expression as an interval [min, max]. If the expression is undefined, or if it violates a
		/// constraint, the returned value makes no sense. </returns>
		public LSInterval GetIntervalValue ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().GetIntervalValue (this);
		}

		/// <summary>
		/// Returns the value of the collection.
		/// </summary>
		///
		/// <returns> The value of collection as LSCollection. </returns>
		public LSCollection GetCollectionValue ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().GetCollectionValue (this);
		}

		/// <summary>
		/// Returns the value of the array.
		/// </summary>
		///
		/// <returns> The value of array as LSArray. </returns>
		public LSArray GetArrayValue ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().GetArrayValue (this);
		}

		/// <summary>
		/// Returns an external object allowing configuring external functions.
		/// </summary>
		///
		/// <returns> An LSExternalContext object. </returns>
		public LSExternalContext GetExternalContext ()
		{
			Handle.Check ();

			// Throws unless this expression's operator is Call, so only call expressions ever get
			// a context.
			EntryPoint.LsCheckOperator (Handle.SolverPtr, ExprId, (int)LSOperator.Call);
			// The context is bound to this node's index and reads the node's attributes once, when
			// it is built.
			return new LSExternalContext (Handle, ExprId);
		}

		/// <summary>
		/// Returns true if this expression currently violates a constraint, whether it is a constraint or it has some
		/// constraint(s) above in the whole expression tree. Returns false else. The boolean value makes sense only when
		/// the solutions contains a valid integer value for this expression or a sub-expression, which is not the case when
		/// the solution is empty or contains an undefined value (e.g: an array index out of range). If the solution does
		/// not contain a valid integer value for a sub-expression, this expression should be restored to 0 in the
		/// solution before testing its validity through this method.
		/// </summary>
		public bool IsViolated ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().IsViolated (this);
		}

		/// <summary>
		/// Returns true if this expression has an undefined value in the current solution. Returns false if it has a
		/// defined value (see the solution's restore() methods for more details about valid and undefined values).
		/// </summary>
		public bool IsUndefined ()
		{
			Handle.Check ();

			return Handle.Solver.GetSolution ().IsUndefined (this);
		}

		/// <summary>
		/// Sets a name for this expression. The name, when not empty, will appear in the expression text form. This is
		/// only a matter of comfort. An empty string makes the expression unnamed.
		/// Two named expressions cannot have the same name in an expression or an exception is thrown.
		/// Retrieval of a named expression from its name is possible with the model method expressionFromName() .
		/// </summary>
		///
		/// <param name="name"> The name to set. </param>
		public void SetName (string name)
		{
			Handle.Check ();

			// An empty string clears the name, as the summary states; names must be unique within
			// the model.
			EntryPoint.LsExprSetName (Handle.SolverPtr, ExprId, EntryPoint.EncodeStringNoNull (name));
		}

		/// <summary>
		/// Tests if this expression is named.
		/// </summary>
		///
		/// <returns> True if the expression is named, false else. </returns>
		public bool IsNamed ()
		{
			Handle.Check ();

			// Will return 0 if the expression has no name, we take advantage of this.
			return EntryPoint.LsExprName (Handle.SolverPtr, ExprId, null, 0) > 0;
		}

		/// <summary>
		/// Gets the name of this expression.
		/// </summary>
		///
		/// <returns> The expression's name. </returns>
		public string GetName ()
		{
			Handle.Check ();

			// RetrieveString receives the native getter and handles the buffer sizing; the IsNamed
			// probe above relies on the same getter.
			return EntryPoint.RetrieveString (EntryPoint.LsExprName, Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Returns the expression in an explicit format.
		/// </summary>
		///
		/// <returns> The text form of the expression. </returns>
		public override string ToString ()
		{
			Handle.Check ();

			return EntryPoint.RetrieveString (EntryPoint.LsExprToString, Handle.SolverPtr, ExprId);
		}

		/// <summary>
		/// Built from the same two fields Equals uses, so equal wrappers always hash alike.
		/// </summary>
		public override int GetHashCode ()
		{
			unchecked {
				int hc = Handle.GetHashCode ();
				// Example: handle hash 10 and ExprId 3 give 10 * 397 = 3970, and 3970 ^ 3 = 3969.
				// Unchecked lets large hashes wrap on overflow instead of throwing.
				hc = hc * 397 ^ ExprId;
				return hc;
			}
		}

		/// <summary>
		/// Exact type comparison: an instance of a subclass never equals a base LSExpression with
		/// the same index.
		/// </summary>
		public override bool Equals (object obj)
		{
			// ReferenceEquals is needed because obj == null would build an Eq expression, not test
			// for null.
			if (ReferenceEquals (null, obj)) return false;
			else if (obj.GetType() != GetType()) return false;
			else return Equals ((LSExpression)obj);
		}

		/// <summary>
		/// Value equality: the same handle object and the same node index. Use this to compare
		/// wrappers; == builds a constraint instead.
		/// </summary>
		public bool Equals (LSExpression obj)
		{
			// object.Equals on the handles falls back to reference equality, because LSHandle does
			// not override Equals.
			return !ReferenceEquals (null, obj) && Equals (Handle, obj.Handle) && ExprId == obj.ExprId;
		}

		/// <summary>
		/// The new node is created in the operand's model, so the operand must not be null.
		/// </summary>
		private static LSExpression CreateUnaryExpression (LSOperator op, LSExpression expr)
		{
			return expr.GetModel ().CreateExpression (op, expr);
		}

		private static LSExpression CreateBinaryExpression (LSOperator op, LSExpression expr1, LSExpression expr2)
		{
			// The model comes from the left operand. CreateExpression receives both operands, so a
			// right operand from another model is not caught in this method.
			return expr1.GetModel ().CreateExpression (op, expr1, expr2);
		}

		private static LSExpression CreateBinaryExpression (LSOperator op, LSExpression expr1, long expr2)
		{
			return expr1.GetModel ().CreateExpression (op, expr1, expr2);
		}

		private static LSExpression CreateBinaryExpression (LSOperator op, LSExpression expr1, double expr2)
		{
			return expr1.GetModel ().CreateExpression (op, expr1, expr2);
		}

		/// <summary>
		/// With a constant on the left, the model must come from expr2, because a constant operand
		/// has no model.
		/// </summary>
		private static LSExpression CreateBinaryExpression (LSOperator op, long expr1, LSExpression expr2)
		{
			return expr2.GetModel ().CreateExpression (op, expr1, expr2);
		}

		private static LSExpression CreateBinaryExpression (LSOperator op, double expr1, LSExpression expr2)
		{
			// Same as the long overload: expr2 supplies the model because the left operand is a
			// constant.
			return expr2.GetModel ().CreateExpression (op, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic sum operator making a sum expression from operands.
		/// </summary>
		public static LSExpression operator + (LSExpression expr1, LSExpression expr2)
		{
			// Operators only build nodes; nothing is evaluated. Each use adds a new node to the
			// model, so a repeated a + b makes two distinct sum nodes.
			return CreateBinaryExpression (LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic sum operator making a sum expression from operands.
		/// </summary>
		public static LSExpression operator + (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic sum operator making a sum expression from operands.
		/// </summary>
		public static LSExpression operator + (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic sum operator making a sum expression from operands.
		/// </summary>
		public static LSExpression operator + (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic sum operator making a sum expression from operands.
		/// </summary>
		public static LSExpression operator + (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic subtraction operator making a sub expression from operands.
		/// </summary>
		public static LSExpression operator - (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic subtraction operator making a sub expression from operands.
		/// </summary>
		public static LSExpression operator - (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic subtraction operator making a sub expression from operands.
		/// </summary>
		public static LSExpression operator - (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic subtraction operator making a sub expression from operands.
		/// </summary>
		public static LSExpression operator - (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic subtraction operator making a sub expression from operands.
		/// </summary>
		public static LSExpression operator - (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic multiplication operator making a prod expression from operands.
		/// </summary>
		public static LSExpression operator * (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic multiplication operator making a prod expression from operands.
		/// </summary>
		public static LSExpression operator * (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic multiplication operator making a prod expression from operands.
		/// </summary>
		public static LSExpression operator * (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic multiplication operator making a prod expression from operands.
		/// </summary>
		public static LSExpression operator * (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic multiplication operator making a prod expression from operands.
		/// </summary>
		public static LSExpression operator * (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic division operator making a div expression from operands.
		/// </summary>
		public static LSExpression operator / (LSExpression expr1, LSExpression expr2)
		{
			// Builds a Div node whatever the operand types; division by zero is not checked here.
			return CreateBinaryExpression (LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic division operator making a div expression from operands.
		/// </summary>
		public static LSExpression operator / (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic division operator making a div expression from operands.
		/// </summary>
		public static LSExpression operator / (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic division operator making a div expression from operands.
		/// </summary>
		public static LSExpression operator / (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic division operator making a div expression from operands.
		/// </summary>
		public static LSExpression operator / (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic modulo operator making a mod expression from operands.
		/// </summary>
		public static LSExpression operator % (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Mod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic modulo operator making a mod expression from operands.
		/// </summary>
		public static LSExpression operator % (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Mod, expr1, expr2);
		}

		/// <summary>
		/// Arithmetic modulo operator making a mod expression from operands.
		/// </summary>
		public static LSExpression operator % (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Mod, expr1, expr2);
		}

		/// <summary>
		/// Logical not operator making a not expression from an operand.
		/// </summary>
		public static LSExpression operator ! (LSExpression expr)
		{
			return CreateUnaryExpression (LSOperator.Not, expr);
		}

		/// <summary>
		/// Logical and operator making an and expression from operands.
		/// </summary>
		public static LSExpression operator & (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.And, expr1, expr2);
		}

		/// <summary>
		/// Logical or operator making an or expression from operands.
		/// </summary>
		public static LSExpression operator | (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Or, expr1, expr2);
		}

		/// <summary>
		/// Logical xor (exclusive or) operator making an xor expression from operands.
		/// </summary>
		public static LSExpression operator ^ (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Xor, expr1, expr2);
		}

		/// <summary>
		/// Equal to operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is equal to value(expr2).
		/// </summary>
		public static LSExpression operator == (LSExpression expr1, LSExpression expr2)
		{
			// Returns an expression, not a bool, so if (a == b) does not compile. Null tests and
			// identity tests must use ReferenceEquals or Equals.
			return CreateBinaryExpression (LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// Equal to operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is equal to expr2($).
		/// </summary>
		public static LSExpression operator == (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// Equal to operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is equal to expr2($).
		/// </summary>
		public static LSExpression operator == (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// Equal to operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is equal to value(expr2).
		/// </summary>
		public static LSExpression operator == (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// Equal to operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is equal to value(expr2).
		/// </summary>
		public static LSExpression operator == (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// Different operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is different from value(expr2).
		/// </summary>
		public static LSExpression operator != (LSExpression expr1, LSExpression expr2)
		{
			// Paired with == as the language requires; it builds a Neq node and never answers
			// whether two wrappers differ.
			return CreateBinaryExpression (LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// Different operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is different from value(expr2).
		/// </summary>
		public static LSExpression operator != (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// Different operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is different from value(expr2).
		/// </summary>
		public static LSExpression operator != (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// Different operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is different from value(expr2).
		/// </summary>
		public static LSExpression operator != (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// Different operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is different from value(expr2).
		/// </summary>
		public static LSExpression operator != (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// Greater than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is greater than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator >= (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// Greater than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is greater than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator >= (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// Greater than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is greater than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator >= (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// Greater than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is greater than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator >= (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// Greater than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is greater than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator >= (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// Less than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is less than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator <= (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// Less than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is less than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator <= (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// Less than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is less than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator <= (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// Less than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is less than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator <= (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// Less than or equal operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is less than or equal to value(expr2).
		/// </summary>
		public static LSExpression operator <= (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// Strictly greater operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly greater than value(expr2).
		/// </summary>
		public static LSExpression operator > (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// Strictly greater operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly greater than value(expr2).
		/// </summary>
		public static LSExpression operator > (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// Strictly greater operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly greater than value(expr2).
		/// </summary>
		public static LSExpression operator > (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// Strictly greater operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly greater than value(expr2).
		/// </summary>
		public static LSExpression operator > (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// Strictly greater operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly greater than value(expr2).
		/// </summary>
		public static LSExpression operator > (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// Strictly less operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly less than value(expr2).
		/// </summary>
		public static LSExpression operator < (LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// Strictly less operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly less than value(expr2).
		/// </summary>
		public static LSExpression operator < (LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression (LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// Strictly less operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly less than value(expr2).
		/// </summary>
		public static LSExpression operator < (LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression (LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// Strictly less operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly less than value(expr2).
		/// </summary>
		public static LSExpression operator < (long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// Strictly less operator.
		///
		/// This operator builds a constraint expression from its operands so that this constraint
		/// holds when value(expr1) is strictly less than value(expr2).
		/// </summary>
		public static LSExpression operator < (double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression (LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// Gets the element at the given index of this array expression.
		///
		/// This operator builds an at expression, accessing an element from this array expression which must be an array
		/// expression.
		/// </summary>
		///
		/// <param name="index"> The expression index. Must be an integer expression. </param>
		public LSExpression this [long index] {
			get { return GetModel ().CreateExpression (LSOperator.At, this, index); }
		}

		/// <summary>
		/// Gets an expression's element at the given index of this array expression.
		///
		/// This operator builds an at expression, accessing an element from this array expression which must be an array
		/// expression.
		/// </summary>
		///
		/// <param name="index"> The expression index. Must be an integer expression. </param>
		public LSExpression this [LSExpression index] {
			get { return GetModel ().CreateExpression (LSOperator.At, this, index); }
		}

		/// <summary>
		/// Gets the element at the given flat index of this two-dimensional array expression.
		///
		/// This operator builds an at expression, accessing an element from this array expression which must be an array
		/// expression.
		/// </summary>
		///
		/// <param name="index1"> First expression wrt which the array expression is indexed. </param>
		/// <param name="index2"> Second expression wrt which the array expression is indexed. </param>
		public LSExpression this [LSExpression index1, LSExpression index2] {
			get { return GetModel ().CreateExpression (LSOperator.At, this, index1, index2); }
		}

		/// <summary>
		/// Gets the element at the given flat index of this two-dimensional array expression.
		///
		/// This operator builds an at expression, accessing an element from this array expression which must be an array
		/// expression.
		/// </summary>
		///
		/// <param name="index1"> First expression wrt which the array expression is indexed. </param>
		/// <param name="index2"> Second expression wrt which the array expression is indexed. </param>
		public LSExpression this [LSExpression index1, long index2] {
			get { return GetModel ().CreateExpression (LSOperator.At, this, index1, index2); }
		}

		/// <summary>
		/// Gets the element at the given flat index of this two-dimensional array expression.
		///
		/// This operator builds an at expression, accessing an element from this array expression which must be an array
		/// expression.
		/// </summary>
		///
		/// <param name="index1"> First expression wrt which the array expression is indexed. </param>
		/// <param name="index2"> Second expression wrt which the array expression is indexed. </param>
		public LSExpression this [long index1, LSExpression index2] {
			get { return GetModel ().CreateExpression (LSOperator.At, this, index1, index2); }
		}

		/// <summary>
		/// Gets the element at the given flat index of this two-dimensional array expression.
		///
		/// This operator builds an at expression, accessing an element from this array expression which must be an array
		/// expression.
		/// </summary>
		///
		/// <param name="index1"> First expression wrt which the array expression is indexed. </param>
		/// <param name="index2"> Second expression wrt which the array expression is indexed. </param>
		public LSExpression this [long index1, long index2] {
			get { return GetModel ().CreateExpression (LSOperator.At, this, index1, index2); }
		}
	}
}
