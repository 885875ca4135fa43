using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Garlera.Optimizer;
using Garlera.Modeler;

namespace Garlera.Modeler
{
    /// <summary>
    /// Garlera Modeler environment.
    /// </summary>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using System;
    /// using Garlera.Modeler;
    /// 
    /// void Run(IEnumerable<string> args)
    /// {
    ///     const int dim = 50;
    /// 
    ///     using (GarleraModeler garlera = new GarleraModeler())
    ///     {
    ///         var module = garlera.LoadModule("sample", "sample.hxm");
    ///         var testClass = module.GetClass("Sample");
    ///         var testMethod = testClass.GetMethod("main");
    ///         testMethod.Call(garlera.CreateInt(dim)); // int main(int dim)
    ///     }
    /// }
    /// ]]>
    /// </code>
    /// </example>
    public class GarleraModeler : IDisposable
    {
        /// <summary>
        /// Pointer to store the raw pointer of the garleraModeler.
        /// </summary>
        internal IntPtr ModelerPtr;

        private readonly List<object>     hooks          = new List<object>();
        private readonly List<HxmReferenceScope> referenceScopes = new List<HxmReferenceScope>();

        private readonly List<GarleraOptimizer> attachedOptimizers = new List<GarleraOptimizer>();

        private TextWriter stdOut;
        private TextWriter stdErr;

        /// <summary>
        /// Every public entry point calls this first; after Dispose the pointer is zero, so any
        /// later call on the modeler or its objects throws here instead of reaching the native
        /// engine.
        /// </summary>
        internal void CheckEnv()
        {
            if (ModelerPtr == IntPtr.Zero) { throw new HxException((int) HxErrorCode.Api, nameof(GarleraModeler), 0, nameof(CheckEnv), "Cannot call this method on a deleted environment."); }
        }

        /// <summary>
        /// Wrappers zero their reference on Dispose, so a zero reference means the object was
        /// already released.
        /// </summary>
        internal void CheckRef(IntPtr reference)
        {
            if (reference == IntPtr.Zero) { throw new HxException((int) HxErrorCode.Api, nameof(GarleraModeler), 0, nameof(CheckRef), "Cannot call this method on a disposed object."); }
        }
        
        /// <summary>
        /// A type whose low two bits are both set carries a reference payload; only those values
        /// can be stale, so ints, doubles and bools always pass.
        /// </summary>
        internal void CheckData(HxmData data)
        {
            if ((data.Type.ToInt64() & 3L) == 3L && data.RefValue == IntPtr.Zero) { throw new HxException((int) HxErrorCode.Api, nameof(GarleraModeler), 0, nameof(CheckData), "Cannot call this method on a disposed object."); }
        }

        /// <summary>
        /// An optimizer counts as attached only if it has a handle and was created by this
        /// modeler's CreateOptimizer.
        /// </summary>
        internal void CheckAttachedOptimizer(GarleraOptimizer optimizer)
        {
            if (optimizer.HandleModelerPtr == IntPtr.Zero || !attachedOptimizers.Contains(optimizer))
                throw new HxException((int) HxErrorCode.Api, nameof(GarleraModeler), 0, nameof(CheckAttachedOptimizer), "The optimizer is not associated to a modeler. Create your optimizer with the method GarleraModeler.CreateOptimizer() instead.");
        }

        /// <summary>
        /// Linear search over the attached optimizers; throws when the handle belongs to an
        /// optimizer not created through CreateOptimizer.
        /// </summary>
        internal GarleraOptimizer RetrieveOptimizerFromHandle(IntPtr handle)
        {
            foreach (GarleraOptimizer optimizer in attachedOptimizers)
            {
                if (optimizer.HandleModelerPtr == handle)
                    return optimizer;
            }
            throw new HxException((int) HxErrorCode.Api, nameof(GarleraModeler), 0, nameof(RetrieveOptimizerFromHandle), "Unable to retrieve HxExpressions based on a GarleraOptimizer model that was not created in the C# API.");
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public GarleraModeler()
        {
            // The pointer must be set before anything else, because the scope below and
            // SetStdOut/SetStdErr all depend on a live environment.
            ModelerPtr    = EntryPoint.HxmCreateModeler();
            // First ref scope initialized in order to ensure that predefined types and consts will not be disposed:
            new HxmReferenceScope(this);
            // The engine's output goes to the console by default until SetStdOut or SetStdErr
            // replaces it.
            SetStdOut(Console.Out);
            SetStdErr(Console.Error);
        }

        
        /// <summary>
        /// Releases solver resources.
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose a second time does nothing.
            if (ModelerPtr == IntPtr.Zero) { return; }

            // Scopes are released newest first. The loop walks indexes downward because a scope's
            // Dispose may remove itself from this list.
            for (var i = referenceScopes.Count - 1; i >= 0; --i)
                referenceScopes[i].Dispose();

            // The engine is deleted only after every registered reference has been released.
            EntryPoint.HxmDeleteModeler(ModelerPtr);

            // Zeroing the pointer makes CheckEnv reject all later calls.
            ModelerPtr = IntPtr.Zero;

            // The callback delegates are dropped only after the engine that could still call them
            // is gone.
            hooks.Clear();
        }


        /// <summary>
        /// New wrappers join the innermost scope. The scope made in the constructor guarantees the
        /// list is never empty while the modeler is alive.
        /// </summary>
        internal void RegisterDisposable(IDisposable disposable)
        {
            referenceScopes[referenceScopes.Count - 1].Add(disposable);
        }

        /// <summary>
        /// Removal may be asked for more than once; the last-element check plus Remove make
        /// repeated calls harmless.
        /// </summary>
        internal void RemoveReferenceScope(HxmReferenceScope scope)
        {
            // If the scope is the last added one, think about the fact it is not the last one which is disposed and that this method is called multiple times, only once should the removal actually happen:
            if (referenceScopes.Count > 0 && referenceScopes[referenceScopes.Count - 1] == scope)
                referenceScopes.RemoveAt(referenceScopes.Count - 1);

            // Removes by identity rather than by index, since the position of a given scope can
            // shift.
            referenceScopes.Remove(scope); // e.g. if one wants to remove the first ReferenceScope (which is the one created in the constructor), we cannot remove it by taking referenceScopes[0] because the order changes
        }

        internal void AddReferenceScope(HxmReferenceScope scope)
        {
            referenceScopes.Add(scope);
        }

        /// <summary>
        /// Loads a modeling script in memory.
        /// </summary>
        /// <param name="moduleName">Name of the module to be loaded.</param>
        /// <param name="filePath">Path to the .hxm file from which the module is loaded</param>
        /// <returns>New HxmModule.</returns>
        public HxmModule LoadModule(string moduleName, string filePath)
        {
            CheckEnv();
            var data = EntryPoint.HxmLoadModule(ModelerPtr, EntryPoint.EncodeStringNoNull(moduleName), EntryPoint.EncodeStringNoNull(filePath));
            return new HxmModule(this, data);
        }

        /// <summary>
        /// Creates a new HxmModule.
        /// </summary>
        /// <param name="moduleName">Module name</param>
        /// <returns>New HxmModule.</returns>
        public HxmModule CreateModule(string moduleName)
        {
            CheckEnv();
            var data = EntryPoint.HxmCreateModule(ModelerPtr, EntryPoint.EncodeStringNoNull(moduleName));
            return new HxmModule(this, data);
        }

        /// <summary>
        /// Get an existing HxmModule.
        /// </summary>
        /// <param name="moduleName">Module name</param>
        /// <returns>HxmModule.</returns>
        public HxmModule GetModule(string moduleName)
        {
            CheckEnv();
            var data = EntryPoint.HxmGetModule(ModelerPtr, EntryPoint.EncodeStringNoNull(moduleName));
            return new HxmModule(this, data);
        }

        /// <summary>
        /// Defines a new location for module lookup, used when a script calls an external class.
        /// </summary>
        /// <param name="path">path to a folder to add to lookup path</param>
        public void AddModuleLookupPath(string path)
        {
            CheckEnv();
            EntryPoint.HxmAddModuleLookupPath(ModelerPtr, EntryPoint.EncodeStringNoNull(path));
        }

        /// <summary>
        /// Removes all locations for module lookup.
        /// </summary>
        public void ClearModuleLookupPaths()
        {
            CheckEnv();
            EntryPoint.HxmClearModuleLookupPaths(ModelerPtr);
        }

        /// <summary>
        /// Creates a new Hexalyoptimizer.
        /// Each optimizer created with this method is tied to the lifetime of this GarleraModeler. When <c>this.Dispose()</c> is called, optimizers created with this method are automatically disposed.
        /// Multiple optimizers can be created, but HxExpressions can only be passed to arrays if they have the same GarleraOptimizer associated to them.
        /// </summary>
        /// <returns>New GarleraOptimizer.</returns>
        public GarleraOptimizer CreateOptimizer()
        {
            CheckEnv();
            // Drops optimizers whose own pointer has been zeroed, so the list does not grow with
            // disposed ones.
            attachedOptimizers.RemoveAll(opt => opt.OptimizerModelerPtr == IntPtr.Zero);
            // Three pointers are chained: the optimizer object on the modeler side, its handle,
            // and the underlying optimizer. The wrapper keeps all three.
            IntPtr optimizerModelerPtr = EntryPoint.HxmCreateOptimizer(ModelerPtr).RefValue;
            IntPtr handleModelerPtr    = EntryPoint.HxmOptimizerHandle(optimizerModelerPtr).RefValue;
            IntPtr optimizerPtr        = EntryPoint.HxmHandleOptimizer(handleModelerPtr);
            var optimizer              = new GarleraOptimizer(optimizerPtr, handleModelerPtr, optimizerModelerPtr);

            // Adding the optimizer here is what lets CheckAttachedOptimizer and
            // RetrieveOptimizerFromHandle find it.
            attachedOptimizers.Add(optimizer);
            // Registering the optimizer ties its lifetime to the current scope, and through it to
            // this modeler.
            RegisterDisposable(optimizer);

            return optimizer;
        }

        /// <summary>
        /// Creates a new HxmFunction.
        /// </summary>
        /// <param name="functor">User defined callback with HxmFunctor signature (the callback can have up to 30 arguments).</param>
        /// <returns>New HxmFunction.</returns>
        public HxmFunction CreateFunction(HxmFunctor functor)
        {
            return CreateFunction(null, functor);
        }

        /// <summary>
        /// Creates a new HxmFunction.
        /// </summary>
        /// <param name="functionName">Function name.</param>
        /// <param name="functor">User defined callback with an HxmFunctor signature (the callback can have up to 30 arguments).</param>
        /// <returns>New HxmFunction.</returns>
        public HxmFunction CreateFunction(string functionName, HxmFunctor functor)
        {
            CheckEnv();

            // Runs on the engine's callback path. Exceptions must not cross into native code, so
            // every failure is caught below.
            EntryPoint.HxmFunctionHook hook = (modelerPtr, args, nbArgs, userData) =>
            {
                try
                {
                    // Each call builds its own argument list, so a call made while another one runs
                    // leaves the outer call's arguments as they were.
                    List<HxmValue> arguments = new List<HxmValue>();
                    // Do not take methodObject as argument, since it is retrieved with <this>, which is not supported here:
                    for (int i = 1; i < nbArgs; ++i)
                    {
                        // Index 0 holds the self slot, matching GenericCall, so user arguments
                        // start at 1. Each one gets an extra reference because the new HxmValue
                        // owns one.
                        HxmUtils.AutoIncRef(args[i]);
                        HxmValue hxmValue = new HxmValue(this, args[i]);
                        arguments.Add(hxmValue);
                    }

                    HxmValue result = functor(this, arguments.AsReadOnly());
                    // Rejects a result that was disposed inside the functor before its data is
                    // handed back.
                    result.CheckValidity();
                    return result.Data;
                }
                catch (Exception e)
                {
                    // The exception is pinned in a GCHandle so it can travel through the engine's
                    // interrupt. A nil value is returned because the call is being aborted anyway.
                    GCHandle handle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(handle));
                    return new HxmData();
                }
            };

            // Keeps the delegate reachable from managed code; otherwise the garbage collector
            // could free it while the engine still holds its function pointer.
            hooks.Add(hook);

            // A null name is encoded the same way as any other string here; the function's user
            // data is always zero.
            HxmData data = EntryPoint.HxmCreateFunction(ModelerPtr, EntryPoint.EncodeStringNoNull(functionName), hook, IntPtr.Zero);
            return new HxmFunction(this, data);
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap()
        {
            CheckEnv();
            HxmData data = EntryPoint.HxmCreateMap(ModelerPtr);
            return new HxmMap(this, data);
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of integer values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<long> values)
        {
            // The map starts empty and values are appended in list order; an empty list gives an
            // empty map.
            var map = CreateMap();
            foreach (var v in values)
                map.AddInt(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of double values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<double> values)
        {
            var map = CreateMap();
            foreach (var v in values)
                map.AddDouble(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of boolean values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<bool> values)
        {
            var map = CreateMap();
            foreach (var v in values)
                map.AddBool(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of string values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<string> values)
        {
            var map = CreateMap();
            foreach (var v in values)
                map.AddString(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of HxmFunction values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<HxmFunction> values)
        {
            var map = CreateMap();
            foreach (var v in values)
                map.AddFunction(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of HxmMap values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<HxmMap> values)
        {
            var map = CreateMap();
            foreach (var v in values) map.AddMap(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of HxmModule values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<HxmModule> values)
        {
            var map = CreateMap();
            foreach (var v in values) map.AddModule(v);
            return map;
        }

        /// <summary>
        /// Creates a new HxmMap.
        /// </summary>
        /// <param name="values">List of HxmValue values.</param>
        /// <returns>New HxmMap.</returns>
        public HxmMap CreateMap(IList<HxmValue> values)
        {
            var map = CreateMap();
            foreach (var v in values) map.AddValue(v);
            return map;
        }

        /// <summary>
        /// Creates an HxmValue of type nil.
        /// </summary>
        /// <returns></returns>
        public HxmValue CreateNil()
        {
            CheckEnv();
            // A default HxmData has a zero type and a zero payload; this is the value used as nil
            // throughout.
            return new HxmValue(this, new HxmData());
        }

        /// <summary>
        /// Creates an HxmValue from a boolean value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HxmValue CreateBool(bool value)
        {
            CheckEnv();
            HxmData data = new HxmData(value);
            return new HxmValue(this, data);
        }

        /// <summary>
        /// Creates an HxmValue from an integer value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HxmValue CreateInt(long value)
        {
            CheckEnv();
            HxmData data = new HxmData(value);
            return new HxmValue(this, data);
        }

        /// <summary>
        /// Creates an HxmValue from a double value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HxmValue CreateDouble(double value)
        {
            CheckEnv();
            HxmData data = new HxmData(value);
            return new HxmValue(this, data);
        }

        /// <summary>
        /// Creates an HxmValue from a string value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HxmValue CreateString(string value)
        {
            CheckEnv();
            int length;
            // The encoded length is passed explicitly, so the engine does not depend on a
            // terminator to find the string's end.
            byte[] bytes = EntryPoint.EncodeString(value, out length);
            HxmData data = EntryPoint.HxmCreateString(ModelerPtr, bytes, length);
            return new HxmValue(this, data);
        }

        /// <summary>
        /// Returns the <c>stdout</c> text stream.
        /// </summary>
        /// <returns></returns>
        public TextWriter GetStdOut()
        {
            CheckEnv();
            return stdOut;
        }

        /// <summary>
        /// Redirects <c>stdout</c> to a custom TextWriter.
        /// </summary>
        /// <param name="writer">TextWriter which must be used when writing to <c>stdout</c>.</param>
        public void SetStdOut(TextWriter writer)
        {
            CheckEnv();
            // 1 selects the engine's stdout stream and 2 its stderr stream.
            SetStdWriter(1, writer);
            // The writer is stored only after the engine accepts the hook, so GetStdOut never
            // reports a writer that was not installed.
            stdOut = writer;
        }

        /// <summary>
        /// Returns the <c>stderr</c> text stream.
        /// </summary>
        /// <returns></returns>
        public TextWriter GetStdErr()
        {
            CheckEnv();
            return stdErr;
        }

        /// <summary>
        /// Redirects <c>stderr</c> to a custom TextWriter.
        /// </summary>
        /// <param name="writer">TextWriter which must be used when writing to <c>stderr</c>.</param>
        public void SetStdErr(TextWriter writer)
        {
            CheckEnv();
            SetStdWriter(2, writer);
            stdErr = writer;
        }


        private void SetStdWriter(int fd, TextWriter writer)
        {
            // A null writer is allowed: output is then discarded.
            EntryPoint.StreamWriterHook writerHook = (modelerPtr, message, length, userData) =>
            {
                try
                {
                    if (writer == null) return;

                    writer.Write(EntryPoint.DecodeString(message, length));
                }
                catch (Exception e)
                {
                    // Any exception from the writer is routed to the engine as an interrupt
                    // instead of unwinding through native code.
                    GCHandle handle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(handle));
                }
            };

            EntryPoint.StreamFlusherHook flushHook = (modelerPtr, userData) =>
            {
                try
                {
                    if (writer == null) return;
                    
                    writer.Flush();
                }
                catch (Exception e)
                {
                    GCHandle handle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(handle));
                }
            };

            // Each call installs new hooks; the old delegates remain in the hooks list until
            // Dispose.
            EntryPoint.HxmSetStdStream(ModelerPtr, fd, writerHook, flushHook, IntPtr.Zero);

            // Both delegates are kept alive for as long as the engine may call them.
            hooks.Add(writerHook);
            hooks.Add(flushHook);
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            // Hash and equality follow the native pointer, so two wrappers over the same engine
            // compare equal.
            return ModelerPtr.GetHashCode();
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == null) return false; else if (ReferenceEquals(this, obj)) return true; else if (obj.GetType() != GetType()) return false; else
                return ModelerPtr == ((GarleraModeler)obj).ModelerPtr;
        }
    }
}
