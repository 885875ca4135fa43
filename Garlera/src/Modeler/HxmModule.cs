using System;
using System.Collections.Generic;
using Garlera.Optimizer;

namespace Garlera.Modeler
{
    /// <summary>
    /// An instance of <see cref="HxmModule"/> represents an instance of a Garlera Modeler module.
    /// </summary>
    public class HxmModule : IDisposable
    {
        /// <summary>
        /// Wraps a native module under its own reference. Global variables are read and written by
        /// name, and scripts are executed through Run or RunMain.
        /// </summary>
        private readonly GarleraModeler mod;
        
        /// <summary>
        /// RefValue is zero after Dispose, and the guard in Dispose relies on that.
        /// </summary>
        internal HxmData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }
        
        internal HxmModule(GarleraModeler modeler, HxmData data)
        {
            mod = modeler;
            Data = data;
            // The wrapper takes its own reference on the native module, balanced by the HxmDecRef
            // in Dispose.
            EntryPoint.HxmIncRef(data.RefValue);
            modeler.RegisterDisposable(this);
        }
        
        /// <summary>
        /// Destroys the current instance of the object, releasing the memory it occupies.
        /// </summary>
        /// <remarks>
        /// Since the C++ object is reference counted, this method can be called from the .Net garbage collector.
        /// Calling Dispose() explicitely also removes the object from the reference count: if the object was used in 
        /// a C++ object, it will become invalid.
        /// </remarks>
        public void Dispose()
        {
            mod.CheckEnv();
            // Returning on a zero handle keeps a repeated Dispose from releasing the module a
            // second time.
            if (Data.RefValue == nint.Zero)
                return;
            EntryPoint.HxmDecRef(Data.RefValue);
            Data = default;
        }

        /// <summary>
        /// Execute a Garlera Modeler script using a specified optimizer instance, using a string of arguments given to  
        /// the main script method.
        /// </summary>
        /// <param name="optimizer">The optimizer to use.</param>
        /// <param name="arguments">The value of the arguments that will be passed to the main script method.</param>
        public void Run(GarleraOptimizer optimizer, params string[] arguments)
        {
            // The cast selects the IEnumerable overload. Without it, the string[] argument would
            // bind to this params overload again and recurse until the stack overflows.
            Run(optimizer, (IEnumerable<string>)arguments);
        }
        
        /// <summary>
        /// Execute a Garlera Modeler script using a specified optimizer instance, using a string of arguments given to  
        /// the main script method.
        /// </summary>
        /// <param name="optimizer">The optimizer to use.</param>
        /// <param name="arguments">The value of the arguments that will be passed to the main script method.</param>
        public void Run(GarleraOptimizer optimizer, IEnumerable<string> arguments)
        {
            CheckValidity();
            // The optimizer must be the one attached to this modeler. The check runs before the
            // arguments are encoded.
            mod.CheckAttachedOptimizer(optimizer);
            // All arguments are packed into one byte buffer, and sz travels to the native call
            // with it. The buffer and the count must always come from the same EncodeStringsNoNull
            // call.
            byte[] args = EntryPoint.EncodeStringsNoNull(arguments, out int sz);
            EntryPoint.HxmModuleRun(Data.RefValue, optimizer.OptimizerModelerPtr, args, sz);
        }
        
        /// <summary>
        /// Execute a Garlera Modeler script with a string of arguments given to the main script method.
        /// </summary>
        /// <param name="arguments">The value of the arguments that will be passed to the main script method.</param>
        public void RunMain(params string[] arguments)
        {
            // The same cast as in Run, for the same reason: it avoids calling this overload again.
            RunMain((IEnumerable<string>)arguments);
        }
        
        /// <summary>
        /// Execute a Garlera Modeler script with a string of arguments given to the main script method.
        /// </summary>
        /// <param name="arguments">The value of the arguments that will be passed to the main script method.</param>
        public void RunMain(IEnumerable<string> arguments)
        {
            CheckValidity();
            byte[] args = EntryPoint.EncodeStringsNoNull(arguments, out int sz);
            // RunMain takes no optimizer, so no attached-optimizer check happens here.
            EntryPoint.HxmModuleRunMain(Data.RefValue, args, sz);
        }

        /// <summary>
        /// The name is encoded anew on every lookup, and nothing is cached between calls.
        /// </summary>
        private HxmData RetrieveData(string varName)
        {
            CheckValidity();
            return EntryPoint.HxmModuleGet(Data.RefValue, EntryPoint.EncodeStringNoNull(varName));
        }

        /// <summary>
        /// Retrieves the type of the specified module global variable.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>The type of the global variable</returns>
        public HxmType GetType(string varName)
        {
            CheckValidity();
            // The native type code is translated by EntryPoint.HxmType and then cast to HxmType.
            // This method overloads object.GetType() by its parameter, so a call with no argument
            // still returns the CLR type.
            return (HxmType)EntryPoint.HxmType(RetrieveData(varName).Type);
        }

        /// <summary>
        /// Gets a module global variable.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>An HxmValue that should be destructed or garbage collected at some point.</returns>
        public HxmValue GetValue(string varName)
        {
            CheckValidity();
            // Each call returns a new HxmValue wrapper, which the doc above asks callers to
            // dispose or leave to the collector.
            return HxmUtils.RetrieveValue(mod, RetrieveData(varName));
        }

        /// <summary>
        /// Gets an integer global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>An integer global variable</returns>
        public long GetInt(string varName)
        {
            CheckValidity();
            // Typed getters do no type check of their own. The conversion in RetrieveInt decides
            // what happens on a mismatch.
            return HxmUtils.RetrieveInt(RetrieveData(varName));
        }
        
        /// <summary>
        /// Gets a double global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>A double global variable</returns>
        public double GetDouble(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveDouble(RetrieveData(varName));
        }
        
        /// <summary>
        /// Gets a boolean global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>A boolean global variable</returns>
        public bool GetBool(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveBool(RetrieveData(varName));
        }

        /// <summary>
        /// Gets an expression global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>An expression global variable</returns>
        public HxExpression GetExpression(string varName)
        {
            CheckValidity();
            // The expression is wrapped with the modeler, like the expressions read from a map.
            return HxmUtils.RetrieveExpression(mod, RetrieveData(varName));
        }

        /// <summary>
        /// Gets a string global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>A string global variable</returns>
        public string GetString(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveString(RetrieveData(varName));
        }

        /// <summary>
        /// Gets a Modeler function global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>A function global variable</returns>
        public HxmFunction GetFunction(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveFunction(mod, RetrieveData(varName));
        }
        
        /// <summary>
        /// Gets a Modeler map global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>A map global variable</returns>
        public HxmMap GetMap(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveMap(mod, RetrieveData(varName));
        }

        /// <summary>
        /// Gets a Modeler module global variables defined in another Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>A module global variable</returns>
        public HxmModule GetModule(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveModule(mod, RetrieveData(varName));
        }

        /// <summary>
        /// Gets a Modeler class global variables defined in a Modeler module.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns>An instance of class global variable</returns>
        public HxmClass GetClass(string varName)
        {
            CheckValidity();
            return HxmUtils.RetrieveClass(mod, RetrieveData(varName));
        }

        private void PushData(string varName, HxmData value)
        {
            // As in the lookup, the variable name is encoded on every call. Callers validate the
            // module and the value first, since this helper checks nothing.
            EntryPoint.HxmModuleSet(Data.RefValue, EntryPoint.EncodeStringNoNull(varName), value);
        }
        
        /// <summary>
        /// Sets the value of a global variable.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="value">The new value for the global variable</param>
        public void SetValue(string varName, HxmValue value)
        {
            CheckValidity();
            value.CheckValidity();
            // value.Data is passed unchanged, so the module receives the same handle the HxmValue
            // holds.
            PushData(varName, value.Data);
        }
        
        /// <summary>
        /// Sets the value of a global variable with a <see cref="HxmMap"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="map">The new value for the global variable</param>
        public void SetMap(string varName, HxmMap map)
        {
            CheckValidity();
            map.CheckValidity();
            PushData(varName, map.Data);
        }

        /// <summary>
        /// Sets the value of a global variable with a <see cref="HxmModule"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="module">The new value for the global variable</param>
        public void SetModule(string varName, HxmModule module)
        {
            CheckValidity();
            module.CheckValidity();
            PushData(varName, module.Data);
        }
        
        /// <summary>
        /// Sets the value of a global variable with a <see cref="HxmClass"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="clazz">The new value for the global variable</param>
        public void SetClass(string varName, HxmClass clazz)
        {
            CheckValidity();
            clazz.CheckValidity();
            PushData(varName, clazz.Data);
        }
        
        /// <summary>
        /// Sets the value of a global variable with a <see cref="HxmFunction"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="function">The new value for the global variable</param>
        public void SetFunction(string varName, HxmFunction function)
        {
            CheckValidity();
            function.CheckValidity();
            PushData(varName, function.Data);
        }

        /// <summary>
        /// Sets the value of a global variable with a <see cref="HxExpression"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="expr">The new value for the global variable</param>
        public void SetExpression(string varName, HxExpression expr)
        {
            CheckValidity();
            mod.CheckAttachedOptimizer(expr.GetOptimizer());
            // The optimizer check comes before conversion. The expression's native data is valid
            // only inside the callback, where the set runs.
            HxmUtils.ProtectExpression(mod, expr, exprData => { PushData(varName, exprData); });
        }

        /// <summary>
        /// Sets the value of a global variable with a <see cref="string"/>.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="value">The new value for the global variable</param>
        public void SetString(string varName, string value)
        {
            CheckValidity();
            // The value string is protected for the duration of the set, while PushData encodes
            // the name separately.
            HxmUtils.ProtectString(mod, value, strData => { PushData(varName, strData); });
        }

        /// <summary>
        /// Sets the value of a global variable with a <see cref="double"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="value">The new value for the global variable</param>
        public void SetDouble(string varName, double value)
        {
            CheckValidity();
            PushData(varName, new HxmData(value));
        }
        
        /// <summary>
        /// Sets the value of a global variable with a <see cref="long"/> integer.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="value">The new value for the global variable</param>
        public void SetInt(string varName, long value)
        {
            CheckValidity();
            PushData(varName, new HxmData(value));
        }

        /// <summary>
        /// Sets the value of a global variable with a <see cref="bool"/> value.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <param name="value">The new value for the global variable</param>
        public void SetBool(string varName, bool value)
        {
            CheckValidity();
            PushData(varName, new HxmData(value));
        }

        /// <summary>
        /// Sets the value of a global variable to nil.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        public void SetNil(string varName)
        {
            CheckValidity();
            // A default HxmData is the nil value. Unset uses the same write, so an unset variable
            // afterwards reads as nil.
            PushData(varName, default);
        }

        /// <summary>
        /// Removes/undefine a global variable.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        public void Unset(string varName) => SetNil(varName);

        /// <summary>
        /// Indicates whether global variable is of Map type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a Map. </returns>
        public bool IsMap(string varName) => GetType(varName) == HxmType.Map;
        
        /// <summary>
        /// Indicates whether global variable is of Module type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a module. </returns>
        public bool IsModule(string varName) => GetType(varName) == HxmType.Module;
        
        /// <summary>
        /// Indicates whether global variable is of Class type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a class. </returns>
        public bool IsClass(string varName) => GetType(varName) == HxmType.Class;
        
        /// <summary>
        /// Indicates whether global variable is of Function type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a function. </returns>
        public bool IsFunction(string varName) => GetType(varName) == HxmType.Function;
        
        /// <summary>
        /// Indicates whether global variable is of Expression type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is an expression. </returns>
        public bool IsExpression(string varName) => GetType(varName) == HxmType.Expression;
        
        /// <summary>
        /// Indicates whether global variable is of String type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a string. </returns>
        public bool IsString(string varName) => GetType(varName) == HxmType.String;
        
        /// <summary>
        /// Indicates whether global variable is of Double type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a doube. </returns>
        public bool IsDouble(string varName) => GetType(varName) == HxmType.Double;
        
        /// <summary>
        /// Indicates whether global variable is of Integer type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is an integer. </returns>
        public bool IsInt(string varName) => GetType(varName) == HxmType.Int;

        /// <summary>
        /// Indicates whether global variable is of Bool type.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is a boolean. </returns>
        public bool IsBool(string varName)
        {
            // IsBool cannot use GetType like the other Is methods, because a boolean is told apart
            // by its integer value below.
            CheckValidity();
            // One lookup serves both tests below.
            var data = RetrieveData(varName);
            // The native type code must be that of an int and the integer must be 0 or 1. A global
            // holding the integer 1 therefore reports true here, while one holding 2 does not.
            return EntryPoint.HxmType(data.Type) == (int)HxmType.Int && (data.IntValue == 0 || data.IntValue == 1);
        }

        /// <summary>
        /// Indicates whether global variable is empty.
        /// </summary>
        /// <param name="varName">Name of a defined Modeler module global variable</param>
        /// <returns> Whether this value is nil. </returns>
        public bool IsNil(string varName) => GetType(varName) == HxmType.Nil;

        /// <summary>
        /// Returns a <see cref="HxmValue"/> referencing the <see cref="HxmModule"/> instance.
        /// </summary>
        /// <remarks>
        /// The resource is released once the container is destroyed. No need to call methods like Dispose().
        /// </remarks>
        /// <returns>A wrapper of a <see cref="HxmValue"/> that references the module.</returns>
        public HxmValue AsValue()
        {
            CheckValidity();
            // The returned value shares this module's handle, so it refers to the same native
            // module.
            return new HxmValue(mod, Data);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            CheckValidity();
            // The same hash scheme as HxmMap: the modeler hash times 397, XORed with the hash of
            // Data.
            int hashCode = ((mod != null ? mod.GetHashCode() : 0) * 397);
            return hashCode ^ Data.GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            ((HxmModule)obj).CheckValidity();
            // Equality is by native handle, not by wrapper identity.
            return Data.RefValue == ((HxmModule)obj).Data.RefValue;
        }
    }
}
