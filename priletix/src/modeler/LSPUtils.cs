/*
 * Static helpers that move data between the managed wrappers and native modeling-language values.
 * AutoIncRef and AutoDecRef change a reference count only when the type flags mark the value as
 * counted. The Protect helpers build a temporary native string or expression, hold a reference
 * while a callback uses it, and release it afterwards. The Retrieve helpers check the native type
 * tag, then turn the data into a managed scalar or a wrapper. LSPModule and LSPValue read
 * variables through the Retrieve helpers and store strings and expressions through the Protect
 * helpers.
 */
using System;

namespace priletix.modeler
{
    internal static class LSPUtils
    {
        /// <summary>
        /// Type flags marking a reference-counted value.
        /// </summary>
        internal const long RefCountedTypeMask = 3L;

        /// <summary>
        /// Non-counted values such as ints and doubles pass through unchanged.
        /// </summary>
        internal static LSPData AutoIncRef(LSPData data)
        {
            // Both flag bits must be set: a type whose low bits are 3 (binary 11) is counted,
            // while low bits of 1 or 2 are not.
            if ((data.Type.ToInt64() & RefCountedTypeMask) == RefCountedTypeMask)
                EntryPoint.LspIncRef(data.RefValue);
            // The data is returned unchanged so the call can be used inline.
            return data;
        }

        /// <summary>
        /// Mirrors AutoIncRef, releasing a reference only for counted types.
        /// </summary>
        internal static LSPData AutoDecRef(LSPData data)
        {
            if ((data.Type.ToInt64() & RefCountedTypeMask) == RefCountedTypeMask)
                EntryPoint.LspDecRef(data.RefValue);
            return data;
        }

        /// <summary>
        /// Holds a reference around the callback so the temporary value outlives it, then releases
        /// it even when the callback throws.
        /// </summary>
        internal static void ProtectExpression(LSPModeler modeler, LSExpression expr, Action<LSPData> functor)
        {
            // The native value is built from the expression's solver handle and its id, so it
            // names the same expression in the native model.
            LSPData data = EntryPoint.LspCreateExpr(expr.GetPrileTix().HandleModelerPtr, expr.ExprId);
            try
            {
                EntryPoint.LspIncRef(data.RefValue);
                functor(data);
            }
            finally
            {
                EntryPoint.LspDecRef(data.RefValue);
            }
        }

        internal static void ProtectString(LSPModeler modeler, string str, Action<LSPData> functor)
        {
            int strLen;
            // The encoder reports the byte length, which is passed along with the buffer to build
            // the native string.
            LSPData data = EntryPoint.LspCreateString(modeler.ModelerPtr, EntryPoint.EncodeString(str, out strLen),
                                                      strLen);
            try
            {
                EntryPoint.LspIncRef(data.RefValue);
                functor(data);
            }
            finally
            {
                EntryPoint.LspDecRef(data.RefValue);
            }
        }

        /// <summary>
        /// Generic form of ProtectExpression; the callback's result is returned, and the reference
        /// is released only after the callback has produced it.
        /// </summary>
        internal static T ProtectExpression<T>(LSPModeler modeler, LSExpression expr, Func<LSPData, T> functor)
        {
            LSPData data = EntryPoint.LspCreateExpr(expr.GetPrileTix().HandleModelerPtr, expr.ExprId);
            try
            {
                EntryPoint.LspIncRef(data.RefValue);
                return functor(data);
            }
            finally
            {
                EntryPoint.LspDecRef(data.RefValue);
            }
        }

        /// <summary>
        /// Generic form of ProtectString with the same hold-and-release order around the callback.
        /// </summary>
        internal static T ProtectString<T>(LSPModeler modeler, string str, Func<LSPData, T> functor)
        {
            int strLen;
            LSPData data = EntryPoint.LspCreateString(modeler.ModelerPtr, EntryPoint.EncodeString(str, out strLen),
                                                      strLen);
            try
            {
                EntryPoint.LspIncRef(data.RefValue);
                return functor(data);
            }
            finally
            {
                EntryPoint.LspDecRef(data.RefValue);
            }
        }


        internal static LSPValue RetrieveValue(LSPModeler modeler, LSPData data)
        {
            // LSPValue's constructor takes the one reference that its Dispose releases.
            return new LSPValue(modeler, data);
        }

        internal static LSExpression RetrieveExpression(LSPModeler modeler, LSPData data)
        {
            // The type is checked before the index and handle are read from the native value.
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Expression);
            var exprIndex = EntryPoint.LspExprIndex(data.RefValue);
            var handleData = EntryPoint.LspExprHandle(data.RefValue);
            // Maps the native solver handle back to its managed PrileTix to look up the
            // expression.
            PrileTix solver = modeler.RetrievePrileTixFromHandle(handleData.RefValue);
            // The index finds the expression within the model of the solver that owns it.
            return solver.GetModel().GetExpression(exprIndex);
        }

        internal static LSPFunction RetrieveFunction(LSPModeler modeler, LSPData data)
        {
            // The type is checked before the wrapper is built; wrapper constructors such as
            // LSPModule's take their own reference, so the data passed in stays borrowed.
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Function);
            return new LSPFunction(modeler, data);
        }

        internal static LSPMap RetrieveMap(LSPModeler modeler, LSPData data)
        {
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Map);
            return new LSPMap(modeler, data);
        }

        internal static LSPModule RetrieveModule(LSPModeler modeler, LSPData data)
        {
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Module);
            return new LSPModule(modeler, data);
        }

        internal static LSPClass RetrieveClass(LSPModeler modeler, LSPData data)
        {
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Class);
            return new LSPClass(modeler, data);
        }

        internal static bool RetrieveBool(LSPData data)
        {
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Int);
            // Only exactly 1 is true; other ints such as 2 read as false.
            return data.IntValue == 1;
        }

        internal static long RetrieveInt(LSPData data)
        {
            // Booleans share the int type, so a bool variable reads back here as 0 or 1.
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Int);
            return data.IntValue;
        }

        internal static double RetrieveDouble(LSPData data)
        {
            EntryPoint.LspCheckType(data.Type, (int) LSPType.Double);
            return data.DblValue;
        }

        internal static string RetrieveString(LSPData data)
        {
            EntryPoint.LspCheckType(data.Type, (int) LSPType.String);
            // The text is read through the native string getter for this reference.
            return EntryPoint.RetrieveString(EntryPoint.LspGetString, data.RefValue);
        }
    }
}
