using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Garlera.Optimizer
{
/// <summary>
///  An instance of Garlera model content internally stored in the optimizer, such as variables and constraints.
///  <para>Models are handled in C# through expressions. Expressions are expressed with operators. </para>
///  <para>A model is not directly constructed from the class <see cref="HxModel"/>. 
///  It is constructed from an instance of the optimizer through the method <see cref="GarleraOptimizer.GetModel"/> </para>
/// </summary>
/// <see cref="GarleraOptimizer.GetModel"/>
/// <see cref="HxExpression"/>
public class HxModel
{
    /// <summary>
    /// Every HxExpression created by this model is given this same handle object; CheckSameModel
    /// relies on that identity.
    /// </summary>
    private readonly HxHandle handle;

    internal HxModel(HxHandle handle)
    {
        this.handle = handle;
    }

    /// <summary>
    /// A null expression passes this check; the caller deals with it afterwards. Handles are
    /// compared by reference, so an expression passes only if it was created from this very handle.
    /// </summary>
    internal void CheckSameModel(HxExpression expr)
    {
        if ((object) expr != null && !ReferenceEquals(expr.Handle, handle))
            throw new HxException((int) HxErrorCode.Api, "HxModel", 0, "CheckSameModel",
                "The given element does not belong to the same GarleraOptimizer instance");
    }

    /// <summary>
    /// Gets the optimizer instance which contains this model.
    /// </summary>
    /// <returns>The optimizer instance which contains this model</returns>
    public GarleraOptimizer GetOptimizer()
    {
        return handle.Optimizer;
    }

    /// <summary>
    /// Creates an expression of type int with given value.
    /// </summary>
    /// <param name="value">long</param>
    /// <returns>An expression with type int, referred as a constant</returns>
    public HxExpression CreateConstant(long value)
    {
        handle.Check();
        return new HxExpression(handle, EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, value));
    }

    /// <summary>
    /// Creates an expression of type float with given value.
    /// </summary>
    /// <param name="value">double</param>
    /// <returns>An expression with type float, referred as a constant</returns>
    public HxExpression CreateConstant(double value)
    {
        handle.Check();
        return new HxExpression(handle, EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, value));
    }

    /// <summary>
    /// Create an expression array of type int with given values.
    /// </summary>
    /// <param name="values">An array of long</param>
    /// <returns>An expression array of type int, referred as a constant</returns>
    public HxExpression CreateConstArray(long[] values)
    {
        handle.Check();
        // values.Length is read before the native call, so a null array throws
        // NullReferenceException here. An empty array passes a length of 0.
        return new HxExpression(handle,
            EntryPoint.HxCreateIntConstArray(handle.OptimizerPtr, values, values.Length));
    }

    /// <summary>
    /// Create an expression array of type float with given values.
    /// </summary>
    /// <param name="values">An array of double</param>
    /// <returns>An expression array of type float, referred as a constant</returns>
    public HxExpression CreateConstArray(double[] values)
    {
        handle.Check();
        return new HxExpression(handle,
            EntryPoint.HxCreateDoubleConstArray(handle.OptimizerPtr, values, values.Length));
    }

    /// <summary>
    /// Creates an expression with an operator which has no operand.
    /// </summary>
    /// <param name="op">Operator with no operand</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op)
    {
        handle.Check();
        return new HxExpression(handle, EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op));
    }

    /// <summary>
    /// Creates an expression with an operator and one operand.
    /// </summary>
    /// <param name="op">Operator with one operand</param>
    /// <param name="a">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a)
    {
        handle.Check();
        CheckSameModel(a);
        // A null a passes CheckSameModel and then throws NullReferenceException on a.ExprId,
        // before any native call.
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator and two operands.
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, HxExpression b)
    {
        handle.Check();
        CheckSameModel(a);
        CheckSameModel(b);
        var exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, b.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator and three operands.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">An expression</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, HxExpression b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(a);
        CheckSameModel(b);
        CheckSameModel(c);
        var exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, b.ExprId, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator and one constant expression of type int.
    /// </summary>
    /// <param name="op">Operator with one operand</param>
    /// <param name="a">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a)
    {
        handle.Check();
        // Each literal is turned into its own constant expression before the operator node is
        // made. Example: Sum(x, 3) asks the engine for a constant 3 and then for the sum.
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator and two constant expressions of type int.
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">Long</param>
    /// <param name="b">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a, long b)
    {
        handle.Check();
        // Constants are created in operand order a then b, so their ids follow that order.
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int tmpB = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, tmpB);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has two operands, with the first operand a constant expression of type int.
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">Long</param>
    /// <param name="b">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a, HxExpression b)
    {
        handle.Check();
        CheckSameModel(b);
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, b.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has two operands, with the second operand a constant expression of type int.
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, long b)
    {
        handle.Check();
        CheckSameModel(a);
        int tmpB = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, tmpB);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has three operands, with all three operands being constant expressions of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Long</param>
    /// <param name="b">Long</param>
    /// <param name="c">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a, long b, long c)
    {
        handle.Check();
        // Constants are created in operand order a, b, c, before the operator node.
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int tmpB = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, b);
        int tmpC = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, tmpB, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has three operands, with the first and second operands being constant expressions of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Long</param>
    /// <param name="b">Long</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a, long b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(c);
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int tmpB = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, tmpB, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has three operands, with the first and third operands being constant expressions of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Long</param>
    /// <param name="b">An expression</param>
    /// <param name="c">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a, HxExpression b, long c)
    {
        handle.Check();
        CheckSameModel(b);
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int tmpC = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, b.ExprId, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has three operands, with the first operand being a constant expression of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Long</param>
    /// <param name="b">An expression</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, long a, HxExpression b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(b);
        CheckSameModel(c);
        int tmpA = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, a);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, b.ExprId, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has three operands, with the second and third operands being constant expressions of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">Long</param>
    /// <param name="c">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, long b, long c)
    {
        handle.Check();
        CheckSameModel(a);
        int tmpB = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, b);
        int tmpC = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, tmpB, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with operator that has three operands, with the second operand being a constant expression of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">Long</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, long b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(a);
        CheckSameModel(c);
        int tmpB = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, tmpB, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Creates an expression with an operator to CreateExpression with the operator having three operands, with the third operand being a constant expression of type int.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">An expression</param>
    /// <param name="c">Long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, HxExpression b, long c)
    {
        handle.Check();
        CheckSameModel(a);
        CheckSameModel(b);
        int tmpC = EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, b.ExprId, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator that has one operand, with the corresponding operand being a constant expression of type float. 
    /// </summary>
    /// <param name="op">Operator with one operand</param>
    /// <param name="a">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a)
    {
        handle.Check();
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with an operator with two operands, the corresponding operands being constant expressions of type float. 
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">Double</param>
    /// <param name="b">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a, double b)
    {
        handle.Check();
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int tmpB = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, tmpB);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator being a constant float operand and an expression operand.
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">Double</param>
    /// <param name="b">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a, HxExpression b)
    {
        handle.Check();
        CheckSameModel(b);
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, b.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator being an expression operand and a constant float operand.
    /// </summary>
    /// <param name="op">Operator with two operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, double b)
    {
        handle.Check();
        CheckSameModel(a);
        int tmpB = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, tmpB);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator of constant float operands.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Double</param>
    /// <param name="b">Double</param>
    /// <param name="c">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a, double b, double c)
    {
        handle.Check();
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int tmpB = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, b);
        int tmpC = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, tmpB, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with the operator having three operands, the first and second operands being constant floats.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Double</param>
    /// <param name="b">Double</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a, double b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(c);
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int tmpB = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, tmpB, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with the operator having three operands, the first and third operands being constant floats.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Double</param>
    /// <param name="b">An expression</param>
    /// <param name="c">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a, HxExpression b, double c)
    {
        handle.Check();
        CheckSameModel(b);
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int tmpC = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, b.ExprId, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with the operator having three operands, the first operand being a constant float.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">Double</param>
    /// <param name="b">An expression</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, double a, HxExpression b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(b);
        CheckSameModel(c);
        int tmpA = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, a);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, tmpA, b.ExprId, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with the operator having three operands, the second and third operands being constant floats.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">Double</param>
    /// <param name="c">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, double b, double c)
    {
        handle.Check();
        CheckSameModel(a);
        int tmpB = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, b);
        int tmpC = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, tmpB, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with the operator having three operands, the second operand being a constant float.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">Double</param>
    /// <param name="c">An expression</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, double b, HxExpression c)
    {
        handle.Check();
        CheckSameModel(a);
        CheckSameModel(c);
        int tmpB = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, b);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, tmpB, c.ExprId);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator to CreateExpression with the operator having three operands, the third operand being a constant float.
    /// </summary>
    /// <param name="op">Operator with three operands</param>
    /// <param name="a">An expression</param>
    /// <param name="b">An expression</param>
    /// <param name="c">Double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, HxExpression a, HxExpression b, double c)
    {
        handle.Check();
        CheckSameModel(a);
        CheckSameModel(b);
        int tmpC = EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, c);
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op, a.ExprId, b.ExprId, tmpC);
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator and a collection of expressions as operands.
    /// </summary>
    /// <param name="op">Operator with n operands</param>
    /// <param name="operands">Collection of expressions</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, IEnumerable<HxExpression> operands)
    {
        handle.Check();
        // The node is created before iterating and operands are attached one at a time. An empty
        // collection gives the operator with no operands, the same as CreateExpression(op). An
        // operand from another model throws after the earlier ones were attached, and the node
        // already created remains.
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op);
        // The sequence is enumerated exactly once here, so a lazy sequence is evaluated at this
        // point.
        foreach (HxExpression operand in operands)
        {
            CheckSameModel(operand);
            EntryPoint.HxExprAddOperand(handle.OptimizerPtr, exprId, operand.ExprId);
        }

        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator and a collection of long as operands.
    /// </summary>
    /// <param name="op">Operator with n operands</param>
    /// <param name="operands">IEnumerable of long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, IEnumerable<long> operands)
    {
        handle.Check();
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op);
        foreach (long operand in operands)
        {
            // One constant is created per element and attached immediately, preserving the element
            // order.
            EntryPoint.HxExprAddOperand(handle.OptimizerPtr, exprId,
                EntryPoint.HxCreateIntConstant(handle.OptimizerPtr, operand));
        }

        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator and a collection of double as operands.
    /// </summary>
    /// <param name="op">Operator with n operands</param>
    /// <param name="operands">IEnumerable of double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, IEnumerable<double> operands)
    {
        handle.Check();
        int exprId = EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) op);
        foreach (double operand in operands)
        {
            EntryPoint.HxExprAddOperand(handle.OptimizerPtr, exprId,
                EntryPoint.HxCreateDoubleConstant(handle.OptimizerPtr, operand));
        }

        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Create an expression with an operator and an array of expressions as operands .
    /// </summary>
    /// <param name="op">Operator with n operands</param>
    /// <param name="operands">Array of expressions</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, params HxExpression[] operands)
    {
        // The cast selects the IEnumerable overload; without it, this call would resolve back to
        // this params overload.
        return CreateExpression(op, (IEnumerable<HxExpression>) operands);
    }

    /// <summary>
    /// Create an expression with an operator and an array of long as operands.
    /// </summary>
    /// <param name="op">Operator with n operands</param>
    /// <param name="operands">Array of long</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, params long[] operands)
    {
        // The cast selects the IEnumerable<long> overload instead of this params overload.
        return CreateExpression(op, (IEnumerable<long>) operands);
    }

    /// <summary>
    /// Create an expression with an operator and an array of double as operands .
    /// </summary>
    /// <param name="op">Operator with n operands</param>
    /// <param name="operands">Array of double</param>
    /// <returns>An expression</returns>
    public HxExpression CreateExpression(HxOperator op, params double[] operands)
    {
        // The cast selects the IEnumerable<double> overload instead of this params overload.
        return CreateExpression(op, (IEnumerable<double>) operands);
    }

    /// <summary>
    /// Creates an expression of type int corresponds to the custom function defined by the HxIntExternalFunction and referred as external.
    ///
    /// Similarly to iif, an external int definition is given by a class which inherits HxIntExternalFunction which can be used 
    /// as a model descriptor.
    /// </summary>
    /// <param name="function">An object representing an external function</param>
    /// <returns>An expression of type int which corresponds to the ouput of the custom function</returns>
    public HxExpression CreateIntExternalFunction(HxIntExternalFunction function)
    {
        handle.Check();
        // This delegate is handed to native code as a function pointer. Every exception is caught
        // inside it because a managed exception must not unwind through native frames.
        EntryPoint.IntNativeFunctionHook hook = (optimizerPtr, arguments, userData) =>
        {
            try
            {
                // A handle scoped to this one call, built from the model's handle. The using block
                // disposes it whether the function returns or throws.
                using (var optimizerHandle = new HxHandle(handle))
                    return function(new HxExternalArgumentValues(optimizerHandle, arguments));
            }
            catch (Exception e)
            {
                // The exception is pinned in a GCHandle so it can pass through native code as an
                // IntPtr and stay reachable meanwhile. It is not freed here.
                var exceptionHandle = GCHandle.Alloc(e);
                // The engine receives both the message text and the handle to the exception
                // object.
                EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(exceptionHandle));
                // The value only satisfies the delegate signature after the interrupt has been
                // raised.
                return 0;
            }
        };

        // Native code holds only a function pointer, which does not keep the delegate alive.
        // Storing the delegate in the optimizer's Hooks keeps it reachable for the optimizer's
        // lifetime. This happens before the pointer is handed out, and entries are never removed
        // here, so each call adds one more.
        handle.Optimizer.Hooks.Add(hook);
        // IntPtr.Zero is passed as user data because everything the hook needs is captured by the
        // closure.
        return new HxExpression(handle,
            EntryPoint.HxCreateIntExternalFunction(handle.OptimizerPtr, hook, IntPtr.Zero));
    }

    /// <summary>
    /// Creates an expression of type float corresponds to the custom function defined by the HxDoubleExternalFunction and referred as external.
    ///
    /// Similarly to iif, an external double definition is given by a class which inherits HxDoubleExternalFunction which can be used 
    /// as a model descriptor.
    /// </summary>
    /// <param name="function">An object representing an external function</param>
    /// <returns>An expression of type float which corresponds to the ouput of the custom function</returns>
    public HxExpression CreateDoubleExternalFunction(HxDoubleExternalFunction function)
    {
        handle.Check();
        EntryPoint.DoubleNativeFunctionHook hook = (optimizerPtr, arguments, userData) =>
        {
            // Same exception handling as the int hook; here 0.0 is returned after an interrupt.
            try
            {
                using (var optimizerHandle = new HxHandle(handle))
                    return function(new HxExternalArgumentValues(optimizerHandle, arguments));
            }
            catch (Exception e)
            {
                var exceptionHandle = GCHandle.Alloc(e);
                EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(exceptionHandle));
                return 0.0;
            }
        };

        // Kept reachable for the same reason as the int hook.
        handle.Optimizer.Hooks.Add(hook);
        return new HxExpression(handle,
            EntryPoint.HxCreateDoubleExternalFunction(handle.OptimizerPtr, hook, IntPtr.Zero));
    }

    /// <summary>
    /// Creates an expression of type float corresponds to the custom function defined by the HxDoubleExternalFunction and referred as external.
    ///
    /// Similarly to iif, an external double definition is given by a class which inherits HxDoubleExternalFunction which can be used 
    /// as a model descriptor.
    /// </summary>
    /// <param name="function">An object representing an external function</param>
    /// <param name="gradient">An object representing the gradient (derivatives of each variadic arguments)</param>
    /// <returns>An expression of type float which corresponds to the ouput of the custom function</returns>
    public HxExpression CreateDoubleExternalFunction(HxDoubleExternalFunction function,
        HxDoubleExternalGradient gradient)
    {
        handle.Check();
        EntryPoint.DoubleNativeFunctionHook funcHook = (optimizerPtr, arguments, userData) =>
        {
            try
            {
                using (var optimizerHandle = new HxHandle(handle))
                    return function(new HxExternalArgumentValues(optimizerHandle, arguments));
            }
            catch (Exception e)
            {
                var exceptionHandle = GCHandle.Alloc(e);
                EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(exceptionHandle));
                return 0.0;
            }
        };
        EntryPoint.DoubleNativeGradientHook gradHook = (optimizerPtr, arguments, result, userData) =>
        {
            // The result array is cleared before the try. If the gradient throws, result then
            // holds no derivatives rather than values left from an earlier call.
            EntryPoint.HxArrayClear(result);
            try
            {
                using (var optimizerHandle = new HxHandle(handle))
                {
                    // Derivatives are appended in the order the delegate returns them. A null
                    // array makes the foreach throw NullReferenceException, which the catch below
                    // turns into an interrupt.
                    double[] derivatives = gradient(new HxExternalArgumentValues(optimizerHandle, arguments));
                    foreach (double derivative in derivatives)
                    {
                        EntryPoint.HxArrayAddDouble(result, derivative);
                    }
                }
            }
            catch (Exception e)
            {
                // No value is returned on failure. The cleared result array is left as is and the
                // interrupt reports the exception.
                var exceptionHandle = GCHandle.Alloc(e);
                EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(exceptionHandle));
            }
        };

        // Both delegates must stay reachable, since the engine holds a pointer to each of them.
        // This call therefore adds two entries to Hooks.
        handle.Optimizer.Hooks.Add(funcHook);
        handle.Optimizer.Hooks.Add(gradHook);
        return new HxExpression(handle,
            EntryPoint.HxCreateDoubleExternalFunctionWithGradient(handle.OptimizerPtr, funcHook, gradHook,
                IntPtr.Zero));
    }

    /// <summary>
    /// Creates an expression array of type int corresponds to the custom function defined by the HxIntArrayExternalFunction and referred as external.
    ///
    /// Similarly to iif, an external Int array definition is given by a class which inherits HxIntArrayExternalFunction which can be used 
    /// as a model descriptor.
    /// </summary>
    /// <param name="function">An object representing an external function</param>
    /// <returns>An expression of type int which corresponds to the ouput of the custom function</returns>
    public HxExpression CreateIntArrayExternalFunction(HxIntArrayExternalFunction function)
    {
        handle.Check();
        EntryPoint.ArrayNativeFunctionHook hook = (optimizerPtr, arguments, result, userData) =>
        {
            // Cleared before the try, so an exception leaves the result array empty.
            EntryPoint.HxArrayClear(result);
            try
            {
                using (var optimizerHandle = new HxHandle(handle))
                {
                    // Values are copied one by one in returned order. A null return throws inside
                    // the foreach and is caught below.
                    long[] values = function(new HxExternalArgumentValues(optimizerHandle, arguments));
                    foreach (long operand in values)
                    {
                        EntryPoint.HxArrayAddInt(result, operand);
                    }
                }
            }
            catch (Exception e)
            {
                var exceptionHandle = GCHandle.Alloc(e);
                EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(exceptionHandle));
            }
        };

        // Kept reachable for the same reason as the other hooks.
        handle.Optimizer.Hooks.Add(hook);
        return new HxExpression(handle,
            EntryPoint.HxCreateIntArrayExternalFunction(handle.OptimizerPtr, hook, IntPtr.Zero));
    }

    /// <summary>
    /// Creates an expression array of type float corresponds to the custom function defined by the HxDoubleArrayExternalFunction and referred as external.
    ///
    /// Similarly to iif, an external double array definition is given by a class which inherits HxDoubleArrayExternalFunction which can be used 
    /// as a model descriptor.
    /// </summary>
    /// <param name="function">An object representing an external function</param>
    /// <returns>An expression of type float which corresponds to the ouput of the custom function</returns>
    public HxExpression CreateDoubleArrayExternalFunction(HxDoubleArrayExternalFunction function)
    {
        handle.Check();
        EntryPoint.ArrayNativeFunctionHook hook = (optimizerPtr, arguments, result, userData) =>
        {
            // Cleared before the try, so an exception leaves the result array empty.
            EntryPoint.HxArrayClear(result);
            try
            {
                using (var optimizerHandle = new HxHandle(handle))
                {
                    double[] values = function(new HxExternalArgumentValues(optimizerHandle, arguments));
                    foreach (double operand in values)
                    {
                        EntryPoint.HxArrayAddDouble(result, operand);
                    }
                }
            }
            catch (Exception e)
            {
                var exceptionHandle = GCHandle.Alloc(e);
                EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(exceptionHandle));
            }
        };

        // Kept reachable for the same reason as the other hooks.
        handle.Optimizer.Hooks.Add(hook);
        return new HxExpression(handle,
            EntryPoint.HxCreateDoubleArrayExternalFunction(handle.OptimizerPtr, hook, IntPtr.Zero));
    }

    /// <summary>
    /// Creates a lambda function expression with no parameter.
    /// </summary>
    /// <param name="functor">A functor taking no argument</param>
    /// <returns>Created lambda expression</returns>
    public HxExpression CreateLambdaFunction(HxLambdaFunction0 functor)
    {
        handle.Check();
        // The Lambda node is created first. Its operands are the argument expressions in order,
        // followed by the body as the last operand.
        HxExpression lambdaExpr = new HxExpression(handle, EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) HxOperator.LambdaFunction));
        lambdaExpr.AddOperand(functor());
        return lambdaExpr;
    }

    /// <summary>
    /// Creates a lambda function expression with one parameter.
    /// </summary>
    /// <param name="functor">A functor taking one argument</param>
    /// <returns>Created lambda expression</returns>
    public HxExpression CreateLambdaFunction(HxLambdaFunction1 functor)
    {
        handle.Check();
        HxExpression lambdaExpr = new HxExpression(handle, EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) HxOperator.LambdaFunction));
        // The argument is created and attached before functor runs, so the body the functor builds
        // can refer to it.
        HxExpression argExpr = CreateExpression(HxOperator.Argument);
        lambdaExpr.AddOperand(argExpr);
        // The body is always the last operand. Example: a one-argument lambda has the operands
        // [arg, body].
        lambdaExpr.AddOperand(functor(argExpr));
        return lambdaExpr;
    }

    /// <summary>
    /// Creates a lambda function expression with two parameter.
    /// </summary>
    /// <param name="functor">A functor taking two arguments</param>
    /// <returns>Created lambda expression</returns>
    public HxExpression CreateLambdaFunction(HxLambdaFunction2 functor)
    {
        handle.Check();
        HxExpression lambdaExpr = new HxExpression(handle, EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) HxOperator.LambdaFunction));
        // Arguments are created and attached in parameter order, so the first functor parameter is
        // operand 0. A two-argument lambda ends up with the operands [arg0, arg1, body].
        HxExpression firstArgExpr = CreateExpression(HxOperator.Argument);
        HxExpression secondArgExpr = CreateExpression(HxOperator.Argument);
        lambdaExpr.AddOperand(firstArgExpr);
        lambdaExpr.AddOperand(secondArgExpr);
        lambdaExpr.AddOperand(functor(firstArgExpr, secondArgExpr));
        return lambdaExpr;
    }

    /// <summary>
    /// Creates a lambda function expression with three parameter.
    /// </summary>
    /// <param name="functor">A functor taking three arguments</param>
    /// <returns>Created lambda expression</returns>
    public HxExpression CreateLambdaFunction(HxLambdaFunction3 functor)
    {
        handle.Check();
        // Operands end up as [arg0, arg1, arg2, body].
        HxExpression lambdaExpr = new HxExpression(handle, EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) HxOperator.LambdaFunction));
        HxExpression firstArgExpr = CreateExpression(HxOperator.Argument);
        HxExpression secondArgExpr = CreateExpression(HxOperator.Argument);
        HxExpression thirdArgExpr = CreateExpression(HxOperator.Argument);
        lambdaExpr.AddOperand(firstArgExpr);
        lambdaExpr.AddOperand(secondArgExpr);
        lambdaExpr.AddOperand(thirdArgExpr);
        lambdaExpr.AddOperand(functor(firstArgExpr, secondArgExpr, thirdArgExpr));
        return lambdaExpr;
    }

    /// <summary>
    /// Creates a lambda function expression with the given number of parameters.
    /// </summary>
    /// <param name="nbArgs">Number of expected arguments</param>
    /// <param name="functor">A functor taking arguments</param>
    /// <returns>Created lambda expression</returns>
    public HxExpression CreateLambdaFunction(int nbArgs, HxLambdaFunction functor)
    {
        handle.Check();
        HxExpression lambdaExpr = new HxExpression(handle, EntryPoint.HxCreateExpression(handle.OptimizerPtr, (int) HxOperator.LambdaFunction));
        // The Lambda node already exists at this point. A negative nbArgs throws OverflowException
        // here, and nbArgs 0 gives a lambda whose only operand is the body.
        HxExpression[] argExprs = new HxExpression[nbArgs];
        for (int i = 0; i < nbArgs; i++)
        {
            argExprs[i] = CreateExpression(HxOperator.Argument);
            lambdaExpr.AddOperand(argExprs[i]);
        }
        // The functor receives the same array whose elements were just attached, in index order.
        lambdaExpr.AddOperand(functor(argExprs));
        return lambdaExpr;
    }
    
    /// <summary> Create a boolean expression. </summary>
    public HxExpression Bool()
    {
        return CreateExpression(HxOperator.Bool);
    }


    /// <summary> Create a float expression. </summary>
    public HxExpression Float(double lb, double ub)
    {
        // The parameters are typed double, so Float(0, 10) still builds float constants for both
        // bounds.
        return CreateExpression(HxOperator.Float, lb, ub);
    }

    /// <summary> Create an int expression. </summary>
    public HxExpression Int(long lb, long ub)
    {
        // Both bounds become int constants, created lb first.
        return CreateExpression(HxOperator.Int, lb, ub);
    }

    /// <summary> Create an interval expression. </summary>
    public HxExpression Interval(long minStart, long maxEnd)
    {
        // Both bounds become int constants: minStart first, then maxEnd.
        return CreateExpression(HxOperator.Interval, minStart, maxEnd);
    }

    /// <summary> Create an optional interval expression. </summary>
    public HxExpression OptionalInterval(long minStart, long maxEnd)
    {
        return CreateExpression(HxOperator.OptionalInterval, minStart, maxEnd);
    }

    /// <summary> Create a start expression. </summary>
    public HxExpression Start(HxExpression a)
    {
        return CreateExpression(HxOperator.Start, a);
    }

    /// <summary> Create an end expression. </summary>
    public HxExpression End(HxExpression a)
    {
        return CreateExpression(HxOperator.End, a);
    }

    /// <summary> Create a length expression. </summary>
    public HxExpression Length(HxExpression a)
    {
        return CreateExpression(HxOperator.Length, a);
    }

    /// <summary> Create a presence expression. </summary>
    public HxExpression Presence(HxExpression a)
    {
        return CreateExpression(HxOperator.Presence, a);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum()
    {
        return CreateExpression(HxOperator.Sum);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Sum, operands);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Sum, operands);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(long a)
    {
        return CreateExpression(HxOperator.Sum, a);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(double a)
    {
        return CreateExpression(HxOperator.Sum, a);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Sum, a, b);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Sum, a, b);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Sum, a, b);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Sum, a, b);
    }

    /// <summary> Create a sum expression. </summary>
    public HxExpression Sum(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Sum, a, b);
    }

    /// <summary> Create a sub expression. </summary>
    public HxExpression Sub(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Sub, a, b);
    }

    /// <summary> Create a sub expression. </summary>
    public HxExpression Sub(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Sub, a, b);
    }

    /// <summary> Create a sub expression. </summary>
    public HxExpression Sub(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Sub, a, b);
    }

    /// <summary> Create a sub expression. </summary>
    public HxExpression Sub(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Sub, a, b);
    }

    /// <summary> Create a sub expression. </summary>
    public HxExpression Sub(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Sub, a, b);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod()
    {
        return CreateExpression(HxOperator.Prod);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Prod, operands);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Prod, operands);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(long a)
    {
        return CreateExpression(HxOperator.Prod, a);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(double a)
    {
        return CreateExpression(HxOperator.Prod, a);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Prod, a, b);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Prod, a, b);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Prod, a, b);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Prod, a, b);
    }

    /// <summary> Create a prod expression. </summary>
    public HxExpression Prod(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Prod, a, b);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max()
    {
        return CreateExpression(HxOperator.Max);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Max, operands);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Max, operands);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(long a)
    {
        return CreateExpression(HxOperator.Max, a);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(double a)
    {
        return CreateExpression(HxOperator.Max, a);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Max, a, b);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Max, a, b);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Max, a, b);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Max, a, b);
    }

    /// <summary> Create a max expression. </summary>
    public HxExpression Max(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Max, a, b);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min()
    {
        return CreateExpression(HxOperator.Min);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Min, operands);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Min, operands);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(long a)
    {
        return CreateExpression(HxOperator.Min, a);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(double a)
    {
        return CreateExpression(HxOperator.Min, a);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Min, a, b);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Min, a, b);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Min, a, b);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Min, a, b);
    }

    /// <summary> Create a min expression. </summary>
    public HxExpression Min(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Min, a, b);
    }

    /// <summary> Create an eq expression. </summary>
    public HxExpression Eq(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Eq, a, b);
    }

    /// <summary> Create an eq expression. </summary>
    public HxExpression Eq(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Eq, a, b);
    }

    /// <summary> Create an eq expression. </summary>
    public HxExpression Eq(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Eq, a, b);
    }

    /// <summary> Create an eq expression. </summary>
    public HxExpression Eq(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Eq, a, b);
    }

    /// <summary> Create an eq expression. </summary>
    public HxExpression Eq(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Eq, a, b);
    }

    /// <summary> Create a neq expression. </summary>
    public HxExpression Neq(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Neq, a, b);
    }

    /// <summary> Create a neq expression. </summary>
    public HxExpression Neq(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Neq, a, b);
    }

    /// <summary> Create a neq expression. </summary>
    public HxExpression Neq(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Neq, a, b);
    }

    /// <summary> Create a neq expression. </summary>
    public HxExpression Neq(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Neq, a, b);
    }

    /// <summary> Create a neq expression. </summary>
    public HxExpression Neq(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Neq, a, b);
    }

    /// <summary> Create a geq expression. </summary>
    public HxExpression Geq(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Geq, a, b);
    }

    /// <summary> Create a geq expression. </summary>
    public HxExpression Geq(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Geq, a, b);
    }

    /// <summary> Create a geq expression. </summary>
    public HxExpression Geq(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Geq, a, b);
    }

    /// <summary> Create a geq expression. </summary>
    public HxExpression Geq(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Geq, a, b);
    }

    /// <summary> Create a geq expression. </summary>
    public HxExpression Geq(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Geq, a, b);
    }

    /// <summary> Create a leq expression. </summary>
    public HxExpression Leq(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Leq, a, b);
    }

    /// <summary> Create a leq expression. </summary>
    public HxExpression Leq(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Leq, a, b);
    }

    /// <summary> Create a leq expression. </summary>
    public HxExpression Leq(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Leq, a, b);
    }

    /// <summary> Create a leq expression. </summary>
    public HxExpression Leq(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Leq, a, b);
    }

    /// <summary> Create a leq expression. </summary>
    public HxExpression Leq(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Leq, a, b);
    }

    /// <summary> Create a gt expression. </summary>
    public HxExpression Gt(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Gt, a, b);
    }

    /// <summary> Create a gt expression. </summary>
    public HxExpression Gt(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Gt, a, b);
    }

    /// <summary> Create a gt expression. </summary>
    public HxExpression Gt(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Gt, a, b);
    }

    /// <summary> Create a gt expression. </summary>
    public HxExpression Gt(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Gt, a, b);
    }

    /// <summary> Create a gt expression. </summary>
    public HxExpression Gt(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Gt, a, b);
    }

    /// <summary> Create a lt expression. </summary>
    public HxExpression Lt(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Lt, a, b);
    }

    /// <summary> Create a lt expression. </summary>
    public HxExpression Lt(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Lt, a, b);
    }

    /// <summary> Create a lt expression. </summary>
    public HxExpression Lt(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Lt, a, b);
    }

    /// <summary> Create a lt expression. </summary>
    public HxExpression Lt(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Lt, a, b);
    }

    /// <summary> Create a lt expression. </summary>
    public HxExpression Lt(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Lt, a, b);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, HxExpression b, HxExpression c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, HxExpression b, long c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, long b, HxExpression c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, long b, long c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, HxExpression b, double c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, double b, HxExpression c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create an if expression. </summary>
    public HxExpression If(HxExpression a, double b, double c)
    {
        return CreateExpression(HxOperator.If, a, b, c);
    }

    /// <summary> Create a not expression. </summary>
    public HxExpression Not(HxExpression a)
    {
        return CreateExpression(HxOperator.Not, a);
    }

    /// <summary> Create an and expression. </summary>
    public HxExpression And()
    {
        return CreateExpression(HxOperator.And);
    }

    /// <summary> Create an and expression. </summary>
    public HxExpression And(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.And, operands);
    }

    /// <summary> Create an and expression. </summary>
    public HxExpression And(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.And, operands);
    }

    /// <summary> Create an and expression. </summary>
    public HxExpression And(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.And, a, b);
    }

    /// <summary> Create an or expression. </summary>
    public HxExpression Or()
    {
        return CreateExpression(HxOperator.Or);
    }

    /// <summary> Create an or expression. </summary>
    public HxExpression Or(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Or, operands);
    }

    /// <summary> Create an or expression. </summary>
    public HxExpression Or(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Or, operands);
    }

    /// <summary> Create an or expression. </summary>
    public HxExpression Or(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Or, a, b);
    }

    /// <summary> Create an xor expression. </summary>
    public HxExpression Xor()
    {
        return CreateExpression(HxOperator.Xor);
    }

    /// <summary> Create an xor expression. </summary>
    public HxExpression Xor(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Xor, operands);
    }

    /// <summary> Create an xor expression. </summary>
    public HxExpression Xor(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Xor, operands);
    }

    /// <summary> Create an xor expression. </summary>
    public HxExpression Xor(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Xor, a, b);
    }

    /// <summary> Create an abs expression. </summary>
    public HxExpression Abs(HxExpression a)
    {
        return CreateExpression(HxOperator.Abs, a);
    }

    /// <summary> Create a dist expression. </summary>
    public HxExpression Dist(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Dist, a, b);
    }

    /// <summary> Create a dist expression. </summary>
    public HxExpression Dist(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Dist, a, b);
    }

    /// <summary> Create a dist expression. </summary>
    public HxExpression Dist(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Dist, a, b);
    }

    /// <summary> Create a dist expression. </summary>
    public HxExpression Dist(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Dist, a, b);
    }

    /// <summary> Create a dist expression. </summary>
    public HxExpression Dist(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Dist, a, b);
    }

    /// <summary> Create a div expression. </summary>
    public HxExpression Div(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Div, a, b);
    }

    /// <summary> Create a div expression. </summary>
    public HxExpression Div(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Div, a, b);
    }

    /// <summary> Create a div expression. </summary>
    public HxExpression Div(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Div, a, b);
    }

    /// <summary> Create a div expression. </summary>
    public HxExpression Div(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Div, a, b);
    }

    /// <summary> Create a div expression. </summary>
    public HxExpression Div(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Div, a, b);
    }

    /// <summary> Create a mod expression. </summary>
    public HxExpression Mod(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Mod, a, b);
    }

    /// <summary> Create a mod expression. </summary>
    public HxExpression Mod(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Mod, a, b);
    }

    /// <summary> Create a mod expression. </summary>
    public HxExpression Mod(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Mod, a, b);
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array()
    {
        return CreateExpression(HxOperator.Array);
    }

    /// <summary> Create an array expression from dynamically typed data </summary>
    public HxExpression Array(IEnumerable operands)
    {
        // The map is created per call, so sharing of sub-expressions only happens within one Array
        // call. Repeating the same collection in two calls builds it twice.
        Dictionary<object, HxExpression> exprMap = new Dictionary<object, HxExpression>(new IdentityEqualityComparer<object>());
        // Collections whose element type does not convert to the typed overloads end up here. This
        // covers int[] (IEnumerable<int> is not IEnumerable<long>), long[][] and int[,]. Example:
        // new int[] {1, 2} becomes an array of the int constants 1 and 2, each widened to long.
        return CreateArrayRecursively(operands, exprMap);
    }

    /// <summary> Create an array expression from a range, a lambda function and a default value. </summary>
    public HxExpression Array(HxExpression range, HxExpression lambda, int defaultValue)
    {
        // The cast selects the long overload, so the default value becomes an int constant. Every
        // int value fits.
        return CreateExpression(HxOperator.Array, range, lambda, (long) defaultValue);
    }

    /// <summary> Create an array expression from a range, a lambda function and a default value. </summary>
    public HxExpression Array(HxExpression range, HxExpression lambda, long defaultValue)
    {
        return CreateExpression(HxOperator.Array, range, lambda, defaultValue);
    }

    /// <summary> Create an array expression from a range, a lambda function and a default value. </summary>
    public HxExpression Array(HxExpression range, HxExpression lambda, double defaultValue)
    {
        return CreateExpression(HxOperator.Array, range, lambda, defaultValue);
    }

    /// <summary> Create an array expression from a range, a lambda function and a default value. </summary>
    public HxExpression Array(HxExpression range, HxExpression lambda, float defaultValue)
    {
        // The float is widened to double, so the default value becomes a float constant. Example:
        // 0.5f stays 0.5, while 0.1f becomes 0.100000001490116.
        return CreateExpression(HxOperator.Array, range, lambda, (double) defaultValue);
    }

    /// <summary> Create a step array expression. </summary>
    public HxExpression StepArray(HxExpression array_1, HxExpression array_2)
    {
        return CreateExpression(HxOperator.StepArray, array_1, array_2);
    }

    /// <summary> Create a constant array expression. </summary>
    public HxExpression ConstArray(long[] values)
    {
        return CreateConstArray(values);
    }

    /// <summary> Create a constant array expression. </summary>
    public HxExpression ConstArray(double[] values)
    {
        return CreateConstArray(values);
    }

    /// <summary>
    /// Turns an untyped .NET collection into a nested Array expression. The collection is entered
    /// in exprMap before its elements are visited. A collection reached again, through itself or
    /// through a sibling, therefore resolves to the same expression instead of being rebuilt or
    /// recursed into forever. Example: with object[] row = {1, 2}, Array(new object[] {row, row})
    /// gives one outer array whose two operands are the same inner expression.
    /// </summary>
    private HxExpression CreateArrayRecursively(IEnumerable operands, Dictionary<object, HxExpression> exprMap)
    {
        HxExpression opMapped;
        // The lookup is by reference identity, so only the very same instance is reused. Two
        // distinct lists holding equal values still become two separate expressions.
        if (exprMap.TryGetValue(operands, out opMapped))
            return opMapped;

        // We treat a multidimensional array of .NET as just an array of arrays.
        if (operands is Array)
        {
            // A rank-1 .NET array is handled by the plain foreach path below. Only rank 2 and
            // higher takes the coordinate walk.
            Array enumerable = (Array)operands;
            if(enumerable.Rank > 1)
            {
                // The whole multidimensional array is registered under its own reference, so the
                // same instance used twice maps to one expression.
                opMapped = CreateMultiDimensionalArray(enumerable, exprMap);
                exprMap[operands] = opMapped;
                return opMapped;
            }
        }

        opMapped = CreateExpression(HxOperator.Array);
        // Registration has to come before the loop. A collection that contains itself then finds
        // its own expression in the map when it is reached again, rather than recursing without
        // end.
        exprMap[operands] = opMapped;
        foreach (object operand in operands)
        {
            AddUntypedOperandToArray(opMapped, operand, exprMap);
        }

        return opMapped;
    }


    private HxExpression CreateMultiDimensionalArray(Array operands, Dictionary<object, HxExpression> exprMap)
    {
        HxExpression opMapped;
        if (exprMap.TryGetValue(operands, out opMapped))
            return opMapped;

        // One coordinate buffer is shared by all levels of the walk. Each level writes only
        // coords[dim] before descending, and deeper entries are overwritten by the next iteration.
        int[] coords = new int[operands.Rank];

        opMapped = CreateExpression(HxOperator.Array);
        exprMap[operands] = opMapped;
        // The outer expression is in exprMap before its elements are visited, for the same
        // self-reference reason as in CreateArrayRecursively.
        AddMultiDimensionalOperands(opMapped, operands, coords, 0, exprMap);

        return opMapped;
    }

    /// <summary>
    /// Fills array with the elements along dimension dim, given the fixed coordinates in
    /// coords[0..dim-1]. Example: for int[2,3] the top call adds 2 sub-arrays, and each sub-array
    /// receives GetValue([i,0]), [i,1], [i,2] in that order.
    /// </summary>
    private void AddMultiDimensionalOperands(HxExpression array, Array operands, int[] coords, int dim, Dictionary<object, HxExpression> exprMap)
    {
        int nbElements = operands.GetLength(dim);
        // The loop indexes from 0, so any other lower bound is refused. This check runs at every
        // level, so it can throw after some sub-arrays are already built.
        if (operands.GetLowerBound(dim) != 0)
            throw new HxException((int) HxErrorCode.Api, "GarleraOptimizer", 0, "Array",
                        "Arrays with non-zero lowerbounds are not supported.");
        for(int i = 0; i < nbElements; i++)
        {
            coords[dim] = i;
            // Only the last dimension holds values; every earlier dimension produces a nested
            // Array expression.
            if (operands.Rank == dim + 1)
            {
                object val = operands.GetValue(coords);
                AddUntypedOperandToArray(array, val, exprMap);
            }
            else
            {
                // Sub-arrays for inner dimensions have no .NET object of their own, so they are
                // never entered in exprMap and are never shared.
                HxExpression subExpr = CreateExpression(HxOperator.Array);
                AddMultiDimensionalOperands(subExpr, operands, coords, dim + 1, exprMap);
                // The sub-array is attached only after it has been filled.
                array.AddOperand(subExpr);
            }
        }
    }

    private void AddUntypedOperandToArray(HxExpression array, object operand, Dictionary<object, HxExpression> exprMap)
    {
        // IEnumerable is tested before the scalar types. A string element is therefore walked as a
        // sequence of chars, and each char then reaches the final branch and throws. Nested
        // collections go through CreateArrayRecursively and share the same exprMap.
        if(operand is IEnumerable)
        {
            HxExpression subExpr = CreateArrayRecursively((IEnumerable)operand, exprMap);
            array.AddOperand(subExpr);
        }
        else if(operand is HxExpression)
        {
            array.AddOperand((HxExpression)operand);
        }
        else if(operand is double)
        {
            array.AddOperand((double)operand);
        }
        else if(operand is long)
        {
            array.AddOperand((long)operand);
        }
        else if(operand is int)
        {
            // A boxed int cannot be unboxed straight to long; (long)operand would throw
            // InvalidCastException. It is unboxed as int first and then widened. Example: a boxed
            // 7 becomes the int constant 7.
            array.AddOperand((long)(int)operand);
        }
        else if(operand is float)
        {
            // A boxed float is likewise unboxed as float before widening. The widening is exact,
            // so 0.1f becomes 0.100000001490116 as a double, not 0.1.
            array.AddOperand((double)(float)operand);
        }
        else
        {
            // Anything not listed ends here, including null, bool, short and decimal. Operands
            // added before the failing element stay on the array expression already created.
            throw new HxException((int) HxErrorCode.Api, "GarleraOptimizer", 0, "Array", "The given object is not IEnumerable or is not convertible to a GarleraOptimizer Array. Only collections of type HxExpression, double, long, int and float are supported.");
        }
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Array, operands);
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array(IEnumerable<long> operands)
    {
        return CreateExpression(HxOperator.Array, operands);
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array(IEnumerable<double> operands)
    {
        return CreateExpression(HxOperator.Array, operands);
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Array, operands);
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array(params long[] operands)
    {
        return CreateExpression(HxOperator.Array, operands);
    }

    /// <summary> Create an array expression. </summary>
    public HxExpression Array(params double[] operands)
    {
        return CreateExpression(HxOperator.Array, operands);
    }

    /// <summary> Create a sort expression. </summary>
    public HxExpression Sort(HxExpression array)
    {
        return CreateExpression(HxOperator.Sort, array);
    }

    /// <summary> Create a sort expression. </summary>
    public HxExpression Sort(HxExpression array, HxExpression lambda)
    {
        return CreateExpression(HxOperator.Sort, array, lambda);
    }

    /// <summary> Create an at expression. </summary>
    public HxExpression At(HxExpression array, params HxExpression[] indices)
    {
        return At(array, (IEnumerable<HxExpression>) indices);
    }

    /// <summary> Create an at expression. </summary>
    public HxExpression At(HxExpression array, IEnumerable<HxExpression> indices)
    {
        // The array is operand 0 and the indices follow in the order given. With no indices the At
        // node holds only the array.
        var at = CreateExpression(HxOperator.At, array);
        foreach (var index in indices)
            at.AddOperand(index);
        return at;
    }

    /// <summary> Create an at expression. </summary>
    public HxExpression At(HxExpression array, params long[] indices)
    {
        return At(array, (IEnumerable<long>) indices);
    }

    /// <summary> Create an at expression. </summary>
    public HxExpression At(HxExpression array, IEnumerable<long> indices)
    {
        // Each index is attached as a long in enumeration order, after the array operand.
        var at = CreateExpression(HxOperator.At, array);
        foreach (var index in indices)
            at.AddOperand(index);
        return at;
    }

    /// <summary> Create an at expression. </summary>
    public HxExpression At(HxExpression array, long index)
    {
        // A single index becomes one int constant operand after the array.
        return CreateExpression(HxOperator.At, array, index);
    }

    /// <summary> Create a scalar expression. </summary>
    public HxExpression Scalar(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Scalar, a, b);
    }

    /// <summary> Create a ceil expression. </summary>
    public HxExpression Ceil(HxExpression a)
    {
        return CreateExpression(HxOperator.Ceil, a);
    }

    /// <summary> Create a floor expression. </summary>
    public HxExpression Floor(HxExpression a)
    {
        return CreateExpression(HxOperator.Floor, a);
    }

    /// <summary> Create a round expression. </summary>
    public HxExpression Round(HxExpression a)
    {
        return CreateExpression(HxOperator.Round, a);
    }

    /// <summary> Create a sqrt expression. </summary>
    public HxExpression Sqrt(HxExpression a)
    {
        return CreateExpression(HxOperator.Sqrt, a);
    }

    /// <summary> Create a log expression. </summary>
    public HxExpression Log(HxExpression a)
    {
        return CreateExpression(HxOperator.Log, a);
    }

    /// <summary> Create an exp expression. </summary>
    public HxExpression Exp(HxExpression a)
    {
        return CreateExpression(HxOperator.Exp, a);
    }

    /// <summary> Create a pow expression. </summary>
    public HxExpression Pow(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Pow, a, b);
    }

    /// <summary> Create a pow expression. </summary>
    public HxExpression Pow(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Pow, a, b);
    }

    /// <summary> Create a pow expression. </summary>
    public HxExpression Pow(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Pow, a, b);
    }

    /// <summary> Create a pow expression. </summary>
    public HxExpression Pow(HxExpression a, double b)
    {
        return CreateExpression(HxOperator.Pow, a, b);
    }

    /// <summary> Create a pow expression. </summary>
    public HxExpression Pow(double a, HxExpression b)
    {
        return CreateExpression(HxOperator.Pow, a, b);
    }

    /// <summary> Create a cos expression. </summary>
    public HxExpression Cos(HxExpression a)
    {
        return CreateExpression(HxOperator.Cos, a);
    }

    /// <summary> Create a sin expression. </summary>
    public HxExpression Sin(HxExpression a)
    {
        return CreateExpression(HxOperator.Sin, a);
    }

    /// <summary> Create a tan expression. </summary>
    public HxExpression Tan(HxExpression a)
    {
        return CreateExpression(HxOperator.Tan, a);
    }

    /// <summary> Create a piecewise linear expression </summary>
    public HxExpression Piecewise(HxExpression abscissae, HxExpression ordinates, HxExpression x)
    {
        return CreateExpression(HxOperator.Piecewise, abscissae, ordinates, x);
    }

    /// <summary> Create a list expression. </summary>
    public HxExpression List(long a)
    {
        return CreateExpression(HxOperator.List, a);
    }

    /// <summary> Create a set expression. </summary>
    public HxExpression Set(long a)
    {
        return CreateExpression(HxOperator.Set, a);
    }

    /// <summary> Create a count expression. </summary>
    public HxExpression Count(HxExpression a)
    {
        return CreateExpression(HxOperator.Count, a);
    }

    /// <summary> Create an indexOf expression. </summary>
    public HxExpression IndexOf(HxExpression a, long val)
    {
        return CreateExpression(HxOperator.IndexOf, a, val);
    }

    /// <summary> Create an indexOf expression. </summary>
    public HxExpression IndexOf(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.IndexOf, a, b);
    }

    /// <summary> Create a contains expression. </summary>
    public HxExpression Contains(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Contains, a, b);
    }

    /// <summary> Create a contains expression. </summary>
    public HxExpression Contains(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Contains, a, b);
    }

    /// <summary> Create a partition expression. </summary>
    public HxExpression Partition()
    {
        return CreateExpression(HxOperator.Partition);
    }

    /// <summary> Create a partition expression. </summary>
    public HxExpression Partition(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Partition, operands);
    }

    /// <summary> Create a partition expression. </summary>
    public HxExpression Partition(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Partition, operands);
    }

    /// <summary> Create a partition expression. </summary>
    public HxExpression Partition(HxExpression array)
    {
        return CreateExpression(HxOperator.Partition, array);
    }

    /// <summary> Create a disjoint expression. </summary>
    public HxExpression Disjoint()
    {
        return CreateExpression(HxOperator.Disjoint);
    }

    /// <summary> Create a disjoint expression. </summary>
    public HxExpression Disjoint(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Disjoint, operands);
    }

    /// <summary> Create a disjoint expression. </summary>
    public HxExpression Disjoint(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Disjoint, operands);
    }

    /// <summary> Create a disjoint expression. </summary>
    public HxExpression Disjoint(HxExpression array)
    {
        return CreateExpression(HxOperator.Disjoint, array);
    }

    /// <summary> Create a cover expression. </summary>
    public HxExpression Cover()
    {
        return CreateExpression(HxOperator.Cover);
    }

    /// <summary> Create a cover expression. </summary>
    public HxExpression Cover(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Cover, operands);
    }

    /// <summary> Create a cover expression. </summary>
    public HxExpression Cover(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Cover, operands);
    }

    /// <summary> Create a cover expression. </summary>
    public HxExpression Cover(HxExpression array)
    {
        return CreateExpression(HxOperator.Cover, array);
    }

    /// <summary> Create a find expression. </summary>
    public HxExpression Find()
    {
        return CreateExpression(HxOperator.Find);
    }


    /// <summary> Create a find expression. </summary>
    public HxExpression Find(HxExpression array, long val)
    {
        return CreateExpression(HxOperator.Find, array, val);
    }

    /// <summary> Create a find expression. </summary>
    public HxExpression Find(HxExpression array, HxExpression val)
    {
        return CreateExpression(HxOperator.Find, array, val);
    }

    /// <summary> Create a distinct expression. </summary>
    public HxExpression Distinct(HxExpression array)
    {
        return CreateExpression(HxOperator.Distinct, array);
    }

    /// <summary> Create a distinct expression. </summary>
    public HxExpression Distinct(HxExpression collection, HxExpression lambdaFunction)
    {
        return CreateExpression(HxOperator.Distinct, collection, lambdaFunction);
    }
	
    /// <summary> Create an intersection expression. </summary>
    public HxExpression Intersection(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Intersection, operands);
    }

    /// <summary> Create a union expression. </summary>
    public HxExpression Union(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Union, operands);
    }

    /// <summary> Create a hull expression. </summary>
    public HxExpression Hull(params HxExpression[] operands)
    {
        return CreateExpression(HxOperator.Hull, operands);
    }

    /// <summary> Create a hull expression. </summary>
    public HxExpression Hull(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Hull, operands);
    }

    /// <summary> Create a hull expression. </summary>
    public HxExpression Hull(HxExpression array)
    {
        return CreateExpression(HxOperator.Hull, array);
    }

    /// <summary> Create a hull expression. </summary>
    public HxExpression Hull()
    {
        return CreateExpression(HxOperator.Hull);
    }

    /// <summary> Create an external function expression. </summary>
    public HxExpression IntExternalFunction(HxIntExternalFunction func)
    {
        return CreateIntExternalFunction(func);
    }

    /// <summary> Create an external function expression. </summary>
    public HxExpression DoubleExternalFunction(HxDoubleExternalFunction func)
    {
        return CreateDoubleExternalFunction(func);
    }

    /// <summary> Create an external function expression. </summary>
    public HxExpression DoubleExternalFunction(HxDoubleExternalFunction func, HxDoubleExternalGradient grad)
    {
        return CreateDoubleExternalFunction(func, grad);
    }

    /// <summary> Create an external function expression. </summary>
    public HxExpression IntArrayExternalFunction(HxIntArrayExternalFunction func)
    {
        return CreateIntArrayExternalFunction(func);
    }

    /// <summary> Create an external function expression. </summary>
    public HxExpression DoubleArrayExternalFunction(HxDoubleArrayExternalFunction func)
    {
        return CreateDoubleArrayExternalFunction(func);
    }

    /// <summary> Create a lambda function expression. </summary>
    public HxExpression LambdaFunction(HxLambdaFunction0 functor)
    {
        return CreateLambdaFunction(functor);
    }

    /// <summary> Create a lambda function expression. </summary>
    public HxExpression LambdaFunction(HxLambdaFunction1 functor)
    {
        return CreateLambdaFunction(functor);
    }

    /// <summary> Create a lambda function expression. </summary>
    public HxExpression LambdaFunction(HxLambdaFunction2 functor)
    {
        return CreateLambdaFunction(functor);
    }

    /// <summary> Create a lambda function expression. </summary>
    public HxExpression LambdaFunction(HxLambdaFunction3 functor)
    {
        return CreateLambdaFunction(functor);
    }

    /// <summary> Create a lambda function expression. </summary>
    public HxExpression LambdaFunction(int nbArgs, HxLambdaFunction functor)
    {
        return CreateLambdaFunction(nbArgs, functor);
    }

    /// <summary> Create a call expression. </summary>
    public HxExpression Call()
    {
        return CreateExpression(HxOperator.Call);
    }

    /// <summary> Create a call expression. </summary>
    public HxExpression Call(HxExpression func)
    {
        return CreateExpression(HxOperator.Call, func);
    }
    
    /// <summary> Create a call expression. </summary>
    public HxExpression Call(HxExpression func, HxExpression arg1)
    {
        return CreateExpression(HxOperator.Call, func, arg1);
    }
    
    /// <summary> Create a call expression. </summary>
    public HxExpression Call(HxExpression func, HxExpression arg1, HxExpression arg2)
    {
        return CreateExpression(HxOperator.Call, func, arg1, arg2);
    }
    
    /// <summary> Create a call expression. </summary>
    public HxExpression Call(HxExpression func, params HxExpression[] arguments)
    {
        return Call(func, (IEnumerable<HxExpression>) arguments);
    }
    
    /// <summary> Create a call expression. </summary>
    public HxExpression Call(HxExpression func, IEnumerable<HxExpression> arguments)
    {
        // The function is always operand 0 and the arguments follow in the order given.
        var call = CreateExpression(HxOperator.Call, func);
        foreach (var argument in arguments)
            call.AddOperand(argument);
        return call;
    }
    
    /// <summary> Create a call expression. </summary>
    public HxExpression Call(params HxExpression[] operands)
    {
        // Here the first element of operands is taken as the function, as the engine sees no
        // difference from Call(func, args).
        return CreateExpression(HxOperator.Call, (IEnumerable<HxExpression>) operands);
    }
    
    /// <summary> Create a call expression. </summary>
    public HxExpression Call(IEnumerable<HxExpression> operands)
    {
        return CreateExpression(HxOperator.Call, operands);
    }
    
    /// <summary> Create a range expression. </summary>
    public HxExpression Range(HxExpression a, HxExpression b)
    {
        return CreateExpression(HxOperator.Range, a, b);
    }

    /// <summary> Create a range expression. </summary>
    public HxExpression Range(HxExpression a, long b)
    {
        return CreateExpression(HxOperator.Range, a, b);
    }

    /// <summary> Create a range expression. </summary>
    public HxExpression Range(long a, HxExpression b)
    {
        return CreateExpression(HxOperator.Range, a, b);
    }

    /// <summary> Create a range expression. </summary>
    public HxExpression Range(long a, long b)
    {
        return CreateExpression(HxOperator.Range, a, b);
    }

    /// <summary>
    /// Gets the total number of expressions stored in the model.
    /// </summary>
    /// <returns>The total number of expressions</returns>
    public int GetNbExpressions()
    {
        handle.Check();
        return EntryPoint.HxNbExpressions(handle.OptimizerPtr);
    }

    /// <summary>
    /// Gets the expression at given index.
    /// </summary>
    /// <param name="exprIndex">The index of the expression the user is trying to accessed</param>
    /// <returns>The expression at given index</returns>
    public HxExpression GetExpression(int exprIndex)
    {
        handle.Check();
        EntryPoint.HxCheckExprIndex(handle.OptimizerPtr, exprIndex);
        // The index itself becomes the expression id. HxCheckExprIndex runs first, so no wrapper
        // is built before that call.
        return new HxExpression(handle, exprIndex);
    }

    /// <summary>
    /// Gets an expression with its name.
    /// </summary>
    /// <param name="name">The name of the given expression</param>
    /// <returns>The expression which has the given name</returns>
    public HxExpression GetExpression(string name)
    {
        handle.Check();
        // The name is passed through EncodeStringNoNull rather than EncodeString, unlike the
        // exception messages in the hooks.
        int exprId = EntryPoint.HxExpressionWithName(handle.OptimizerPtr, EntryPoint.EncodeStringNoNull(name));
        return new HxExpression(handle, exprId);
    }

    /// <summary>
    /// Gets the total number of decisions.
    /// </summary>
    /// <returns>The total number of decisions</returns>
    public int GetNbDecisions()
    {
        handle.Check();
        return EntryPoint.HxNbDecisions(handle.OptimizerPtr);
    }

    /// <summary>
    /// Gets the decisions at given index.
    /// </summary>
    /// <param name="decisionIndex">The index of the decision the user is trying to access</param>
    /// <returns>THe decision at given index</returns>
    public HxExpression GetDecision(int decisionIndex)
    {
        handle.Check();
        // The returned id is wrapped as is; no CheckSameModel is needed since the id comes from
        // this optimizer.
        return new HxExpression(handle, EntryPoint.HxDecision(handle.OptimizerPtr, decisionIndex));
    }

    /// <summary>
    /// Adds a constraint to the model.
    /// </summary>
    /// <param name="expr">Expression with type bool that shall be satisfied</param>
    public void AddConstraint(HxExpression expr)
    {
        handle.Check();
        CheckSameModel(expr);
        // CheckSameModel accepts null, so a null expr throws NullReferenceException on ExprId
        // before reaching the engine.
        EntryPoint.HxAddConstraint(handle.OptimizerPtr, expr.ExprId);
    }

    /// <summary>
    /// Adds a constraint to the model.
    /// </summary>
    /// <param name="expr">Expression with type bool that shall be satisfied</param>
    public void Constraint(HxExpression expr)
    {
        AddConstraint(expr);
    }

    /// <summary>
    /// Removes a constraint.
    /// </summary>
    /// <param name="expr">Expression with type bool of constraint to be removed</param>
    public void RemoveConstraint(HxExpression expr)
    {
        handle.Check();
        CheckSameModel(expr);
        // Removal is by expression id, after the same same-model check as AddConstraint.
        EntryPoint.HxRemoveConstraintWithExpr(handle.OptimizerPtr, expr.ExprId);
    }

    /// <summary>
    /// Remove a constraint at given index.
    /// </summary>
    /// <param name="constraintIndex">Index of the constraint the user is attempting to remove</param>
    public void RemoveConstraint(int constraintIndex)
    {
        handle.Check();
        EntryPoint.HxRemoveConstraint(handle.OptimizerPtr, constraintIndex);
    }

    /// <summary>
    /// Gets the total number of constraints.
    /// </summary>
    /// <returns>the total number of constraints</returns>
    public int GetNbConstraints()
    {
        handle.Check();
        return EntryPoint.HxNbConstraints(handle.OptimizerPtr);
    }

    /// <summary>
    /// Gets the constraint at given index.
    /// </summary>
    /// <param name="constraintIndex">The index of the constraint the user has to access</param>
    /// <returns>The constraint at the given index</returns>
    public HxExpression GetConstraint(int constraintIndex)
    {
        handle.Check();
        return new HxExpression(handle, EntryPoint.HxConstraint(handle.OptimizerPtr, constraintIndex));
    }

    /// <summary>
    /// Add one objective this model.
    /// </summary>
    /// <param name="expr">Expression to be optimized</param>
    /// <param name="direction">Direction for optimization, Minimize or Maximize expression</param>
    public void AddObjective(HxExpression expr, HxObjectiveDirection direction)
    {
        handle.Check();
        CheckSameModel(expr);
        // The direction is passed to the engine as its underlying int value.
        EntryPoint.HxAddObjective(handle.OptimizerPtr, expr.ExprId, (int) direction);
    }

    /// <summary>
    /// Add an objective the model, this objective will be minimized.
    /// </summary>
    /// <param name="expr">Expression to be minimized</param>
    public void Minimize(HxExpression expr)
    {
        AddObjective(expr, HxObjectiveDirection.Minimize);
    }

    /// <summary>
    /// Add an objective the  model, this objective will be maximized
    /// </summary>
    /// <param name="expr">Expression to be maximized</param>
    public void Maximize(HxExpression expr)
    {
        AddObjective(expr, HxObjectiveDirection.Maximize);
    }

    /// <summary>
    /// Remove an objective.
    /// </summary>
    /// <param name="objectiveIndex">Index of the objective to be removed</param>
    public void RemoveObjective(int objectiveIndex)
    {
        handle.Check();
        EntryPoint.HxRemoveObjective(handle.OptimizerPtr, objectiveIndex);
    }

    /// <summary>
    /// Gets the total number of objectives.
    /// </summary>
    /// <returns>The total number of objectives</returns>
    public int GetNbObjectives()
    {
        handle.Check();
        return EntryPoint.HxNbObjectives(handle.OptimizerPtr);
    }

    /// <summary>
    /// Gets the objective at given index.
    /// </summary>
    /// <param name="objectiveIndex">Index of the objective to be retrieved</param>
    /// <returns>Objective in the model</returns>
    public HxExpression GetObjective(int objectiveIndex)
    {
        handle.Check();
        return new HxExpression(handle, EntryPoint.HxObjective(handle.OptimizerPtr, objectiveIndex));
    }

    /// <summary>
    /// Gets the direction of the objective at given index (i.e. maximize or minimize).
    /// </summary>
    /// <param name="objectiveIndex">Index of the objective that user is retrieving</param>
    /// <returns>The direction of the objective at given index, Maximize or Minimize</returns>
    public HxObjectiveDirection GetObjectiveDirection(int objectiveIndex)
    {
        handle.Check();
        // The int from the engine is cast straight to the enum without a range check.
        return (HxObjectiveDirection) EntryPoint.HxObjectiveDirection(handle.OptimizerPtr, objectiveIndex);
    }

    /// <summary>
    /// Gets the total number of operands of the model.
    /// </summary>
    /// <returns>The total number of the operands of the model</returns>
    public int GetNbOperands()
    {
        handle.Check();
        return EntryPoint.HxNbOperands(handle.OptimizerPtr);
    }

    /// <summary>
    /// Closes the model: after calling this method,  GarleraOptimizer will not be able to accept new type of operators and it will not be able to accept new operators with closed model.
    /// </summary>
    public void Close()
    {
        handle.Check();
        EntryPoint.HxClose(handle.OptimizerPtr);
    }

    /// <summary>
    /// Opens the model: after calling this method,  GarleraOptimizer will not be able to accept new type of operators but it will be able to accept operators.
    /// </summary>
    public void Open()
    {
        handle.Check();
        // The solution's expression handle is disposed before HxOpen runs. If HxOpen throws, the
        // handle has already been disposed.
        handle.Optimizer.GetSolution().DisposeExprHandle();
        EntryPoint.HxOpen(handle.OptimizerPtr);
    }

    /// <summary>
    /// Checks weather the model is closed or not.
    /// </summary>
    /// <returns>A boolean that is equal to true only if the model is closed</returns>
    public bool IsClosed()
    {
        handle.Check();
        return EntryPoint.HxIsClosed(handle.OptimizerPtr);
    }

    /// <summary>
    /// Prints the current model.
    /// </summary>
    /// <returns>String output that displays all the expressions of the model</returns>
    public override string ToString()
    {
        handle.Check();
        // RetrieveString is given the native function and the optimizer pointer, and builds the
        // managed string from that call.
        return EntryPoint.RetrieveString(EntryPoint.HxModelToString, handle.OptimizerPtr);
    }

    /// <summary>
    /// other must not be null; this overload is only reached from Equals(object) after the null
    /// check.
    /// </summary>
    protected bool Equals(HxModel other)
    {
        // Two HxModel wrappers are equal when their handles are equal, whichever wrapper instance
        // is used.
        return Equals(handle, other.handle);
    }

    public override int GetHashCode()
    {
        // The hash comes from the handle alone, matching Equals, which compares only handles.
        return handle.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // An exact type match is required, so a subclass instance is never equal to a plain
        // HxModel with the same handle.
        if (obj.GetType() != this.GetType()) return false;
        return Equals((HxModel) obj);
    }

    /// <summary>
    /// Compares keys by reference so that collections with equal contents are never merged in
    /// exprMap. Only one object appearing twice is.
    /// </summary>
    private sealed class IdentityEqualityComparer<T> : IEqualityComparer<T> where T : class
    {
        public int GetHashCode(T value)
        {
            // Objects equal under ReferenceEquals are one and the same object, so they always give
            // one hash. An overridden GetHashCode therefore still satisfies the comparer contract.
            return value.GetHashCode();
        }

        /// <summary>
        /// Equality is reference identity only; any Equals override on the key type is bypassed.
        /// </summary>
        public bool Equals(T left, T right)
        {
            return ReferenceEquals(left, right);
        }
    }
}
}
