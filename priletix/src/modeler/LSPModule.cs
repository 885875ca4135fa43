/*
 * Wraps a reference-counted native module held in Data and reads or writes its variables by name.
 * The constructor takes one reference and registers the wrapper with the modeler. Dispose releases
 * that reference and clears Data. Typed getters all go through RetrieveData, which reads the named
 * variable with LspModuleGet, and LSPUtils converts the raw LSPData to the requested type. Setters
 * build or validate an LSPData and hand it to PushData, which writes it with LspModuleSet. Most
 * public members call CheckValidity before touching the native handle.
 */
using System;
using System.Collections.Generic;

namespace priletix.modeler
{
    /// <summary>
    /// A PrileTix Programming module.
    /// </summary>
    public class LSPModule : IDisposable
    {
        /// <summary>
        /// Owning modeler, used for environment and reference checks and passed on to wrappers
        /// built from this module's variables.
        /// </summary>
        private readonly LSPModeler mod;

        /// <summary>
        /// Native value of the module; its RefValue is the handle passed to every native call, and
        /// it is zero once disposed.
        /// </summary>
        internal LSPData Data;

        /// <summary>
        /// Checks that the module is still in a valid state.
        /// </summary>
        internal void CheckValidity()
        {
            // The modeler environment is checked first, then the module's own handle.
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }

        /// <summary>
        /// Internal constructor. Do not call.
        /// </summary>
        internal LSPModule(LSPModeler modeler, LSPData data)
        {
            mod = modeler;
            Data = data;
            // Takes one reference on the native module, matched by the single LspDecRef in
            // Dispose.
            EntryPoint.LspIncRef(data.RefValue);
            // Registered with the modeler, as LSPProperty and LSPValue also are.
            modeler.RegisterDisposable(this);
        }

        /// <summary>
        /// Destroys the module.
        /// </summary>
        public void Dispose()
        {
            // Only the environment is checked here, not the handle, so a second Dispose reaches
            // the zero test below instead of failing a reference check.
            mod.CheckEnv();
            if (Data.RefValue == IntPtr.Zero)
                return;
            EntryPoint.LspDecRef(Data.RefValue);
            // Resetting to the default LSPData zeroes RefValue, so a repeated Dispose returns
            // early and the reference is released only once.
            Data = default(LSPData);
        }

        /// <summary>
        /// Returns the name of this module declared in the loaded file.
        /// </summary>
        /// <returns>The declared name</returns>
        public string GetDeclaredName()
        {
            CheckValidity();
            // RetrieveString calls the native name getter with the module handle and converts the
            // result to a managed string.
            return EntryPoint.RetrieveString(EntryPoint.LspModuleName, Data.RefValue);
        }

        public void Run(PrileTix solver, params string[] arguments)
        {
            // The cast makes the call resolve to the IEnumerable overload instead of recursing
            // into this params overload.
            Run(solver, (IEnumerable<string>) arguments);
        }

        /// <summary>
        /// Run a module.
        /// </summary>
        /// <param name="solver">The PrileTix where the module is defined.</param>
        /// <param name="arguments">The command line arguments.</param>
        public void Run(PrileTix solver, IEnumerable<string> arguments)
        {
            CheckValidity();
            // Rejects a solver that is not attached to this modeler before its SolverModelerPtr is
            // handed to the native run.
            mod.CheckAttachedSolver(solver);
            int stringsLen;
            // The arguments are packed into one byte buffer; stringsLen is filled alongside it and
            // passed with it.
            byte[] stringsData = EntryPoint.EncodeStringsNoNull(arguments, out stringsLen);
            EntryPoint.LspModuleRun(Data.RefValue, solver.SolverModelerPtr, stringsData, stringsLen);
        }

        public void RunMain(params string[] arguments)
        {
            // Same cast as in Run, so the IEnumerable overload is chosen.
            RunMain((IEnumerable<string>) arguments);
        }

        public void RunMain(IEnumerable<string> arguments)
        {
            CheckValidity();
            int stringsLen;
            byte[] stringsData = EntryPoint.EncodeStringsNoNull(arguments, out stringsLen);
            // Unlike Run, no solver pointer is passed, so no attached-solver check is made.
            EntryPoint.LspModuleRunMain(Data.RefValue, stringsData, stringsLen);
        }

        private LSPData RetrieveData(string varName)
        {
            CheckValidity();
            // Looks up the variable by its encoded name; converting the raw LSPData is left to the
            // caller.
            return EntryPoint.LspModuleGet(Data.RefValue, EntryPoint.EncodeStringNoNull(varName));
        }

        /// <returns>The type</returns>
        public LSPType GetType(string varName)
        {
            CheckValidity();
            // LspType maps the raw type tag to an integer that is cast to LSPType; the Is* helpers
            // below compare against this result.
            return (LSPType) EntryPoint.LspType(RetrieveData(varName).Type);
        }

        public LSPValue GetValue(string varName)
        {
            CheckValidity();
            // The returned LSPValue takes its own reference through AutoIncRef in its constructor
            // and is registered with the modeler.
            return LSPUtils.RetrieveValue(mod, RetrieveData(varName));
        }

        /// <returns>The value</returns>
        public long GetInt(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveInt(RetrieveData(varName));
        }

        /// <returns>The value</returns>
        public double GetDouble(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveDouble(RetrieveData(varName));
        }

        /// <returns>The value</returns>
        public bool GetBool(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveBool(RetrieveData(varName));
        }

        public LSExpression GetExpression(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveExpression(mod, RetrieveData(varName));
        }

        public string GetString(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveString(RetrieveData(varName));
        }

        public LSPFunction GetFunction(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveFunction(mod, RetrieveData(varName));
        }

        public LSPMap GetMap(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveMap(mod, RetrieveData(varName));
        }

        public LSPModule GetModule(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveModule(mod, RetrieveData(varName));
        }

        public LSPClass GetClass(string varName)
        {
            CheckValidity();
            return LSPUtils.RetrieveClass(mod, RetrieveData(varName));
        }

        private void PushData(string varName, LSPData value)
        {
            // Writes the variable without a validity check of its own; each public setter runs
            // CheckValidity before reaching here.
            EntryPoint.LspModuleSet(Data.RefValue, EntryPoint.EncodeStringNoNull(varName), value);
        }

        public void SetValue(string varName, LSPValue value)
        {
            CheckValidity();
            // The value is checked as well, so a value that fails its own check is never stored
            // under the name.
            value.CheckValidity();
            PushData(varName, value.Data);
        }

        public void SetMap(string varName, LSPMap map)
        {
            CheckValidity();
            map.CheckValidity();
            PushData(varName, map.Data);
        }

        public void SetModule(string varName, LSPModule module)
        {
            CheckValidity();
            module.CheckValidity();
            PushData(varName, module.Data);
        }

        public void SetClass(string varName, LSPClass clazz)
        {
            CheckValidity();
            clazz.CheckValidity();
            PushData(varName, clazz.Data);
        }

        public void SetFunction(string varName, LSPFunction function)
        {
            CheckValidity();
            function.CheckValidity();
            PushData(varName, function.Data);
        }

        public void SetExpression(string varName, LSExpression expr)
        {
            CheckValidity();
            // The expression must come from the solver attached to this modeler; its data is
            // pushed from inside the ProtectExpression callback.
            mod.CheckAttachedSolver(expr.GetPrileTix());
            LSPUtils.ProtectExpression(mod, expr, exprData => PushData(varName, exprData));
        }

        public void SetString(string varName, string value)
        {
            CheckValidity();
            // The push runs inside ProtectString's callback, which receives the string's LSPData.
            LSPUtils.ProtectString(mod, value, strData => PushData(varName, strData));
        }

        public void SetDouble(string varName, double value)
        {
            CheckValidity();
            // Scalars are wrapped directly in a new LSPData and need no check beyond the module's.
            PushData(varName, new LSPData(value));
        }

        public void SetInt(string varName, long value)
        {
            CheckValidity();
            PushData(varName, new LSPData(value));
        }

        public void SetBool(string varName, bool value)
        {
            CheckValidity();
            PushData(varName, new LSPData(value));
        }

        public void SetNil(string varName)
        {
            CheckValidity();
            // A default LSPData is written to clear the variable; Unset below performs the same
            // operation.
            PushData(varName, default(LSPData));
        }

        public void Unset(string varName)
        {
            SetNil(varName);
        }

        public bool IsMap(string varName)
        {
            // Each Is* test reads the variable's type through GetType, so it fails in the same way
            // GetType does on an invalid module.
            return GetType(varName) == LSPType.Map;
        }

        public bool IsModule(string varName)
        {
            return GetType(varName) == LSPType.Module;
        }

        public bool IsClass(string varName)
        {
            return GetType(varName) == LSPType.Class;
        }

        public bool IsFunction(string varName)
        {
            return GetType(varName) == LSPType.Function;
        }

        public bool IsExpression(string varName)
        {
            return GetType(varName) == LSPType.Expression;
        }

        public bool IsString(string varName)
        {
            return GetType(varName) == LSPType.String;
        }

        public bool IsDouble(string varName)
        {
            return GetType(varName) == LSPType.Double;
        }

        public bool IsInt(string varName)
        {
            return GetType(varName) == LSPType.Int;
        }

        public bool IsBool(string varName)
        {
            CheckValidity();
            LSPData data = RetrieveData(varName);
            // Booleans are stored as ints, so only an Int equal to 0 or 1 counts: Int 1 gives
            // true, Int 2 gives false, and Double 1.0 gives false.
            return EntryPoint.LspType(data.Type) == (int) LSPType.Int && (data.IntValue == 0 || data.IntValue == 1);
        }

        public bool IsNil(string varName)
        {
            return GetType(varName) == LSPType.Nil;
        }

        /// <summary>
        /// Converts this module to LSPValue, e.g. for calling a function with this module.
        /// </summary>
        public LSPValue AsValue()
        {
            CheckValidity();
            // The new LSPValue shares this module's Data and is registered with the modeler in its
            // own right.
            return new LSPValue(mod, Data);
        }

        public override int GetHashCode()
        {
            CheckValidity();
            // The modeler hash is multiplied by 397 and combined with the data hash by XOR.
            int result = (mod != null ? mod.GetHashCode() : 0) * 397;
            return result ^ Data.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // object.GetType() is called here, not the GetType(string) overload, so objects of
            // another runtime type never compare equal.
            if (obj.GetType() != GetType())
                return false;
            ((LSPModule) obj).CheckValidity();
            // Two wrappers are equal when they hold the same native handle, even if they were
            // created separately.
            return Data.RefValue == ((LSPModule) obj).Data.RefValue;
        }
    }
}
