/*
 * Checks the solver's run-time hooks on a one-variable maximization built by Closed. The tests
 * cover phases with their own iteration limits, callbacks at phase boundaries, iteration ticks,
 * time ticks and displays, and Stop called from inside a callback. They also cover log text sent
 * to a writer and a file, and exceptions from callbacks and log writers surfacing from Solve.
 * Callbacks are registered after the model is closed and before Solve.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class EventTests
{
    /// <summary>
    /// Returns an optimizer whose closed model maximizes one int decision x in 0..1000; the caller
    /// owns the optimizer and disposes it.
    /// </summary>
    static GarleraOptimizer Closed(out HxExpression x)
    {
        GarleraOptimizer optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        x = model.Int(0, 1000);
        model.Maximize(x);
        model.Close();
        return optimizer;
    }

    [Fact]
    public void PhasesRunInOrderWithTheirOwnLimits()
    {
        using var optimizer = Closed(out _);
        // The phases run 100 iterations, then none because the second is disabled, then 250. The
        // disabled phase raises no events, so two start/end pairs and 100 + 250 = 350 iterations
        // are expected.
        optimizer.CreatePhase().SetIterationLimit(100);
        optimizer.CreatePhase().SetEnabled(false);
        optimizer.CreatePhase().SetIterationLimit(250);
        var events = new List<HxCallbackType>();
        optimizer.AddCallback(HxCallbackType.PhaseStarted, (o, type) => events.Add(type));
        optimizer.AddCallback(HxCallbackType.PhaseEnded, (o, type) => events.Add(type));
        optimizer.Solve();
        Assert.Equal(new[] { HxCallbackType.PhaseStarted, HxCallbackType.PhaseEnded, HxCallbackType.PhaseStarted, HxCallbackType.PhaseEnded }, events);
        Assert.Equal(350, optimizer.GetStatistics().GetNbIterations());
    }

    [Fact]
    public void CallbacksFireAsTheirTypesSayAndStopEndsTheSearch()
    {
        using var optimizer = Closed(out HxExpression x);
        HxParam param = optimizer.GetParam();
        param.SetIterationBetweenTicks(10);
        param.SetTimeBetweenTicks(1);
        param.SetTimeBetweenDisplays(1);
        param.SetTimeLimit(2);
        int ticks = 0, timeTicks = 0, displays = 0;
        var states = new List<HxState>();
        // Ticks come every 10 iterations, and stopping on the fifth tick ends the search at 5 * 10
        // = 50 iterations, before the 2-second limit. Each tick also checks that the state is
        // Running and that x already holds a positive value.
        HxCallback onTick = (o, type) => { ticks++; states.Add(o.GetState()); Assert.True(x.GetValue() > 0); if (ticks == 5) o.Stop(); };
        optimizer.AddCallback(HxCallbackType.IterationTicked, onTick);
        optimizer.Solve();
        Assert.Equal(5, ticks);
        Assert.Equal(50, optimizer.GetStatistics().GetNbIterations());
        Assert.All(states, s => Assert.Equal(HxState.Running, s));

        // Removal matches the same delegate instance; it returns true once and false once the
        // delegate is gone, so the second solve leaves ticks at 5.
        Assert.True(optimizer.RemoveCallback(HxCallbackType.IterationTicked, onTick));
        Assert.False(optimizer.RemoveCallback(HxCallbackType.IterationTicked, onTick));
        optimizer.AddCallback(HxCallbackType.TimeTicked, (o, type) => timeTicks++);
        optimizer.AddCallback(HxCallbackType.Display, (o, type) => displays++);
        optimizer.GetModel().Open();
        optimizer.GetModel().Close();
        optimizer.Solve();
        Assert.Equal(5, ticks);
        // With a 2-second limit and 1-second tick and display periods, one or two of each are
        // expected.
        Assert.InRange(timeTicks, 1, 2);
        Assert.InRange(displays, 1, 2);
    }

    [Fact]
    public void LogGoesToTheWriterAndTheFile()
    {
        using var optimizer = Closed(out _);
        HxParam param = optimizer.GetParam();
        var writer = new StringWriter();
        param.SetLogWriter(writer);
        param.SetIterationLimit(100);
        optimizer.Solve();
        // At the verbosity Quiet sets, nothing reaches the writer even though one is set.
        Assert.Equal("", writer.ToString());

        string file = Path.Combine(Path.GetTempPath(), "garlera-" + Guid.NewGuid() + ".log");
        param.SetVerbosity(1);
        param.SetLogFile(file);
        optimizer.GetModel().Open();
        optimizer.GetModel().Close();
        optimizer.Solve();
        // The second run, at verbosity 1 and still limited to 100 iterations, writes the same text
        // to the writer and the file.
        string log = writer.ToString();
        Assert.Contains("1 decisions", log);
        Assert.Contains("Stopped after 100 iterations", log);
        Assert.Equal(log, File.ReadAllText(file));
        File.Delete(file);
    }

    [Fact]
    public void ExceptionsOfCallbacksAndWritersAreThrownBySolve()
    {
        using var optimizer = Closed(out _);
        optimizer.GetParam().SetIterationBetweenTicks(1);
        int calls = 0;
        // Ticks come every iteration, and the throw on the first tick ends the search. Solve
        // rethrows the same exception type and message and leaves the optimizer Stopped.
        optimizer.AddCallback(HxCallbackType.IterationTicked, (o, type) => { calls++; throw new InvalidOperationException("from callback"); });
        var error = Assert.Throws<InvalidOperationException>(() => optimizer.Solve());
        Assert.Equal("from callback", error.Message);
        Assert.Equal(1, calls);
        Assert.Equal(HxState.Stopped, optimizer.GetState());

        using var logged = Closed(out _);
        logged.GetParam().SetVerbosity(1);
        // Verbosity 1 makes Solve write log text, so the writer's IOException surfaces from Solve.
        logged.GetParam().SetLogWriter(new FailingWriter());
        Assert.Throws<IOException>(() => logged.Solve());
    }

    /// <summary>
    /// Every Write(string) call throws IOException, so log output through this overload fails.
    /// </summary>
    class FailingWriter : StringWriter
    {
        public override void Write(string value) => throw new IOException("disk full");
    }
}
