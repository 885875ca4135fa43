using System.Collections.Generic;

namespace priletix.modeler
{
    // A PrileTix Programming class.
    public class LSPClass : System.IDisposable
    {
        private readonly LSPModeler mod;

        internal LSPData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }

        internal LSPClass(LSPModeler modeler, LSPData data)
        {
            mod = modeler;
            Data = data;
            // Takes a native reference on the class; the matching release happens in Dispose, so
            // every wrapper built here owns one count until disposed.
            EntryPoint.LspIncRef(data.RefValue);
            // Registering with the modeler lets it dispose this wrapper later even if the caller
            // never does.
            modeler.RegisterDisposable(this);
        }

        public void Dispose()
        {
            mod.CheckEnv();
            // A zeroed handle marks an already disposed wrapper, so a second Dispose returns here
            // instead of releasing the reference twice.
            if (Data.RefValue == System.IntPtr.Zero) return;
            EntryPoint.LspDecRef(Data.RefValue);
            // Resetting to a default record zeroes RefValue, which is what the early return above
            // tests for.
            Data = new LSPData();
        }

        // Create a new instance of this class with no constructor arguments.
        public LSPValue NewInstance()
        {
            CheckValidity();
            // Passes an empty array, so the engine receives a single default record and no
            // arguments.
            return NewInstance(new LSPValue[0]);
        }

        // Create a new instance of this class with the given constructor arguments.
        public LSPValue NewInstance(List<LSPValue> arguments)
        {
            // A null list throws here, before any validity check on this class.
            return NewInstance(arguments.ToArray());
        }

        // Create a new instance of this class with the given constructor arguments.
        public LSPValue NewInstance(params LSPValue[] arguments)
        {
            CheckValidity();

            // Slot 0 is left as a default record and arguments start at slot 1, the same layout
            // Call uses when no "self" object is given. For two arguments the array has length 3.
            LSPData[] lspArgs = new LSPData[arguments.Length + 1];
            for (int k = 0; k < arguments.Length; ++k)
            {
                // Each argument is checked before its data is copied, so an invalid argument stops
                // the call before the native engine sees any of them.
                arguments[k].CheckValidity();
                lspArgs[k + 1] = arguments[k].Data;
            }

            LSPData res = EntryPoint.LspClassNewInstance(Data.RefValue, lspArgs, lspArgs.Length);
            return LSPUtils.RetrieveValue(mod, res);
        }

        // Get the declared name. ("noname" is returned for an anonymous class.)
        public string GetDeclaredName()
        {
            CheckValidity();
            return EntryPoint.RetrieveString<System.IntPtr>(EntryPoint.LspClassName, Data.RefValue);
        }

        // Check if the class is defined as "final".
        public bool IsFinal()
        {
            CheckValidity();
            return EntryPoint.LspClassIsFinal(Data.RefValue);
        }

        // Check if the class is a subclass of another class.
        public bool IsSubClassOf(LSPClass other)
        {
            CheckValidity();
            other.CheckValidity();
            return EntryPoint.LspClassIsSubclassOf(Data.RefValue, other.Data.RefValue);
        }

        // Check if the class has a parent class.
        public bool HasSuperClass()
        {
            CheckValidity();
            return EntryPoint.LspClassHasSuperClass(Data.RefValue);
        }

        // Get the parent class (or fails if hasSuperClass() if false).
        public LSPClass GetSuperClass()
        {
            CheckValidity();
            LSPData res = EntryPoint.LspClassSuperClass(Data.RefValue);
            // The returned wrapper takes its own reference and registers itself, so the caller
            // should dispose it separately from this class.
            return new LSPClass(mod, res);
        }

        // Check if a value is an instance of this class.
        public bool IsInstance(LSPValue value)
        {
            CheckValidity();
            value.CheckValidity();
            return EntryPoint.LspClassIsInstanceOf(Data.RefValue, value.Data);
        }

        // Get the number of members in the class.
        public int GetNbMembers()
        {
            CheckValidity();
            return EntryPoint.LspClassNbMembers(Data.RefValue);
        }

        // Get the name of a member in the class.
        public string GetMemberName(int memberId)
        {
            CheckValidity();
            return EntryPoint.RetrieveString<System.IntPtr, int>(EntryPoint.LspClassMemberName, Data.RefValue, memberId);
        }

        // Find the ID of a member in the class. (Returns -1 if not a member.)
        public int FindMemberId(string memberName)
        {
            CheckValidity();
            // Unlike the Get methods below, this lookup gives -1 for an unknown name instead of
            // failing.
            return EntryPoint.LspClassFindMember(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
        }

        // Check if a name is a member in the class.
        public bool IsMember(string memberName)
        {
            CheckValidity();
            return EntryPoint.LspClassFindMember(
                Data.RefValue, EntryPoint.EncodeStringNoNull(memberName)) != -1;
        }

        // Check if a name is a method. (Same as getMemberType(memberId) == LSPMemberType::Method.)
        public bool IsMethod(string memberName)
        {
            return IsMemberType(memberName, LSPMemberType.Method);
        }

        // Check if a member ID is a method. (Same as getMemberType(memberId) == LSPMemberType::Method.)
        public bool IsMethod(int memberId)
        {
            return IsMemberType(memberId, LSPMemberType.Method);
        }

        // Check if a name is a field. (Same as getMemberType(memberId) == LSPMemberType::Field.)
        public bool IsField(string memberName)
        {
            return IsMemberType(memberName, LSPMemberType.Field);
        }

        // Check if a member ID is a field. (Same as getMemberType(memberId) == LSPMemberType::Field.)
        public bool IsField(int memberId)
        {
            return IsMemberType(memberId, LSPMemberType.Field);
        }

        // Check if a name is a property. (Same as getMemberType(memberId) == LSPMemberType::Property.)
        public bool IsProperty(string memberName)
        {
            return IsMemberType(memberName, LSPMemberType.Property);
        }

        // Check if a member ID is a property. (Same as getMemberType(memberId) == LSPMemberType::Property.)
        public bool IsProperty(int memberId)
        {
            return IsMemberType(memberId, LSPMemberType.Property);
        }

        // Check the type of a member.
        public LSPMemberType GetMemberType(int memberId)
        {
            CheckValidity();
            return EntryPoint.LspClassMemberType(Data.RefValue, memberId);
        }

        // Check the type of a member.
        public LSPMemberType GetMemberType(string memberName)
        {
            CheckValidity();
            // This lookup differs from FindMember; GetMemberType(int) is reached here without a -1
            // check, so an unknown name is left to the engine to reject.
            int memberId = EntryPoint.LspClassMemberId(
                Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            return EntryPoint.LspClassMemberType(Data.RefValue, memberId);
        }

        // Get the function for a method member ID (fails if not a method).
        public LSPFunction GetMethod(int memberId)
        {
            CheckValidity();
            return LSPUtils.RetrieveFunction(mod,
                EntryPoint.LspClassMemberMethod(Data.RefValue, memberId));
        }

        // Get the function for a method member name (fails if not a method).
        public LSPFunction GetMethod(string memberName)
        {
            CheckValidity();
            int memberId = EntryPoint.LspClassMemberId(
                Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            return LSPUtils.RetrieveFunction(mod,
                EntryPoint.LspClassMemberMethod(Data.RefValue, memberId));
        }

        // Get the field for a field member ID (fails if not a field).
        public LSPField GetField(int memberId)
        {
            CheckValidity();
            // The member id is turned into a slot id here; LSPField stores the slot, not the
            // member id.
            return new LSPField(mod, Data.RefValue, EntryPoint.LspClassMemberSlot(Data.RefValue, memberId));
        }

        // Get the field for a field member name (fails if not a field).
        public LSPField GetField(string memberName)
        {
            CheckValidity();
            int memberId = EntryPoint.LspClassMemberId(
                Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            return new LSPField(mod, Data.RefValue, EntryPoint.LspClassMemberSlot(Data.RefValue, memberId));
        }

        // Get the property for a property member ID (fails if not a property).
        public LSPProperty GetProperty(int memberId)
        {
            CheckValidity();
            // The property check runs before the wrapper is built, so a non-property member fails
            // here and no reference is taken.
            EntryPoint.LspCheckClassProperty(Data.RefValue, memberId);
            return new LSPProperty(mod, Data.RefValue, memberId);
        }

        // Get the property for a property member name (fails if not a property).
        public LSPProperty GetProperty(string memberName)
        {
            CheckValidity();
            int memberId = EntryPoint.LspClassMemberId(
                Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            EntryPoint.LspCheckClassProperty(Data.RefValue, memberId);
            return new LSPProperty(mod, Data.RefValue, memberId);
        }

        // Get the number of static members in the class.
        public int GetNbStaticMembers()
        {
            CheckValidity();
            return EntryPoint.LspClassNbStaticMembers(Data.RefValue);
        }

        // Get the name of a static member.
        public string GetStaticMemberName(int staticMemberId)
        {
            CheckValidity();
            return EntryPoint.RetrieveString<System.IntPtr, int>(EntryPoint.LspClassStaticMemberName, Data.RefValue, staticMemberId);
        }

        // Find the ID of a static member. (Returns -1 if not a static member.)
        public int FindStaticMemberId(string staticMemberName)
        {
            CheckValidity();
            return EntryPoint.LspClassFindStaticMember(Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName));
        }

        // Check if a name is a static member.
        public bool IsStaticMember(string staticMemberName)
        {
            CheckValidity();
            return EntryPoint.LspClassFindStaticMember(
                Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName)) != -1;

        }

        // Get the value of a static member by id.
        public LSPValue GetStaticMember(int staticMemberId)
        {
            CheckValidity();
            return LSPUtils.RetrieveValue(mod,
                EntryPoint.LspClassGetStaticMember(Data.RefValue, staticMemberId));
        }

        // Get the value of a static member by name.
        public LSPValue GetStaticMember(string staticMemberName)
        {
            CheckValidity();
            // Resolved on each call; callers that repeat access can keep the id from
            // FindStaticMemberId and use the id overload.
            int staticMemberId = EntryPoint.LspClassStaticMemberId(
                Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName));
            return LSPUtils.RetrieveValue(mod,
                EntryPoint.LspClassGetStaticMember(Data.RefValue, staticMemberId));
        }

        // Set the value of a static member by id.
        public void SetStaticMember(int staticMemberId, LSPValue value)
        {
            CheckValidity();
            value.CheckValidity();
            EntryPoint.LspClassSetStaticMember(Data.RefValue, staticMemberId, value.Data);
        }

        // Set the value of a static member by name.
        public void SetStaticMember(string staticMemberName, LSPValue value)
        {
            CheckValidity();
            // The value is checked before the name is looked up, so an invalid value fails even
            // when the name is unknown.
            value.CheckValidity();
            int staticMemberId = EntryPoint.LspClassStaticMemberId(
                Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName));
            EntryPoint.LspClassSetStaticMember(Data.RefValue, staticMemberId, value.Data);
        }

        // Convert the value to a generic LSP value.
        public LSPValue AsValue()
        {
            CheckValidity();
            // The new value wraps the same native reference as this class.
            return new LSPValue(mod, Data);
        }

        public override int GetHashCode()
        {
            CheckValidity();

            // Hashes combine the owning modeler with the handle, so equal classes from one modeler
            // hash alike. For example a modeler hash of 2 and a handle hash of 5 give 2 * 397 ^ 5.
            int res = mod?.GetHashCode() ?? 0;
            res *= 397;
            res = res ^ Data.RefValue.GetHashCode();
            return res;
        }

        public override bool Equals(object obj)
        {
            // Comparing a disposed wrapper throws instead of returning false.
            CheckValidity();

            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;

            LSPClass other = (LSPClass)obj;
            other.CheckValidity();
            // Two wrappers are equal when they hold the same native handle, even if they are
            // separate objects.
            return Data.RefValue == other.Data.RefValue;
        }

        internal bool IsMemberType(string name, LSPMemberType memberType)
        {
            CheckValidity();
            int memberId = EntryPoint.LspClassFindMember(Data.RefValue, EntryPoint.EncodeStringNoNull(name));
            // The short circuit keeps -1 from reaching the member type query, so an unknown name
            // yields false instead of a failure.
            return memberId != -1 && EntryPoint.LspClassMemberType(Data.RefValue, memberId) == memberType;
        }

        internal bool IsMemberType(int memberId, LSPMemberType memberType)
        {
            CheckValidity();
            return EntryPoint.LspClassMemberType(Data.RefValue, memberId) == memberType;
        }
    }
}
