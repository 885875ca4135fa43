using System;
using System.Collections.Generic;
using Garlera.Optimizer;

namespace Garlera.Modeler
{
    /// <summary>
    /// An instance of <see cref="HxmMap"/> represents a map of Garlera Modeler elements.
    /// </summary>
    /// <remarks>
    /// The elements of those maps have their lifetimes tied to their parent and should not be disposed separately.
    /// </remarks>
    public class HxmMap : IEnumerable<KeyValuePair<HxmValue, HxmValue>>, IDisposable
    {
        /// <summary>
        /// Owning modeler. Every check and every wrapper this map hands out goes through it, so
        /// values read from the map belong to the same modeler as the map.
        /// </summary>
        private readonly GarleraModeler mod;
        
        /// <summary>
        /// Native handle of the map. RefValue is zero once Dispose has run, and Dispose tests that
        /// to skip a second release.
        /// </summary>
        internal HxmData Data;

        /// <summary>
        /// Every public member calls this before it touches the native handle. The environment is
        /// checked first, then the handle itself is checked against the modeler.
        /// </summary>
        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }

        /// <summary>
        /// The wrapper takes its own reference on the native map, so the map stays alive while this
        /// object exists. The increment comes before registration, so whatever disposes the wrapper
        /// later always has a reference of its own to release.
        /// </summary>
        internal HxmMap(GarleraModeler modeler, HxmData data)
        {
            mod = modeler;
            Data = data;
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
            // The zero check makes Dispose idempotent. A second call returns without a second
            // HxmDecRef, which would otherwise release a reference held by another wrapper or by
            // the engine.
            mod.CheckEnv();
            if (Data.RefValue == nint.Zero)
                return;
            EntryPoint.HxmDecRef(Data.RefValue);
            // Resetting Data to its default clears RefValue to zero. That zero is the marker the
            // guard above sees on any later call.
            Data = default;
        }

        /// <summary>
        ///  Gets the number of key-value pairs defined in a map.
        /// </summary>
        /// <returns>The count of keys of the map</returns>
        public long Count()
        {
            CheckValidity();
            // The native count is a long and is returned without narrowing to int.
            return EntryPoint.HxmMapCount(Data.RefValue);
        }

        /// <summary>
        /// Removes all key-values pairs defined in a map.
        /// </summary>
        /// <remarks>
        /// This method guarantees that calling <see cref="Count"/> method will return 0.
        /// </remarks>
        public void Clear()
        {
            CheckValidity();
            EntryPoint.HxmMapClear(Data.RefValue);
        }
        
        /// <summary>
        /// Adds a value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="value">The value to add to the collection.</param>
        public void AddValue(HxmValue value)
        {
            // The map and the value are both validated before the native call, so a disposed
            // argument is caught here and its stale handle never reaches HxmMapAdd.
            CheckValidity();
            value.CheckValidity();
            EntryPoint.HxmMapAdd(Data.RefValue, value.Data);
        }
        
        /// <summary>
        /// Adds an integer value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="value">The value to add to the collection.</param>
        public void AddInt(long value)
        {
            CheckValidity();
            // Plain numbers are wrapped in a fresh HxmData by value. No native object is created
            // for them, so there is nothing to protect or dispose.
            EntryPoint.HxmMapAdd(Data.RefValue, new HxmData(value));
        }
        
        /// <summary>
        /// Adds a double value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="value">The value to add to the collection.</param>
        public void AddDouble(double value)
        {
            CheckValidity();
            EntryPoint.HxmMapAdd(Data.RefValue, new HxmData(value));
        }
        
        /// <summary>
        /// Adds a boolean value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="value">The value to add to the collection.</param>
        public void AddBool(bool value)
        {
            CheckValidity();
            EntryPoint.HxmMapAdd(Data.RefValue, new HxmData(value));
        }
        
        /// <summary>
        /// Adds a <see cref="HxExpression"/> value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="expr">The expression to add to the collection.</param>
        public void AddExpression(HxExpression expr)
        {
            CheckValidity();
            // The expression must belong to the optimizer attached to this modeler. The check runs
            // before any native data is produced for it.
            mod.CheckAttachedOptimizer(expr.GetOptimizer());
            // The native form of the expression exists only inside the callback, so the HxmMapAdd
            // call has to stay inside it and cannot use the data afterwards.
            HxmUtils.ProtectExpression(mod, expr, exprData =>
            {
                EntryPoint.HxmMapAdd(Data.RefValue, exprData);
            });
        }

        /// <summary>
        /// Adds a <see cref="string"/> value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="str">The string to add to the collection.</param>
        public void AddString(string str)
        {
            CheckValidity();
            // The same holds for strings: the converted string is only valid while the callback
            // runs.
            HxmUtils.ProtectString(mod, str, strData =>
            {
                EntryPoint.HxmMapAdd(Data.RefValue, strData);
            });
        }
        
        /// <summary>
        /// Adds a <see cref="HxmModule"/> value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="module">The module to add to the collection.</param>
        public void AddModule(HxmModule module)
        {
            CheckValidity();
            module.CheckValidity();
            // Modules, classes, maps and functions are passed to the native side by their handle,
            // as it is.
            EntryPoint.HxmMapAdd(Data.RefValue, module.Data);
        }
        
        /// <summary>
        /// Adds a <see cref="HxmClass"/> value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="clazz">The class to add to the collection.</param>
        public void AddClass(HxmClass clazz)
        {
            CheckValidity();
            clazz.CheckValidity();
            EntryPoint.HxmMapAdd(Data.RefValue, clazz.Data);
        }
        
        /// <summary>
        /// Adds a <see cref="HxmMap"/> value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="map">The map to add to the collection.</param>
        public void AddMap(HxmMap map)
        {
            CheckValidity();
            map.CheckValidity();
            EntryPoint.HxmMapAdd(Data.RefValue, map.Data);
        }
        
        /// <summary>
        /// Adds a <see cref="HxmFunction"/> value to the collection, using next available integer value as new key.
        /// </summary>
        /// <param name="function">The function to add to the collection.</param>
        public void AddFunction(HxmFunction function)
        {
            CheckValidity();
            function.CheckValidity();
            EntryPoint.HxmMapAdd(Data.RefValue, function.Data);
        }

        /// <summary>
        /// Integer keys are wrapped into HxmData by value, so nothing is allocated natively for the
        /// key.
        /// </summary>
        private HxmData RetrieveData(long key)
        {
            HxmData hxkey = new HxmData(key);
            // This returns raw data. The public getters decide how to read it and, as their docs
            // state, throw HxmException when the stored type does not match.
            return EntryPoint.HxmMapGet(Data.RefValue, hxkey);
        }

        /// <summary>
        /// Gets a value associated with the specified integer key.
        /// </summary>
        /// <remarks>
        /// To avoid memory leaks, you can dispose the value returned by this method. This should only be done if both conditions are
        /// met: the object was created as a new value (e.g., by calling <see cref="GarleraModeler.NewNil"/> or <see cref="GarleraModeler.NewString"/>),
        /// and it hasn't been used in an object that outlives it (like a <see cref="HxmFunction"/> value passed as input to
        /// another objet like an <see cref="HxmModule"/>).
        /// </remarks>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        public HxmValue GetValue(long key)
        {
            CheckValidity();
            // RetrieveValue builds a new HxmValue wrapper, and the disposal rules in the remarks
            // above apply to it.
            return HxmUtils.RetrieveValue(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an integer associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with an integer.</exception>
        public long GetInt(long key)
        {
            CheckValidity();
            // Type checking happens in RetrieveInt, not here. The native lookup always runs first,
            // whatever type the caller expects.
            return HxmUtils.RetrieveInt(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets a double associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a double.</exception>
        public double GetDouble(long key)
        {
            CheckValidity();
            return HxmUtils.RetrieveDouble(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets a boolean associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a boolean.</exception>
        public bool GetBool(long key)
        {
            CheckValidity();
            return HxmUtils.RetrieveBool(RetrieveData(key));
        }

        /// <summary>
        /// Gets a <see cref="string"/> associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a string.</exception>
        public string GetString(long key)
        {
            CheckValidity();
            // The result is a managed string and needs no disposal.
            return HxmUtils.RetrieveString(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxExpression"/> associated with the specified integer key.
        /// </summary>
        /// <remarks>
        /// There is no need to dispose the <see cref="HxExpression"/> afterwards. The element returned by this method will be disposed
        /// when the object becomes invalid/
        /// </remarks>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        public HxExpression GetExpression(long key)
        {
            CheckValidity();
            // The expression is wrapped with the modeler, so its lifetime follows that object, as
            // the remarks above describe.
            return HxmUtils.RetrieveExpression(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmModule"/> associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a module.</exception>
        public HxmModule GetModule(long key)
        {
            CheckValidity();
            return HxmUtils.RetrieveModule(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmClass"/> associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a class.</exception>
        public HxmClass GetClass(long key)
        {
            CheckValidity();
            return HxmUtils.RetrieveClass(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmMap"/> associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a map.</exception>
        public HxmMap GetMap(long key)
        {
            CheckValidity();
            return HxmUtils.RetrieveMap(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmFunction"/> associated with the specified integer key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not associated with a function.</exception>
        public HxmFunction GetFunction(long key)
        {
            CheckValidity();
            return HxmUtils.RetrieveFunction(mod, RetrieveData(key));
        }

        /// <summary>
        /// All integer-keyed writes share this helper. It does no checks of its own, so callers
        /// validate the map and the value before reaching it.
        /// </summary>
        private void PushData(long key, HxmData value)
        {
            var hxkey = new HxmData(key);
            // The same native set is used by Unset, with a default value in place of real data.
            EntryPoint.HxmMapSet(Data.RefValue, hxkey, value);
        }
        
        /// <summary>
        /// Associates a value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate a value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetValue(long key, HxmValue value)
        {
            CheckValidity();
            value.CheckValidity();
            // value.Data is passed unchanged, so the native map receives the same handle the
            // HxmValue holds.
            PushData(key, value.Data);
        }
        
        /// <summary>
        /// Associates an integer value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetInt(long key, long value)
        {
            CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates a double value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetDouble(long key, double value)
        {
            CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates a boolean value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetBool(long key, bool value)
        {
            CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates an <see cref="HxExpression"/> value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="expr">The value to associate with the key.</param>
        public void SetExpression(long key, HxExpression expr)
        {
            CheckValidity();
            mod.CheckAttachedOptimizer(expr.GetOptimizer());
            // The optimizer check must run before ProtectExpression, so an expression from a
            // foreign optimizer is refused before any native data is made for it.
            HxmUtils.ProtectExpression(mod, expr, exprData => { PushData(key, exprData); });
        }

        /// <summary>
        /// Associates a <see cref="string"/> value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="str">The value to associate with the key.</param>
        public void SetString(long key, string str)
        {
            CheckValidity();
            // Only the value string needs protecting here. The integer key is wrapped by value
            // inside PushData.
            HxmUtils.ProtectString(mod, str, strData => { PushData(key, strData); });
        }
        
        /// <summary>
        /// Associates an <see cref="HxmModule"/> value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="module">The value to associate with the key.</param>
        public void SetModule(long key, HxmModule module)
        {
            CheckValidity();
            module.CheckValidity();
            PushData(key, module.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmClass"/> value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="clazz">The value to associate with the key.</param>
        public void SetClass(long key, HxmClass clazz)
        {
            CheckValidity();
            clazz.CheckValidity();
            PushData(key, clazz.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmMap"/> value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="map">The value to associate with the key.</param>
        public void SetMap(long key, HxmMap map)
        {
            CheckValidity();
            map.CheckValidity();
            PushData(key, map.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmFunction"/> value to the specified integer key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="function">The value to associate with the key.</param>
        public void SetFunction(long key, HxmFunction function)
        {
            CheckValidity();
            function.CheckValidity();
            PushData(key, function.Data);
        }

        /// <summary>
        /// The key string is converted only for the duration of the lookup. The result of HxmMapGet
        /// is passed back through ProtectString.
        /// </summary>
        private HxmData RetrieveData(string key)
        {
            return HxmUtils.ProtectString(mod, key, keyData => EntryPoint.HxmMapGet(Data.RefValue, keyData));
        }

        /// <summary>
        /// Gets a value associated with the specified string key.
        /// </summary>
        /// <remarks>
        /// To avoid memory leaks, you can dispose the value returned by this method. This should only be done if both conditions are
        /// met: the object was created as a new value (e.g., by calling <see cref="GarleraModeler.NewNil"/> or <see cref="GarleraModeler.NewString"/>),
        /// and it hasn't been used in an object that outlives it (like a <see cref="HxmFunction"/> value passed as input to
        /// another objet like an <see cref="HxmModule"/>).
        /// </remarks>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        public HxmValue GetValue(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveValue(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an integer associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with an integer.</exception>
        public long GetInt(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveInt(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets a double associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a double.</exception>
        public double GetDouble(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveDouble(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets a boolean associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a boolean.</exception>
        public bool GetBool(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveBool(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxExpression"/> associated with the specified string key.
        /// </summary>
        /// <remarks>
        /// There is no need to dispose the <see cref="HxExpression"/> afterwards. The element returned by this method will be disposed
        /// when the object becomes invalid/
        /// </remarks>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with an expression.</exception>
        public HxExpression GetExpression(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveExpression(mod, RetrieveData(key));
        }

        /// <summary>
        /// Gets a <see cref="string"/> associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a string.</exception>
        public string GetString(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveString(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmModule"/> associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a module.</exception>
        public HxmModule GetModule(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveModule(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmClass"/> associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a class.</exception>
        public HxmClass GetClass(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveClass(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmMap"/> associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a map.</exception>
        public HxmMap GetMap(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveMap(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmFunction"/> associated with the specified string key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a function.</exception>
        public HxmFunction GetFunction(string key)
        {
            CheckValidity();
            return HxmUtils.RetrieveFunction(mod, RetrieveData(key));
        }

        /// <summary>
        /// The string key stays protected while HxmMapSet runs.
        /// </summary>
        private void PushData(string key, HxmData value)
        {
            HxmUtils.ProtectString(mod, key, strData => EntryPoint.HxmMapSet(Data.RefValue, strData, value));
        }
        
        /// <summary>
        /// Associates a value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetValue(string key, HxmValue value)
        {
            CheckValidity();
            value.CheckValidity();
            PushData(key, value.Data);
        }
        
        /// <summary>
        /// Associates an integer value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetInt(string key, long value)
        {
            CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates a double value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetDouble(string key, double value)
        {
            CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates a boolean value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetBool(string key, bool value)
        {
            CheckValidity();
            PushData(key, new HxmData(value));
        }

        /// <summary>
        /// Associates an <see cref="HxExpression"/> value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="expr">The value to associate with the key.</param>
        public void SetExpression(string key, HxExpression expr)
        {
            CheckValidity();
            mod.CheckAttachedOptimizer(expr.GetOptimizer());
            HxmUtils.ProtectExpression(mod, expr, exprData => { PushData(key, exprData); });
        }

        /// <summary>
        /// Associates a <see cref="string"/> value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetString(string key, string value)
        {
            CheckValidity();
            // Two protections are nested here: the value string is protected first, and PushData
            // then protects the key inside that callback. Both stay valid while HxmMapSet runs.
            HxmUtils.ProtectString(mod, value, strData => { PushData(key, strData); });
        }

        /// <summary>
        /// Associates an <see cref="HxmModule"/> value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="module">The value to associate with the key.</param>
        public void SetModule(string key, HxmModule module)
        {
            CheckValidity();
            module.CheckValidity();
            PushData(key, module.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmClass"/> value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="clazz">The value to associate with the key.</param>
        public void SetClass(string key, HxmClass clazz)
        {
            CheckValidity();
            clazz.CheckValidity();
            PushData(key, clazz.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmMap"/> value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="map">The value to associate with the key.</param>
        public void SetMap(string key, HxmMap map)
        {
            CheckValidity();
            map.CheckValidity();
            PushData(key, map.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmFunction"/> value to the specified string key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="function">The value to associate with the key.</param>
        public void SetFunction(string key, HxmFunction function)
        {
            CheckValidity();
            function.CheckValidity();
            PushData(key, function.Data);
        }

        /// <summary>
        /// This validates both the map and the key itself, so it does not depend on the public
        /// callers having done so.
        /// </summary>
        private HxmData RetrieveData(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return EntryPoint.HxmMapGet(Data.RefValue, key.Data);
        }

        /// <summary>
        /// Gets a value associated with the specified key.
        /// </summary>
        /// <remarks>
        /// To avoid memory leaks, you can dispose the value returned by this method. This should only be done if both conditions are
        /// met: the object was created as a new value (e.g., by calling <see cref="GarleraModeler.NewNil"/> or <see cref="GarleraModeler.NewString"/>),
        /// and it hasn't been used in an object that outlives it (like a <see cref="HxmFunction"/> value passed as input to
        /// another objet like an <see cref="HxmModule"/>).
        /// </remarks>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        public HxmValue GetValue(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveValue(mod, RetrieveData(key));
        }

        /// <summary>
        /// Gets an integer associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with an integer.</exception>
        public long GetInt(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveInt(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets a double associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a double.</exception>
        public double GetDouble(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveDouble(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets a boolean associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a boolean.</exception>
        public bool GetBool(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveBool(RetrieveData(key));
        }

        /// <summary>
        /// Gets an <see cref="HxExpression"/> associated with the specified key.
        /// </summary>
        /// <remarks>
        /// There is no need to dispose the <see cref="HxExpression"/> afterwards. The element returned by this method will be disposed
        /// when the object becomes invalid/
        /// </remarks>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with an expression.</exception>
        public HxExpression GetExpression(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveExpression(mod, RetrieveData(key));
        }

        /// <summary>
        /// Gets a <see cref="string"/> associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a string.</exception>
        public string GetString(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveString(RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmModule"/> associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a module.</exception>
        public HxmModule GetModule(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveModule(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmClass"/> associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a class.</exception>
        public HxmClass GetClass(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveClass(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmMap"/> associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a map.</exception>
        public HxmMap GetMap(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveMap(mod, RetrieveData(key));
        }
        
        /// <summary>
        /// Gets an <see cref="HxmFunction"/> associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the value to retrieve.</param>
        /// <returns>The value associated with the specified key.</returns>
        /// <exception cref="HxmException">if the key is not present or not associated with a function.</exception>
        public HxmFunction GetFunction(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return HxmUtils.RetrieveFunction(mod, RetrieveData(key));
        }

        /// <summary>
        /// Unlike the lookup helper, this does no validation. Every caller must check the map and
        /// the key before calling it.
        /// </summary>
        private void PushData(HxmValue key, HxmData value)
        {
            EntryPoint.HxmMapSet(Data.RefValue, key.Data, value);
        }
        
        /// <summary>
        /// Associates a value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetValue(HxmValue key, HxmValue value)
        {
            CheckValidity();
            key.CheckValidity();
            value.CheckValidity();
            PushData(key, value.Data);
        }
        
        /// <summary>
        /// Associates an integer value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetInt(HxmValue key, long value)
        {
            CheckValidity();
            key.CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates a double value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetDouble(HxmValue key, double value)
        {
            CheckValidity();
            key.CheckValidity();
            PushData(key, new HxmData(value));
        }
        
        /// <summary>
        /// Associates a boolean value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetBool(HxmValue key, bool value)
        {
            CheckValidity();
            key.CheckValidity();
            PushData(key, new HxmData(value));
        }

        /// <summary>
        /// Associates an <see cref="HxExpression"/> value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="expr">The value to associate with the key.</param>
        public void SetExpression(HxmValue key, HxExpression expr)
        {
            CheckValidity();
            key.CheckValidity();
            mod.CheckAttachedOptimizer(expr.GetOptimizer());
            // Checks run in a fixed order (the map, the key, then the optimizer), all before the
            // expression is converted.
            HxmUtils.ProtectExpression(mod, expr, exprData => { PushData(key, exprData); });
        }

        /// <summary>
        /// Associates a <see cref="string"/> value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="value">The value to associate with the key.</param>
        public void SetString(HxmValue key, string value)
        {
            CheckValidity();
            key.CheckValidity();
            HxmUtils.ProtectString(mod, value, strData => { PushData(key, strData); });
        }
        
        /// <summary>
        /// Associates an <see cref="HxmModule"/> value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="module">The value to associate with the key.</param>
        public void SetModule(HxmValue key, HxmModule module)
        {
            CheckValidity();
            key.CheckValidity();
            module.CheckValidity();
            PushData(key, module.Data);
        }

        /// <summary>
        /// Associates an <see cref="HxmClass"/> value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="clazz">The value to associate with the key.</param>
        public void SetClass(HxmValue key, HxmClass clazz)
        {
            CheckValidity();
            key.CheckValidity();
            clazz.CheckValidity();
            PushData(key, clazz.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmMap"/> value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="map">The value to associate with the key.</param>
        public void SetMap(HxmValue key, HxmMap map)
        {
            CheckValidity();
            key.CheckValidity();
            map.CheckValidity();
            PushData(key, map.Data);
        }
        
        /// <summary>
        /// Associates an <see cref="HxmFunction"/> value to the specified key.
        /// </summary>
        /// <param name="key">The key to associate the value with.</param>
        /// <param name="function">The value to associate with the key.</param>
        public void SetFunction(HxmValue key, HxmFunction function)
        {
            CheckValidity();
            key.CheckValidity();
            function.CheckValidity();
            PushData(key, function.Data);
        }

        /// <summary>
        /// Removes/undefine a value associated with an integer key.
        /// </summary>
        /// <param name="key">The key for which the value should be removed.</param>
        public void Unset(long key)
        {
            CheckValidity();
            HxmData hxkey = new HxmData(key);
            // Removing a key is a set with a default HxmData. There is no separate native remove
            // call.
            EntryPoint.HxmMapSet(Data.RefValue, hxkey, default);
        }

        /// <summary>
        /// Removes/undefine a value associated with a string key.
        /// </summary>
        /// <param name="key">The key for which the value should be removed.</param>
        public void Unset(string key)
        {
            CheckValidity();
            // The string key is protected only while the removal runs.
            HxmUtils.ProtectString(mod, key, strData => EntryPoint.HxmMapSet(Data.RefValue, strData, default));
        }
        
        /// <summary>
        /// Removes/undefine a value associated with a key.
        /// </summary>
        /// <param name="key">The key for which the value should be removed.</param>
        public void Unset(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            // The key is validated before its handle is used in the removal.
            EntryPoint.HxmMapSet(Data.RefValue, key.Data, default);
        }

        /// <summary>
        /// Returns <c>true</c> if the provided integer key is associated with a value in the collection.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns><c>true</c> if the key is associated with a value, <c>false</c> otherwise.</returns>
        public bool IsDefined(long key)
        {
            CheckValidity();
            // Typed getters throw HxmException for a missing or mistyped key, per their docs.
            // Testing here first avoids that exception.
            return EntryPoint.HxmMapIsDefined(Data.RefValue, new HxmData(key));
        }

        /// <summary>
        /// Returns <c>true</c> if the provided string key is associated with a value in the collection.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns><c>true</c> if the key is associated with a value, <c>false</c> otherwise.</returns>
        public bool IsDefined(string key)
        {
            CheckValidity();
            // The key string is converted only for the duration of the check, and the boolean is
            // returned through ProtectString.
            return HxmUtils.ProtectString(mod, key, strData => EntryPoint.HxmMapIsDefined(Data.RefValue, strData));
        }
        
        /// <summary>
        /// Returns <c>true</c> if the provided key is associated with a value in the collection.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns><c>true</c> if the key is associated with a value, <c>false</c> otherwise.</returns>
        public bool IsDefined(HxmValue key)
        {
            CheckValidity();
            key.CheckValidity();
            return EntryPoint.HxmMapIsDefined(Data.RefValue, key.Data);
        }

        /// <summary>
        /// Returns a <see cref="HxmValue"/> referencing the <see cref="HxmMap"/> instance.
        /// </summary>
        /// <remarks>
        /// The resource is released once the container is destroyed. No need to call methods like Dispose().
        /// </remarks>
        /// <returns>A wrapper of a <see cref="HxmValue"/> that references the map.</returns>
        public HxmValue AsValue()
        {
            CheckValidity();
            // The returned value wraps the same handle as this map, so it refers to this native
            // map and not to a separate one.
            return new HxmValue(mod, Data);
        }

        /// <inheritdoc />
        public IEnumerator<KeyValuePair<HxmValue, HxmValue>> GetEnumerator()
        {
            CheckValidity();
            // Each call creates a fresh native iterator, so two loops over the same map do not
            // share a position.
            HxmData itData = EntryPoint.HxmCreateIterator(Data.RefValue);
            // The iterator takes its own reference on itData in its constructor.
            return new HxmMapIterator(mod, this, itData);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator returns the same typed iterator.
            return GetEnumerator();
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            CheckValidity();
            // The modeler's hash is scaled by 397 before being combined with the hash of Data.
            // Example: a modeler hash of 2 gives 794, which is then XORed with the Data hash.
            int hashCode = ((mod != null ? mod.GetHashCode() : 0) * 397);
            return hashCode ^ Data.GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // The receiver is validated before the null test, so even Equals(null) goes through
            // CheckValidity first.
            CheckValidity();
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Types are compared exactly, so an instance of a derived class never equals an
            // HxmMap.
            if (obj.GetType() != GetType())
                return false;
            ((HxmMap)obj).CheckValidity();
            // Equality is by native handle. Two wrappers returned by separate lookups of the same
            // native map compare equal.
            return Data.RefValue == ((HxmMap)obj).Data.RefValue;
        }

        /// <summary>
        /// Enumerator over a native map iterator. Like the other wrappers, it holds its own
        /// reference on the iterator and is registered with the modeler.
        /// </summary>
        private class HxmMapIterator : IEnumerator<KeyValuePair<HxmValue, HxmValue>>
        {
            private readonly GarleraModeler mod;
            /// <summary>
            /// A copy of the map's handle taken at creation and kept so Reset can start a new
            /// iterator over the same map. No reference is added for it here.
            /// </summary>
            private readonly HxmData mapData;

            internal HxmData Data;

            internal void CheckValidity()
            {
                mod.CheckEnv();
                mod.CheckRef(Data.RefValue);
            }

            internal HxmMapIterator(GarleraModeler modeler, HxmMap map, HxmData data)
            {
                mod = modeler;
                mapData = map.Data;
                Data = data;
                // The iterator handle gets its own reference, which Dispose releases.
                EntryPoint.HxmIncRef(data.RefValue);
                modeler.RegisterDisposable(this);
            }
            
            public void Dispose()
            {
                mod.CheckEnv();
                // The same idempotent guard as HxmMap.Dispose: a second call releases nothing.
                if (Data.RefValue == nint.Zero)
                    return;
                EntryPoint.HxmDecRef(Data.RefValue);
                Data = default;
            }

            public bool MoveNext()
            {
                CheckValidity();
                // Both outputs start at their default. They are only read when HxmIteratorNext
                // returns true.
                HxmData key = default;
                HxmData value = default;
                if (EntryPoint.HxmIteratorNext(Data.RefValue, ref key, ref value))
                {
                    // Each step creates two new HxmValue wrappers, one for the key and one for the
                    // value.
                    Current = new KeyValuePair<HxmValue, HxmValue>(HxmUtils.RetrieveValue(mod, key), HxmUtils.RetrieveValue(mod, value));
                    return true;
                }
                else
                {
                    // After the last entry, Current is cleared to a default pair, so reading it
                    // then does not give the final entry again.
                    Current = default;
                    return false;
                }
            }

            public void Reset()
            {
                // A disposed iterator returns here before CheckValidity. Reset after Dispose
                // therefore does nothing and never touches a zero handle.
                if (Data.RefValue == nint.Zero)
                    return;
                CheckValidity();
                // Reset creates a new native iterator over mapData and releases the current one
                // instead of rewinding it.
                HxmData itData = EntryPoint.HxmCreateIterator(mapData.RefValue);
                EntryPoint.HxmIncRef(itData.RefValue);
                EntryPoint.HxmDecRef(Data.RefValue);
                // Only the handle is swapped. The other fields of Data stay as the first iterator
                // set them.
                Data.RefValue = itData.RefValue;
                // Cleared so Current reads as it did before the first MoveNext.
                Current = default;
            }

            object System.Collections.IEnumerator.Current => Current;

            /// <summary>
            /// Only MoveNext and Reset set this.
            /// </summary>
            public KeyValuePair<HxmValue, HxmValue> Current { get; private set; }
        }
    }
}
