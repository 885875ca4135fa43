/*
 * Checks that expressions take their results straight from the decision values assigned in the
 * test. Values come from SetValue on int, float and interval decisions, and from AddAll on list
 * and set decisions. Each test gets a quiet optimizer from SolveTests, builds expressions over
 * fresh decisions, assigns the decisions and compares what the expressions read back. The three
 * tests cover scalar arithmetic and logic, arrays with collections and lambdas, and interval
 * operators.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

// Values follow from the decisions set in the solution, without a search.
public class EvaluationTests
{
    [Fact]
    public void ArithmeticAndLogicHaveTheirPlainMeaning()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(-10, 10);
        HxExpression y = model.Float(-10, 10);
        HxExpression b = model.Bool();
        // The expressions are built before x and y get values, so each one is evaluated when it is
        // read. The expected numbers assume x = 3, y = -2.5 and b left at 0: 7 - x = 4, x*(x*2) =
        // 18, Mod(7, 3) = 1, Dist(3, 10) = 7, Ceil(-2.5) = -2, Floor(-2.5) = -3, Div(3, 2) = 1.5
        // rounding to 2, Xor(true, true) = 0, the piecewise line through (0,0) and (10,5) gives
        // 1.5 at 3, the step at 3 falls in [2,5) giving 20, and Scalar gives 1*3 + 2*3 = 9.
        var checks = new (HxExpression expr, double expected)[]
        {
            (7 - x, 4), (model.Prod(x, model.Prod(x, 2L)), 18), (model.Max(model.Max(x, 5L), 1L), 5), (model.Min(x, y), -2.5),
            (model.Mod(7, x), 1), (model.Dist(x, 10), 7), (model.Abs(y), 2.5), (model.Pow(x, 2), 9),
            (model.Ceil(y), -2), (model.Floor(y), -3), (model.Round(model.Div(x, 2)), 2),
            (model.If(b, x, 100), 100), (model.Sqrt(x + 1), 2), (model.Exp(x - x), 1),
            (model.And(x > 1, b), 0), (model.Or(x > 1, b), 1), (model.Xor(x > 1, x < 5), 0), (!b, 1),
            (x == 3, 1), (x != 3, 0), (y < -2, 1), (y >= -2, 0),
            (model.Piecewise(model.Array(0.0, 10.0), model.Array(0.0, 5.0), x), 1.5),
            (model.At(model.StepArray(model.Array(0L, 2L, 5L), model.Array(10L, 20L, 30L)), x), 20),
            (model.Scalar(model.Array(1L, 2L), model.Array(x, x)), 9),
        };
        x.SetValue(3);
        y.SetValue(-2.5);
        foreach (var (expr, expected) in checks)
            Assert.Equal(expected, expr.GetDoubleValue(), 9);
        // With x = 3, x - 3 is 0, so the log of zero and a modulo by zero read as undefined rather
        // than throwing.
        Assert.True(model.Log(x - 3).IsUndefined());
        Assert.True(model.Mod(x, x - 3).IsUndefined());
    }

    [Fact]
    public void ArraysCollectionsAndLambdasHaveTheirPlainMeaning()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression list = model.List(5);
        HxExpression other = model.List(5);
        HxExpression set = model.Set(5);
        HxExpression values = model.Array(new long[] { 10, 40, 30, 20, 50 });
        // The lambda maps an element i to values[i], so Sum and Min over a collection apply it to
        // each element.
        HxExpression valueOf = model.CreateLambdaFunction(i => model.At(values, i));
        list.GetCollectionValue().AddAll(new long[] { 3, 1, 4 });
        other.GetCollectionValue().AddAll(new long[] { 0, 2 });
        set.GetCollectionValue().AddAll(new long[] { 1, 2 });

        // list holds 3, 1, 4, which map to 20, 40 and 50: the sum is 110 and the minimum is 20.
        Assert.Equal(110, model.Sum(list, valueOf).GetValue());
        Assert.Equal(20, model.Min(list, valueOf).GetValue());
        Assert.Equal(3, model.Count(list).GetValue());
        // IndexOf gives the position of 4 in the list, which is 2, and gives -1 for a value the
        // list does not hold.
        Assert.Equal(2, model.IndexOf(list, 4).GetValue());
        Assert.Equal(-1, model.IndexOf(list, 0).GetValue());
        Assert.Equal(40, model.At(values, model.At(list, 1)).GetValue());
        Assert.Equal(1, model.Contains(set, 2).GetValue());
        Assert.True(set.GetCollectionValue().Contains(2) && !set.GetCollectionValue().Contains(3));
        // list {3,1,4} and other {0,2} share nothing and together cover the whole domain 0..4, so
        // they are disjoint and a partition; list and set {1,2} overlap on 1, so they are not a
        // partition.
        Assert.Equal(1, model.Disjoint(list, other).GetValue());
        Assert.Equal(1, model.Partition(list, other).GetValue());
        Assert.Equal(0, model.Partition(list, set).GetValue());
        // Find returns the index of the collection in the array that holds 2, here other at index
        // 1.
        Assert.Equal(1, model.Find(model.Array(list, other), 2).GetValue());
        // Range(1, 4) excludes its end, giving 1 + 2 + 3 = 6.
        Assert.Equal(6, model.Sum(model.Range(1, 4)).GetValue());
        Assert.Equal("{1}", model.Intersection(list, set).GetCollectionValue().ToString());
        Assert.Equal(4, model.Count(model.Union(list, set)).GetValue());
        Assert.Equal("{10, 20, 30, 40, 50}", model.Sort(values).GetArrayValue().ToString());
        // Sorting by the key 0 - i orders the list's elements by descending i.
        Assert.Equal("{4, 3, 1}", model.Sort(list, model.CreateLambdaFunction(i => 0 - i)).GetArrayValue().ToString());
        // The keys i mod 2 are 1, 1 and 0 for 3, 1 and 4, leaving two distinct keys.
        Assert.Equal(2, model.Count(model.Distinct(list, model.CreateLambdaFunction(i => model.Mod(i, 2)))).GetValue());
        Assert.Equal(7, model.Call(model.CreateLambdaFunction((a, c) => a + c), model.CreateConstant(3L), model.CreateConstant(4L)).GetValue());
        // Over i, j in 0..2 the sum of 10i + j is 10*3*3 + 3*3 = 99.
        Assert.Equal(99, model.Sum(model.Range(0, 3), model.CreateLambdaFunction(i => model.Sum(model.Range(0, 3), model.CreateLambdaFunction(j => i * 10 + j)))).GetValue());
        // A 2D constant array reads back as nested arrays: row 1 is {3, 4}, whose element 0 is 3.
        HxArray nested = model.Array(new long[,] { { 1, 2 }, { 3, 4 } }).GetArrayValue();
        Assert.True(nested.IsArray(1));
        Assert.Equal(3, nested.GetArrayValue(1).GetIntValue(0));
    }

    [Fact]
    public void IntervalsHaveTheirPlainMeaning()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression first = model.Interval(0, 20);
        HxExpression second = model.Interval(0, 20);
        HxExpression optional = model.OptionalInterval(0, 20);
        first.SetValue(new HxInterval(2, 8));
        second.SetValue(new HxInterval(5, 12));
        // [2,8) and [5,12) overlap on [5,8); the optional interval is absent, so the hull is only
        // [2,12).
        Assert.Equal(new HxInterval(5, 8), model.Intersection(first, second).GetIntervalValue());
        Assert.Equal(new HxInterval(2, 12), model.Hull(first, second, optional).GetIntervalValue());
        Assert.Equal(0, model.Disjoint(first, second).GetValue());
        // The length of [2,8) is 8 - 2 = 6.
        Assert.Equal(6, model.Length(first).GetValue());
        Assert.Equal(0, model.Presence(optional).GetValue());
        Assert.True(model.Start(optional).IsUndefined());
        Assert.True(optional.GetIntervalValue().IsVoid());
        // [15,25) exceeds the domain 0..20, so SetValue throws and first keeps [2,8), which prints
        // half-open.
        Assert.Throws<HxException>(() => first.SetValue(new HxInterval(15, 25)));
        Assert.Equal("[2, 8)", first.GetIntervalValue().ToString());
    }
}
