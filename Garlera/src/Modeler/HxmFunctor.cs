/*
 * Function signature taking the modeler and argument values, returning one value.
 */
using System.Collections.Generic;

namespace Garlera.Modeler
{
    public delegate HxmValue HxmFunctor(GarleraModeler modeler, IList<HxmValue> arguments);
}
