using System;
using Garlera.Optimizer;

namespace Garlera.Modeler
{
    /// <summary>
    /// Field of an object.
    /// </summary>
    public class HxmField : IDisposable
    {
        /// <summary>
        /// Wraps a slot index of a class. It holds a reference to the class pointer, not to any
        /// instance.
        /// </summary>
        private readonly GarleraModeler mod;
        internal IntPtr ClassPtr;
        internal int SlotId;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(ClassPtr);
        }

        internal HxmField(GarleraModeler modeler, IntPtr classPtr, int slotId)
        {
            mod = modeler;
            ClassPtr = classPtr;
            SlotId = slotId;
            // This reference keeps the class alive for as long as the field wrapper exists;
            // Dispose releases it.
            EntryPoint.HxmIncRef(ClassPtr);
            modeler.RegisterDisposable(this);
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        public void Dispose()
        {
            // Throws once the modeler is deleted; a second Dispose is a no-op because the pointer
            // is zeroed.
            mod.CheckEnv();
            if (ClassPtr == IntPtr.Zero) { return; }

            EntryPoint.HxmDecRef(ClassPtr);
            ClassPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public HxmValue GetValue(HxmValue obj)
        {
            return HxmUtils.RetrieveValue(mod, GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public long GetInt(HxmValue obj)
        {
            return HxmUtils.RetrieveInt(GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public double GetDouble(HxmValue obj)
        {
            return HxmUtils.RetrieveDouble(GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool GetBool(HxmValue obj)
        {
            return HxmUtils.RetrieveBool(GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public HxExpression GetExpression(HxmValue obj)
        {
            return HxmUtils.RetrieveExpression(mod, GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string GetString(HxmValue obj)
        {
            return HxmUtils.RetrieveString(GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public HxmModule GetModule(HxmValue obj)
        {
            return HxmUtils.RetrieveModule(mod, GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public HxmMap GetMap(HxmValue obj)
        {
            return HxmUtils.RetrieveMap(mod, GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public HxmFunction GetFunction(HxmValue obj)
        {
            return HxmUtils.RetrieveFunction(mod, GetSlot(obj));
        }

        /// <summary>
        /// Retrieves the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public HxmClass GetClass(HxmValue obj)
        {
            return HxmUtils.RetrieveClass(mod, GetSlot(obj));
        }

        /// <summary>
        /// Every read checks that the object is an instance of this field's class before reading
        /// the slot by index.
        /// </summary>
        internal HxmData GetSlot(HxmValue obj)
        {
            CheckValidity();
            obj.CheckValidity();
            EntryPoint.HxmCheckClassInstance(ClassPtr, obj.Data);
            return EntryPoint.HxmRefGetSlot(obj.Data.RefValue, SlotId);
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void SetValue(HxmValue obj, HxmValue value)
        {
            value.CheckValidity();
            SetSlot(obj, value.Data);
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void SetInt(HxmValue obj, long value)
        {
            SetSlot(obj, new HxmData(value));
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void SetDouble(HxmValue obj, double value)
        {
            SetSlot(obj, new HxmData(value));
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void SetBool(HxmValue obj, bool value)
        {
            SetSlot(obj, new HxmData(value));
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="expression"></param>
        public void SetExpression(HxmValue obj, HxExpression expression)
        {
            // The expression is converted and passed to SetSlot only inside the helper's callback.
            HxmUtils.ProtectExpression(mod, expression, expr => SetSlot(obj, expr));
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void SetString(HxmValue obj, string value)
        {
            // The native string exists only for the duration of the callback, which performs the
            // write.
            HxmUtils.ProtectString(mod, value, str => SetSlot(obj, str));
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="module"></param>
        public void SetModule(HxmValue obj, HxmModule module)
        {
            module.CheckValidity();
            SetSlot(obj, module.Data);
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="map"></param>
        public void SetMap(HxmValue obj, HxmMap map)
        {
            map.CheckValidity();
            SetSlot(obj, map.Data);
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="function"></param>
        public void SetFunction(HxmValue obj, HxmFunction function)
        {
            function.CheckValidity();
            SetSlot(obj, function.Data);
        }

        /// <summary>
        /// Assigns the field's value.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="clazz"></param>
        public void SetClass(HxmValue obj, HxmClass clazz)
        {
            clazz.CheckValidity();
            SetSlot(obj, clazz.Data);
        }

        internal void SetSlot(HxmValue obj, HxmData data)
        {
            CheckValidity();
            obj.CheckValidity();
            // Writes go through the same instance check as reads, so a value of another class is
            // rejected by the engine.
            EntryPoint.HxmCheckClassInstance(ClassPtr, obj.Data);
            EntryPoint.HxmRefSetSlot(obj.Data.RefValue, SlotId, data);
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            CheckValidity();
            int hashCode = (mod != null ? mod.GetHashCode() : 0) * 397;
            hashCode = (hashCode * 397) ^ ClassPtr.GetHashCode();
            // The slot id is mixed in, so fields of one class at different slots hash differently.
            hashCode = (hashCode * 397) ^ SlotId;
            return hashCode;
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null) return false; else if (ReferenceEquals(this, obj)) return true; else if (obj.GetType() != GetType()) return false; else
            {
                ((HxmField)obj).CheckValidity();
                return ClassPtr == ((HxmField)obj).ClassPtr && SlotId == ((HxmField)obj).SlotId;
            }
        }
    }
}
