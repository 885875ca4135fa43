using System;
using System.Collections.Generic;
using System.Linq;

namespace Garlera.Modeler
{
    /// <summary>
    /// External class.
    /// </summary>
    public class HxmClass : IDisposable
    {
        /// <summary>
        /// Wraps a reference-counted native class. Each wrapper holds one reference from
        /// construction until Dispose.
        /// </summary>
        private readonly GarleraModeler mod;
        internal HxmData Data;

        internal void CheckValidity()
        {
            mod.CheckEnv();
            mod.CheckRef(Data.RefValue);
        }

        /// <summary>
        /// Takes its own reference and registers with the current scope, so the scope can release
        /// it when the modeler is disposed.
        /// </summary>
        internal HxmClass(GarleraModeler modeler, HxmData data)
        {
            mod = modeler;
            Data = data;
            EntryPoint.HxmIncRef(data.RefValue);
            modeler.RegisterDisposable(this);
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        public void Dispose()
        {
            // Disposing requires a live modeler and throws after the modeler is deleted. Calling
            // it a second time is a no-op because Data is reset to nil.
            mod.CheckEnv();
            if (Data.RefValue == IntPtr.Zero) { return; }

            EntryPoint.HxmDecRef(Data.RefValue);
            Data = new HxmData();
        }

        /// <summary>
        /// Returns an instance of the object.
        /// </summary>
        /// <returns></returns>
        public HxmValue NewInstance()
        {
            CheckValidity();
            return NewInstance(new HxmValue[] { });
        }

        /// <summary>
        /// Returns an instance of the object.
        /// </summary>
        /// <returns></returns>
        public HxmValue NewInstance(List<HxmValue> arguments)
        {
            return NewInstance(arguments.ToArray());
        }

        /// <summary>
        /// Returns an instance of the object.
        /// </summary>
        /// <returns></returns>
        public HxmValue NewInstance(params HxmValue[] arguments)
        {
            CheckValidity();
            // Slot 0 is left as the default nil value, the same self position GenericCall uses, so
            // the constructor arguments occupy indexes 1 to n.
            HxmData[] passedArguments = new HxmData[arguments.Length + 1];
            for (int i = 0; i < arguments.Length; i++)
            {
                // Each argument is checked before anything is handed to the engine, so a disposed
                // argument throws without creating an instance.
                arguments[i].CheckValidity();
                passedArguments[i + 1] = arguments[i].Data;
            }

            HxmData instance = EntryPoint.HxmClassNewInstance(Data.RefValue, passedArguments, passedArguments.Length);
            return HxmUtils.RetrieveValue(mod, instance);
        }

        /// <summary>
        /// Returns the class name.
        /// </summary>
        /// <returns></returns>
        public string GetDeclaredName()
        {
            CheckValidity();
            return EntryPoint.RetrieveString(EntryPoint.HxmClassName, Data.RefValue);
        }

        /// <summary>
        /// Is the class declared final?
        /// </summary>
        /// <returns></returns>
        public bool IsFinal()
        {
            CheckValidity();
            return EntryPoint.HxmClassIsFinal(Data.RefValue);
        }

        /// <summary>
        /// Does the class inherit from other class?
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool IsSubClassOf(HxmClass other)
        {
            CheckValidity();
            other.CheckValidity();
            return EntryPoint.HxmClassIsSubclassOf(Data.RefValue, other.Data.RefValue);
        }

        /// <summary>
        /// Does the declaration of the class have super class?
        /// </summary>
        /// <returns></returns>
        public bool HasSuperClass()
        {
            CheckValidity();
            return EntryPoint.HxmClassHasSuperClass(Data.RefValue);
        }

        /// <summary>
        /// Returns the super class.
        /// </summary>
        /// <returns></returns>
        public HxmClass GetSuperClass()
        {
            CheckValidity();
            HxmData data = EntryPoint.HxmClassSuperClass(Data.RefValue);
            return new HxmClass(mod, data);
        }

        /// <summary>
        /// Checks whether the HxmValue is an instance of the class.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsInstance(HxmValue value)
        {
            CheckValidity();
            value.CheckValidity();
            return EntryPoint.HxmClassIsInstanceOf(Data.RefValue, value.Data);
        }

        /// <summary>
        /// Returns the number of members.
        /// </summary>
        /// <returns></returns>
        public int GetNbMembers()
        {
            CheckValidity();
            return EntryPoint.HxmClassNbMembers(Data.RefValue);
        }

        /// <summary>
        /// Gets the name of a class member.
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public string GetMemberName(int memberId)
        {
            CheckValidity();
            return EntryPoint.RetrieveString(EntryPoint.HxmClassMemberName, Data.RefValue, memberId);
        }

        /// <summary>
        /// Retrieves the member's id.
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public int FindMemberId(string memberName)
        {
            CheckValidity();
            // Returns -1 when no member has that name, as IsMember relies on.
            return EntryPoint.HxmClassFindMember(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
        }

        /// <summary>
        /// Is the string refering to a member in this class?
        /// </summary>
        /// <returns></returns>
        public bool IsMember(string memberName)
        {
            CheckValidity();
            // A -1 result means no member by that name exists.
            return EntryPoint.HxmClassFindMember(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName)) != -1;
        }

        /// <summary>
        /// Is the term refering to a method of the class?
        /// </summary>
        /// <returns></returns>
        public bool IsMethod(String memberName)
        {
            return IsMemberType(memberName, HxmMemberType.Method);
        }

        /// <summary>
        /// Is the term refering to a method of the class?
        /// </summary>
        /// <returns></returns>
        public bool IsMethod(int memberId)
        {
            return IsMemberType(memberId, HxmMemberType.Method);
        }

        /// <summary>
        /// Is the term refering to a field of the class?
        /// </summary>
        /// <returns></returns>
        public bool IsField(string memberName)
        {
            return IsMemberType(memberName, HxmMemberType.Field);
        }

        /// <summary>
        /// Is the term refering to a field of the class?
        /// </summary>
        /// <returns></returns>
        public bool IsField(int memberId)
        {
            return IsMemberType(memberId, HxmMemberType.Field);
        }

        /// <summary>
        /// Is the term refering to a property of the class?
        /// </summary>
        /// <returns></returns>
        public bool IsProperty(string memberName)
        {
            return IsMemberType(memberName, HxmMemberType.Property);
        }

        /// <summary>
        /// Is the term refering to a property of the class?
        /// </summary>
        /// <returns></returns>
        public bool IsProperty(int memberId)
        {
            return IsMemberType(memberId, HxmMemberType.Property);
        }

        /// <summary>
        /// Returns the member type.
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public HxmMemberType GetMemberType(int memberId)
        {
            CheckValidity();
            return EntryPoint.HxmClassMemberType(Data.RefValue, memberId);
        }

        /// <summary>
        /// Returns the member type.
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public HxmMemberType GetMemberType(String memberName)
        {
            CheckValidity();
            // The name is resolved through HxmClassMemberId, not FindMember, so an unknown name is
            // handled by the engine rather than yielding -1.
            int memberId = EntryPoint.HxmClassMemberId(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            return EntryPoint.HxmClassMemberType(Data.RefValue, memberId);
        }

        /// <summary>
        /// Returns the method the class's member refers to.
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public HxmFunction GetMethod(int memberId)
        {
            CheckValidity();
            return HxmUtils.RetrieveFunction(mod, EntryPoint.HxmClassMemberMethod(Data.RefValue, memberId));
        }

        /// <summary>
        /// Returns the method the class's member refers to.
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public HxmFunction GetMethod(string memberName)
        {
            CheckValidity();
            int memberId = EntryPoint.HxmClassMemberId(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            return HxmUtils.RetrieveFunction(mod, EntryPoint.HxmClassMemberMethod(Data.RefValue, memberId));
        }

        /// <summary>
        /// Returns the field the class's member refers to.
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public HxmField GetField(int memberId)
        {
            CheckValidity();
            // The field wrapper keeps its own reference to the class pointer, so it remains usable
            // after this HxmClass is disposed.
            return new HxmField(mod, Data.RefValue, EntryPoint.HxmClassMemberSlot(Data.RefValue, memberId));
        }

        /// <summary>
        /// Returns the field the class's member refers to.
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public HxmField GetField(string memberName)
        {
            CheckValidity();
            int memberId = EntryPoint.HxmClassMemberId(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            return new HxmField(mod, Data.RefValue, EntryPoint.HxmClassMemberSlot(Data.RefValue, memberId));
        }

        /// <summary>
        /// Returns the property the class's member refers to.
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public HxmProperty GetProperty(int memberId)
        {
            CheckValidity();
            // The engine validates that the member is a property before the wrapper is built.
            EntryPoint.HxmCheckClassProperty(Data.RefValue, memberId);
            return new HxmProperty(mod, Data.RefValue, memberId);
        }

        /// <summary>
        /// Returns the property the class's member refers to.
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public HxmProperty GetProperty(string memberName)
        {
            CheckValidity();
            int memberId = EntryPoint.HxmClassMemberId(Data.RefValue, EntryPoint.EncodeStringNoNull(memberName));
            EntryPoint.HxmCheckClassProperty(Data.RefValue, memberId);
            return new HxmProperty(mod, Data.RefValue, memberId);
        }

        /// <summary>
        /// Returns the number of static members.
        /// </summary>
        /// <returns></returns>
        public int GetNbStaticMembers()
        {
            CheckValidity();
            return EntryPoint.HxmClassNbStaticMembers(Data.RefValue);
        }

        /// <summary>
        /// Gets the name of a static member of the class.
        /// </summary>
        /// <param name="staticMemberId"></param>
        /// <returns></returns>
        public string GetStaticMemberName(int staticMemberId)
        {
            CheckValidity();
            return EntryPoint.RetrieveString(EntryPoint.HxmClassStaticMemberName, Data.RefValue, staticMemberId);
        }

        /// <summary>
        /// Retrieves the static member's id.
        /// </summary>
        /// <param name="staticMemberName"></param>
        /// <returns></returns>
        public int FindStaticMemberId(string staticMemberName)
        {
            CheckValidity();
            return EntryPoint.HxmClassFindStaticMember(Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName));
        }

        /// <summary>
        /// Is the string refering to a static member in this class?
        /// </summary>
        /// <param name="staticMemberName"></param>
        /// <returns></returns>
        public bool IsStaticMember(string staticMemberName)
        {
            CheckValidity();
            // As with members, -1 means no static member by that name.
            return EntryPoint.HxmClassFindStaticMember(Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName)) != -1;
        }

        /// <summary>
        /// Returns a class's static member.
        /// </summary>
        /// <param name="staticMemberId"></param>
        /// <returns></returns>
        public HxmValue GetStaticMember(int staticMemberId)
        {
            CheckValidity();
            return HxmUtils.RetrieveValue(mod, EntryPoint.HxmClassGetStaticMember(Data.RefValue, staticMemberId));
        }

        /// <summary>
        /// Returns a class's static member.
        /// </summary>
        /// <param name="staticMemberName"></param>
        /// <returns></returns>
        public HxmValue GetStaticMember(string staticMemberName)
        {
            CheckValidity();
            int staticMemberId = EntryPoint.HxmClassStaticMemberId(Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName));
            return HxmUtils.RetrieveValue(mod, EntryPoint.HxmClassGetStaticMember(Data.RefValue, staticMemberId));
        }

        /// <summary>
        /// Assigns a class's static member.
        /// </summary>
        /// <param name="staticMemberId"></param>
        /// <param name="value"></param>
        public void SetStaticMember(int staticMemberId, HxmValue value)
        {
            CheckValidity();
            value.CheckValidity();
            EntryPoint.HxmClassSetStaticMember(Data.RefValue, staticMemberId, value.Data);
        }

        /// <summary>
        /// Assigns a class's static member.
        /// </summary>
        /// <param name="staticMemberName"></param>
        /// <param name="value"></param>
        public void SetStaticMember(string staticMemberName, HxmValue value)
        {
            CheckValidity();
            value.CheckValidity();
            // The value is checked before lookup, so a disposed value fails without touching the
            // class.
            int staticMemberId = EntryPoint.HxmClassStaticMemberId(Data.RefValue, EntryPoint.EncodeStringNoNull(staticMemberName));
            EntryPoint.HxmClassSetStaticMember(Data.RefValue, staticMemberId, value.Data);
        }

        /// <summary>
        /// Convert the HxmClass to an HxmValue.
        /// </summary>
        /// <returns></returns>
        public HxmValue AsValue()
        {
            CheckValidity();
            // The value shares this class's data; HxmValue's constructor governs its reference
            // handling.
            return new HxmValue(mod, Data);
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            // Hashing and equality throw on a disposed class, so disposed wrappers must not stay
            // in hash-based collections.
            CheckValidity();
            int hashCode = (mod != null ? mod.GetHashCode() : 0) * 397;
            return hashCode ^ Data.RefValue.GetHashCode();
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            CheckValidity();
            if (obj == null) return false; else if (ReferenceEquals(this, obj)) return true; else if (obj.GetType() != GetType()) return false; else
            {
                ((HxmClass)obj).CheckValidity();    
                // Equality compares native class pointers, not wrapper identity.
                return Data.RefValue == ((HxmClass)obj).Data.RefValue;
            }
        }

        internal bool IsMemberType(string name, HxmMemberType memberType)
        {
            CheckValidity();
            int memberId = EntryPoint.HxmClassFindMember(Data.RefValue, EntryPoint.EncodeStringNoNull(name));
            // An unknown name yields false rather than throwing, because the -1 check
            // short-circuits the type query.
            return memberId != -1 && EntryPoint.HxmClassMemberType(Data.RefValue, memberId) == memberType;
        }

        internal bool IsMemberType(int memberId, HxmMemberType memberType)
        {
            CheckValidity();
            // Unlike the name overload, an id is passed straight to the engine without a range
            // check.
            return EntryPoint.HxmClassMemberType(Data.RefValue, memberId) == memberType;
        }
    }
}
