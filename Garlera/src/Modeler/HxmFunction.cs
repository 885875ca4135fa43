/*
 * Wraps a native function or method reference held in Data and keeps one native reference for as
 * long as the wrapper lives. The constructor increments that reference and registers the wrapper
 * with the modeler's newest reference scope; Dispose releases it once and zeroes Data. Every call
 * path first validates the modeler and the handle. GenericCall then builds an argument array whose
 * slot 0 is the receiver (an empty HxmData for plain calls, the object for CallThis), followed by
 * the arguments, and turns the native result into an HxmValue.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Garlera.Modeler
{
    /// <summary>
    /// Function or method.
    /// </summary>
    public class HxmFunction : IDisposable
    {
        private readonly GarleraModeler mod;
        /// <summary>
        /// After Dispose this is a default HxmData, whose zero RefValue makes CheckValidity throw.
        /// </summary>
        internal HxmData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }

        internal HxmFunction(GarleraModeler modeler, HxmData data)
        {
            mod = modeler;
            Data = data;
            EntryPoint.HxmIncRef(data.RefValue);
            // Because the wrapper is registered, disposing the current reference scope or the
            // modeler also releases this reference.
            modeler.RegisterDisposable(this);
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose throws once the modeler is deleted; a second Dispose returns early because
            // Data was zeroed, so the count drops only once.
            mod.CheckEnv();
            if (Data.RefValue == IntPtr.Zero) { return; }

            EntryPoint.HxmDecRef(Data.RefValue);
            Data = new HxmData();
        }

        /// <summary>
        /// Returns a function's name.
        /// </summary>
        /// <returns></returns>
        public string GetDeclaredName()
        {
            CheckValidity();
            return EntryPoint.RetrieveString(EntryPoint.HxmFunctionName, Data.RefValue);
        }

        /// <summary>
        /// Calls the function without arguments.
        /// </summary>
        /// <returns></returns>
        public HxmValue Call()
        {
            CheckValidity();
            // An empty HxmData in slot 0 marks the call as having no receiver.
            return GenericCall(new HxmData());
        }

        /// <summary>
        /// Calls the function.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public HxmValue Call(params HxmValue[] arguments)
        {
            CheckValidity();
            return GenericCall(new HxmData(), arguments);
        }

        /// <summary>
        /// Calls the function.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public HxmValue Call(List<HxmValue> arguments)
        {
            CheckValidity();
            return GenericCall(new HxmData(), arguments.ToArray());
        }

        /// <summary>
        /// Calls the method of an object without arguments.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public HxmValue CallThis(HxmValue self)
        {
            CheckValidity();
            self.CheckValidity();
            return GenericCall(self.Data);
        }

        /// <summary>
        /// Calls the method of an object.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public HxmValue CallThis(HxmValue self, params HxmValue[] arguments)
        {
            CheckValidity();
            self.CheckValidity();
            return GenericCall(self.Data, arguments);
        }

        /// <summary>
        /// Calls the method of an object.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public HxmValue CallThis(HxmValue self, List<HxmValue> arguments)
        {
            // The params overload performs the validity checks for the receiver and the function.
            return CallThis(self, arguments.ToArray());
        }

        internal HxmValue GenericCall(HxmData self)
        {
            // Slot 0 always holds the receiver, so a call with no arguments still passes a length
            // of 1.
            HxmData[] passedArguments = new HxmData[1];
            passedArguments[0] = self;
            HxmData result = EntryPoint.HxmFunctionCall(Data.RefValue, passedArguments, passedArguments.Length);
            return HxmUtils.RetrieveValue(mod, result);
        }

        internal HxmValue GenericCall(HxmData self, HxmValue[] arguments)
        {
            // For example, CallThis(obj, a, b) builds [obj.Data, a.Data, b.Data] and passes a
            // length of 3.
            HxmData[] passedArguments = new HxmData[arguments.Length + 1];
            passedArguments[0] = self;
            for (int i = 0; i < arguments.Length; i++)
            {
                // A disposed argument throws here, before any native call is made.
                arguments[i].CheckValidity();
                passedArguments[i + 1] = arguments[i].Data;
            }
            HxmData result = EntryPoint.HxmFunctionCall(Data.RefValue, passedArguments, passedArguments.Length);
            return HxmUtils.RetrieveValue(mod, result);
        }

        /// <summary>
        /// Convert the HxmFunction to an HxmValue.
        /// </summary>
        /// <returns></returns>
        public HxmValue AsValue()
        {
            CheckValidity();
            // The returned value wraps the same native reference as this function.
            return new HxmValue(mod, Data);
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            CheckValidity();
            int hashCode = (mod != null ? mod.GetHashCode() : 0) * 397;
            // Mixes the modeler's hash, which comes from its native pointer, with the hash of
            // Data.
            return hashCode ^ Data.GetHashCode();
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null) return false; else if (ReferenceEquals(this, obj)) return true; else if (obj.GetType() != GetType()) return false; else
            {
                ((HxmFunction)obj).CheckValidity();
                // Equality goes by native reference, not by wrapper identity, so two wrappers
                // obtained separately for the same function compare equal.
                return Data.RefValue == ((HxmFunction)obj).Data.RefValue;
            }
        }
    }
}
