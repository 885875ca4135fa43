/*
 * Checks two optimizer services. One computes an inconsistency set naming the constraints that
 * conflict. The other saves an optimizer's model and parameters to a file and loads them into a
 * new optimizer. The file test also expects the File error code for a missing environment.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class InconsistencyAndEnvironmentTests
{
    [Fact]
    public void ContradictoryConstraintsAreTheCauses()
    {
        using var optimizer = SolveTests.Quiet();
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 10);
        HxExpression y = model.Int(0, 10);
        HxExpression atLeastFive = x >= 5;
        HxExpression free = y <= 8;
        HxExpression atMostThree = x <= 3;
        model.Constraint(atLeastFive);
        model.Constraint(free);
        model.Constraint(atMostThree);
        model.Minimize(x + y);
        model.Close();
        // x >= 5 and x <= 3 cannot both hold, while y <= 8 can, so only the two x constraints are
        // causes, in the order they were added.
        HxInconsistency iis = optimizer.ComputeInconsistency();
        Assert.Equal(2, iis.GetNbCauses());
        Assert.Equal(atLeastFive, iis.GetCause(0));
        Assert.Equal(atMostThree, iis.GetCause(1));
        Assert.Contains("2 causes", iis.ToString());

        model.Open();
        model.RemoveConstraint(atMostThree);
        model.Close();
        // Without atMostThree the remaining constraints can all be met, so no causes are reported.
        Assert.Equal(0, optimizer.ComputeInconsistency().GetNbCauses());
    }

    [Fact]
    public void SavedEnvironmentLoadsIntoANewOptimizer()
    {
        // A new GUID in the name gives each run its own temp file, which is deleted at the end.
        string file = Path.Combine(Path.GetTempPath(), "garlera-" + Guid.NewGuid() + ".env");
        using (var optimizer = SolveTests.Quiet())
        {
            HxModel model = optimizer.GetModel();
            HxExpression x = model.Int(0, 10);
            x.SetName("x count");
            HxExpression weights = model.Array(new[] { 1.5, 2.5 });
            // weights[1] is 2.5, so the constraint allows x <= 5, and maximizing gives 5.
            model.Constraint(x + model.At(weights, 1L) <= 7.5);
            model.Maximize(x);
            optimizer.GetParam().SetIterationLimit(777);
            optimizer.GetParam().SetLogFile("saved.log");
            optimizer.GetParam().SetObjectiveThreshold(0, 9L);
            // The model is saved while still open, and the loaded model is open too, in the
            // Modeling state.
            optimizer.SaveEnvironment(file);
        }
        using (var loaded = new GarleraOptimizer())
        {
            HxParam param = loaded.GetParam();
            loaded.LoadEnvironment(file);
            HxModel model = loaded.GetModel();
            Assert.False(model.IsClosed());
            Assert.Equal(HxState.Modeling, loaded.GetState());
            Assert.Equal(777, param.GetIterationLimit());
            Assert.Equal(0, param.GetVerbosity());
            Assert.Equal("saved.log", param.GetLogFile());
            Assert.Equal(9, param.GetObjectiveThreshold(0));
            // Names are kept in the file, so the decision is found by its name and is the same
            // expression as the loaded objective.
            HxExpression x = model.GetExpression("x count");
            Assert.Equal(1, model.GetNbConstraints());
            Assert.Equal(HxObjectiveDirection.Maximize, model.GetObjectiveDirection(0));
            Assert.Equal(x, model.GetObjective(0));
            Assert.Equal(HxOperator.Leq, model.GetConstraint(0).GetOperator());
            // Setting the log file to null before Solve keeps this run from writing to saved.log.
            param.SetLogFile(null);
            model.Close();
            loaded.Solve();
            Assert.Equal(HxSolutionStatus.Feasible, loaded.GetSolution().GetStatus());
            Assert.Equal(5, x.GetValue());
        }
        File.Delete(file);
    }

    [Fact]
    public void MissingEnvironmentFileIsAFileError()
    {
        using var optimizer = new GarleraOptimizer();
        // A path that does not exist makes LoadEnvironment throw with the File error code.
        var error = Assert.Throws<HxException>(() => optimizer.LoadEnvironment(Path.Combine(Path.GetTempPath(), "no-such-garlera.env")));
        Assert.Equal(HxErrorCode.File, error.GetErrorCode());
    }
}
