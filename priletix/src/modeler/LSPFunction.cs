using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace priletix.modeler
{
    // An LSP function.
    // This wraps an LSP value, that is (must be) a function.
    public class LSPFunction : System.IDisposable
    {
        private readonly LSPModeler mod;

        internal LSPData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }

        internal LSPFunction(LSPModeler modeler, LSPData data)
        {
            mod = modeler;
            Data = data;
            EntryPoint.LspIncRef(data.RefValue);
            modeler.RegisterDisposable(this);
        }

        public void Dispose()
        {
            mod.CheckEnv();
            if (Data.RefValue == System.IntPtr.Zero) return;
            EntryPoint.LspDecRef(Data.RefValue);
            Data = new LSPData();
        }

        // Get the declared name. ("fun" is returned for an anonymous function.)
        public String GetDeclaredName()
        {
            CheckValidity();
            return EntryPoint.RetrieveString<IntPtr>(EntryPoint.LspFunctionName, Data.RefValue);
        }

        // Call the function with no additional argument.
        // Returns an error if the function does not accept no argument
        // or if the function assumes that its first argument is an object.
        public LSPValue Call()
        {
            CheckValidity();
            // A default record goes in the "self" position, which marks the call as having no
            // object.
            return GenericCall(new LSPData());
        }

        // Call the function with the given arguments.
        // Defaults are used when the function has more than (size(arguments) or size(arguments) -1
        // for non-member functions). Returns an error if the function requires less arguments
        // (or size(arguments) - 1 in the case of a member function) to be called, or if the function
        // assumes that its first argument is an object.
        public LSPValue Call(params LSPValue[] arguments)
        {
            CheckValidity();
            return GenericCall(new LSPData(), arguments);
        }

        // Call the function with the given arguments.
        // Defaults are used when the function has more than (size(arguments) or size(arguments) -1
        // for non-member functions). Returns an error if the function requires less arguments
        // (or size(arguments) - 1 in the case of a member function) to be called, or if the function
        // assumes that its first argument is an object.
        public LSPValue Call(List<LSPValue> arguments)
        {
            // A null list throws here, before any validity check.
            return Call(arguments.ToArray());
        }

        // Call the function with the given "self" object and no additional arguments.
        // Returns an error if the function does not accept zero argument or accepts its
        // first argument as an object of known type other than the given 'self'.
        public LSPValue CallThis(LSPValue self)
        {
            CheckValidity();
            self.CheckValidity();
            // The "self" data takes slot 0, so the function sees it as its first argument.
            return GenericCall(self.Data);
        }

        // Call the function with the given "self" object and the given additional arguments.
        // Defaults are used when the function has more than (size(arguments) + 1). Returns
        // an error if the function requires less than one + size(arguments) arguments to be called,
        // or if the function accepts its first argument as an object of known type other than
        // the given 'self'.
        public LSPValue CallThis(LSPValue self, params LSPValue[] arguments)
        {
            CheckValidity();
            self.CheckValidity();
            return GenericCall(self.Data, arguments);
        }

        // Call the function with the given "self" object and the given additional arguments.
        // Defaults are used when the function has more than (size(arguments) + 1). Returns
        // an error if the function requires less than one + size(arguments) arguments to be called,
        // or if the function accepts its first argument as an object of known type other than
        // the given 'self'.
        public LSPValue CallThis(LSPValue self, List<LSPValue> arguments)
        {
            return CallThis(self, arguments.ToArray());
        }

        internal LSPValue GenericCall(LSPData self)
        {
            // Even with no arguments, the array holds one element so that slot 0 is always the
            // "self" position.
            LSPData[] lspArgs = new LSPData[1] {self};
            LSPData res = EntryPoint.LspFunctionCall(Data.RefValue, lspArgs, lspArgs.Length);
            return LSPUtils.RetrieveValue(mod, res);
        }

        internal LSPValue GenericCall(LSPData self, LSPValue[] arguments)
        {
            // One extra slot for "self"; three arguments give an array of length 4 with arguments
            // at indexes 1 to 3.
            LSPData[] lspArgs = new LSPData[arguments.Length + 1];
            lspArgs[0] = self;
            for (int k = 0; k < arguments.Length; ++k) {
                // Arguments are checked as they are copied, so an invalid one stops the call
                // before the engine runs.
                arguments[k].CheckValidity();
                lspArgs[k + 1] = arguments[k].Data;
            }
            LSPData res = EntryPoint.LspFunctionCall(Data.RefValue, lspArgs, lspArgs.Length);
            return LSPUtils.RetrieveValue(mod, res);
        }

        // Convert the value to a generic LSP value.
        public LSPValue AsValue()
        {
            CheckValidity();
            return new LSPValue(mod, Data);
        }

        public override int GetHashCode()
        {
            CheckValidity();

            int res = mod?.GetHashCode() ?? 0;
            res *= 397;
            // This hash uses the whole record, while Equals compares only the handle; both depend
            // on the same handle bits for a function.
            res = res ^ Data.GetHashCode();
            return res;
        }

        public override bool Equals(object obj)
        {
            CheckValidity();

            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;

            LSPFunction other = (LSPFunction)obj;
            other.CheckValidity();
            // Equality is by native handle, so two wrappers of one function compare equal.
            return Data.RefValue == other.Data.RefValue;
        }
    }
}
