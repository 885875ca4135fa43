/*
 * Checks external functions written as C# delegates. The int, double, int-array and double-array
 * kinds are used through model.Call inside a solved model. The external context stores output
 * bounds and nanability, and can switch on surrogate modeling with its own evaluation points. A
 * NaN result reads as 0 or as undefined depending on nanability, and an exception thrown by a
 * delegate comes out of Solve.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class ExternalFunctionTests
{
    [Fact]
    public void ModelSolvesWithValuesOfCSharpFunctions()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 20);
        HxExpression y = model.Float(0, 4);
        // args holds the Call operands; square receives x - 7, so the objective's first term is (x
        // - 7)^2, with its minimum 0 at x = 7.
        HxExpression square = model.CreateIntExternalFunction(args => args.GetIntValue(0) * args.GetIntValue(0));
        HxExpression distance = model.DoubleExternalFunction(args => Math.Abs(args.GetDoubleValue(0) - 2.5));
        HxExpression pair = model.IntArrayExternalFunction(args => new[] { args.GetIntValue(0), 2 * args.GetIntValue(0) });
        // Copies every argument and halves it; Call with y, y gives [y/2, y/2], and element 0 is
        // read.
        HxExpression halves = model.CreateDoubleArrayExternalFunction(args =>
        {
            var values = new double[args.Count()];
            args.CopyTo(values);
            return values.Select(v => v / 2).ToArray();
        });
        HxExpression squareOfX = model.Call(square, x - 7);
        HxExpression gap = model.Call(distance, y);
        HxExpression doubled = model.At(model.Call(pair, x), 1);
        HxExpression half = model.At(model.Call(halves, y, y), 0);
        // Only squareOfX + gap is minimized; doubled and half are outside the objective but are
        // still evaluated from the final x and y.
        model.Minimize(squareOfX + gap);
        model.Close();
        optimizer.GetParam().SetIterationLimit(3000);
        optimizer.Solve();

        long xValue = x.GetValue();
        double yValue = y.GetDoubleValue();
        Assert.Equal((xValue - 7) * (xValue - 7), squareOfX.GetValue());
        // Requires the search to reach x = 7 within 3000 iterations.
        Assert.Equal(0, squareOfX.GetValue());
        Assert.Equal(Math.Abs(yValue - 2.5), gap.GetDoubleValue(), 9);
        Assert.Equal(2 * xValue, doubled.GetValue());
        Assert.Equal(yValue / 2, half.GetDoubleValue(), 9);
    }

    [Fact]
    public void ContextKeepsBoundsNanableAndSurrogatePoints()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 1000);
        int calls = 0;
        HxExpression f = model.DoubleExternalFunction(args => { calls++; return args.GetIntValue(0) % 7; });
        HxExternalContext context = f.GetExternalContext();
        // Before any setting, the context reports the widest bounds: long.MinValue for the int
        // lower bound and positive infinity for the double upper bound.
        Assert.Equal(long.MinValue, context.GetIntLowerBound());
        Assert.Equal(double.PositiveInfinity, context.GetDoubleUpperBound());
        // The bounds 0..6 cover what args % 7 returns for x in 0..1000.
        context.SetLowerBound(0.0);
        context.SetUpperBound(6.0);
        context.SetIntUpperBound(6);
        context.SetNanable(true);
        Assert.Equal(0.0, context.GetDoubleLowerBound());
        Assert.Equal(6.0, context.GetDoubleUpperBound());
        Assert.Equal(6, context.GetIntUpperBound());
        Assert.True(context.IsNanable());

        // Surrogate modeling limits real calls to 5; the hand-made point (0 gives -100) is stored
        // first, so afterwards there are 1 + 5 = 6 points and calls is 5.
        HxSurrogateParameters surrogate = context.EnableSurrogateModeling();
        surrogate.SetEvaluationLimit(5);
        HxEvaluationPoint known = surrogate.CreateEvaluationPoint();
        known.AddArgument(0L);
        known.SetReturnValue(-100.0);
        // An int function's evaluation point takes an integer return, rejects 2.5, and reads the
        // integer back as the double 3.0.
        HxEvaluationPoint intPoint = model.IntExternalFunction(args => 0).GetExternalContext().EnableSurrogateModeling().CreateEvaluationPoint();
        intPoint.SetReturnValue(3L);
        Assert.Throws<HxException>(() => intPoint.SetReturnValue(2.5));
        Assert.Equal(3.0, intPoint.GetDoubleReturnValue());
        model.Minimize(model.Call(f, x));
        model.Close();
        optimizer.GetParam().SetIterationLimit(500);
        optimizer.Solve();

        Assert.Equal(5, calls);
        Assert.Equal(5, surrogate.GetEvaluationLimit());
        Assert.Equal(6, surrogate.GetNbEvaluationPoints());
        HxEvaluationPoint first = surrogate.GetEvaluationPoint(0);
        Assert.True(first.IsDoubleReturnValue());
        Assert.Equal(-100.0, first.GetDoubleReturnValue());
        Assert.Equal(0, first.GetIntArgument(0));
        HxEvaluationPoint called = surrogate.GetEvaluationPoint(1);
        // Point 1 comes from a real call, so its return value is its argument modulo 7.
        Assert.Equal(called.GetIntArgument(0) % 7, called.GetDoubleReturnValue());
        // The test expects x = 0, the argument of the stored point whose value -100 is below any
        // real result 0..6.
        Assert.Equal(0, x.GetValue());
        // A plain decision has no external context, and once the model is closed and solved,
        // changing nanability throws.
        Assert.Throws<HxException>(() => x.GetExternalContext());
        Assert.Throws<HxException>(() => context.SetNanable(false));
    }

    [Fact]
    public void NotNanableUndefinedResultIsZero()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 3);
        // The function is not nanable by default, so its NaN result reads as 0.0; after
        // SetNanable(true), a new Call on it reads as undefined.
        HxExpression f = model.DoubleExternalFunction(args => double.NaN);
        HxExpression value = model.Call(f, x);
        Assert.Equal(0.0, value.GetDoubleValue());
        f.GetExternalContext().SetNanable(true);
        Assert.True(model.Call(f, x).IsUndefined());
    }

    [Fact]
    public void ExceptionOfAnExternalFunctionIsThrownBySolve()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 3);
        // The ArgumentException thrown while evaluating passes out of Solve with its message
        // unchanged.
        HxExpression f = model.IntExternalFunction(args => throw new ArgumentException("bad argument"));
        model.Minimize(model.Call(f, x));
        model.Close();
        var error = Assert.Throws<ArgumentException>(() => optimizer.Solve());
        Assert.Equal("bad argument", error.Message);
    }
}
