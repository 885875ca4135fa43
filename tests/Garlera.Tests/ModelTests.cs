/*
 * Checks how models are built and inspected. It covers decision kinds, constraints and objectives,
 * lookups by name and index, and the operand trees and result types of the operator helpers. It
 * also covers removing constraints and objectives, threshold parameters per objective, and how
 * Open and Close gate changes. The last test lists misuses that throw HxException.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class ModelTests
{
    [Fact]
    public void ModelIsBuiltAndInspected()
    {
        using var optimizer = new GarleraOptimizer();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 10);
        HxExpression b = model.Bool();
        HxExpression f = model.Float(0.5, 2.5);
        HxExpression list = model.List(4);
        HxExpression set = model.Set(3);
        HxExpression task = model.Interval(0, 20);
        HxExpression optional = model.OptionalInterval(0, 20);
        x.SetName("x");
        HxExpression total = x + 2 * b;
        HxExpression capacity = total <= 8;
        model.Constraint(capacity);
        model.Constraint(model.Count(list) >= 1);
        model.Maximize(total + f);
        model.Minimize(model.Length(task) + model.Presence(optional));
        model.Close();

        Assert.True(model.IsClosed());
        // The seven decisions are numbered in creation order, x, b, f, list, set, task, optional,
        // so index 0 is x and index 4 is set.
        Assert.Equal(7, model.GetNbDecisions());
        Assert.Equal(x, model.GetDecision(0));
        Assert.Equal(set, model.GetDecision(4));
        Assert.Equal(2, model.GetNbConstraints());
        Assert.Equal(capacity, model.GetConstraint(0));
        Assert.Equal(2, model.GetNbObjectives());
        Assert.Equal(HxObjectiveDirection.Maximize, model.GetObjectiveDirection(0));
        Assert.Equal(HxObjectiveDirection.Minimize, model.GetObjectiveDirection(1));
        Assert.Equal(x, model.GetExpression("x"));
        Assert.Equal(total, model.GetExpression(total.GetIndex()));
        // The last objective's sum is the newest expression, so its index is the expression count
        // minus 1.
        Assert.Equal(model.GetNbExpressions() - 1, model.GetObjective(1).GetIndex());

        // x + 2 * b becomes a Sum with x first and a Prod node for 2 * b; int and bool operands
        // keep the result int.
        Assert.Equal(HxOperator.Sum, total.GetOperator());
        Assert.Equal(x, total.GetOperand(0));
        Assert.Equal(HxOperator.Prod, total.GetOperand(1).GetOperator());
        Assert.True(total.IsInt());
        Assert.True(capacity.IsBool() && capacity.IsConstraint());
        Assert.True(f.IsDouble() && list.IsCollection() && task.IsInterval());
        Assert.True(x.IsDecision() && !total.IsDecision());
        Assert.True(model.GetObjective(0).IsObjective());
        Assert.True(x.IsNamed());
        // Only SetName makes an expression named; an unnamed sum reports false.
        Assert.False(total.IsNamed());
        Assert.Equal("x", x.GetName());
        Assert.Contains("sum(x, ", total.ToString());
        Assert.Contains("constraint", model.ToString());
    }

    [Fact]
    public void OperatorHelpersBuildTheirNodes()
    {
        using var optimizer = new GarleraOptimizer();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 5);
        HxExpression y = model.Float(0, 1);
        // Mixing int and float gives double, Div gives double even for ints, and Min or If over
        // ints stays int.
        Assert.True(model.Sum(x, y).IsDouble());
        Assert.True(model.Min(x, 3).IsInt());
        Assert.True(model.Div(x, 2).IsDouble());
        Assert.True(model.If(x > 2, x, 0).IsInt());
        Assert.True(model.Sqrt(y).IsDouble());
        // Comparisons and the overloaded |, &, ^ and ! all yield bool expressions.
        Assert.True((x == 3 | x != 4 & !(x < 1) ^ (x >= 2)).IsBool());
        HxExpression constants = model.Array(new long[] { 4, 5, 6 });
        Assert.True(constants.IsArray());
        // A constant array has one operand per element, and a 2D array has one per row, each
        // itself an Array node, so At on it takes two indices.
        Assert.Equal(3, constants.GetNbOperands());
        Assert.True(model.At(constants, x).IsInt());
        HxExpression matrix = model.Array(new long[,] { { 1, 2 }, { 3, 4 } });
        Assert.Equal(2, matrix.GetNbOperands());
        Assert.Equal(HxOperator.Array, matrix.GetOperand(1).GetOperator());
        Assert.True(model.At(matrix, 1, 0).IsInt());
        // A double array built with ConstArray keeps the ConstArray operator, and At on it gives a
        // double.
        HxExpression doubles = model.ConstArray(new double[] { 0.5, 1.5 });
        Assert.Equal(HxOperator.ConstArray, doubles.GetOperator());
        Assert.True(model.At(doubles, x).IsDouble());
        HxExpression range = model.Range(0, 3);
        HxExpression square = model.CreateLambdaFunction(i => i * i);
        Assert.True(square.IsFunction());
        // A lambda has its Argument operand first and its body second.
        Assert.Equal(2, square.GetNbOperands());
        Assert.Equal(HxOperator.Argument, square.GetOperand(0).GetOperator());
        Assert.True(model.Call(square, x).IsInt());
        Assert.True(model.Sum(range, square).IsInt());
        Assert.True(model.Contains(range, x).IsBool());
        Assert.True(model.Piecewise(model.Array(0.0, 10.0), model.Array(0.0, 5.0), y).IsDouble());
        Assert.True(model.StepArray(model.Array(0L, 5L), model.Array(1L, 2L)).IsArray());
        HxExpression constant = model.CreateConstant(3L);
        Assert.True(constant.IsConstant());
        // Each CreateConstant call makes a distinct expression, even for an equal value.
        Assert.NotEqual(constant, model.CreateConstant(3L));
    }

    [Fact]
    public void ConstraintsAndObjectivesAreRemoved()
    {
        using var optimizer = new GarleraOptimizer();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 5);
        HxExpression first = x >= 1;
        HxExpression second = x <= 4;
        model.Constraint(first);
        model.Constraint(second);
        model.Minimize(x);
        // Constraints can be removed by expression or by index; a removed expression no longer
        // counts as a constraint, and removing it again throws.
        model.RemoveConstraint(first);
        Assert.Equal(1, model.GetNbConstraints());
        Assert.Equal(second, model.GetConstraint(0));
        model.RemoveConstraint(0);
        Assert.Equal(0, model.GetNbConstraints());
        Assert.False(second.IsConstraint());
        model.RemoveObjective(0);
        Assert.Equal(0, model.GetNbObjectives());
        Assert.Throws<HxException>(() => model.RemoveConstraint(first));
    }

    [Fact]
    public void ObjectiveThresholdsAreSettings()
    {
        using var optimizer = new GarleraOptimizer();
        HxModel model = optimizer.GetModel();
        model.Minimize(model.Int(0, 9));
        model.Maximize(model.Float(0, 9));
        HxParam param = optimizer.GetParam();
        // Before any setting, the int objective's threshold reads 0 and the float objective's
        // reads NaN; index 2 has no objective and throws.
        Assert.Equal(0, param.GetObjectiveThreshold(0));
        Assert.True(double.IsNaN(param.GetDoubleObjectiveThreshold(1)));
        param.SetObjectiveThreshold(0, 4L);
        param.SetObjectiveThreshold(1, 2.5);
        Assert.Equal(4, param.GetIntObjectiveThreshold(0));
        Assert.Equal(2.5, param.GetDoubleObjectiveThreshold(1));
        Assert.Throws<HxException>(() => param.GetObjectiveThreshold(2));
    }

    [Fact]
    public void ClosedModelRefusesChanges()
    {
        using var optimizer = new GarleraOptimizer();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 5);
        HxExpression atLeastOne = x >= 1;
        model.Close();
        // After Close, adding a constraint or a decision throws with the Api error code; Open
        // allows changes again.
        var error = Assert.Throws<HxException>(() => model.Constraint(atLeastOne));
        Assert.Equal(HxErrorCode.Api, error.GetErrorCode());
        Assert.Throws<HxException>(() => model.Int(0, 1));
        model.Open();
        model.Constraint(atLeastOne);
        Assert.Equal(1, model.GetNbConstraints());
    }

    [Fact]
    public void MisusedModelThrows()
    {
        using var optimizer = new GarleraOptimizer();
        using var other = new GarleraOptimizer();
        HxModel model = optimizer.GetModel();
        HxExpression foreign = other.GetModel().Bool();
        // Each of these throws: an expression from another optimizer's model, an unknown name, an
        // index equal to the expression count, a decision index while no decision exists, an int
        // expression used as a constraint, an int range whose lower bound exceeds its upper, and a
        // name already in use.
        Assert.Throws<HxException>(() => model.Constraint(foreign));
        Assert.Throws<HxException>(() => model.GetExpression("missing"));
        Assert.Throws<HxException>(() => model.GetExpression(model.GetNbExpressions()));
        Assert.Throws<HxException>(() => model.GetDecision(0));
        Assert.Throws<HxException>(() => model.Constraint(model.Int(0, 3)));
        Assert.Throws<HxException>(() => model.Int(5, 1));
        model.Bool().SetName("b");
        Assert.Throws<HxException>(() => model.Bool().SetName("b"));
    }
}
