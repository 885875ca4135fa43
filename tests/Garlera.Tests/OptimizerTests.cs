/*
 * Checks the optimizer's life cycle and its settings objects. A new optimizer starts in the
 * modeling state, named and advanced parameters keep what was set, phases carry their own limits
 * apart from the global parameters, and statistics start at zero. The first test disposes its
 * optimizer explicitly so that it can then show both the optimizer and a collection taken from its
 * model throwing afterwards; the other tests dispose through using.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class OptimizerTests
{
    [Fact]
    public void OptimizerIsCreatedInModelingStateAndUnusableAfterDispose()
    {
        var optimizer = new GarleraOptimizer();
        Assert.Equal(HxState.Modeling, optimizer.GetState());
        Assert.Contains("Modeling", optimizer.ToString());
        // The collection is taken before Dispose to show that objects handed out earlier also stop
        // working along with their owner.
        HxCollection list = optimizer.GetModel().List(3).GetCollectionValue();
        optimizer.Dispose();
        Assert.Throws<HxException>(() => optimizer.GetState());
        Assert.Throws<HxException>(() => list.Contains(0));
    }

    [Fact]
    public void NamedParametersKeepTheirValues()
    {
        using var optimizer = new GarleraOptimizer();
        HxParam param = optimizer.GetParam();
        param.SetSeed(7);
        param.SetNbThreads(1);
        param.SetNbDisplayedObjectives(3);
        param.SetNbDisplayedViolatedConstraints(4);
        param.SetWarningLevel(2);
        param.SetTimeLimit(9);
        // Iteration counts are 64-bit: 1L << 40 lies past the int range and must survive the round
        // trip.
        param.SetIterationLimit(1L << 40);
        param.SetGapLimit(0.25);
        param.SetVerbosity(0);
        param.SetTimeBetweenDisplays(5);
        param.SetTimeBetweenTicks(6);
        param.SetIterationBetweenTicks(1L << 35);
        param.SetLogFile("run.log");
        Assert.Equal(7, param.GetSeed());
        Assert.Equal(1, param.GetNbThreads());
        Assert.Equal(3, param.GetNbDisplayedObjectives());
        Assert.Equal(4, param.GetNbDisplayedViolatedConstraints());
        Assert.Equal(2, param.GetWarningLevel());
        Assert.Equal(9, param.GetTimeLimit());
        Assert.Equal(1L << 40, param.GetIterationLimit());
        Assert.Equal(0.25, param.GetGapLimit());
        Assert.Equal(0, param.GetVerbosity());
        Assert.Equal(5, param.GetTimeBetweenDisplays());
        Assert.Equal(6, param.GetTimeBetweenTicks());
        Assert.Equal(1L << 35, param.GetIterationBetweenTicks());
        Assert.Equal("run.log", param.GetLogFile());
        // A null log file reads back as an empty string.
        param.SetLogFile(null);
        Assert.Equal("", param.GetLogFile());
        // ToString lists the parameters in key = value form.
        Assert.Contains("seed = 7", param.ToString());
        var writer = new StringWriter();
        param.SetLogWriter(writer);
        Assert.Same(writer, param.GetLogWriter());
    }

    [Fact]
    public void AdvancedParametersReachOnlyDefinedKeys()
    {
        using var optimizer = new GarleraOptimizer();
        HxParam param = optimizer.GetParam();
        // Advanced keys that have a named counterpart share its value: seed set to 12 here is what
        // GetSeed returns.
        param.SetAdvancedParam("seed", 12);
        param.SetAdvancedParam("gapLimit", 0.5);
        param.SetAdvancedParam("logFile", "a.log");
        Assert.Equal(12, param.GetSeed());
        Assert.Equal(0.5, param.GetAdvancedParam("gapLimit", 0.0));
        Assert.Equal("a.log", param.GetAdvancedParam("logFile", "none"));
        // Setting an unknown key does not throw, and the value is not kept: reads return the
        // supplied default, or 0 when none is given.
        param.SetAdvancedParam("noSuchKey", 3);
        Assert.Equal(0, param.GetAdvancedParam("noSuchKey"));
        Assert.Equal(-1, param.GetAdvancedParam("noSuchKey", -1));
        Assert.Equal(1.5, param.GetAdvancedParam("noSuchKey", 1.5));
        Assert.Equal("d", param.GetAdvancedParam("noSuchKey", "d"));
    }

    [Fact]
    public void PhasesAreSettingsOfTheirOwn()
    {
        using var optimizer = new GarleraOptimizer();
        // Phases are indexed in creation order, so first is index 0 and second is index 1.
        HxPhase first = optimizer.CreatePhase();
        HxPhase second = optimizer.CreatePhase();
        first.SetTimeLimit(3);
        first.SetIterationLimit(500);
        first.SetOptimizedObjective(1);
        second.SetEnabled(false);
        Assert.Equal(2, optimizer.GetNbPhases());
        HxPhase again = optimizer.GetPhase(0);
        // GetPhase returns an object equal to the one CreatePhase gave, so settings made through
        // either apply to the same phase.
        Assert.Equal(first, again);
        Assert.Equal(3, again.GetTimeLimit());
        Assert.Equal(500, again.GetIterationLimit());
        Assert.Equal(1, again.GetOptimizedObjective());
        Assert.True(again.IsEnabled());
        // Phases start enabled; only the second was switched off.
        Assert.False(optimizer.GetPhase(1).IsEnabled());
        Assert.Contains("iterationLimit = 500", again.ToString());
        // The phase time limit of 3 does not reach the global parameter, which stays 0.
        Assert.Equal(0, optimizer.GetParam().GetTimeLimit());
    }

    [Fact]
    public void PhasePastTheLastIsAnApiError()
    {
        using var optimizer = new GarleraOptimizer();
        // With one phase created, index 1 is past the end, and the resulting Api error message
        // names hx_phase.
        optimizer.CreatePhase();
        var error = Assert.Throws<HxException>(() => optimizer.GetPhase(1));
        Assert.Equal(HxErrorCode.Api, error.GetErrorCode());
        Assert.Contains("hx_phase", error.Message);
    }

    [Fact]
    public void StatisticsStartAtZero()
    {
        using var optimizer = new GarleraOptimizer();
        HxStatistics statistics = optimizer.GetStatistics();
        // Before any Solve, both running time and iteration count are 0.
        Assert.Equal(0, statistics.GetRunningTime());
        Assert.Equal(0, statistics.GetNbIterations());
    }
}
