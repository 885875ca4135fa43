/*
 * Helpers that move values between raw native modeler data and managed types. A raw HxmData whose
 * type has both low bits set is a reference-counted object. AutoIncRef and AutoDecRef adjust that
 * count and hand back the same data so they can be used inline. The Protect helpers keep a
 * temporary native value alive for the length of one callback. The Retrieve helpers pass the
 * expected type to HxmCheckType before reading any field, then unwrap the data into a managed
 * value or wrapper.
 */
using Garlera.Optimizer;
using System;

namespace Garlera.Modeler
{
    internal static class HxmUtils
    {
        internal static HxmData AutoIncRef(HxmData data)
        {
            // Both low bits must be set. For example, raw type 7 (binary 111) passes and is
            // counted, while 6 (binary 110) fails and is left alone.
            if ((data.Type.ToInt64() & 3L) == 3L)
            {
                EntryPoint.HxmIncRef(data.RefValue);
            }
            return data;
        }

        internal static HxmData AutoDecRef(HxmData data)
        {
            if ((data.Type.ToInt64() & 3L) == 3L)
            {
                EntryPoint.HxmDecRef(data.RefValue);
            }
            return data;
        }

        /// <summary>
        /// Builds a native expression from the expression's own optimizer handle and index, and
        /// holds one reference while functor runs. The finally block drops that reference even when
        /// functor throws, so the data handed to functor is covered only during the call unless
        /// functor takes its own reference, as RetrieveValue does.
        /// </summary>
        internal static void ProtectExpression(GarleraModeler modeler, HxExpression expr, Action<HxmData> functor)
        {
            HxmData data = EntryPoint.HxmCreateExpr(expr.GetOptimizer().HandleModelerPtr, expr.ExprId);
            try
            {
                EntryPoint.HxmIncRef(data.RefValue);
                functor(data);
            }
            finally
            {
                EntryPoint.HxmDecRef(data.RefValue);
            }

        }

        /// <summary>
        /// Same pattern for a string: EncodeString returns the bytes and reports their length in
        /// size, and HxmCreateString needs both.
        /// </summary>
        internal static void ProtectString(GarleraModeler modeler, string str, Action<HxmData> functor)
        {
            int size;
            HxmData data = EntryPoint.HxmCreateString(modeler.ModelerPtr, EntryPoint.EncodeString(str, out size), size);
            try
            {
                EntryPoint.HxmIncRef(data.RefValue);
                functor(data);
            }
            finally
            {
                EntryPoint.HxmDecRef(data.RefValue);
            }
           
        }

        /// <summary>
        /// Value-returning form: functor's result is computed before the finally block releases the
        /// reference.
        /// </summary>
        internal static T ProtectExpression<T>(GarleraModeler modeler, HxExpression expr, Func<HxmData, T> functor)
        {
            HxmData data = EntryPoint.HxmCreateExpr(expr.GetOptimizer().HandleModelerPtr, expr.ExprId);
            try
            {
                EntryPoint.HxmIncRef(data.RefValue);
                return functor(data);
            }
            finally
            {
                EntryPoint.HxmDecRef(data.RefValue);
            }
        }

        internal static T ProtectString<T>(GarleraModeler modeler,string str, Func<HxmData, T> functor)
        {
            int size;
            HxmData data = EntryPoint.HxmCreateString(modeler.ModelerPtr, EntryPoint.EncodeString(str, out size), size);           
            try
            {
                EntryPoint.HxmIncRef(data.RefValue);
                return functor(data);
            }
            finally
            {
                EntryPoint.HxmDecRef(data.RefValue);
            }
        }

        /// <summary>
        /// The HxmValue constructor takes the one reference that its Dispose releases.
        /// </summary>
        internal static HxmValue RetrieveValue(GarleraModeler modeler, HxmData data)
        {
            return new HxmValue(modeler, data);
        }

        /// <summary>
        /// Expression data carries only an index and a native handle. The handle finds the owning
        /// optimizer through the modeler, and the index then selects the expression in that
        /// optimizer's model.
        /// </summary>
        internal static HxExpression RetrieveExpression(GarleraModeler modeler, HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Expression);
            int exprIndex = EntryPoint.HxmExprIndex(data.RefValue);
            HxmData handleData = EntryPoint.HxmExprHandle(data.RefValue);
            GarleraOptimizer optimizer = modeler.RetrieveOptimizerFromHandle(handleData.RefValue);
            return optimizer.GetModel().GetExpression(exprIndex);
        }

        internal static HxmFunction RetrieveFunction(GarleraModeler modeler, HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Function);
            return new HxmFunction(modeler, data);
        }

        internal static HxmMap RetrieveMap(GarleraModeler modeler, HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Map);
            return new HxmMap(modeler, data);
        }

        internal static HxmModule RetrieveModule(GarleraModeler modeler, HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Module);
            return new HxmModule(modeler, data);
        }

        internal static HxmClass RetrieveClass(GarleraModeler modeler, HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Class);
            return new HxmClass(modeler, data);
        }

        /// <summary>
        /// Only the exact value 1 reads as true; any other int, such as 2 or -1, gives false rather
        /// than an error.
        /// </summary>
        internal static bool RetrieveBool(HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Int);
            return data.IntValue == 1;
        }

        internal static Int64 RetrieveInt(HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Int);
            return data.IntValue;
        }

        internal static double RetrieveDouble(HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.Double);
            return data.DblValue;
        }

        /// <summary>
        /// The text is read by handing HxmGetString and the native reference to
        /// EntryPoint.RetrieveString.
        /// </summary>
        internal static string RetrieveString(HxmData data)
        {
            EntryPoint.HxmCheckType(data.Type, (int)HxmType.String);
            return EntryPoint.RetrieveString(EntryPoint.HxmGetString, data.RefValue);
        }
        
    }
}
