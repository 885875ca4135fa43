using System;
using Garlera.Optimizer;

namespace Garlera.Modeler
{
    /// <summary>
    /// An instance of <see cref="HxmProperty"/> represents a property of an object instance.
    /// </summary>
    public class HxmProperty : IDisposable
    {
        /// <summary>
        /// A property is identified by a class pointer and a member index. It holds a reference on
        /// the class, not on any instance; the instance is passed to every get and set.
        /// </summary>
        private readonly GarleraModeler mod;

        /// <summary>
        /// Zero after Dispose, which the guard in Dispose checks.
        /// </summary>
        internal nint ClassPtr;
        /// <summary>
        /// Index of the member within the class. GetSlot and SetSlot use it to read and write
        /// through the class member.
        /// </summary>
        internal int MemberId;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(ClassPtr);
        }

        internal HxmProperty(GarleraModeler modeler, nint classPtr, int memberId)
        {
            mod = modeler;
            ClassPtr = classPtr;
            MemberId = memberId;
            // The reference on the class keeps it alive as long as this property exists. Dispose
            // releases it.
            EntryPoint.HxmIncRef(ClassPtr);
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
            // The zero check turns a repeated Dispose into a no-op, so the class is not released
            // twice.
            if (ClassPtr == nint.Zero)
                return;
            EntryPoint.HxmDecRef(ClassPtr);
            ClassPtr = nint.Zero;
        }

        /// <summary>
        /// Gets a value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// This method doesn't check whether the type of the variable is the same or not
        /// as the type of the global variable defined in the script.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <returns>An HxmValue that should be destructed or garbage collected at some point.</returns>
        public HxmValue GetValue(HxmValue obj)
        {
            // Every getter goes through GetSlot, which does all the validation. The getters have
            // no checks of their own.
            return HxmUtils.RetrieveValue(mod, GetSlot(obj));
        }

        /// <summary>
        /// Gets an integer defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public long GetInt(HxmValue obj)
        {
            return HxmUtils.RetrieveInt(GetSlot(obj));
        }
        
        /// <summary>
        /// Gets a double defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public double GetDouble(HxmValue obj)
        {
            return HxmUtils.RetrieveDouble(GetSlot(obj));
        }
        
        /// <summary>
        /// Gets a boolean defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public bool GetBool(HxmValue obj)
        {
            return HxmUtils.RetrieveBool(GetSlot(obj));
        }
        
        /// <summary>
        /// Gets an expression defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public HxExpression GetExpression(HxmValue obj)
        {
            return HxmUtils.RetrieveExpression(mod, GetSlot(obj));
        }

        /// <summary>
        /// Gets a string defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public string GetString(HxmValue obj)
        {
            return HxmUtils.RetrieveString(GetSlot(obj));
        }

        /// <summary>
        /// Gets a module defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public HxmModule GetModule(HxmValue obj)
        {
            return HxmUtils.RetrieveModule(mod, GetSlot(obj));
        }

        /// <summary>
        /// Gets a map defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public HxmMap GetMap(HxmValue obj)
        {
            return HxmUtils.RetrieveMap(mod, GetSlot(obj));
        }

        /// <summary>
        /// Gets a module function defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public HxmFunction GetFunction(HxmValue obj)
        {
            return HxmUtils.RetrieveFunction(mod, GetSlot(obj));
        }

        /// <summary>
        /// Gets a class defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        public HxmClass GetClass(HxmValue obj)
        {
            return HxmUtils.RetrieveClass(mod, GetSlot(obj));
        }

        /// <summary>
        /// Order matters here. The property and the object are validated, then the object is
        /// confirmed as an instance of this class before the member is read, so MemberId is never
        /// applied to an object of another class.
        /// </summary>
        internal HxmData GetSlot(HxmValue obj)
        {
            CheckValidity();
            obj.CheckValidity();
            EntryPoint.HxmCheckClassInstance(ClassPtr, obj.Data);
            // Reads go through the class member API, as writes in SetSlot do.
            return EntryPoint.HxmClassMemberGetProperty(ClassPtr, MemberId, obj.Data.RefValue);
        }

        /// <summary>
        /// Sets the value defined in an instance of a Modeler class.
        /// </summary>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="value">A new value for the variable</param>
        public void SetValue(HxmValue obj, HxmValue value)
        {
            // The value is checked before SetSlot validates the property and the object, so a
            // disposed value is the first thing reported.
            value.CheckValidity();
            SetSlot(obj, value.Data);
        }

        /// <summary>
        /// Sets an integer value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="value">A new value for the variable</param>
        public void SetInt(HxmValue obj, long value)
        {
            SetSlot(obj, new HxmData(value));
        }
        
        /// <summary>
        /// Sets a double value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="value">A new value for the variable</param>
        public void SetDouble(HxmValue obj, double value)
        {
            SetSlot(obj, new HxmData(value));
        }
        
        /// <summary>
        /// Sets a boolean value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="value">A new value for the variable</param>
        public void SetBool(HxmValue obj, bool value)
        {
            SetSlot(obj, new HxmData(value));
        }
        
        /// <summary>
        /// Sets an expresion value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="expression">A new value for the variable</param>
        public void SetExpression(HxmValue obj, HxExpression expression)
        {
            // The expression's native data exists only inside the callback, so SetSlot must run
            // inside it.
            HxmUtils.ProtectExpression(mod, expression, expr => SetSlot(obj, expr));
        }

        /// <summary>
        /// Sets a string value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="value">A new value for the variable</param>
        public void SetString(HxmValue obj, string value)
        {
            // The string stays protected while SetSlot writes it into the instance.
            HxmUtils.ProtectString(mod, value, str => SetSlot(obj, str));
        }
        
        /// <summary>
        /// Sets a module value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="module">A new value for the variable</param>
        public void SetModule(HxmValue obj, HxmModule module)
        {
            module.CheckValidity();
            // module.Data is passed unchanged as the slot's new value.
            SetSlot(obj, module.Data);
        }
        
        /// <summary>
        /// Sets a map value defined in an instance of a Modeler class.
        /// </summary>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="map">A new value for the variable</param>
        public void SetMap(HxmValue obj, HxmMap map)
        {
            map.CheckValidity();
            SetSlot(obj, map.Data);
        }
        
        /// <summary>
        /// Sets a function value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="function">A new value for the variable</param>
        public void SetFunction(HxmValue obj, HxmFunction function)
        {
            function.CheckValidity();
            SetSlot(obj, function.Data);
        }

        /// <summary>
        /// Sets a class value defined in an instance of a Modeler class.
        /// </summary>
        /// <remarks>
        /// Any method and variable declarations are checked to be consistent with their use in the script
        /// and will throw an error if you try to access a non-existing property.
        /// </remarks>
        /// <param name="obj">An instance of a Modeler class.</param>
        /// <param name="clazz">A new value for the variable</param>
        public void SetClass(HxmValue obj, HxmClass clazz)
        {
            clazz.CheckValidity();
            SetSlot(obj, clazz.Data);
        }

        /// <summary>
        /// The same instance check as GetSlot, run before the write, so MemberId always addresses a
        /// slot of an instance of this class.
        /// </summary>
        internal void SetSlot(HxmValue obj, HxmData data)
        {
            CheckValidity();
            obj.CheckValidity();
            EntryPoint.HxmCheckClassInstance(ClassPtr, obj.Data);
            // Writes go through the class member API, as reads in GetSlot do.
            EntryPoint.HxmClassMemberSetProperty(ClassPtr, MemberId, obj.Data.RefValue, data);
        }

        /// <summary>
        /// Indicates whether this property is read-only or not.
        /// </summary>
        /// <returns> Whether this property is read-only. </returns>
        public bool IsReadOnly()
        {
            CheckValidity();
            // This is asked of the class member, so the answer is the same for every instance.
            return EntryPoint.HxmClassMemberIsReadOnlyProperty(ClassPtr, MemberId);
        }
        
        /// <inheritdoc />
        public override int GetHashCode()
        {
            CheckValidity();
            int hashCode = ((mod != null ? mod.GetHashCode() : 0) * 397);
            // The modeler hash is multiplied by 397 a second time here, before the class pointer
            // is mixed in. Example: a modeler hash of 1 gives 397, then 157609. Overflow wraps in
            // the default unchecked context.
            hashCode = (hashCode * 397) ^ ClassPtr.GetHashCode();
            hashCode = (hashCode * 397) ^ MemberId;
            return hashCode;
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
            ((HxmProperty)obj).CheckValidity();
            // Equality ignores the modeler: the same class pointer and member index compare equal.
            return ClassPtr == ((HxmProperty)obj).ClassPtr && MemberId == ((HxmProperty)obj).MemberId;
        }
    }
}
