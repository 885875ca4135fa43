/*
 * Managed wrapper around one native modeler value. The constructor takes a reference for object
 * values and registers the wrapper with its modeler. Dispose releases that reference at most once.
 * Most queries first run CheckValidity, which checks the modeler environment and the stored data.
 * They then delegate the type test or unwrapping to HxmUtils, whose typed accessors check the
 * expected type first.
 */
using Garlera.Optimizer;
using System;

namespace Garlera.Modeler
{

    public class HxmValue : IDisposable
    {
        private readonly GarleraModeler mod; //handle to the parent modeler
        /// <summary>
        /// Raw native value. Dispose zeroes its RefValue, which is how a repeated Dispose is
        /// recognised.
        /// </summary>
        internal HxmData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckData(Data);
        }

        internal HxmValue(GarleraModeler modeler, HxmData data)
        {
            mod = modeler;
            Data = data;
            HxmUtils.AutoIncRef(data);
            modeler.RegisterDisposable(this);
        }

        /// <summary>
        /// Non-object values hold no reference, so only object values are released. The zero check
        /// turns a second call into a no-op, though the environment is still checked first.
        /// </summary>
        public void Dispose()
        {
            mod.CheckEnv();
            if ((Data.Type.ToInt64() & 3L) == 3L)
            {
                if (Data.RefValue == IntPtr.Zero)
                    return;
                EntryPoint.HxmDecRef(Data.RefValue);
                Data.RefValue = IntPtr.Zero;
            }
        }

        public HxmType GetValueType()
        {
            CheckValidity();
            return (HxmType)EntryPoint.HxmType(Data.Type);
        }


        /// <summary>
        /// Reads the raw type bits without CheckValidity, so it still answers after Dispose.
        /// </summary>
        public bool IsObject()
        {
            return (Data.Type.ToInt64() & 3L) == 3L;
        }

        public bool IsInt()
        {
            return GetValueType() == HxmType.Int;
        }

        public bool IsDouble()
        {
            return GetValueType() == HxmType.Double;
        }

        /// <summary>
        /// Stricter than AsBool: an IntValue of 2 is an int but not a bool here, whereas AsBool
        /// would simply return false for it.
        /// </summary>
        public bool IsBool()
        {
            return IsInt() && (Data.IntValue == 0 || Data.IntValue == 1);
        }

        public bool IsMap()
        {
            return GetValueType() == HxmType.Map;
        }

        public bool IsModule()
        {
            return GetValueType() == HxmType.Module;
        }

        public bool IsClass()
        {
            return GetValueType() == HxmType.Class;
        }

        public bool IsExpression()
        {
            return GetValueType() == HxmType.Expression;
        }

        public bool IsString()
        {
            return GetValueType() == HxmType.String;
        }

        public bool IsFunction()
        {
            return GetValueType() == HxmType.Function;
        }

        public bool IsNil()
        {
            return GetValueType() == HxmType.Nil;
        }

        public Int64 AsInt()
        {
            CheckValidity();
            return HxmUtils.RetrieveInt(Data);
        }

        public double AsDouble()
        {
            CheckValidity();
            return HxmUtils.RetrieveDouble(Data);
        }

        public bool AsBool()
        {
            CheckValidity();
            return HxmUtils.RetrieveBool(Data);
        }

        public HxExpression AsExpression()
        {
            CheckValidity();
            return HxmUtils.RetrieveExpression(mod, Data);
        }

        public string AsString()
        {
            CheckValidity();
            return HxmUtils.RetrieveString(Data);
        }

        public HxmFunction AsFunction()
        {
            CheckValidity();
            return HxmUtils.RetrieveFunction(mod, Data);
        }

        public HxmMap AsMap()
        {
            CheckValidity();
            return HxmUtils.RetrieveMap(mod, Data);
        }

        public HxmModule AsModule()
        {
            CheckValidity();
            return HxmUtils.RetrieveModule(mod, Data);
        }

        public HxmClass AsClass()
        {
            CheckValidity();
            return HxmUtils.RetrieveClass(mod, Data);
        }

        /// <summary>
        /// Asks the native side for the value's class, then wraps the result after checking that it
        /// is a Class.
        /// </summary>
        public HxmClass GetClass()
        {
            CheckValidity();
            return HxmUtils.RetrieveClass(mod, EntryPoint.HxmGetClass(Data));
        }

        /// <summary>
        /// Multiplies the modeler's hash by 397 and XORs in the data's hash. For example, a modeler
        /// hash of 10 gives 3970, and XOR with a data hash of 5 gives 3975.
        /// </summary>
        public override int GetHashCode()
        {
            CheckValidity();
            int hashCode = (mod?.GetHashCode() ?? 0) * 397;
            return hashCode ^ Data.GetHashCode();
        }

        /// <summary>
        /// Both sides are validated. Values are equal only when their exact runtime types match and
        /// their raw data is equal; the modeler itself is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            ((HxmValue)obj).CheckValidity();
            return Data.Equals(((HxmValue)obj).Data);
        }
    }
}
