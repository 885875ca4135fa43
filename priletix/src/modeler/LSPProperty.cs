/*
 * Names one member of a native class, by MemberId, and reads or writes that member on object
 * values. The constructor takes a reference on the class handle and registers with the modeler;
 * Dispose drops that reference and zeroes ClassPtr. Every getter funnels into GetProperty and
 * every setter into SetProperty. Both check this property, then the object, then that the object
 * is an instance of the class, before making the native call.
 */
using System;

namespace priletix.modeler
{
    public class LSPProperty : IDisposable
    {
        private readonly LSPModeler mod;

        /// <summary>
        /// Native class handle, which is zero after Dispose.
        /// </summary>
        internal IntPtr ClassPtr;

        /// <summary>
        /// Index of the member within the class, passed with ClassPtr to each native member call.
        /// </summary>
        internal int MemberId;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(ClassPtr);
        }

        internal LSPProperty(LSPModeler modeler, IntPtr classPtr, int memberId)
        {
            mod = modeler;
            ClassPtr = classPtr;
            MemberId = memberId;
            // One reference on the class, released once in Dispose.
            EntryPoint.LspIncRef(ClassPtr);
            modeler.RegisterDisposable(this);
        }

        public void Dispose()
        {
            mod.CheckEnv();
            // Only the environment is checked, so a second Dispose sees the zero handle and
            // returns.
            if (ClassPtr == IntPtr.Zero)
                return;
            EntryPoint.LspDecRef(ClassPtr);
            ClassPtr = IntPtr.Zero;
        }

        public LSPValue GetValue(LSPValue obj)
        {
            // Getters do not check validity themselves; GetProperty does, and LSPUtils converts
            // the returned LSPData.
            return LSPUtils.RetrieveValue(mod, GetProperty(obj));
        }

        public long GetInt(LSPValue obj)
        {
            return LSPUtils.RetrieveInt(GetProperty(obj));
        }

        public double GetDouble(LSPValue obj)
        {
            return LSPUtils.RetrieveDouble(GetProperty(obj));
        }

        public bool GetBool(LSPValue obj)
        {
            return LSPUtils.RetrieveBool(GetProperty(obj));
        }

        public LSExpression GetExpression(LSPValue obj)
        {
            return LSPUtils.RetrieveExpression(mod, GetProperty(obj));
        }

        public string GetString(LSPValue obj)
        {
            return LSPUtils.RetrieveString(GetProperty(obj));
        }

        public LSPModule GetModule(LSPValue obj)
        {
            return LSPUtils.RetrieveModule(mod, GetProperty(obj));
        }

        public LSPMap GetMap(LSPValue obj)
        {
            return LSPUtils.RetrieveMap(mod, GetProperty(obj));
        }

        public LSPFunction GetFunction(LSPValue obj)
        {
            return LSPUtils.RetrieveFunction(mod, GetProperty(obj));
        }

        public LSPClass GetClass(LSPValue obj)
        {
            return LSPUtils.RetrieveClass(mod, GetProperty(obj));
        }

        internal LSPData GetProperty(LSPValue obj)
        {
            CheckValidity();
            obj.CheckValidity();
            // Rejects an object that is not an instance of this class before the member at
            // MemberId is read.
            EntryPoint.LspCheckClassInstance(ClassPtr, obj.Data);
            return EntryPoint.LspClassMemberGetProperty(ClassPtr, MemberId, obj.Data.RefValue);
        }

        public void SetValue(LSPValue obj, LSPValue value)
        {
            // The value is checked before the property and object checks that SetProperty runs.
            value.CheckValidity();
            SetProperty(obj, value.Data);
        }

        public void SetInt(LSPValue obj, long value)
        {
            SetProperty(obj, new LSPData(value));
        }

        public void SetDouble(LSPValue obj, double value)
        {
            SetProperty(obj, new LSPData(value));
        }

        public void SetBool(LSPValue obj, bool value)
        {
            SetProperty(obj, new LSPData(value));
        }

        public void SetExpression(LSPValue obj, LSExpression expression)
        {
            // The expression and string setters pass their data to SetProperty from inside the
            // LSPUtils callback.
            LSPUtils.ProtectExpression(mod, expression, expr => SetProperty(obj, expr));
        }

        public void SetString(LSPValue obj, string value)
        {
            LSPUtils.ProtectString(mod, value, str => SetProperty(obj, str));
        }

        public void SetModule(LSPValue obj, LSPModule module)
        {
            module.CheckValidity();
            SetProperty(obj, module.Data);
        }

        public void SetMap(LSPValue obj, LSPMap map)
        {
            map.CheckValidity();
            SetProperty(obj, map.Data);
        }

        public void SetFunction(LSPValue obj, LSPFunction function)
        {
            function.CheckValidity();
            SetProperty(obj, function.Data);
        }

        public void SetClass(LSPValue obj, LSPClass clazz)
        {
            clazz.CheckValidity();
            SetProperty(obj, clazz.Data);
        }

        internal void SetProperty(LSPValue obj, LSPData data)
        {
            CheckValidity();
            obj.CheckValidity();
            EntryPoint.LspCheckClassInstance(ClassPtr, obj.Data);
            // Same check order as GetProperty: property, then object, then class membership, then
            // the write.
            EntryPoint.LspClassMemberSetProperty(ClassPtr, MemberId, obj.Data.RefValue, data);
        }

        public bool IsReadOnly()
        {
            CheckValidity();
            // Asks the native side whether the member is read-only; none of the setters here
            // consult this themselves.
            return EntryPoint.LspClassMemberIsReadOnlyProperty(ClassPtr, MemberId);
        }

        public override int GetHashCode()
        {
            CheckValidity();
            int result = (mod != null ? mod.GetHashCode() : 0) * 397;
            result = result * 397 ^ ClassPtr.GetHashCode();
            // Chains the modeler hash, class handle and member id, multiplying by 397 before each
            // XOR.
            result = result * 397 ^ MemberId;
            return result;
        }

        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            ((LSPProperty) obj).CheckValidity();
            // Equal when both refer to the same member id of the same class handle.
            return ClassPtr == ((LSPProperty) obj).ClassPtr && MemberId == ((LSPProperty) obj).MemberId;
        }
    }
}
