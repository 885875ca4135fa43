using System;

namespace priletix.modeler
{
    /// <summary>
    /// Wraps a modeling-language value; only reference-counted values hold a native reference to
    /// release.
    /// </summary>
    public class LSPValue : IDisposable
    {
        private readonly LSPModeler mod;

        internal LSPData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckData(Data);
        }

        internal LSPValue(LSPModeler modeler, LSPData data)
        {
            mod = modeler;
            Data = data;
            // Only reference-counted types take a reference; plain scalars need no release.
            LSPUtils.AutoIncRef(data);
            modeler.RegisterDisposable(this);
        }

        public void Dispose()
        {
            mod.CheckEnv();
            // Scalar values hold nothing native, so disposing them does nothing.
            if ((Data.Type.ToInt64() & LSPUtils.RefCountedTypeMask) == LSPUtils.RefCountedTypeMask)
            {
                if (Data.RefValue == IntPtr.Zero)
                    return;
                EntryPoint.LspDecRef(Data.RefValue);
                // Clearing the pointer makes a second dispose return early.
                Data.RefValue = IntPtr.Zero;
            }
        }

        /// <returns>The type of this value.</returns>
        public LSPType GetValueType()
        {
            CheckValidity();
            return (LSPType) EntryPoint.LspType(Data.Type);
        }

        /// <summary>
        /// True for any reference-counted value, such as strings, maps, modules and functions, not
        /// only class instances.
        /// </summary>
        public bool IsObject()
        {
            return (Data.Type.ToInt64() & LSPUtils.RefCountedTypeMask) == LSPUtils.RefCountedTypeMask;
        }

        public bool IsInt()
        {
            return GetValueType() == LSPType.Int;
        }

        public bool IsDouble()
        {
            return GetValueType() == LSPType.Double;
        }

        public bool IsBool()
        {
            if (IsInt())
            {
                // Int 0 or 1 counts as a bool, since booleans are stored as ints.
                return Data.IntValue == 0 || Data.IntValue == 1;
            }

            return false;
        }

        public bool IsMap()
        {
            return GetValueType() == LSPType.Map;
        }

        public bool IsModule()
        {
            return GetValueType() == LSPType.Module;
        }

        public bool IsClass()
        {
            return GetValueType() == LSPType.Class;
        }

        public bool IsExpression()
        {
            return GetValueType() == LSPType.Expression;
        }

        public bool IsString()
        {
            return GetValueType() == LSPType.String;
        }

        public bool IsFunction()
        {
            return GetValueType() == LSPType.Function;
        }

        public bool IsNil()
        {
            return GetValueType() == LSPType.Nil;
        }

        /// <returns>The int value if the value is an int, or a boolean.</returns>
        public long AsInt()
        {
            CheckValidity();
            return LSPUtils.RetrieveInt(Data);
        }

        /// <returns>The double value if the value is a double.</returns>
        public double AsDouble()
        {
            CheckValidity();
            return LSPUtils.RetrieveDouble(Data);
        }

        /// <returns>The boolean value if the value is a boolean.</returns>
        public bool AsBool()
        {
            CheckValidity();
            return LSPUtils.RetrieveBool(Data);
        }

        /// <returns>The expression if the value is an expression.</returns>
        public LSExpression AsExpression()
        {
            CheckValidity();
            return LSPUtils.RetrieveExpression(mod, Data);
        }

        /// <returns>The string value if the value is a string.</returns>
        public string AsString()
        {
            CheckValidity();
            return LSPUtils.RetrieveString(Data);
        }

        /// <returns>The function value if the value is a function.</returns>
        public LSPFunction AsFunction()
        {
            CheckValidity();
            return LSPUtils.RetrieveFunction(mod, Data);
        }

        /// <returns>The map value if the value is a map.</returns>
        public LSPMap AsMap()
        {
            CheckValidity();
            return LSPUtils.RetrieveMap(mod, Data);
        }

        /// <returns>The module value if the value is a module.</returns>
        public LSPModule AsModule()
        {
            CheckValidity();
            return LSPUtils.RetrieveModule(mod, Data);
        }

        /// <returns>The class value if the value is a class.</returns>
        public LSPClass AsClass()
        {
            CheckValidity();
            return LSPUtils.RetrieveClass(mod, Data);
        }

        /// <returns>The associated class if the value is an object.</returns>
        public LSPClass GetClass()
        {
            CheckValidity();
            return LSPUtils.RetrieveClass(mod, EntryPoint.LspGetClass(Data));
        }

        public override int GetHashCode()
        {
            CheckValidity();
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
            if (obj.GetType() != GetType())
                return false;
            ((LSPValue) obj).CheckValidity();
            // Compares the raw data, so counted values match when they share a native reference.
            return Data.Equals(((LSPValue) obj).Data);
        }
    }
}
