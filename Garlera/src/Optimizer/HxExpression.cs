using System;
using System.Collections.Generic;
using System.Linq;

namespace Garlera.Optimizer
{
    /// <summary>
    /// An expression (i.e. a node) of a mathematical model.
    ///
    /// %Expression objects are best handled as values.
    ///
    /// Several expressions can share the same expression node. Typically, any 
    /// expression object that contains added operands share the same underlying 
    /// node.
    ///
    /// For example:
    /// \code
    /// var expr = model.Expression(HxOperator.Sum);
    /// // All these expressions share the same node
    /// var a = expr;
    /// var b = expr;
    /// var c = expr;
    /// // Now, all these expressions share the same node, and represent the 
    /// // Sum expression.
    /// a.AddOperand(expr2);
    /// \endcode
    /// </summary>
    public class HxExpression
    {
        /// <summary>
        /// A handle to the inner Optimizer handle.
        /// </summary>
        internal readonly HxHandle Handle;

        /// <summary>
        /// A handle that uniquely identifies the expression node within the 
        /// optimizer.
        /// <para>Ids start at 1 and are incremented.</para>
        /// </summary>
        internal readonly int ExprId;

        /// <summary>
        /// Check if the object are issued from the same GarleraOptimizer
        /// Throw HxException if not.
        /// </summary>
        /// <param name="expr">the expression</param>
        internal void CheckSameModel(HxExpression expr)
        {
            // The cast to object is needed because == and != on HxExpression are overloaded to
            // build Eq and Neq nodes. Without the cast, this null test would create a model
            // expression instead of testing for null. A null argument passes this check.
            if ((object) expr != null && expr.Handle != this.Handle)
            {
                // Callers run this check before passing expr.ExprId to the native side, because an
                // id only has meaning inside the optimizer that issued it.
                throw new HxException((int) HxErrorCode.Api, "HxExpression", 0, "CheckSameModel", "The given element does not belong to the same GarleraOptimizer instance");
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handle">the handle</param>
        /// <param name="exprId">the expression id</param>
        internal HxExpression(HxHandle handle, int exprId)
        {
            // No Check and no native call happen here, so wrappers are cheap. Several wrappers may
            // hold the same handle and id and so refer to the same node.
            Handle = handle;
            ExprId = exprId;
        }

        /// <summary>
        /// Returns the model associated with the optimizer instance.
        /// </summary>
        /// <returns>the model</returns>
        public HxModel GetModel()
        {
            // Check comes first so that a disposed optimizer raises HxException instead of
            // surfacing as a null dereference on Handle.Optimizer.
            Handle.Check();
            return Handle.Optimizer.GetModel();
        }

        /// <summary>
        /// Returns the optimizer that owns the expression.
        /// </summary>
        /// <returns>the optimizer</returns>
        public GarleraOptimizer GetOptimizer()
        {
            // Without Check, a disposed handle would return null here instead of throwing.
            Handle.Check();
            return Handle.Optimizer;
        }

        /// <summary>
        /// Returns the operator associated with the expression.
        /// </summary>
        /// <returns>the operator</returns>
        public HxOperator GetOperator()
        {
            Handle.Check();
            // The raw int is cast straight to HxOperator. C# does no range check on enum casts, so
            // a value outside the enum comes back unchanged.
            return (HxOperator) EntryPoint.HxExprOperator(Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// Returns an integer value that uniquely identifies the expression node 
        /// within the optimizer.
        /// Note that:
        /// <para>a significant cost must be supported by the system to retrieve the 
        /// expression object from the value returned by GetIndex().</para>
        /// <para>identifiers start at 1.</para>
        /// <para>identifiers are increasing throughout the execution of 
        /// a program.</para>
        /// <para>the 0 value is reserved to indicate the absence of node.</para>
        /// </summary>
        /// <returns>the index</returns>
        public int GetIndex()
        {
            // ExprId is held locally, yet Check still runs, so no id is handed out once the
            // optimizer is disposed.
            Handle.Check();
            return ExprId;
        }

        /// <summary>
        /// Returns true if the expression is a constant (integer, boolean, float
        /// or literal), false otherwise.
        /// </summary>
        /// <returns>the boolean flag</returns>
        public bool IsConstant()
        {
            Handle.Check();
            // Only the operator is compared. Integer, float and other constants all count,
            // whatever their value type.
            return EntryPoint.HxExprOperator(Handle.OptimizerPtr, ExprId) == (int) HxOperator.Const;
        }

        /// <summary>
        /// Returns true if the expression is a decision (a variable that can be 
        /// set by the optimizer), false otherwise.
        /// </summary>
        /// <returns>the boolean flag</returns>
        public bool IsDecision()
        {
            Handle.Check();
            return EntryPoint.HxExprIsDecision(Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// Returns true if the expression is a constraint (a constraint
        /// that must be set by the optimizer), false otherwise.
        /// Constraints can be inserted in a constraint collection object.
        /// </summary>
        public bool IsConstraint()
        {
            Handle.Check();
            return EntryPoint.HxExprIsConstraint(Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// Returns true if the expression is an objective (an expression that is 
        /// to be minimized or maximized), false otherwise.
        /// Objectives can be inserted in a objective collection object.
        /// </summary>
        /// <returns>the boolean flag</returns>
        public bool IsObjective()
        {
            Handle.Check();
            return EntryPoint.HxExprIsObjective(Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// Returns true if the expression has a float value, false otherwise.
        /// This function is only relevant for integer and float constants, decisions and
        /// external functions.
        /// </summary>
        public bool IsDouble()
        {
            Handle.Check();
            // Only the Double type matches, so an integer or boolean expression is never reported
            // as double.
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Double;
        }

        /// <summary>
        /// Returns true if the expression has an integer or bool value, false otherwise.
        /// This function is only relevant for integer and float constants, decisions and
        /// external functions.
        /// </summary>
        public bool IsInt()
        {
            Handle.Check();
            // Bool counts as integer here, so IsInt and IsBool are both true for a boolean
            // expression. The type is fetched twice, one native call per comparison.
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Bool || EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Int;
        }

        /// <summary>
        /// Returns true if the expression has a boolean value, false otherwise.
        /// This function is only relevant for boolean constants, decisions and
        /// external functions.
        /// </summary>
        public bool IsBool()
        {
            Handle.Check();
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Bool;
        }

        /// <summary>
        /// Returns true if the expression is an interval, false otherwise.
        /// This function is only relevant for decisions, literals, constants or 
        /// external functions.
        /// </summary>
        public bool IsInterval()
        {
            Handle.Check();
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Interval;
        }

        /// <summary>
        /// Returns true if the expression is an array, false otherwise.
        /// This function is only relevant for array expressions, array literals or 
        /// external functions.
        /// </summary>
        public bool IsArray()
        {
            Handle.Check();
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Array;
        }

        /// <summary>
        /// Returns true if the expression is a collection, false otherwise.
        /// This function can only be applied on external functions.
        /// </summary>
        public bool IsCollection()
        {
            Handle.Check();
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Collection;
        }

        /// <summary>
        /// Returns true if the expression is a function, false otherwise.
        /// This function can only be applied on external functions.
        /// </summary>
        public bool IsFunction()
        {
            Handle.Check();
            return EntryPoint.HxExprType(Handle.OptimizerPtr, ExprId) == (int) HxValueType.Function;
        }

        /// <summary>
        /// Adds an operand to an nary associative operator (sum, prod,
        /// max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="expr">the operand to add</param>
        public void AddOperand(HxExpression expr)
        {
            Handle.Check();
            CheckSameModel(expr);
            // Only the id crosses to the native side. Because the node is shared, every other
            // wrapper of this node sees the added operand.
            EntryPoint.HxExprAddOperand(Handle.OptimizerPtr, ExprId, expr.ExprId);
        }

        /// <summary>
        /// Adds an operand to an nary associative operator (sum, prod,
        /// max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="constant">the constant to add</param>
        public void AddOperand(long constant)
        {
            Handle.Check();
            // A constant node is created on each call and its id becomes the operand. Adding 3
            // twice therefore yields two separate constant nodes.
            EntryPoint.HxExprAddOperand(Handle.OptimizerPtr, ExprId, EntryPoint.HxCreateIntConstant(Handle.OptimizerPtr, constant));
        }

        /// <summary>
        /// Adds an operand to an nary associative operator (sum, prod,
        /// max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="constant">the constant to add</param>
        public void AddOperand(double constant)
        {
            Handle.Check();
            // A double literal selects this overload. AddOperand(2.0) adds a float constant, while
            // AddOperand(2) binds to the long overload and adds an integer one.
            EntryPoint.HxExprAddOperand(Handle.OptimizerPtr, ExprId, EntryPoint.HxCreateDoubleConstant(Handle.OptimizerPtr, constant));
        }

        /// <summary>
        /// Adds multiple operands at once to an nary associative operator 
        /// (sum, prod, max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="operands">collection of operands to add</param>
        public void AddOperands(IEnumerable<HxExpression> operands)
        {
            Handle.Check();
            // The sequence is enumerated once, and each operand is checked and added before the
            // next one is read. If the operand at index 2 belongs to another model, operands 0 and
            // 1 are already added when the exception is thrown. An empty sequence adds nothing.
            foreach (var operand in operands)
            {
                CheckSameModel(operand);
                EntryPoint.HxExprAddOperand(Handle.OptimizerPtr, ExprId, operand.ExprId);
            }
        }

        /// <summary>
        /// Adds multiple operands at once to an nary associative operator 
        /// (sum, prod, max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="operands">collection of operands to add</param>
        public void AddOperands(IEnumerable<long> operands)
        {
            Handle.Check();
            foreach (var operand in operands)
            {
                // One constant node is created per element, in enumeration order.
                EntryPoint.HxExprAddOperand(Handle.OptimizerPtr, ExprId, EntryPoint.HxCreateIntConstant(Handle.OptimizerPtr, operand));
            }
        }

        /// <summary>
        /// Adds multiple operands at once to an nary associative operator 
        /// (sum, prod, max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="operands">collection of operands to add</param>
        public void AddOperands(IEnumerable<double> operands)
        {
            Handle.Check();
            foreach (var operand in operands)
            {
                EntryPoint.HxExprAddOperand(Handle.OptimizerPtr, ExprId, EntryPoint.HxCreateDoubleConstant(Handle.OptimizerPtr, operand));
            }
        }

        /// <summary>
        /// Adds multiple operands at once to an nary associative operator 
        /// (sum, prod, max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="operands">collection of operands to add</param>
        public void AddOperands(params HxExpression[] operands)
        {
            // The cast is required. Without it, overload resolution picks this params method again
            // and the call recurses without end.
            AddOperands((IEnumerable<HxExpression>) operands);
        }

        /// <summary>
        /// Adds multiple operands at once to an nary associative operator 
        /// (sum, prod, max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="operands">collection of operands to add</param>
        public void AddOperands(params double[] operands)
        {
            // Same cast as above, so the call reaches the IEnumerable<double> overload instead of
            // recursing.
            AddOperands((IEnumerable<double>) operands);
        }

        /// <summary>
        /// Adds multiple operands at once to an nary associative operator 
        /// (sum, prod, max, min, and, or, xor) or Array or List
        /// </summary>
        /// <param name="operands">collection of operands to add</param>
        public void AddOperands(params long[] operands)
        {
            // Same cast as above, so the call reaches the IEnumerable<long> overload instead of
            // recursing.
            AddOperands((IEnumerable<long>) operands);
        }

        /// <summary>
        /// Returns the operand associated with the given index.
        /// <para>Index must be in [0..GetNbOperands()-1] range.</para>
        /// </summary>
        /// <param name="operandIndex">the operand index</param>
        /// <returns>the operand</returns>
        public HxExpression GetOperand(int operandIndex)
        {
            Handle.Check();
            // A new wrapper is built on every call and shares Handle with this expression. Two
            // results for the same operand are distinct objects, yet Equals treats them as equal.
            return new HxExpression(Handle, EntryPoint.HxExprOperand(Handle.OptimizerPtr, ExprId, operandIndex));
        }

        /// <summary>
        /// Modifies the operand associated with the given index.
        /// </summary>
        /// <param name="operandIndex">the operand index</param>
        /// <param name="operand">the operand</param>
        public void SetOperand(int operandIndex, HxExpression operand)
        {
            Handle.Check();
            CheckSameModel(operand);
            // Only the operand at operandIndex is replaced. The range of the index is left to the
            // native call.
            EntryPoint.HxExprSetOperand(Handle.OptimizerPtr, ExprId, operandIndex, operand.ExprId);
        }

        /// <summary>
        /// Modifies the operand associated with the given index.
        /// </summary>
        /// <param name="operandIndex">the operand index</param>
        /// <param name="constant">the constant</param>
        public void SetOperand(int operandIndex, long constant)
        {
            Handle.Check();
            // A new integer constant node is created and takes the place of the operand, as in
            // AddOperand(long).
            EntryPoint.HxExprSetOperand(Handle.OptimizerPtr, ExprId, operandIndex, EntryPoint.HxCreateIntConstant(Handle.OptimizerPtr, constant));
        }

        /// <summary>
        /// Modifies the operand associated with the given index.
        /// </summary>
        /// <param name="operandIndex">the operand index</param>
        /// <param name="constant">the constant</param>
        public void SetOperand(int operandIndex, double constant)
        {
            Handle.Check();
            EntryPoint.HxExprSetOperand(Handle.OptimizerPtr, ExprId, operandIndex, EntryPoint.HxCreateDoubleConstant(Handle.OptimizerPtr, constant));
        }

        /// <summary>
        /// Returns the number of operands of the expression.
        /// </summary>
        /// <returns>the number of operands</returns>
        public int GetNbOperands()
        {
            Handle.Check();
            return EntryPoint.HxExprNbOperands(Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// Defines the value of the expression in the current solution.
        ///
        /// This method can be used to define an specific value for external 
        /// nodes such as decisions. This value might then be forwarded as input 
        /// parameters to other expression with calls to getValue() or similar 
        /// methods.
        ///
        /// Additionally, the value of an expression node may be stored in the 
        /// solution. It may then be queried anytime, even if the compute method 
        /// isn't called afterwards. This method is typically called within sub-models
        /// when the callback Solution::restore() is triggered.
        ///
        /// Note that this method will throw an error if the current value of the 
        /// expression is not up-to-date.
        /// <para>Only valid with an GarleraOptimizer instance.</para>
        /// </summary>
        /// <param name="value">the value</param>
        public void SetValue(long value)
        {
            Handle.Check();
            // Values are read and written through the optimizer's current solution. This wrapper
            // does no model check of its own before forwarding.
            Handle.Optimizer.GetSolution().SetValue(this, value);
        }

        /// <summary>
        /// Defines the value of the expression in the current solution.
        ///
        /// This method can be used to define an specific value for external 
        /// nodes such as decisions. This value might then be forwarded as input 
        /// parameters to other expression with calls to getValue() or similar 
        /// methods.
        ///
        /// Additionally, the value of an expression node may be stored in the 
        /// solution. It may then be queried anytime, even if the compute method 
        /// isn't called afterwards. This method is typically called within sub-models
        /// when the callback Solution::restore() is triggered.
        ///
        /// Note that this method will throw an error if the current value of the 
        /// expression is not up-to-date.
        /// <para>Only valid with an GarleraOptimizer instance.</para>
        /// </summary>
        /// <param name="value">the value</param>
        public void SetValue(double value)
        {
            Handle.Check();
            Handle.Optimizer.GetSolution().SetValue(this, value);
        }

        /// <summary>
        /// Defines the value of the expression in the current solution.
        ///
        /// This method can be used to define an specific value for external 
        /// nodes such as decisions. This value might then be forwarded as input 
        /// parameters to other expression with calls to getValue() or similar 
        /// methods.
        ///
        /// Additionally, the value of an expression node may be stored in the 
        /// solution. It may then be queried anytime, even if the compute method 
        /// isn't called afterwards. This method is typically called within sub-models
        /// when the callback Solution::restore() is triggered.
        ///
        /// Note that this method will throw an error if the current value of the 
        /// expression is not up-to-date.
        /// <para>Only valid with an GarleraOptimizer instance.</para>
        /// </summary>
        /// <param name="value">the value</param>
        public void SetValue(HxInterval value)
        {
            Handle.Check();
            Handle.Optimizer.GetSolution().SetValue(this, value);
        }

        /// <summary>
        /// Defines the integer value of an expression.
        ///
        /// Only valid with an GarleraOptimizer instance.
        /// </summary>
        /// <param name="value">the value</param>
        public void SetIntValue(long value)
        {
            Handle.Check();
            Handle.Optimizer.GetSolution().SetIntValue(this, value);
        }

        /// <summary>
        /// Defines the float value of an expression.
        ///
        /// Only valid with an GarleraOptimizer instance.
        /// </summary>
        /// <param name="value">the value</param>
        public void SetDoubleValue(double value)
        {
            Handle.Check();
            Handle.Optimizer.GetSolution().SetDoubleValue(this, value);
        }

        /// <summary>
        /// Defines the value of a value in the current solution.
        ///
        /// This method can be used to define a specific value for external
        /// nodes such as decision. This value might then be forwarded as input
        /// parameters to other expression with calls to GetValue() or similar
        /// methods.
        ///
        /// Note that this method will throw an error if the current value of the
        /// expression is not up-to-date.
        /// <para>Only valid with an HxOptimizer instance.</para>
        /// </summary>
        /// <param name="value">the value</param>
        public void SetIntervalValue(HxInterval value)
        {
            Handle.Check();
            Handle.Optimizer.GetSolution().SetIntervalValue(this, value);
        }

        /// <summary>
        /// Returns the value of the integer expression in the current solution.
        ///
        /// During the "run" phase, the value is up-to-date if the compute() method is
        /// called right before. This means calling an expression's value
        /// getter after a variable has been modified won't return the
        /// expression's value as it is computed when the variable is modified. Hence,
        /// the compute() method is required to update the expression
        /// value.
        ///
        /// Note that after the "run" phase, the value is always up-to-date (the
        /// optimizer automatically calls compute()).
        /// <para>Only valid with an GarleraOptimizer instance.</para>
        /// </summary>
        /// <returns>the value</returns>
        public long GetValue()
        {
            Handle.Check();
            // GetValue and GetIntValue both return long, but they call different solution methods.
            return Handle.Optimizer.GetSolution().GetValue(this);
        }

        /// <summary>
        /// Returns the value of the integer expression in the current solution.
        ///
        /// During the "run" phase, the value is up-to-date if the compute() method is
        /// called right before. This means calling an expression's value
        /// getter after a variable has been modified won't return the
        /// expression's value as it is computed when the variable is modified. Hence,
        /// the compute() method is required to update the expression
        /// value.
        ///
        /// Note that after the "run" phase, the value is always up-to-date (the
        /// optimizer automatically calls compute()).
        /// <para>Only valid with an GarleraOptimizer instance.</para>
        /// </summary>
        /// <returns>the value</returns>
        public long GetIntValue()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().GetIntValue(this);
        }

        /// <summary>
        /// Returns the value of the float expression in the current solution.
        ///
        /// During the "run" phase, the value is up-to-date if the compute() method is
        /// called right before. This means calling an expression's value
        /// getter after a variable has been modified won't return the
        /// expression's value as it is computed when the variable is modified. Hence,
        /// the compute() method is required to update the expression
        /// value.
        ///
        /// Note that after the "run" phase, the value is always up-to-date (the
        /// optimizer automatically calls compute()).
        /// <para>Only valid with an GarleraOptimizer instance.</para>
        /// </summary>
        /// <returns>the value</returns>
        public double GetDoubleValue()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().GetDoubleValue(this);
        }

        /// <summary>
        /// Returns the value of the expression of type interval in the current solution.
        ///
        /// During the "run" phase, the value is up-to-date if the compute() method is
        /// called right before. This means calling an expression's value
        /// getter after a variable has been modified won't return the
        /// expression's value as it is computed when the variable is modified. Hence,
        /// the compute() method is required to update the expression
        /// value.
        ///
        /// Note that after the "run" phase, the value is always up-to-date (the
        /// optimizer automatically calls compute()).
        /// <para>Only valid with an HxOptimizer instance.</para>
        /// </summary>
        /// <returns>the value</returns>
        public HxInterval GetIntervalValue()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().GetIntervalValue(this);
        }

        /// <summary>
        /// Returns the value of the expression of type collection in the current solution.
        ///
        /// During the "run" phase, the value is up-to-date if the compute() method is
        /// called right before. This means calling an expression's value
        /// getter after a variable has been modified won't return the
        /// expression's value as it is computed when the variable is modified. Hence,
        /// the compute() method is required to update the expression
        /// value.
        ///
        /// Note that after the "run" phase, the value is always up-to-date (the
        /// optimizer automatically calls compute()).
        /// <para>Only valid with an HxOptimizer instance.</para>
        /// </summary>
        /// <returns>the value</returns>
        public HxCollection GetCollectionValue()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().GetCollectionValue(this);
        }

        /// <summary>
        /// Returns the value of the expression of type array in the current solution.
        ///
        /// During the "run" phase, the value is up-to-date if the compute() method is
        /// called right before. This means calling an expression's value
        /// getter after a variable has been modified won't return the
        /// expression's value as it is computed when the variable is modified. Hence,
        /// the compute() method is required to update the expression
        /// value.
        ///
        /// Note that after the "run" phase, the value is always up-to-date (the
        /// optimizer automatically calls compute()).
        /// <para>Only valid with an HxOptimizer instance.</para>
        /// </summary>
        /// <returns>the value</returns>
        public HxArray GetArrayValue()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().GetArrayValue(this);
        }

        /// <summary>
        /// Returns the external context of a function.
        ///
        /// External context is a tool to interact between the optimizer and an 
        /// external function that is defined in a foreign language (C++, python...).
        /// <param>Only available for external functions.</param>
        /// </summary>
        /// <returns>the external context</returns>
        public HxExternalContext GetExternalContext()
        {
            Handle.Check();
            // The operator test must come before construction. The HxExternalContext constructor
            // reads the attributes of funcId at once, so a node that is not ExternalFun has to be
            // rejected first.
            EntryPoint.HxCheckOperator(Handle.OptimizerPtr, ExprId, (int) HxOperator.ExternalFunction);
            return new HxExternalContext(Handle, ExprId);
        }

        /// <summary>
        /// Returns true if the Boolean expression is violated, false otherwise.
        /// An expression is violated if it is a Boolean expression and its value 
        /// is evaluated 0.
        /// 
        /// Only valid with an HxOptimizer instance.
        /// </summary>
        /// <returns>true if the Boolean expression is violated, false otherwise</returns>
        public bool IsViolated()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().IsViolated(this);
        }

        /// <summary>
        /// Returns true if the value of the expression is undefined, false otherwise.
        /// 
        /// Only valid with an HxOptimizer instance.
        /// </summary>
        /// <returns>true if the value of the expression is undefined, false otherwise</returns>
        public bool IsUndefined()
        {
            Handle.Check();
            return Handle.Optimizer.GetSolution().IsUndefined(this);
        }

        /// <summary>
        /// Defines the expression name.
        /// </summary>
        /// <param name="name">the name</param>
        public void SetName(string name)
        {
            Handle.Check();
            EntryPoint.HxExprSetName(Handle.OptimizerPtr, ExprId, EntryPoint.EncodeStringNoNull(name));
        }

        /// <summary>
        /// Returns true if the expression has a name, false otherwise.
        /// </summary>
        /// <returns>the boolean flag</returns>
        public bool IsNamed()
        {
            Handle.Check();
            // A null buffer of length 0 is passed and only the returned count is used. A positive
            // count means a name is set; 0 means none.
            return EntryPoint.HxExprName(Handle.OptimizerPtr, ExprId, null, 0) > 0;
        }

        /// <summary>
        /// Returns the expression name.
        /// </summary>
        /// <returns>the expression name</returns>
        public string GetName()
        {
            Handle.Check();
            // The name is fetched through RetrieveString with this optimizer pointer and id.
            // ToString below follows the same path for the text form of the node.
            return EntryPoint.RetrieveString(EntryPoint.HxExprName, Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// Returns the expression as string.
        /// </summary>
        /// <returns>the expression as string</returns>
        public override string ToString()
        {
            Handle.Check();
            // Check runs first, so ToString on an expression of a disposed optimizer throws.
            // String interpolation and debugger displays that call ToString throw as well.
            return EntryPoint.RetrieveString(EntryPoint.HxExprToString, Handle.OptimizerPtr, ExprId);
        }

        /// <summary>
        /// <param>Return the hashcode of the HxExpression.</param>
        /// </summary>
        /// <returns>the hashcode</returns>
        public override int GetHashCode()
        {
            // GetHashCode does not call Check. It keeps returning the same value after disposal,
            // so entries in hash-based collections stay reachable. The handle part is HxHandle's
            // default identity hash.
            int hashCode = Handle.GetHashCode();
            // Example: a handle hash of 2 and ExprId 5 give 2 * 397 ^ 5 = 794 ^ 5 = 799. The
            // multiplication wraps on overflow in the default unchecked context. Equal handle
            // object and equal id always give equal hashes, which keeps this consistent with
            // Equals.
            hashCode = (hashCode * 397) ^ this.ExprId;
            return hashCode;
        }

        /// <summary>
        /// <param>Return true if the object idexpr is the same, false otherwise.</param>
        /// </summary>
        /// <param name="obj">Object idExpr </param>
        /// <returns>the boolean flag</returns>
        public override bool Equals(object obj)
        {
            // obj is typed as object here, so the null test is a reference test and does not reach
            // the overloaded ==. The exact type test means an instance of a derived type never
            // equals a plain HxExpression.
            if (obj == null) return false;
            else if (obj.GetType() != this.GetType()) return false;
            return Equals((HxExpression) obj);
        }

        /// <summary>
        /// <param>Return true if the object idExpr is the same, false otherwise.</param>
        /// </summary>
        /// <param name="obj">Object idExpr </param>
        /// <returns>the boolean flag</returns>
        public bool Equals(HxExpression obj)
        {
            // Equality is handle identity plus id, because object.Equals falls back to reference
            // equality for HxHandle. Two wrappers on different HxHandle copies are unequal even
            // with the same id. Use Equals to compare wrappers, since == builds an Eq node.
            return object.Equals(this.Handle, obj.Handle) && this.ExprId == obj.ExprId;
        }

        /// <summary>
        /// The model is taken from the operand. GetModel runs Handle.Check, so an operand of a
        /// disposed optimizer throws before any node is created.
        /// </summary>
        private static HxExpression CreateUnaryExpression(HxOperator op, HxExpression expr)
        {
            return expr.GetModel().CreateExpression(op, expr);
        }

        /// <summary>
        /// The model comes from expr1. Whether expr2 belongs to the same model is left to
        /// CreateExpression.
        /// </summary>
        private static HxExpression CreateBinaryExpression(HxOperator op, HxExpression expr1, HxExpression expr2)
        {
            return expr1.GetModel().CreateExpression(op, expr1, expr2);
        }

        private static HxExpression CreateBinaryExpression(HxOperator op, HxExpression expr1, long expr2)
        {
            return expr1.GetModel().CreateExpression(op, expr1, expr2);
        }

        private static HxExpression CreateBinaryExpression(HxOperator op, HxExpression expr1, double expr2)
        {
            return expr1.GetModel().CreateExpression(op, expr1, expr2);
        }

        /// <summary>
        /// With a constant on the left, the model is taken from expr2, but the operands are passed
        /// on in the order written. 5 - x becomes Sub(5, x), not Sub(x, 5).
        /// </summary>
        private static HxExpression CreateBinaryExpression(HxOperator op, long expr1, HxExpression expr2)
        {
            return expr2.GetModel().CreateExpression(op, expr1, expr2);
        }

        private static HxExpression CreateBinaryExpression(HxOperator op, double expr1, HxExpression expr2)
        {
            return expr2.GetModel().CreateExpression(op, expr1, expr2);
        }


        /// <summary>
        /// Returns an expression that is the sum of two expressions.
        ///
        /// If you need to sum several expressions, you should use the 
        /// HxModel::Sum function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator +(HxExpression expr1, HxExpression expr2)
        {
            // Every + builds a new two-operand Sum node. a + b + c nests as Sum(Sum(a, b), c)
            // because C# evaluates + from left to right.
            return CreateBinaryExpression(HxOperator.Sum, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the sum of two expressions.
        ///
        /// If you need to sum several expressions, you should use the 
        /// HxModel::Sum function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator +(HxExpression expr1, long expr2)
        {
            // An int literal binds to this long overload, not the double one, because long
            // converts implicitly to double but not the reverse. So x + 1 gives an integer
            // constant and x + 1.0 a float one.
            return CreateBinaryExpression(HxOperator.Sum, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the sum of two expressions.
        ///
        /// If you need to sum several expressions, you should use the 
        /// HxModel::Sum function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator +(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Sum, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the sum of two expressions.
        ///
        /// If you need to sum several expressions, you should use the 
        /// HxModel::Sum function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator +(long expr1, HxExpression expr2)
        {
            // The constant stays the first operand, so 3 + x is Sum(3, x).
            return CreateBinaryExpression(HxOperator.Sum, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the sum of two expressions.
        ///
        /// If you need to sum several expressions, you should use the 
        /// HxModel::Sum function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator +(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Sum, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the subtraction of two expressions.
        ///
        /// If you need to subtract several expressions, consider nesting subtractions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator -(HxExpression expr1, HxExpression expr2)
        {
            // The operand order is kept exactly as written, since subtraction is not commutative.
            // a - b - c nests as Sub(Sub(a, b), c).
            return CreateBinaryExpression(HxOperator.Sub, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the subtraction of two expressions.
        ///
        /// If you need to subtract several expressions, consider nesting subtractions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator -(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Sub, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the subtraction of two expressions.
        ///
        /// If you need to subtract several expressions, consider nesting subtractions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator -(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Sub, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the subtraction of two expressions.
        ///
        /// If you need to subtract several expressions, consider nesting subtractions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator -(long expr1, HxExpression expr2)
        {
            // 10 - x is built as Sub(10, x) with the constant first.
            return CreateBinaryExpression(HxOperator.Sub, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the subtraction of two expressions.
        ///
        /// If you need to subtract several expressions, consider nesting subtractions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator -(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Sub, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the product of two expressions.
        ///
        /// If you need to multiply several expressions, use the 
        /// HxModel::Prod function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator *(HxExpression expr1, HxExpression expr2)
        {
            // x * y * z nests as Prod(Prod(x, y), z), one new node per operator.
            return CreateBinaryExpression(HxOperator.Prod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the product of two expressions.
        ///
        /// If you need to multiply several expressions, use the 
        /// HxModel::Prod function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator *(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Prod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the product of two expressions.
        ///
        /// If you need to multiply several expressions, use the 
        /// HxModel::Prod function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator *(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Prod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the product of two expressions.
        ///
        /// If you need to multiply several expressions, use the 
        /// HxModel::Prod function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator *(long expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Prod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the product of two expressions.
        ///
        /// If you need to multiply several expressions, use the 
        /// HxModel::Prod function.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator *(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Prod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the division of two expressions.
        ///
        /// If you need to make the division of several expressions, nest divisions.
        ///
        /// A division by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator /(HxExpression expr1, HxExpression expr2)
        {
            // This wrapper does no zero test. A zero divisor is passed on like any other operand.
            return CreateBinaryExpression(HxOperator.Div, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the division of two expressions.
        ///
        /// If you need to make the division of several expressions, nest divisions.
        ///
        /// A division by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator /(HxExpression expr1, long expr2)
        {
            // x / 0 is built here like any other constant division, with no check on the constant.
            return CreateBinaryExpression(HxOperator.Div, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the division of two expressions.
        ///
        /// If you need to make the division of several expressions, nest divisions.
        ///
        /// A division by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator /(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Div, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the division of two expressions.
        ///
        /// If you need to make the division of several expressions, nest divisions.
        ///
        /// A division by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator /(long expr1, HxExpression expr2)
        {
            // The constant is the dividend: 6 / x is Div(6, x).
            return CreateBinaryExpression(HxOperator.Div, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the division of two expressions.
        ///
        /// If you need to make the division of several expressions, nest divisions.
        ///
        /// A division by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator /(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Div, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the remainder of the division of two expressions.
        ///
        /// If you need to chain remainders, nest them.
        ///
        /// A modulo by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator %(HxExpression expr1, HxExpression expr2)
        {
            // % is declared only for expression and long operands. A double literal on either side
            // binds to none of these overloads.
            return CreateBinaryExpression(HxOperator.Mod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the remainder of the division of two expressions.
        ///
        /// If you need to chain remainders, nest them.
        ///
        /// A modulo by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator %(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Mod, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the remainder of the division of two expressions.
        ///
        /// If you need to chain remainders, nest them.
        ///
        /// A modulo by 0 will throw an exception.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator %(long expr1, HxExpression expr2)
        {
            // The constant stays first: 7 % x is Mod(7, x).
            return CreateBinaryExpression(HxOperator.Mod, expr1, expr2);
        }

        /// <summary>
        /// Returns the not expression.
        ///
        /// If you need to not a boolean expression, use the \link HxModel::Not() HxModel::Not() \endlink function.
        /// </summary>
        /// <param name="expr">the expression</param>
        /// <returns>the resulting expression</returns>
        public static HxExpression operator !(HxExpression expr)
        {
            // ! builds a Not node. It is not a C# boolean negation and never yields a bool.
            return CreateUnaryExpression(HxOperator.Not, expr);
        }

        /// <summary>
        /// Returns an expression that represents the and of two expressions.
        ///
        /// If you need to make the and operation of several expressions, nest them.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator &(HxExpression expr1, HxExpression expr2)
        {
            // & and | build And and Or nodes. No true or false operators are declared, so && and
            // || cannot be applied to expressions.
            return CreateBinaryExpression(HxOperator.And, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the or of two expressions.
        ///
        /// If you need to make the or operation of several expressions, nest them.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator |(HxExpression expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Or, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the xor of two expressions.
        ///
        /// If you need to make the xor operation of several expressions, nest them.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator ^(HxExpression expr1, HxExpression expr2)
        {
            // ^ builds an Xor node between two expressions. No constant overloads exist for the
            // logical operators.
            return CreateBinaryExpression(HxOperator.Xor, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the equality comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator ==(HxExpression expr1, HxExpression expr2)
        {
            // == builds an Eq node and returns an expression, never a bool. expr == null resolves
            // to this overload too, so null and identity tests need a cast to object or
            // ReferenceEquals.
            return CreateBinaryExpression(HxOperator.Eq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the equality comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator ==(HxExpression expr1, long expr2)
        {
            // x == 3 builds Eq(x, 3).
            return CreateBinaryExpression(HxOperator.Eq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the equality comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator ==(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Eq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the equality comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator ==(long expr1, HxExpression expr2)
        {
            // The constant stays first: 3 == x builds Eq(3, x).
            return CreateBinaryExpression(HxOperator.Eq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the equality comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator ==(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Eq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the difference comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator !=(HxExpression expr1, HxExpression expr2)
        {
            // Like ==, != builds a Neq node and never yields a bool. C# requires == and != to be
            // declared in pairs.
            return CreateBinaryExpression(HxOperator.Neq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the difference comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator !=(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Neq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the difference comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator !=(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Neq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the difference comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator !=(long expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Neq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the difference comparison of two expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator !=(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Neq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >=(HxExpression expr1, HxExpression expr2)
        {
            // The operand order is kept: 3 >= x is Geq(3, x) and is not rewritten as Leq(x, 3).
            return CreateBinaryExpression(HxOperator.Geq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >=(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Geq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >=(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Geq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >=(long expr1, HxExpression expr2)
        {
            // The constant becomes the first operand of Geq.
            return CreateBinaryExpression(HxOperator.Geq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >=(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Geq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <=(HxExpression expr1, HxExpression expr2)
        {
            // C# requires <= and >=, and < and >, to be declared in pairs, so every comparison
            // overload here has a mirror with the same operand kinds.
            return CreateBinaryExpression(HxOperator.Leq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <=(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Leq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <=(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Leq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <=(long expr1, HxExpression expr2)
        {
            // 3 <= x builds Leq(3, x), with the constant first.
            return CreateBinaryExpression(HxOperator.Leq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower or equal comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <=(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Leq, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >(HxExpression expr1, HxExpression expr2)
        {
            // Gt is the strict form and is separate from Geq.
            return CreateBinaryExpression(HxOperator.Gt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Gt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Gt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >(long expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Gt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the greater comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator >(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Gt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <(HxExpression expr1, HxExpression expr2)
        {
            // Lt is the strict form and is separate from Leq.
            return CreateBinaryExpression(HxOperator.Lt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <(HxExpression expr1, long expr2)
        {
            return CreateBinaryExpression(HxOperator.Lt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <(HxExpression expr1, double expr2)
        {
            return CreateBinaryExpression(HxOperator.Lt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <(long expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Lt, expr1, expr2);
        }

        /// <summary>
        /// Returns an expression that is the lower comparison of two 
        /// expressions.
        /// </summary>
        /// <param name="expr1">the first expression</param>
        /// <param name="expr2">the second expression</param>
        /// <returns>an expression</returns>
        public static HxExpression operator <(double expr1, HxExpression expr2)
        {
            return CreateBinaryExpression(HxOperator.Lt, expr1, expr2);
        }

        /// <summary>
        /// Index egal constant then return the Expresion array[constant].
        /// </summary>
        /// <param name="index">the constant</param>
        /// <returns>an expression</returns>
        public HxExpression this[long index]
        {
            // Every read of the indexer adds a new At node. Reading x[0] twice adds two nodes, so
            // keep the result when the same element is used again.
            get { return GetModel().CreateExpression(HxOperator.At, this, index); }
        }

        /// <summary>
        /// Index egal expression index then return the Expresion array[index].
        /// </summary>
        /// <param name="index">the expression</param>
        /// <returns>an expression</returns>
        public HxExpression this[HxExpression index]
        {
            // The index may be any expression, such as a decision. The node is created on this
            // expression's model, and the index's model is not checked here.
            get { return GetModel().CreateExpression(HxOperator.At, this, index); }
        }

        /// <summary>
        /// Return the two-dimension element: array[index1][index2].
        /// </summary>
        /// <param name="index1">the expression</param>
        /// <param name="index2">the expression</param>
        /// <returns>an expression</returns>
        public HxExpression this[HxExpression index1, HxExpression index2]
        {
            // Both indices go into one At node with three operands, not into nested At nodes. x[i,
            // j] is At(x, i, j).
            get { return GetModel().CreateExpression(HxOperator.At, this, index1, index2); }
        }

        /// <summary>
        /// Return the two-dimension element: array[index1][index2].
        /// </summary>
        /// <param name="index1">an expression</param>
        /// <param name="index2">a constant</param>
        /// <returns>an expression</returns>
        public HxExpression this[HxExpression index1, long index2]
        {
            // Mixed indices keep their positions: x[i, 2] is At(x, i, 2).
            get { return GetModel().CreateExpression(HxOperator.At, this, index1, index2); }
        }

        /// <summary>
        /// Return the two-dimension element: array[index1][index2].
        /// </summary>
        /// <param name="index1">a constant</param>
        /// <param name="index2">an expression</param>
        /// <returns>an expression</returns>
        public HxExpression this[long index1, HxExpression index2]
        {
            // x[2, j] is At(x, 2, j), with the constant as the first index.
            get { return GetModel().CreateExpression(HxOperator.At, this, index1, index2); }
        }

        /// <summary>
        /// Return the two-dimension element: array[index1][index2].
        /// </summary>
        /// <param name="index1">a constant</param>
        /// <param name="index2">a constant</param>
        /// <returns>an expression</returns>
        public HxExpression this[long index1, long index2]
        {
            // Both constants are passed as they are, so x[1, 2] is At(x, 1, 2).
            get { return GetModel().CreateExpression(HxOperator.At, this, index1, index2); }
        }
    }
}
