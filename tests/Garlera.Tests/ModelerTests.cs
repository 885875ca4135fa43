/*
 * Checks the modeler layer. It covers reference scopes that release the values made inside them,
 * and disposal that makes the modeler and its values throw. It also covers value types and
 * conversions, maps keyed by ints, strings and values, and C# functions called through the
 * modeler. The last tests cover an optimizer owned by the modeler, the built-in classes and the
 * replaceable standard streams.
 */
using Garlera.Modeler;
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class ModelerTests
{
    [Fact]
    public void ModelerReleasesScopesAndRefusesCallsAfterDispose()
    {
        var modeler = new GarleraModeler();
        HxmMap kept = modeler.CreateMap();
        HxmMap scoped;
        // A map made inside the scope becomes unusable when the scope ends, while one made before
        // it stays usable until the modeler is disposed.
        using (new HxmReferenceScope(modeler))
        {
            scoped = modeler.CreateMap();
            scoped.AddInt(1);
            Assert.Equal(1, scoped.Count());
        }
        Assert.Throws<HxException>(() => scoped.Count());
        Assert.Equal(0, kept.Count());
        modeler.Dispose();
        Assert.Throws<HxException>(() => modeler.CreateMap());
        Assert.Throws<HxException>(() => kept.Count());
    }

    [Fact]
    public void ValuesConvertAndReportTheirType()
    {
        using var modeler = new GarleraModeler();
        Assert.True(modeler.CreateNil().IsNil());
        HxmValue flag = modeler.CreateBool(true);
        // A bool is stored as an int: it reports both IsBool and IsInt, its type is Int, and it
        // equals the int 1 as a hash-set key, while int 4 is not a bool.
        Assert.True(flag.IsBool() && flag.IsInt() && flag.AsBool());
        Assert.Equal(HxmType.Int, flag.GetValueType());
        Assert.Contains(modeler.CreateInt(1), new HashSet<HxmValue> { flag });
        Assert.Equal(-4, modeler.CreateInt(-4).AsInt());
        Assert.False(modeler.CreateInt(4).IsBool());
        Assert.Equal(2.5, modeler.CreateDouble(2.5).AsDouble());
        // Non-ASCII characters and an embedded NUL character survive the round trip.
        HxmValue text = modeler.CreateString("héllo\0world");
        Assert.True(text.IsString() && text.IsObject());
        Assert.Equal("héllo\0world", text.AsString());
        Assert.Equal(HxmType.String, text.GetValueType());
        // Converting to the wrong type throws with the Modeler error code.
        var error = Assert.Throws<HxException>(() => text.AsInt());
        Assert.Equal(HxErrorCode.Modeler, error.GetErrorCode());
        Assert.Throws<HxException>(() => modeler.CreateDouble(1).AsMap());
    }

    [Fact]
    public void MapsStoreByIntStringAndValueKeys()
    {
        using var modeler = new GarleraModeler();
        // The list constructor puts 10 and 20 at keys 0 and 1 and AddString appends at key 2. The
        // string key pi, the int key 7 and the value key inner bring the count to 6.
        HxmMap map = modeler.CreateMap(new List<long> { 10, 20 });
        map.AddString("thirty");
        map.SetDouble("pi", 3.14);
        map.SetBool(7, true);
        HxmMap inner = modeler.CreateMap(new List<string> { "a" });
        map.SetMap(modeler.CreateString("inner"), inner);
        Assert.Equal(6, map.Count());
        Assert.Equal(20, map.GetInt(1));
        Assert.Equal("thirty", map.GetString(2));
        Assert.Equal(3.14, map.GetDouble("pi"));
        Assert.True(map.GetBool(7));
        Assert.Equal("a", map.GetMap("inner").GetString(0));
        Assert.True(map.IsDefined(modeler.CreateString("pi")));
        map.Unset("pi");
        Assert.False(map.IsDefined("pi"));
        // AddInt uses key 8, one past the largest int key 7, not the current count of 5.
        map.AddInt(99);
        Assert.Equal(99, map.GetInt(8));
        var keys = new List<string>();
        // Iteration follows insertion order, and pi no longer appears after Unset.
        foreach (var entry in map)
            keys.Add(entry.Key.IsString() ? entry.Key.AsString() : entry.Key.AsInt().ToString());
        Assert.Equal(new[] { "0", "1", "2", "7", "inner", "8" }, keys);
        Assert.Throws<HxException>(() => map.GetInt("missing"));
        map.Clear();
        Assert.Equal(0, map.Count());
    }

    [Fact]
    public void FunctionsAreCalledWithTheirArguments()
    {
        using var modeler = new GarleraModeler();
        HxmValue seenSelf = null;
        // A delegate receives the modeler and the argument list; CallThis passes a receiver that
        // is not in args, so self sees one argument.
        HxmFunction add = modeler.CreateFunction("add", (m, args) => m.CreateInt(args[0].AsInt() + args[1].AsInt()));
        HxmFunction self = modeler.CreateFunction((m, args) => { seenSelf = m.CreateInt(args.Count); return m.CreateNil(); });
        Assert.Equal("add", add.GetDeclaredName());
        Assert.Equal("", self.GetDeclaredName());
        Assert.Equal(7, add.Call(modeler.CreateInt(3), modeler.CreateInt(4)).AsInt());
        self.CallThis(modeler.CreateMap().AsValue(), modeler.CreateInt(1));
        Assert.Equal(1, seenSelf.AsInt());
        HxmFunction fact = null;
        // fact is assigned before the delegate runs, so the body can call it recursively: 4 * 3 *
        // 2 * 1 = 24.
        fact = modeler.CreateFunction("fact", (m, a) => a[0].AsInt() <= 1 ? m.CreateInt(1) : m.CreateInt(fact.Call(m.CreateInt(a[0].AsInt() - 1)).AsInt() * a[0].AsInt()));
        Assert.Equal(24, fact.Call(modeler.CreateInt(4)).AsInt());
        HxmFunction failing = modeler.CreateFunction((m, args) => throw new InvalidOperationException("inside"));
        var error = Assert.Throws<InvalidOperationException>(() => failing.Call());
        Assert.Equal("inside", error.Message);
        add.Dispose();
        // After Dispose, calling the function throws an HxException whose message mentions
        // disposal.
        Assert.Contains("disposed", Assert.Throws<HxException>(() => add.Call(new List<HxmValue>())).Message);
    }

    [Fact]
    public void ModelerOptimizerSolvesAndSharesItsExpressions()
    {
        var modeler = new GarleraModeler();
        // The optimizer belongs to the modeler: disposing the modeler makes later optimizer calls
        // throw.
        GarleraOptimizer optimizer = modeler.CreateOptimizer();
        optimizer.GetParam().SetVerbosity(0);
        HxModel model = optimizer.GetModel();
        HxExpression x = model.Int(0, 9);
        model.Maximize(x);
        model.Close();
        optimizer.GetParam().SetIterationLimit(500);
        optimizer.Solve();
        Assert.Equal(9, x.GetValue());
        HxmMap map = modeler.CreateMap();
        // A map can hold an optimizer expression and returns the same expression.
        map.SetExpression("x", x);
        Assert.Equal(x, map.GetExpression("x"));
        modeler.Dispose();
        Assert.Throws<HxException>(() => optimizer.GetState());
    }

    [Fact]
    public void BuiltInClassesAnswerForTheirValues()
    {
        using var modeler = new GarleraModeler();
        // The map class is final, has no superclass or members, and can create new instances; the
        // int class cannot, and a bool value reports the class int.
        HxmClass mapClass = modeler.CreateMap().AsValue().GetClass();
        Assert.Equal("map", mapClass.GetDeclaredName());
        Assert.True(mapClass.IsFinal());
        Assert.False(mapClass.HasSuperClass());
        Assert.Throws<HxException>(() => mapClass.GetSuperClass());
        Assert.True(mapClass.IsInstance(modeler.CreateMap().AsValue()));
        Assert.False(mapClass.IsInstance(modeler.CreateInt(1)));
        Assert.True(mapClass.NewInstance().IsMap());
        Assert.Equal(0, mapClass.GetNbMembers());
        Assert.Equal(0, mapClass.GetNbStaticMembers());
        Assert.False(mapClass.IsMember("x"));
        Assert.Throws<HxException>(() => mapClass.GetField("x"));
        Assert.Throws<HxException>(() => modeler.CreateInt(1).GetClass().NewInstance());
        Assert.Equal("int", modeler.CreateBool(false).GetClass().GetDeclaredName());
    }

    [Fact]
    public void StdStreamsAreKept()
    {
        using var modeler = new GarleraModeler();
        // Standard out starts as Console.Out; the setters replace the streams, and the getters
        // return the same instances.
        Assert.Same(Console.Out, modeler.GetStdOut());
        var output = new StringWriter();
        var errors = new StringWriter();
        modeler.SetStdOut(output);
        modeler.SetStdErr(errors);
        Assert.Same(output, modeler.GetStdOut());
        Assert.Same(errors, modeler.GetStdErr());
    }
}
