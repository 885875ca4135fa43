/*
 * Solves small models end to end and checks what the solution exposes. Each test builds a model,
 * closes it, bounds the search by iterations, time or an objective threshold, calls Solve and then
 * reads values through the expressions made before the close. Quiet creates an optimizer with
 * verbosity 0 so runs print nothing, and callers own and dispose it. Besides results, the tests
 * cover starting values and clearing, violated and undefined expressions, seed repeatability, time
 * and threshold stops, and the refusal to solve an open model.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class SolveTests
{
    internal static GarleraOptimizer Quiet()
    {
        var optimizer = new GarleraOptimizer();
        optimizer.GetParam().SetVerbosity(0);
        return optimizer;
    }

    [Fact]
    public void SolveFindsAFeasibleImprovedSolution()
    {
        using var optimizer = Quiet();
        HxModel model = optimizer.GetModel();
        // Four items with weights 4, 3, 5, 2 and values 6, 4, 7, 3, plus an extra integer 0 to 3
        // that adds equally to weight and value.
        long[] weights = { 4, 3, 5, 2 };
        long[] values = { 6, 4, 7, 3 };
        var take = new HxExpression[4];
        for (int i = 0; i < 4; i++) take[i] = model.Bool();
        HxExpression extra = model.Int(0, 3);
        HxExpression weight = model.Sum(model.Sum(take.Select((t, i) => weights[i] * t)), extra);
        HxExpression value = model.Sum(model.Sum(take.Select((t, i) => values[i] * t)), extra);
        // Capacity 9: for example items 0 and 3 weigh 6 and are worth 9, and extra 3 brings them
        // to weight 9 and value 12, which passes the check of at least 10.
        model.Constraint(weight <= 9);
        model.Maximize(value);
        model.Close();
        // The search stops after exactly 3000 iterations, which is why the state is Stopped and
        // the statistics report 3000.
        optimizer.GetParam().SetIterationLimit(3000);
        optimizer.Solve();

        Assert.Equal(HxState.Stopped, optimizer.GetState());
        HxSolution solution = optimizer.GetSolution();
        Assert.Equal(HxSolutionStatus.Feasible, solution.GetStatus());
        // The weight is recomputed from the chosen values and must match the model's own weight
        // expression.
        long chosenWeight = extra.GetValue() + take.Select((t, i) => weights[i] * t.GetValue()).Sum();
        Assert.True(chosenWeight <= 9);
        Assert.Equal(chosenWeight, weight.GetValue());
        Assert.True(value.GetValue() >= 10);
        Assert.Equal(3000, optimizer.GetStatistics().GetNbIterations());
        Assert.Contains("3000", optimizer.GetStatistics().ToString());
    }

    [Fact]
    public void ValuesOfEveryKindAreRead()
    {
        using var optimizer = Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression order = model.List(4);
        HxExpression chosen = model.Set(5);
        HxExpression task = model.Interval(0, 10);
        // The expected contents 0, 1, 4, 9 show that the range covers 0 to 3 and that each element
        // is i*i.
        HxExpression squares = model.Array(model.Range(0, 4), model.CreateLambdaFunction(i => i * i), -1L);
        HxExpression half = model.Div(model.Count(order), 2);
        // A List(4) of count 4 holds each of 0 to 3 once, so the sorted values are 0, 1, 2, 3, and
        // half is 4/2 = 2.0.
        model.Constraint(model.Count(order) == 4);
        model.Constraint(model.Length(task) >= 3);
        // Maximizing the count of Set(5) fills it with all five elements 0 to 4, hence
        // Contains(4).
        model.Maximize(model.Count(chosen));
        model.Close();
        optimizer.GetParam().SetIterationLimit(2000);
        optimizer.Solve();

        HxCollection orderValue = order.GetCollectionValue();
        Assert.Equal(4, orderValue.Count());
        Assert.Equal(new long[] { 0, 1, 2, 3 }, orderValue.OrderBy(v => v).ToArray());
        Assert.Equal(5, chosen.GetCollectionValue().Count());
        Assert.True(chosen.GetCollectionValue().Contains(4));
        HxInterval interval = task.GetIntervalValue();
        Assert.True(interval.End() - interval.Start() >= 3 && interval.End() <= 10);
        HxArray array = squares.GetArrayValue();
        var copy = new long[4];
        array.CopyTo(copy);
        Assert.Equal(new long[] { 0, 1, 4, 9 }, copy);
        Assert.Equal("{0, 1, 4, 9}", array.ToString());
        Assert.Equal(2.0, half.GetDoubleValue());
    }

    [Fact]
    public void SearchStartsFromTheValuesSetAndClearResetsThem()
    {
        using var optimizer = Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 100);
        HxExpression y = model.Float(-1, 1);
        HxExpression list = model.List(3);
        model.Minimize(x + y);
        model.Close();
        // Values set after Close become the starting point; with an iteration limit of 0, Solve
        // leaves them as they are.
        x.SetValue(42);
        y.SetValue(0.5);
        HxCollection listValue = list.GetCollectionValue();
        // Elements added to the list value keep insertion order, 2 then 0.
        listValue.Add(2);
        listValue.Add(0);
        optimizer.GetParam().SetIterationLimit(0);
        optimizer.Solve();
        Assert.Equal(42, x.GetValue());
        Assert.Equal(0.5, y.GetDoubleValue());
        Assert.Equal(new long[] { 2, 0 }, listValue.ToArray());

        // Clear puts each decision at the low end of its domain, 0 for the int and -1 for the
        // float, and empties the list.
        optimizer.GetSolution().Clear();
        Assert.Equal(0, x.GetValue());
        Assert.Equal(-1, y.GetDoubleValue());
        Assert.Equal(0, listValue.Count());
        // 101 is above the int's upper bound of 100 and 3 is outside List(3)'s elements 0 to 2, so
        // both throw.
        Assert.Throws<HxException>(() => x.SetValue(101));
        Assert.Throws<HxException>(() => listValue.Add(3));
    }

    [Fact]
    public void ViolatedAndUndefinedValuesAreReported()
    {
        using var optimizer = Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 3);
        // x lies in 0 to 3, so x >= 5 can never hold and the solution stays infeasible.
        HxExpression atLeastFive = x >= 5;
        // x + 5 is at least 5 while the array has two entries, so the index is always out of range
        // and the value undefined.
        HxExpression outOfRange = model.At(model.Array(1L, 2L), x + 5);
        // x - x is 0, so the division is undefined and its double value reads as NaN.
        HxExpression ratio = model.Div(10, x - x);
        model.Constraint(atLeastFive);
        model.Minimize(x);
        model.Close();
        optimizer.GetParam().SetIterationLimit(200);
        optimizer.Solve();
        HxSolution solution = optimizer.GetSolution();
        Assert.Equal(HxSolutionStatus.Infeasible, solution.GetStatus());
        Assert.True(atLeastFive.IsViolated());
        Assert.Equal(3, x.GetValue());
        Assert.True(outOfRange.IsUndefined());
        Assert.True(ratio.IsUndefined());
        Assert.True(double.IsNaN(ratio.GetDoubleValue()));
        Assert.False(x.IsUndefined());
        // Objective 0's integer bound reads long.MinValue, and index 3, beyond the single
        // objective, gives 0 instead of throwing.
        Assert.Equal(long.MinValue, solution.GetIntObjectiveBound(0));
        Assert.Equal(0, solution.GetObjectiveBound(3));
    }

    [Fact]
    public void SeedMakesRunsRepeatable()
    {
        // Each run builds a fresh optimizer and folds both results into a*1000 + b, so a change in
        // either value shows up.
        double Run(int seed)
        {
            using var optimizer = Quiet();
            HxModel model = optimizer.GetModel();
            HxExpression a = model.Float(0, 10);
            HxExpression b = model.Float(0, 10);
            model.Minimize(model.Abs(a - 3.3) + model.Abs(b - 7.7));
            model.Close();
            optimizer.GetParam().SetSeed(seed);
            optimizer.GetParam().SetIterationLimit(50);
            optimizer.Solve();
            return a.GetDoubleValue() * 1000 + b.GetDoubleValue();
        }
        // The same seed must repeat the result, while seeds 5 and 6 must differ after 50
        // iterations.
        Assert.Equal(Run(5), Run(5));
        Assert.NotEqual(Run(5), Run(6));
    }

    [Fact]
    public void TimeLimitAndThresholdEndTheSearch()
    {
        using var optimizer = Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 1000000);
        model.Maximize(x);
        model.Close();
        // No iteration limit is set here, so the one-second limit ends the run; wall time must
        // fall between 0.9 and 5 seconds and the reported running time is 1.
        optimizer.GetParam().SetTimeLimit(1);
        var watch = System.Diagnostics.Stopwatch.StartNew();
        optimizer.Solve();
        Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 5);
        Assert.Equal(1, optimizer.GetStatistics().GetRunningTime());

        model.Open();
        model.Close();
        x.SetValue(0);
        // A time limit of 0 and the largest iteration limit leave the threshold to end the search:
        // once objective 0 reaches 10 it stops, so x is at least 10.
        optimizer.GetParam().SetTimeLimit(0);
        optimizer.GetParam().SetIterationLimit(long.MaxValue);
        optimizer.GetParam().SetObjectiveThreshold(0, 10L);
        optimizer.Solve();
        Assert.True(x.GetValue() >= 10);
    }

    [Fact]
    public void SolvingAnOpenModelThrows()
    {
        using var optimizer = Quiet();
        // Minimize is called but Close is not, so Solve throws and the optimizer stays in
        // Modeling.
        optimizer.GetModel().Minimize(optimizer.GetModel().Int(0, 1));
        Assert.Throws<HxException>(() => optimizer.Solve());
        Assert.Equal(HxState.Modeling, optimizer.GetState());
    }
}
