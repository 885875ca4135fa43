using System.Collections.Generic;

namespace priletix.modeler
{
    /// <summary>
    /// Defines the signature of a functor.
    /// </summary>
    /// <param name="modeler">the modeler</param>
    /// <param name="arguments">the arguments on which to apply the function</param>
    public delegate LSPValue LSPFunctor(LSPModeler modeler, IList<LSPValue> arguments);
}
