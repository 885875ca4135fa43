/*
 * Exercises module globals: values of each kind are stored under names and read back through typed
 * getters, modules are loaded from script files directly or found by name through lookup paths,
 * and a module's main function is run with string arguments. Each test builds its own modeler in a
 * using block so it is disposed at the end. The loading test writes its script files into a fresh
 * temporary directory and deletes that directory after its assertions.
 */
using Garlera.Modeler;
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class ModuleTests
{
    [Fact]
    public void ModuleGlobalsOfEveryKindAreSetAndRead()
    {
        using var modeler = new GarleraModeler();
        HxmModule module = modeler.CreateModule("data");
        GarleraOptimizer optimizer = modeler.CreateOptimizer();
        HxExpression x = optimizer.GetModel().Int(0, 3);
        // Each global is written with its typed setter and later read back with the matching
        // getter.
        module.SetInt("n", 4);
        module.SetDouble("ratio", 0.5);
        module.SetBool("flag", true);
        module.SetString("title", "plan");
        module.SetMap("map", modeler.CreateMap(new List<long> { 1 }));
        module.SetFunction("f", modeler.CreateFunction((m, a) => m.CreateInt(1)));
        // A module may hold itself as a global; only IsModule is checked for this entry.
        module.SetModule("self", module);
        // The class comes from an int value, so its declared name is expected to be int.
        module.SetClass("cls", modeler.CreateInt(0).GetClass());
        module.SetExpression("x", x);
        Assert.Equal(4, module.GetInt("n"));
        Assert.Equal(0.5, module.GetDouble("ratio"));
        // IsBool tells the bool global apart from the int stored under n.
        Assert.True(module.GetBool("flag") && module.IsBool("flag") && !module.IsBool("n"));
        Assert.Equal("plan", module.GetString("title"));
        Assert.Equal(1, module.GetMap("map").GetInt(0));
        Assert.Equal(1, module.GetFunction("f").Call().AsInt());
        Assert.True(module.IsModule("self"));
        Assert.Equal("int", module.GetClass("cls").GetDeclaredName());
        Assert.Equal(x, module.GetExpression("x"));
        Assert.Equal(HxmType.Double, module.GetType("ratio"));
        // After Unset the name reads as nil instead of throwing.
        module.Unset("n");
        Assert.True(module.IsNil("n"));
    }

    [Fact]
    public void ModulesLoadFromFilesAndLookupPaths()
    {
        string dir = Path.Combine(Path.GetTempPath(), "garlera-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        // The settings file holds a comment, a blank line and top-level assignments of each
        // literal kind, nil included.
        File.WriteAllText(Path.Combine(dir, "settings.hxm"),
            "// plain literals\n\ncount = 12;\nrate = 0.25;\nname = \"stand in\";\nready = true;\nnothing = nil;\n");
        File.WriteAllText(Path.Combine(dir, "broken.hxm"), "count = 1;\nfunction main() {}\n");
        using var modeler = new GarleraModeler();
        HxmModule loaded = modeler.LoadModule("direct", Path.Combine(dir, "settings.hxm"));
        Assert.Equal(12, loaded.GetInt("count"));
        Assert.Equal(0.25, loaded.GetDouble("rate"));
        Assert.Equal("stand in", loaded.GetString("name"));
        Assert.True(loaded.GetBool("ready"));
        Assert.True(loaded.IsNil("nothing"));
        // LoadModule registers the module under the given name, so GetModule finds it without any
        // lookup path.
        Assert.Equal(12, modeler.GetModule("direct").GetInt("count"));

        // Until the directory is added as a lookup path, a module named after the file cannot be
        // found.
        Assert.Throws<HxException>(() => modeler.GetModule("settings"));
        modeler.AddModuleLookupPath(dir);
        Assert.Equal("stand in", modeler.GetModule("settings").GetString("name"));
        modeler.ClearModuleLookupPaths();
        var broken = Assert.Throws<HxException>(() => modeler.GetModule("broken"));
        Assert.Equal(HxErrorCode.Modeler, broken.GetErrorCode());
        var syntax = Assert.Throws<HxException>(() => modeler.LoadModule("broken", Path.Combine(dir, "broken.hxm")));
        Assert.Equal(HxErrorCode.Modeler, syntax.GetErrorCode());
        Assert.Contains("broken.hxm:2", syntax.Message);
        // A path with no file gives the File code, not Modeler, which separates a read failure
        // from a content failure.
        var missing = Assert.Throws<HxException>(() => modeler.LoadModule("none", Path.Combine(dir, "none.hxm")));
        Assert.Equal(HxErrorCode.File, missing.GetErrorCode());
        Directory.Delete(dir, true);
    }

    [Fact]
    public void RunCallsMainWithTheArguments()
    {
        using var modeler = new GarleraModeler();
        HxmModule module = modeler.CreateModule("program");
        var received = new List<string>();
        module.SetFunction("main", modeler.CreateFunction("main", (m, args) =>
        {
            // The arguments arrive as a map in args[0], keyed by position from 0, so each entry is
            // recorded as index=value.
            foreach (var entry in args[0].AsMap()) received.Add(entry.Key.AsInt() + "=" + entry.Value.AsString());
            return m.CreateNil();
        }));
        module.RunMain("a", "b");
        Assert.Equal(new[] { "0=a", "1=b" }, received);
        received.Clear();
        // Run takes an optimizer created by this modeler and calls main the same way as RunMain.
        module.Run(modeler.CreateOptimizer(), "c");
        Assert.Equal(new[] { "0=c" }, received);

        // An optimizer built on its own, outside this modeler, is refused.
        using var foreign = new GarleraOptimizer();
        Assert.Throws<HxException>(() => module.Run(foreign, "c"));
        // An exception thrown inside main reaches the caller with its own type, not wrapped in
        // HxException.
        module.SetFunction("main", modeler.CreateFunction((m, args) => throw new FormatException("in main")));
        Assert.Throws<FormatException>(() => module.RunMain());
        // Once main is unset, RunMain fails with a Modeler error.
        module.Unset("main");
        Assert.Equal(HxErrorCode.Modeler, Assert.Throws<HxException>(() => module.RunMain()).GetErrorCode());
    }
}
