using System;
using System.Collections.Generic;

namespace Garlera.Modeler
{
    /// <summary>
    /// An instance of <see cref="HxmReferenceScope"/> provides a mean to manage the lifetimes of
    /// all C++ objects created between the constructor and the method Dispose() of this class.
    /// </summary>
    public class HxmReferenceScope : IDisposable
    {
        
        /// <summary>
        /// Collects disposables so they can be released together when the scope ends.
        /// </summary>
        private readonly GarleraModeler mod;
        private readonly IList<IDisposable> disposables = new List<IDisposable>();

        public HxmReferenceScope(GarleraModeler modeler)
        {
            mod = modeler;
            // The scope registers itself with the modeler as soon as it is built.
            mod.AddReferenceScope(this);
        }

        internal void Add(IDisposable disposable)
        {
            mod.CheckEnv();
            disposables.Add(disposable);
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
            // The scope is detached from the modeler before its entries are released.
            mod.RemoveReferenceScope(this);
            // Entries are disposed in reverse order, so with A, B and C added, C goes first. Each
            // entry is removed only after its Dispose returns, so a second Dispose of the scope
            // finds an empty list.
            for (int i = disposables.Count - 1; i >= 0; i--)
            {
                disposables[i].Dispose();
                disposables.RemoveAt(i);
            }
        }
    }
}
