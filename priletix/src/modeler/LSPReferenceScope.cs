/*
 * Gathers disposables while open. On Dispose it unregisters itself from the modeler, then disposes
 * them in reverse order of addition.
 */
using System;
using System.Collections.Generic;

namespace priletix.modeler
{
    public class LSPReferenceScope : IDisposable
    {
        private readonly LSPModeler mod;

        private readonly IList<IDisposable> disposables = new List<IDisposable>();

        public LSPReferenceScope(LSPModeler modeler)
        {
            mod = modeler;
            mod.AddReferenceScope(this);
        }

        internal void Add(IDisposable disposable)
        {
            mod.CheckEnv();
            disposables.Add(disposable);
        }

        public void Dispose()
        {
            mod.CheckEnv();
            mod.RemoveReferenceScope(this);

            // Walking backwards disposes the last-added item first, and removing each entry leaves
            // the list empty afterward.
            for (var i = disposables.Count - 1; i >= 0; --i)
            {
                disposables[i].Dispose();
                disposables.RemoveAt(i);
            }
        }
    }
}
