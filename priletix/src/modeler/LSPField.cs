using System;
using System.Runtime.CompilerServices;

namespace priletix.modeler
{
    // A field of a PrileTix Programming class.
    public class LSPField : System.IDisposable
    {
        private readonly LSPModeler mod;

        /// <summary>
        /// The wrapper keeps a native reference on its class, not on any instance, so one field
        /// object can serve every instance of that class.
        /// </summary>
        internal System.IntPtr ClassPtr;
        /// <summary>
        /// This is the slot index from the class, which may differ from the member id used to look
        /// it up.
        /// </summary>
        internal int SlotId;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(ClassPtr);
        }

        internal LSPField(LSPModeler modeler, System.IntPtr classPtr, int slotId)
        {
            mod = modeler;
            ClassPtr = classPtr;
            SlotId = slotId;
            // Holds the class alive for this field; Dispose releases it.
            EntryPoint.LspIncRef(ClassPtr);
            modeler.RegisterDisposable(this);
        }

        public void Dispose()
        {
            mod.CheckEnv();
            // After disposal the class handle is zero, so a repeated Dispose returns without a
            // second release.
            if (ClassPtr == System.IntPtr.Zero) return;
            EntryPoint.LspDecRef(ClassPtr);
            ClassPtr = System.IntPtr.Zero;
        }

        // Retrieve the value of the field on a class instance.
        public LSPValue GetValue(LSPValue obj)
        {
            return LSPUtils.RetrieveValue(mod, GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is an integer (fails otherwise).
        public long GetInt(LSPValue obj)
        {
            return LSPUtils.RetrieveInt(GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a float (fails otherwise).
        public double GetDouble(LSPValue obj)
        {
            return LSPUtils.RetrieveDouble(GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a boolean (fails otherwise).
        public bool GetBool(LSPValue obj)
        {
            return LSPUtils.RetrieveBool(GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is an expression (fails otherwise).
        public LSExpression GetExpression(LSPValue obj)
        {
            return LSPUtils.RetrieveExpression(mod, GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a string (fails otherwise).
        public string GetString(LSPValue obj)
        {
            return LSPUtils.RetrieveString(GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a module value (fails otherwise).
        public LSPModule GetModule(LSPValue obj)
        {
            return LSPUtils.RetrieveModule(mod, GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a map value (fails otherwise).
        public LSPMap GetMap(LSPValue obj)
        {
            return LSPUtils.RetrieveMap(mod, GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a function value (fails otherwise).
        public LSPFunction GetFunction(LSPValue obj)
        {
            return LSPUtils.RetrieveFunction(mod, GetSlot(obj));
        }

        // Retrieve the value of the field on a class instance, assuming
        // the value is a class value (fails otherwise).
        public LSPClass GetClass(LSPValue obj)
        {
            return LSPUtils.RetrieveClass(mod, GetSlot(obj));
        }

        internal LSPData GetSlot(LSPValue obj)
        {
            CheckValidity();
            obj.CheckValidity();
            // Confirming that the object is an instance of this field's class must come before the
            // slot read, since the slot index only has meaning within that class.
            EntryPoint.LspCheckClassInstance(ClassPtr, obj.Data);
            return EntryPoint.LspRefGetSlot(obj.Data.RefValue, SlotId);
        }

        // Set the value of the field on a class instance.
        public void SetValue(LSPValue obj, LSPValue value)
        {
            // The value is checked before the object and the field, so an invalid value fails
            // first.
            value.CheckValidity();
            SetSlot(obj, value.Data);
        }

        // Set the value of the field on a class instance, to the given integer.
        public void SetInt(LSPValue obj, long value)
        {
            // Each typed setter builds its record here, so the tag matches the C# type of the
            // argument and not the field's declared type.
            SetSlot(obj, new LSPData(value));
        }

        // Set the value of the field on a class instance, to the given float.
        public void SetDouble(LSPValue obj, double value)
        {
            SetSlot(obj, new LSPData(value));
        }

        // Set the value of the field on a class instance, to the given boolean.
        public void SetBool(LSPValue obj, bool value)
        {
            SetSlot(obj, new LSPData(value));
        }

        // Set the value of the field on a class instance, to the given expression.
        public void SetExpression(LSPValue obj, LSExpression expression)
        {
            // The expression goes through a protecting helper that supplies the record to the
            // callback and hands over the write.
            LSPUtils.ProtectExpression(mod, expression, expr => SetSlot(obj, expr));
        }

        // Set the value of the field on a class instance, to the given string.
        public void SetString(LSPValue obj, string value)
        {
            // Strings also go through a protecting helper, which passes the record to the callback
            // for the write.
            LSPUtils.ProtectString(mod, value, str => SetSlot(obj, str));
        }

        // Set the value of the field on a class instance, to the module value.
        public void SetModule(LSPValue obj, LSPModule module)
        {
            module.CheckValidity();
            SetSlot(obj, module.Data);
        }

        // Set the value of the field on a class instance, to the map value.
        public void SetMap(LSPValue obj, LSPMap map)
        {
            map.CheckValidity();
            SetSlot(obj, map.Data);
        }

        // Set the value of the field on a class instance, to the function value.
        public void SetFunction(LSPValue obj, LSPFunction function)
        {
            function.CheckValidity();
            SetSlot(obj, function.Data);
        }

        // Set the value of the field on a class instance, to the class value.
        public void SetClass(LSPValue obj, LSPClass clazz)
        {
            clazz.CheckValidity();
            SetSlot(obj, clazz.Data);
        }

        internal void SetSlot(LSPValue obj, LSPData data)
        {
            CheckValidity();
            obj.CheckValidity();
            // The same instance check as on reads, so writing through a field of another class
            // fails before the slot is touched.
            EntryPoint.LspCheckClassInstance(ClassPtr, obj.Data);
            EntryPoint.LspRefSetSlot(obj.Data.RefValue, SlotId, data);
        }

        public override int GetHashCode()
        {
            CheckValidity();

            int res = mod?.GetHashCode() ?? 0;
            res *= 397;
            res = (res * 397) ^ ClassPtr.GetHashCode();
            // Slot id is part of the hash, so two fields of one class hash differently.
            res = (res * 397) ^ SlotId;
            return res;
        }

        public override bool Equals(object obj)
        {
            CheckValidity();

            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;

            LSPField other = (LSPField)obj;
            other.CheckValidity();
            // Fields are equal when they name the same class handle and the same slot, even as
            // distinct wrapper objects.
            return ClassPtr == other.ClassPtr && SlotId == other.SlotId;
        }
    }
}
