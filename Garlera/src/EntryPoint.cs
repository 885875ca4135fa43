/*
 * Binds managed code to the native library named by LIBRARY_NAME: each internal wrapper forwards
 * its arguments to a private DllImport in the nested Unsafe class and then calls
 * CheckPendingException in a finally block. Native errors do not come back as return codes. The
 * library reports them through the hook that the static constructor registers,
 * DefaultExceptionHandler stores the resulting exception in a per-thread slot, and the wrapper's
 * finally block throws it. Strings cross the boundary only as UTF-8 byte arrays, built by the
 * Encode helpers for input and read back through the size-then-fill RetrieveString helpers for
 * output. Handles travel as opaque IntPtr values or HxmData structs that this class only passes
 * along and never dereferences.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Text;
using Garlera.Optimizer;
using Garlera.Modeler;

namespace Garlera
{
    /// <summary>
    /// The class has an explicit static constructor, so its type initializer runs at a precise
    /// point: the first access to a static method or non-const field. The const LIBRARY_NAME is
    /// inlined at compile time and does not trigger it. If the native library cannot be loaded at
    /// that moment, the call to SetExceptionCallback fails. The runtime then wraps that failure in
    /// a TypeInitializationException, and every later use of EntryPoint on any thread throws again,
    /// so this class cannot recover within the same application domain.
    /// </summary>
    internal static class EntryPoint
    {
        /// <summary>
        /// Every DllImport in this class resolves against this one library name, so changing it
        /// redirects all entry points together.
        /// </summary>
        internal const string LIBRARY_NAME = "garlera155";

        /// <summary>
        /// The first argument leaves out a byte order mark so encoded buffers hold only the text.
        /// The second makes encoding and decoding throw on invalid data instead of silently
        /// substituting characters.
        /// </summary>
        internal static readonly Encoding UTF8 = new UTF8Encoding(false, true);

        /// <summary>
        /// The hook is installed once, before any wrapper runs, so every native call made through
        /// this class can report errors into PendingException.
        /// </summary>
        static EntryPoint()
        {
            // Storing the delegate in the static field before handing it to native code gives it a
            // lasting root. If a fresh method-group conversion were passed straight to
            // SetExceptionCallback instead, nothing would hold that delegate once the call
            // returned. The static field initializers, including the UTF8 encoding, have already
            // run by the time this body executes.
            exceptionHook = new ExceptionHook(DefaultExceptionHandler);
            // IntPtr.Zero is passed as user data because the handler reads only its other
            // arguments and never uses userData.
            SetExceptionCallback(exceptionHook, IntPtr.Zero);
        }

        #region Native implementation

        #region Exceptions

        /// <summary>
        /// Cdecl and LPStr marshaling must match the signature the native library expects for its
        /// exception callback; the strings arrive as narrow, null-terminated text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ExceptionHook(
            HxErrorCode errCode,
            [MarshalAs(UnmanagedType.LPStr)] string msg,
            [MarshalAs(UnmanagedType.LPStr)] string fileName,
            [MarshalAs(UnmanagedType.LPStr)] string funcName,
            int lineNo,
            IntPtr externalData,
            IntPtr userData
        );

        /// <summary>
        /// The delegate is kept in a static field for the life of the process. Native code holds
        /// only a function pointer, so if the delegate were collected that pointer would dangle and
        /// the next native error would call freed code.
        /// </summary>
        private static readonly ExceptionHook exceptionHook;

        /// <summary>
        /// This import sits outside the Unsafe class and has no try/finally wrapper. The static
        /// constructor calls it directly, so no pending-exception check follows this particular
        /// call. It is the only import in the class that takes an ExceptionHook, and it receives
        /// the same delegate instance that the exceptionHook field keeps alive.
        /// </summary>
        [DllImport(LIBRARY_NAME, EntryPoint = "hx_set_exception_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetExceptionCallback(ExceptionHook callback, IntPtr userData);

        /// <summary>
        /// The pending exception is per thread, because native calls on different threads each
        /// report through the same global hook. A shared field would let one thread raise another
        /// thread's error.
        /// </summary>
        [ThreadStatic]
        private static Exception PendingException = null;

        /// <summary>
        /// The handler records the error and returns to native code instead of throwing. A managed
        /// exception thrown from a Cdecl callback would have to unwind through native frames, while
        /// the recorded one is thrown later from the managed wrapper that made the native call. The
        /// hook writes the thread-static slot of whichever thread native code invokes it on. As a
        /// result, a wrapper sees the error only when the hook runs on that wrapper's own thread.
        /// </summary>
        private static void DefaultExceptionHandler(
            HxErrorCode errCode,
            string msg,
            string filename,
            string funcname,
            int lineno,
            IntPtr externalData,
            IntPtr userData
        )
        {
            // A non-zero externalData means the error began as a managed exception; a zero value
            // means the error came from the native engine and only its code and text are known.
            if (externalData != IntPtr.Zero)
            {
                // FromIntPtr rebuilds the handle from the raw value. The value must have come from
                // GCHandle.ToIntPtr on a handle allocated with GCHandle.Alloc, because any other
                // non-zero number is not a handle this call can resolve.
                var gchandle = GCHandle.FromIntPtr(externalData);
                // If an earlier error on this thread is still pending, the assignment inside this
                // block overwrites it. The same is true of the HxException branch below. Only the
                // most recent error recorded before the next CheckPendingException is therefore
                // thrown, and any earlier one is dropped without a trace.
                try
                {
                    // The native side carried a managed exception across the boundary as a
                    // GCHandle in externalData. Its target is restored here so the original
                    // exception object, not a wrapped code, reaches the caller.
                    PendingException = (Exception)gchandle.Target;
                }
                finally
                {
                    // The handle is freed in a finally block so it is released even if the cast
                    // fails. Each handle passed as externalData must therefore be allocated once
                    // and delivered to this hook exactly once; freeing it twice or reusing it
                    // elsewhere would fail.
                    gchandle.Free();
                }
            }
            else
            {
                // Native errors become an HxException built from the error code, source file,
                // line, function and message that the engine reports.
                PendingException = new HxException((int)errCode, filename, lineno, funcname, msg);
            }
        }

        /// <summary>
        /// Every wrapper calls this in a finally block right after the raw native call, so an error
        /// the hook recorded during the call surfaces as a managed exception on the same thread.
        /// When nothing is pending it does nothing.
        /// </summary>
        private static void CheckPendingException()
        {
            // The method reads the thread-static slot, so it sees only errors recorded on the
            // current thread. An error the hook stored on another thread stays pending there until
            // that thread makes its next wrapped call. The [ThreadStatic] initializer to null runs
            // only on the thread that initializes the type. Every other thread starts with the
            // default null for a reference field anyway, so the check behaves the same on all
            // threads.
            if (PendingException != null)
            {
                // This helper is called from a finally block. When it throws there, any exception
                // already propagating from the raw native call is discarded and replaced by this
                // one. Any return value the wrapper had computed is also dropped, so the caller
                // sees only the pending exception.
                var pending = PendingException;
                // Set the pending exception to null before raising it otherwise
                // there is a risk the exception will be raised continously after
                // being triggered by a raw Native API call.
                PendingException = null;
                // Rethrowing through ExceptionDispatchInfo keeps the stack trace the exception had
                // when it was captured, so a managed exception raised inside a callback still
                // points at its origin rather than at this helper.
                ExceptionDispatchInfo.Capture(pending).Throw();
            }
        }

        #endregion

        /// <summary>
        /// Interrupt the native code with an exception.
        /// </summary>
        [DllImport(LIBRARY_NAME, EntryPoint = "hx_interrupt", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Interrupt([In] byte[] reason, IntPtr exdata);

#region Optimizer API.

        /// <summary>
        /// The null check allows a null string, which EncodeString turns into a null buffer. A
        /// string that contains an embedded NUL is rejected, because native code would stop reading
        /// at it and quietly truncate the text.
        /// </summary>
        internal static byte[] EncodeStringNoNull(String str)
        {
            // IndexOf returns -1 when no NUL is present. Example: "a\0b" has its NUL at index 1,
            // so the test is true and an HxException is thrown before any encoding happens. "ab"
            // gives -1 and goes on to EncodeString, and so does a null string, because the
            // left-hand test short-circuits before IndexOf runs.
            if (str != null && str.IndexOf('\0') != -1)
            {
                // The arguments follow the order the hook uses for native errors: code, source
                // name, line, function, message. Here the source is the class name and the line is
                // 0, since the error is raised in managed code and has no native source position.
                throw new HxException((int) HxErrorCode.Api, "EntryPoint", 0, "EncodeStringNoNull", "String contains an unauthorized NULL character");
            }

            // A null str comes back as a null array, which the marshaler passes to native code as
            // a null pointer rather than as an empty string. An empty string comes back as a
            // non-empty array whose first byte is zero.
            return EncodeString(str);
        }

        /// <summary>
        /// Packs several strings into one buffer, each followed by a zero byte. Unlike
        /// EncodeStringNoNull, a null element is rejected because it has no encoding. The sequence
        /// is enumerated twice, so it must give the same items both times.
        /// </summary>
        internal static byte[] EncodeStringsNoNull(IEnumerable<String> strs, out int nbBytes)
        {
            // This is a running total of worst-case sizes. It only sizes the buffer and is not the
            // final byte count the caller receives.
            var maxSize = 0;

            // The first pass validates every element and sums its worst case. Nothing is written
            // to a buffer until the whole sequence has passed, so a bad element leaves no partial
            // output.
            foreach (var str in strs)
            {
                // An empty string is accepted here. It encodes to zero bytes and adds only a
                // separator. Example: packing "" then "x" gives the bytes 0, 'x', 0 and an nbBytes
                // of 3.
                if (str == null || str.IndexOf('\0') != -1)
                {
                    // The exception is thrown on the first bad element, before the buffer is
                    // allocated. The message does not say which element failed, so a caller who
                    // needs that position must find it before calling.
                    throw new HxException((int) HxErrorCode.Api, "EntryPoint", 0, "EncodeStringsNoNull", "One of the strings is null or contains an unauthorized NULL character");
                }
                // One character + 1 null character
                maxSize += UTF8.GetMaxByteCount(str.Length) + 1;
            }

            // The buffer is sized for the worst case, so it is usually longer than nbBytes;
            // callers must rely on nbBytes, not the array length. Example: "ab" and "c" give
            // maxSize (GetMaxByteCount(2)+1) + (GetMaxByteCount(1)+1), while nbBytes ends at 3 + 2
            // = 5.
            var bytes = new byte[maxSize];
            // nbBytes doubles as the write offset for the second pass. Each string is encoded at
            // the current value, and the total then moves past that string's bytes and its
            // separator.
            nbBytes = 0;

            // The second pass enumerates strs again. Example: "ab" is written at offset 0 and
            // GetBytes returns 2, so nbBytes becomes 3. "c" is then written at offset 3 and
            // returns 1, so nbBytes becomes 5. The bytes at offsets 2 and 4 keep the zero of a new
            // array and act as separators. An unpaired surrogate in any element makes GetBytes
            // throw, because the shared encoding was created to throw on invalid data.
            foreach (var str in strs)
                nbBytes += UTF8.GetBytes(str, 0, str.Length, bytes, nbBytes) + 1; /* +1 skips the NULL byte separator */

            // The array keeps its worst-case length. Only the first nbBytes bytes carry data, and
            // every byte after them is zero. An empty sequence gives a zero-length array and an
            // nbBytes of 0.
            return bytes;
        }

        /// <summary>
        /// This overload is for callers that only need the buffer. The byte count is still computed
        /// by the two-argument version and then discarded.
        /// </summary>
        internal static byte[] EncodeString(String str)
        {
            int    nbBytes;
            // Delegates to the overload below, so null handling, sizing and the terminator rule
            // are identical for both overloads.
            return EncodeString(str, out nbBytes);
        }

        /// <summary>
        /// nbBytes counts only the encoded text, not the terminator. A null input gives a null
        /// array and a count of zero.
        /// </summary>
        internal static byte[] EncodeString(String str, out int nbBytes)
        {

            // Null and empty are handled differently. Null yields a null array. "" yields an array
            // of at least one byte whose first byte is zero, which native code reads as an empty
            // string.
            if (str != null)
            {
                byte[] bytes;
                // GetMaxByteCount gives an upper bound for any string of this many UTF-16
                // characters, so the buffer never needs to grow after encoding starts. For
                // extremely long strings the bound itself can exceed the int range, and the call
                // then throws ArgumentOutOfRangeException instead of allocating.
                int    maxSize = UTF8.GetMaxByteCount(str.Length);
                // One extra byte beyond the worst-case size leaves room for the terminator, which
                // is the zero byte already present in a newly allocated array.
                bytes          = new byte[maxSize + 1];
                // Example: "héllo" is five characters but six bytes, because é takes two bytes in
                // UTF-8. nbBytes is 6, and bytes[6] is the zero terminator. Invalid UTF-16, such
                // as an unpaired surrogate, makes GetBytes throw instead of writing a replacement
                // character.
                nbBytes        = UTF8.GetBytes(str, 0, str.Length, bytes, 0);

                /* The final '\0' is added because the resulting array
                   will be passed to native code. */
                return bytes;
            }
            else
            {
                // A null string gives a count of 0, so callers that forward nbBytes as a length
                // send zero bytes along with the null pointer.
                nbBytes = 0;
                return null;
            }
        }

        /// <summary>
        /// Decodes only the first nbBytes bytes, so any terminator or spare space after them is
        /// ignored.
        /// </summary>
        internal static String DecodeString(byte[] str, int nbBytes)
        {
            // Unlike the RetrieveString helpers, this method takes an explicit count. A null array
            // makes GetString throw ArgumentNullException, a count larger than the array throws
            // ArgumentOutOfRangeException, and invalid UTF-8 throws because the shared encoding
            // rejects it. A count of 0 with a real array returns "".
            return UTF8.GetString(str, 0, nbBytes);
        }

        /// <summary>
        /// These delegates follow the native two-call convention for strings: with a null buffer
        /// and size 0 the call returns the required byte count, and with a buffer it fills it.
        /// </summary>
        internal delegate TR GetStringDelegate0<TR>(byte[] builder, int size);
        /// <summary>
        /// This delegate matches wrappers shaped as handle, buffer, size, such as HxToString,
        /// HxPhaseToString, HxIisToString and HxmGetString. As method groups these convert to
        /// GetStringDelegate1&lt;int, IntPtr&gt;. HxIntervalToString converts to
        /// GetStringDelegate1&lt;int, HxInterval.DataLayout&gt;, with the interval struct as its
        /// leading argument.
        /// </summary>
        internal delegate TR GetStringDelegate1<TR, T1>(T1 arg1, byte[] builder, int size);
        /// <summary>
        /// This delegate matches wrappers that take two arguments before the buffer.
        /// HxAttrsGetString converts to GetStringDelegate2&lt;int, IntPtr, byte[]&gt;. HxExprName,
        /// HxExprToString, HxmClassMemberName and HxmClassStaticMemberName convert to
        /// GetStringDelegate2&lt;int, IntPtr, int&gt;.
        /// </summary>
        internal delegate TR GetStringDelegate2<TR, T1, T2>(T1 arg1, T2 arg2, byte[] builder, int size);

        /// <summary>
        /// The first call only asks for the size. A size of 0 returns an empty string without a
        /// second native call.
        /// </summary>
        internal static String RetrieveString(GetStringDelegate0<int> stringDelegate)
        {
            // The probe call passes a null array, which reaches native code as a null pointer,
            // together with a size of 0. Through a wrapper, this probe already runs the
            // pending-exception check.
            int size = stringDelegate(null, 0);
            // A size of zero is taken to mean an empty string, and no second call is made. A
            // negative size would make the array allocation below throw OverflowException, because
            // C# rejects negative array lengths.
            if (size == 0)
                return "";

            // The buffer is exactly the size the probe reported. No extra byte is reserved beyond
            // that number.
            byte[] buffer = new byte[size];
            // The return value of the fill call is not used, and the decode length comes from the
            // probe. Both calls go through the delegate, so when the delegate is a wrapper, a
            // native error in the fill call throws here before any decoding.
            stringDelegate(buffer, size);
            // Decodes exactly size bytes. This assumes the value the native side reports counts
            // the text bytes the buffer needs, and that the text does not change between the two
            // calls.
            return UTF8.GetString(buffer, 0, size);
        }

        /// <summary>
        /// Same two-call pattern as above, with one argument passed through unchanged to both
        /// calls.
        /// </summary>
        internal static String RetrieveString<T1>(GetStringDelegate1<int, T1> stringDelegate, T1 arg1)
        {
            // Example: with RetrieveString(HxToString, optimizer), this probe becomes
            // HxToString(optimizer, null, 0). Each native call still passes through the wrapper's
            // pending-exception check, so an error in either call throws before decoding.
            int size = stringDelegate(arg1, null, 0);
            // A size of zero returns "" without the fill call, so in that case the native function
            // runs only once.
            if (size == 0)
                return "";

            byte[] buffer = new byte[size];
            // arg1 is passed again unchanged. For a struct argument such as HxInterval.DataLayout,
            // both calls receive a copy with the same field values.
            stringDelegate(arg1, buffer, size);
            // Invalid UTF-8 from the native side throws DecoderFallbackException here instead of
            // producing replacement characters in the result.
            return UTF8.GetString(buffer, 0, size);
        }

        /// <summary>
        /// Same two-call pattern as above, with two arguments passed through unchanged to both
        /// calls.
        /// </summary>
        internal static String RetrieveString<T1, T2>(GetStringDelegate2<int, T1, T2> stringDelegate, T1 arg1, T2 arg2)
        {
            // Example: RetrieveString(HxExprName, optimizer, exprId) probes with
            // HxExprName(optimizer, exprId, null, 0). It then fills a buffer of the reported size
            // with the same two arguments.
            int size = stringDelegate(arg1, arg2, null, 0);
            // Only zero is treated specially here. Any positive size leads to a second native call
            // with a buffer of that exact length.
            if (size == 0)
                return "";

            byte[] buffer = new byte[size];
            stringDelegate(arg1, arg2, buffer, size);
            return UTF8.GetString(buffer, 0, size);
        }

#region Optimizer
        /// <summary>
        /// From here on every wrapper uses the same shape: the raw call sits in try and
        /// CheckPendingException in finally. The return value is only observed if no exception is
        /// pending, because a throw from finally replaces it.
        /// </summary>
        internal static IntPtr HxCreateOptimizer()
        {
            // The returned pointer is an opaque optimizer handle. This class pairs it with
            // HxDeleteOptimizer and has no other call that releases it. A handle that is never
            // passed there is therefore not freed by anything in this class, and nothing here
            // stops it being used after deletion.
            try { return Unsafe.HxCreateOptimizer(); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Deleting still runs the pending check, so an error raised during teardown reaches the
        /// caller.
        /// </summary>
        internal static void HxDeleteOptimizer(IntPtr optimizer)
        {
            // After this call the handle must not reach any other wrapper. Nothing here clears or
            // tracks the IntPtr, so a stale value would still be forwarded to native code
            // unchanged.
            try { Unsafe.HxDeleteOptimizer(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxState(IntPtr optimizer)
        {
            // The state comes back as a plain int. Its meaning is defined by the native side and
            // is not mapped to an enum in this class.
            try { return Unsafe.HxState(optimizer); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Solving can run user callbacks. A managed exception thrown in one of them comes back
        /// through the hook and is rethrown here when the solve returns.
        /// </summary>
        internal static void HxSolve(IntPtr optimizer)
        {
            // PendingException is per thread. An exception recorded by a callback is therefore
            // raised here only if the hook stored it on this same thread. The call itself is
            // synchronous and does not return until the native solve returns.
            try { Unsafe.HxSolve(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static void HxStop(IntPtr optimizer)
        {
            // Only the handle is passed. The wrapper adds no locking of its own. Whether this may
            // run on another thread while HxSolve is still running is up to the native side.
            try { Unsafe.HxStop(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static void HxSaveEnvironment(IntPtr optimizer, byte[] filename)
        {
            // The filename buffer must be zero-terminated UTF-8. EncodeStringNoNull produces such
            // a buffer and also rejects embedded NUL characters that would end the path early.
            try { Unsafe.HxSaveEnvironment(optimizer, filename); }
            finally { CheckPendingException(); }
        }

        internal static void HxLoadEnvironment(IntPtr optimizer, byte[] filename)
        {
            // This uses the same zero-terminated filename convention as HxSaveEnvironment, and
            // errors such as a failed load surface only through the pending-exception check.
            try { Unsafe.HxLoadEnvironment(optimizer, filename); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxStats(IntPtr optimizer)
        {
            // The pointer returned here is not freed by any call in this class. It is simply
            // forwarded wherever the caller passes it next.
            try { return Unsafe.HxStats(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxParams(IntPtr optimizer)
        {
            // The handle comes back as a raw IntPtr with no type tag. Nothing in this class stops
            // it being passed to a wrapper that expects a different kind of handle.
            try { return Unsafe.HxParams(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxBestSolution(IntPtr optimizer)
        {
            // A null pointer from native code is returned as IntPtr.Zero unchanged. The wrapper
            // performs no check on the returned value itself.
            try { return Unsafe.HxBestSolution(optimizer); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Follows the GetStringDelegate0 convention and is meant to be called through
        /// RetrieveString.
        /// </summary>
        internal static int HxToString(IntPtr optimizer, byte[] str, int strSize)
        {
            // As a method group this converts to GetStringDelegate1<int, IntPtr>, with the
            // optimizer as arg1. RetrieveString(HxToString, optimizer) therefore performs the size
            // probe and the fill through this wrapper.
            try { return Unsafe.HxToString(optimizer, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static void HxComputeIis(IntPtr optimizer)
        {
            // This is a void wrapper. Any failure surfaces only as an exception from the finally
            // block, since there is no return code to inspect.
            try { Unsafe.HxComputeIis(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxIisCause(IntPtr optimizer, int causeIndex)
        {
            // causeIndex goes to native code unchanged. No range check happens on this side, so an
            // out-of-range index is reported, if at all, through the hook.
            try { return Unsafe.HxIisCause(optimizer, causeIndex); }
            finally { CheckPendingException(); }
        }

        internal static int HxIisNbCauses(IntPtr optimizer)
        {
            // The count is not cached. Each call crosses into native code again, so the value
            // reflects the latest native state.
            try { return Unsafe.HxIisNbCauses(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxIisToString(IntPtr optimizer, byte[] str, int strSize)
        {
            // This has the same handle, buffer, size shape as HxToString, so it also works with
            // RetrieveString<IntPtr>.
            try { return Unsafe.HxIisToString(optimizer, str, strSize); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Native code keeps only a pointer to this delegate, so whoever registers it must keep the
        /// delegate reachable until it is removed. Otherwise the collector may free it while native
        /// code still calls it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CallbackHook(IntPtr optimizer, HxCallbackType type, IntPtr userData);

        /// <summary>
        /// The type is passed as a plain int, even though the hook itself receives HxCallbackType.
        /// </summary>
        internal static void HxAddCallback(IntPtr optimizer, int type, CallbackHook callback, IntPtr userData)
        {
            // The caller must keep this exact delegate instance. Both HxRemoveCallback overloads
            // take a CallbackHook to identify the registration, and the field that roots the
            // delegate is the caller's own.
            try { Unsafe.HxAddCallback(optimizer, type, callback, userData); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Removes the callback by delegate identity alone. The overload with userData maps to a
        /// separate native entry point that also matches the user data.
        /// </summary>
        internal static bool HxRemoveCallback(IntPtr optimizer, int type, CallbackHook callback)
        {
            // The boolean comes straight from the native return value. This wrapper throws only
            // when an error is pending, not when the result is false.
            try { return Unsafe.HxRemoveCallback(optimizer, type, callback); }
            finally { CheckPendingException(); }
        }

        internal static bool HxRemoveCallback(IntPtr optimizer, int type, CallbackHook callback, IntPtr userData)
        {
            // This overload forwards userData as an extra argument alongside type and callback,
            // and returns the native result unchanged.
            try { return Unsafe.HxRemoveCallback(optimizer, type, callback, userData); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// SizeParamIndex 2 tells the marshaler to copy exactly length bytes into the managed
        /// array. The message is raw bytes that the receiver must decode.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void LogWriterHook(IntPtr optimizer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] message, int length, IntPtr userData);

        /// <summary>
        /// The writer delegate must stay reachable for as long as the optimizer may log through it.
        /// </summary>
        internal static void HxSetLogWriter(IntPtr optimizer, LogWriterHook writer, IntPtr userData, int mode)
        {
            // mode is forwarded as an int with no validation here. The writer receives raw bytes
            // plus a length. DecodeString(message, length) reads exactly that many bytes, which
            // suits this shape.
            try { Unsafe.HxSetLogWriter(optimizer, writer, userData, mode); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxAddPhase(IntPtr optimizer)
        {
            // The call returns a pointer rather than an int id. HxPhaseParams and HxPhaseToString
            // take an IntPtr phase argument of this kind.
            try { return Unsafe.HxAddPhase(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxPhase(IntPtr optimizer, int phaseId)
        {
            // phaseId is passed through unchanged. This class performs no bounds check against
            // HxNbPhases.
            try { return Unsafe.HxPhase(optimizer, phaseId); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbPhases(IntPtr optimizer)
        {
            // The count is re-read from native code on every call and is not cached.
            try { return Unsafe.HxNbPhases(optimizer); }
            finally { CheckPendingException(); }
        }
#endregion

#region Generic Attribute API
        internal static IntPtr HxPhaseParams(IntPtr phase)
        {
            // This returns an opaque pointer, and this class has no release call for it. Its
            // lifetime is whatever native code gives it.
            try { return Unsafe.HxPhaseParams(phase); }
            finally { CheckPendingException(); }
        }

        internal static int HxPhaseToString(IntPtr phase, byte[] str, int strSize)
        {
            // This has the handle, buffer, size shape and converts to GetStringDelegate1<int,
            // IntPtr> for RetrieveString.
            try { return Unsafe.HxPhaseToString(phase, str, strSize); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Attribute names reach native code as encoded byte arrays, and the lookup relies on their
        /// trailing zero.
        /// </summary>
        internal static bool HxAttrsIsDefined(IntPtr attrs, byte[] attrName)
        {
            // A null attrName array reaches native code as a null pointer. EncodeStringNoNull
            // returns null for a null name, so that case is not rejected on this side.
            try { return Unsafe.HxAttrsIsDefined(attrs, attrName); }
            finally { CheckPendingException(); }
        }

        internal static int HxAttrsType(IntPtr attrs, byte[] attrName)
        {
            // The attribute type comes back as a plain int, which callers can use to choose among
            // the typed getters that follow.
            try { return Unsafe.HxAttrsType(attrs, attrName); }
            finally { CheckPendingException(); }
        }

        internal static bool HxAttrsGetBool(IntPtr attrs, byte[] attrName)
        {
            // The result is converted from the one-byte native value declared on the import with
            // UnmanagedType.I1.
            try { return Unsafe.HxAttrsGetBool(attrs, attrName); }
            finally { CheckPendingException(); }
        }

        internal static void HxAttrsSetBool(IntPtr attrs, byte[] attrName, bool value)
        {
            // value is sent as a single byte, 0 for false and 1 for true, as the I1 marshaling on
            // the import specifies.
            try { Unsafe.HxAttrsSetBool(attrs, attrName, value); }
            finally { CheckPendingException(); }
        }

        internal static int HxAttrsGetInt(IntPtr attrs, byte[] attrName)
        {
            // C# int is always 32 bits, so this getter and its setter carry a 32-bit value on
            // every platform.
            try { return Unsafe.HxAttrsGetInt(attrs, attrName); }
            finally { CheckPendingException(); }
        }

        internal static void HxAttrsSetInt(IntPtr attrs, byte[] attrName, int value)
        {
            // The value is forwarded as a 32-bit int with no range check on this side.
            try { Unsafe.HxAttrsSetInt(attrs, attrName, value); }
            finally { CheckPendingException(); }
        }

        internal static long HxAttrsGetLong(IntPtr attrs, byte[] attrName)
        {
            // C# long is 64 bits on every platform, so this getter carries a 64-bit value whatever
            // size the native platform gives its own long. The entry point name uses llong.
            try { return Unsafe.HxAttrsGetLong(attrs, attrName); }
            finally { CheckPendingException(); }
        }

        internal static void HxAttrsSetLong(IntPtr attrs, byte[] attrName, long value)
        {
            // This uses the same 64-bit width as HxAttrsGetLong.
            try { Unsafe.HxAttrsSetLong(attrs, attrName, value); }
            finally { CheckPendingException(); }
        }

        internal static double HxAttrsGetDouble(IntPtr attrs, byte[] attrName)
        {
            // Doubles cross the boundary as 64-bit IEEE values, with no conversion or rounding.
            try { return Unsafe.HxAttrsGetDouble(attrs, attrName); }
            finally { CheckPendingException(); }
        }

        internal static void HxAttrsSetDouble(IntPtr attrs, byte[] attrName, double value)
        {
            // NaN and infinities are forwarded as given, because no range check happens here.
            try { Unsafe.HxAttrsSetDouble(attrs, attrName, value); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Follows the two-call string convention through GetStringDelegate2, with the attribute
        /// holder and the name passed unchanged.
        /// </summary>
        internal static int HxAttrsGetString(IntPtr attrs, byte[] attrName, byte[] str, int strSize)
        {
            // Example: RetrieveString(HxAttrsGetString, attrs, encodedName) first calls with a
            // null buffer and size 0, then with a buffer of the reported size. The same encoded
            // name array is used for both calls.
            try { return Unsafe.HxAttrsGetString(attrs, attrName, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static void HxAttrsSetString(IntPtr attrs, byte[] attrName, byte[] value)
        {
            // Both attrName and value must be zero-terminated encoded buffers. EncodeStringNoNull
            // keeps embedded NULs out of them, so native code reads the whole text.
            try { Unsafe.HxAttrsSetString(attrs, attrName, value); }
            finally { CheckPendingException(); }
        }

        internal static int HxAttrsToString(IntPtr attrs, byte[] str, int strSize)
        {
            // This has the same handle, buffer, size shape as the other ToString wrappers and can
            // be used with RetrieveString<IntPtr>.
            try { return Unsafe.HxAttrsToString(attrs, str, strSize); }
            finally { CheckPendingException(); }
        }
#endregion

#region Model/resolution API
        internal static void HxClose(IntPtr optimizer)
        {
            // Only the handle is passed. A state error from native code becomes an exception after
            // the call, through the finally block.
            try { Unsafe.HxClose(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static void HxOpen(IntPtr optimizer)
        {
            // The wrapper keeps no record of whether the model is open. HxIsClosed asks native
            // code each time.
            try { Unsafe.HxOpen(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static bool HxIsClosed(IntPtr optimizer)
        {
            // The answer is read directly from native code on every call, because this class does
            // not track the closed state.
            try { return Unsafe.HxIsClosed(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateIntConstant(IntPtr optimizer, long value)
        {
            // This returns an int id rather than an IntPtr. The model wrappers below identify
            // expressions by ints of this kind, as exprId and operand arguments.
            try { return Unsafe.HxCreateIntConstant(optimizer, value); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateDoubleConstant(IntPtr optimizer, double value)
        {
            // value keeps full double precision across the call.
            try { return Unsafe.HxCreateDoubleConstant(optimizer, value); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// nbValues tells native code how many elements to read, so it must not exceed
        /// values.Length.
        /// </summary>
        internal static int HxCreateIntConstArray(IntPtr optimizer, long[] values, int nbValues)
        {
            // Each long[] element is 64 bits, so native code reads nbValues eight-byte values.
            // Example: values {4, 7, 9} with nbValues 2 gives native code only 4 and 7.
            try { return Unsafe.HxCreateIntConstArray(optimizer, values, nbValues); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateDoubleConstArray(IntPtr optimizer, double[] values, int nbValues)
        {
            // The same bound applies as in HxCreateIntConstArray: nbValues limits the read, so it
            // must not exceed values.Length.
            try { return Unsafe.HxCreateDoubleConstArray(optimizer, values, nbValues); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Every UnmanagedFunctionPointer delegate in this class uses Cdecl, so the native caller
        /// and the managed thunk agree on the calling convention; a mismatch corrupts the stack on
        /// 32-bit x86. The result is returned to native code as a 64-bit long.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate long IntNativeFunctionHook(IntPtr optimizer, IntPtr array, IntPtr userData);

        /// <summary>
        /// The function hook and its user data are handed to the optimizer. The delegate must
        /// outlive every evaluation the optimizer can trigger.
        /// </summary>
        internal static int HxCreateIntExternalFunction(IntPtr optimizer, IntNativeFunctionHook func, IntPtr userData)
        {
            // userData is an opaque IntPtr that this class never reads. Whatever the caller puts
            // there, such as a GCHandle value, is the caller's to free.
            try { return Unsafe.HxCreateIntExternalFunction(optimizer, func, userData); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// This has the same three arguments as the int hook and returns a 64-bit double instead.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate double DoubleNativeFunctionHook(IntPtr optimizer, IntPtr array, IntPtr userData);

        internal static int HxCreateDoubleExternalFunction(IntPtr optimizer, DoubleNativeFunctionHook func, IntPtr userData)
        {
            // The call returns an int id of the same type that HxCreateEvaluationPoint and
            // HxNbEvaluationPoints take as funcId.
            try { return Unsafe.HxCreateDoubleExternalFunction(optimizer, func, userData); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// There is no return value. Results go through the result pointer, which is a raw IntPtr
        /// to native memory, so a managed implementation writes through it with Marshal methods or
        /// pointer code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DoubleNativeGradientHook(IntPtr optimizer, IntPtr array, IntPtr result, IntPtr userData);

        /// <summary>
        /// The gradient hook writes its output through the result pointer, and both delegates must
        /// stay alive together.
        /// </summary>
        internal static int HxCreateDoubleExternalFunctionWithGradient(IntPtr optimizer, DoubleNativeFunctionHook func, DoubleNativeGradientHook grad, IntPtr userData)
        {
            // Both hooks share one userData value, so one context serves both the value calls and
            // the gradient calls.
            try { return Unsafe.HxCreateDoubleExternalFunctionWithGradient(optimizer, func, grad, userData); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// This also writes through result instead of returning a value. The same delegate type
        /// serves both the int and the double array functions below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ArrayNativeFunctionHook(IntPtr optimizer, IntPtr array, IntPtr result, IntPtr userData);

        internal static int HxCreateIntArrayExternalFunction(IntPtr optimizer, ArrayNativeFunctionHook func, IntPtr userData)
        {
            // The registration works like the scalar versions, but the hook fills its result
            // through a pointer.
            try { return Unsafe.HxCreateIntArrayExternalFunction(optimizer, func, userData); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateDoubleArrayExternalFunction(IntPtr optimizer, ArrayNativeFunctionHook func, IntPtr userData)
        {
            // This shares ArrayNativeFunctionHook with the int version. The element type is chosen
            // by which entry point is called, not by the delegate type.
            try { return Unsafe.HxCreateDoubleArrayExternalFunction(optimizer, func, userData); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateExpression(IntPtr optimizer, int op)
        {
            // The expression is created from the operator alone. The overloads with one, two and
            // three operand ids map to entry points suffixed _1, _2 and _3, and the array form
            // maps to _n.
            try { return Unsafe.HxCreateExpression(optimizer, op); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateExpression(IntPtr optimizer, int op, int op1)
        {
            // Forwards one operand id to hx_create_expression_1.
            try { return Unsafe.HxCreateExpression(optimizer, op, op1); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateExpression(IntPtr optimizer, int op, int op1, int op2)
        {
            // Forwards two operand ids, in argument order, to hx_create_expression_2.
            try { return Unsafe.HxCreateExpression(optimizer, op, op1, op2); }
            finally { CheckPendingException(); }
        }

        internal static int HxCreateExpression(IntPtr optimizer, int op, int op1, int op2, int op3)
        {
            // Forwards three operand ids to hx_create_expression_3, and any larger count needs the
            // array overload.
            try { return Unsafe.HxCreateExpression(optimizer, op, op1, op2, op3); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Operands are expression ids. nbOperands bounds how many the native side reads from the
        /// array.
        /// </summary>
        internal static int HxCreateExpression(IntPtr optimizer, int op, int[] operands, int nbOperands)
        {
            // Example: operands {3, 5, 8} with nbOperands 3 passes all three ids, while nbOperands
            // 2 would pass only 3 and 5. A null array with nbOperands 0 reaches native code as a
            // null pointer.
            try { return Unsafe.HxCreateExpression(optimizer, op, operands, nbOperands); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbExpressions(IntPtr optimizer)
        {
            // Counts are re-read from native code on every call, so adding expressions between
            // calls changes later results.
            try { return Unsafe.HxNbExpressions(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbConstraints(IntPtr optimizer)
        {
            // This works like HxNbExpressions and counts constraints on the native side.
            try { return Unsafe.HxNbConstraints(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbObjectives(IntPtr optimizer)
        {
            // This is re-read each call, in the same way as the other counts.
            try { return Unsafe.HxNbObjectives(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbDecisions(IntPtr optimizer)
        {
            // This is re-read each call, in the same way as the other counts.
            try { return Unsafe.HxNbDecisions(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbOperands(IntPtr optimizer)
        {
            // This takes only the optimizer, unlike HxExprNbOperands, which counts the operands of
            // one expression.
            try { return Unsafe.HxNbOperands(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static int HxConstraint(IntPtr optimizer, int constraintPos)
        {
            // The argument is a position in the constraint list rather than an expression id, and
            // the call returns an int.
            try { return Unsafe.HxConstraint(optimizer, constraintPos); }
            finally { CheckPendingException(); }
        }

        internal static void HxAddConstraint(IntPtr optimizer, int exprId)
        {
            // This takes an expression id, which is checked, if at all, by native code.
            try { Unsafe.HxAddConstraint(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static void HxRemoveConstraint(IntPtr optimizer, int constraintPos)
        {
            // Removal is by position. HxRemoveConstraintWithExpr is the variant that takes an
            // exprId.
            try { Unsafe.HxRemoveConstraint(optimizer, constraintPos); }
            finally { CheckPendingException(); }
        }

        internal static void HxRemoveConstraintWithExpr(IntPtr optimizer, int exprId)
        {
            // Removal is by expression id instead of by position.
            try { Unsafe.HxRemoveConstraintWithExpr(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static int HxObjective(IntPtr optimizer, int objectivePos)
        {
            // objectivePos is a position, like constraintPos, and the call returns an int.
            try { return Unsafe.HxObjective(optimizer, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static int HxObjectiveDirection(IntPtr optimizer, int objectivePos)
        {
            // The direction comes back as a plain int, the same kind of value HxAddObjective
            // takes.
            try { return Unsafe.HxObjectiveDirection(optimizer, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static void HxAddObjective(IntPtr optimizer, int exprId, int direction)
        {
            // direction is forwarded as an int without validation on this side.
            try { Unsafe.HxAddObjective(optimizer, exprId, direction); }
            finally { CheckPendingException(); }
        }

        internal static void HxRemoveObjective(IntPtr optimizer, int objectivePos)
        {
            // Removal is by objective position.
            try { Unsafe.HxRemoveObjective(optimizer, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static int HxDecision(IntPtr optimizer, int decisionPos)
        {
            // The argument is a decision position, and the call returns an int.
            try { return Unsafe.HxDecision(optimizer, decisionPos); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// The name is an encoded, zero-terminated byte array. What the native side returns when no
        /// expression has that name is decided outside this class.
        /// </summary>
        internal static int HxExpressionWithName(IntPtr optimizer, byte[] name)
        {
            // A null name array becomes a null pointer at the native boundary.
            try { return Unsafe.HxExpressionWithName(optimizer, name); }
            finally { CheckPendingException(); }
        }

        internal static bool HxExprIsObjective(IntPtr optimizer, int exprId)
        {
            // This boolean and the next two are one-byte native values, marshaled as I1 on the
            // imports.
            try { return Unsafe.HxExprIsObjective(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static bool HxExprIsDecision(IntPtr optimizer, int exprId)
        {
            // The exprId is forwarded unchanged, and the result is a one-byte native boolean.
            try { return Unsafe.HxExprIsDecision(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static bool HxExprIsConstraint(IntPtr optimizer, int exprId)
        {
            // The exprId is forwarded unchanged, and the result is a one-byte native boolean.
            try { return Unsafe.HxExprIsConstraint(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static int HxExprOperator(IntPtr optimizer, int exprId)
        {
            // The operator is returned as a raw int, with no enum mapping here.
            try { return Unsafe.HxExprOperator(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static int HxExprType(IntPtr optimizer, int exprId)
        {
            // The type is returned as a raw int, with no enum mapping here.
            try { return Unsafe.HxExprType(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxExprAttrs(IntPtr optimizer, int exprId)
        {
            // This returns an opaque pointer and takes an optimizer plus an exprId, while the
            // HxAttrs wrappers take a single attrs pointer.
            try { return Unsafe.HxExprAttrs(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static int HxExprNbOperands(IntPtr optimizer, int exprId)
        {
            // The operand count is read from native code for the given expression id.
            try { return Unsafe.HxExprNbOperands(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static int HxExprOperand(IntPtr optimizer, int exprId, int operandPos)
        {
            // operandPos is forwarded unchanged, and the call returns an operand id as an int.
            try { return Unsafe.HxExprOperand(optimizer, exprId, operandPos); }
            finally { CheckPendingException(); }
        }

        internal static void HxExprSetOperand(IntPtr optimizer, int exprId, int operandPos, int operandId)
        {
            // This replaces the operand by position, and both the position and the new operand id
            // go to native code unchanged.
            try { Unsafe.HxExprSetOperand(optimizer, exprId, operandPos, operandId); }
            finally { CheckPendingException(); }
        }

        internal static void HxExprAddOperand(IntPtr optimizer, int exprId, int operandId)
        {
            // This adds a single operand id. HxExprAddOperands is the array form.
            try { Unsafe.HxExprAddOperand(optimizer, exprId, operandId); }
            finally { CheckPendingException(); }
        }

        internal static void HxExprAddOperands(IntPtr optimizer, int exprId, int[] operands, int nbOperands)
        {
            // nbOperands limits how many ids are read from operands, so it must not exceed
            // operands.Length.
            try { Unsafe.HxExprAddOperands(optimizer, exprId, operands, nbOperands); }
            finally { CheckPendingException(); }
        }

        internal static int HxExprName(IntPtr optimizer, int exprId, byte[] str, int strSize)
        {
            // This converts to GetStringDelegate2<int, IntPtr, int>, so RetrieveString(HxExprName,
            // optimizer, exprId) returns the name as a string.
            try { return Unsafe.HxExprName(optimizer, exprId, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static void HxExprSetName(IntPtr optimizer, int exprId, byte[] name)
        {
            // name must be zero-terminated. EncodeStringNoNull keeps embedded NULs out of it.
            try { Unsafe.HxExprSetName(optimizer, exprId, name); }
            finally { CheckPendingException(); }
        }

        internal static int HxExprToString(IntPtr optimizer, int exprId, byte[] str, int strSize)
        {
            // This has the same two-argument string shape as HxExprName and the same
            // RetrieveString use.
            try { return Unsafe.HxExprToString(optimizer, exprId, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxModelToString(IntPtr optimizer, byte[] str, int strSize)
        {
            // This has the handle, buffer, size shape and can be used with RetrieveString<IntPtr>.
            try { return Unsafe.HxModelToString(optimizer, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static long HxIntObjectiveThreshold(IntPtr optimizer, int objectivePos)
        {
            // Thresholds are split by value type. This form returns a 64-bit long, and
            // HxDoubleObjectiveThreshold returns a double.
            try { return Unsafe.HxIntObjectiveThreshold(optimizer, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static double HxDoubleObjectiveThreshold(IntPtr optimizer, int objectivePos)
        {
            // This is the double counterpart of HxIntObjectiveThreshold for the same objective
            // position.
            try { return Unsafe.HxDoubleObjectiveThreshold(optimizer, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static void HxSetIntObjectiveThreshold(IntPtr optimizer, int objectivePos, long threshold)
        {
            // The threshold is sent as a 64-bit long.
            try { Unsafe.HxSetIntObjectiveThreshold(optimizer, objectivePos, threshold); }
            finally { CheckPendingException(); }
        }

        internal static void HxSetDoubleObjectiveThreshold(IntPtr optimizer, int objectivePos, double threshold)
        {
            // The threshold is sent as a double with no range check on this side.
            try { Unsafe.HxSetDoubleObjectiveThreshold(optimizer, objectivePos, threshold); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxCreateEvaluationPoint(IntPtr optimizer, int funcId)
        {
            // This returns a pointer rather than an id. The HxEvaluationPoint wrappers below take
            // such a point.
            try { return Unsafe.HxCreateEvaluationPoint(optimizer, funcId); }
            finally { CheckPendingException(); }
        }

        internal static int HxNbEvaluationPoints(IntPtr optimizer, int funcId)
        {
            // The count is for one function id and is re-read on every call.
            try { return Unsafe.HxNbEvaluationPoints(optimizer, funcId); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxGetEvaluationPoint(IntPtr optimizer, int funcId, int evalPos)
        {
            // This maps to the entry point hx_evaluation_point, whose name differs from the C#
            // method name. The explicit EntryPoint keeps the two names independent.
            try { return Unsafe.HxGetEvaluationPoint(optimizer, funcId, evalPos); }
            finally { CheckPendingException(); }
        }

        internal static int HxEvaluationPointReturnType(IntPtr point)
        {
            // The return type comes back as a raw int. The caller picks the matching typed getter.
            try { return Unsafe.HxEvaluationPointReturnType(point); }
            finally { CheckPendingException(); }
        }

        internal static long HxEvaluationPointIntReturnValue(IntPtr point)
        {
            // This reads the point's 64-bit integer return value.
            try { return Unsafe.HxEvaluationPointIntReturnValue(point); }
            finally { CheckPendingException(); }
        }

        internal static double HxEvaluationPointDoubleReturnValue(IntPtr point)
        {
            // This reads the point's double return value.
            try { return Unsafe.HxEvaluationPointDoubleReturnValue(point); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxEvaluationPointArrayReturnValue(IntPtr point)
        {
            // The array return value comes back as a pointer that can be used with the HxArray
            // wrappers, which take an IntPtr array.
            try { return Unsafe.HxEvaluationPointArrayReturnValue(point); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointSetIntReturnValue(IntPtr point, long retValue)
        {
            // This stores a 64-bit integer return value on the point.
            try { Unsafe.HxEvaluationPointSetIntReturnValue(point, retValue); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointSetDoubleReturnValue(IntPtr point, double retValue)
        {
            // This stores a double return value on the point.
            try { Unsafe.HxEvaluationPointSetDoubleReturnValue(point, retValue); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// size tells native code how many values to read from retValues, so it must not exceed the
        /// array length.
        /// </summary>
        internal static void HxEvaluationPointSetIntArrayReturnValue(IntPtr point, long[] retValues, int size)
        {
            // Example: retValues {1, 2, 3} with size 2 sends only 1 and 2.
            try { Unsafe.HxEvaluationPointSetIntArrayReturnValue(point, retValues, size); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointSetDoubleArrayReturnValue(IntPtr point, double[] retValues, int size)
        {
            // This is the same as the int form, with eight-byte doubles.
            try { Unsafe.HxEvaluationPointSetDoubleArrayReturnValue(point, retValues, size); }
            finally { CheckPendingException(); }
        }

        internal static int HxEvaluationPointNbArguments(IntPtr point)
        {
            // This maps to hx_evaluation_point_nbArguments. The mixed case is part of the exported
            // name, and symbol lookup matches it exactly.
            try { return Unsafe.HxEvaluationPointNbArguments(point); }
            finally { CheckPendingException(); }
        }

        internal static int HxEvaluationPointArgumentType(IntPtr point, int pos)
        {
            // pos is forwarded unchanged, and the type comes back as a raw int.
            try { return Unsafe.HxEvaluationPointArgumentType(point, pos); }
            finally { CheckPendingException(); }
        }

        internal static long HxEvaluationPointIntArgument(IntPtr point, int pos)
        {
            // This reads the argument at pos as a 64-bit integer.
            try { return Unsafe.HxEvaluationPointIntArgument(point, pos); }
            finally { CheckPendingException(); }
        }

        internal static double HxEvaluationPointDoubleArgument(IntPtr point, int pos)
        {
            // This reads the argument at pos as a double.
            try { return Unsafe.HxEvaluationPointDoubleArgument(point, pos); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointSetIntArgument(IntPtr point, int pos, long value)
        {
            // This overwrites the argument at pos with a 64-bit integer.
            try { Unsafe.HxEvaluationPointSetIntArgument(point, pos, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointSetDoubleArgument(IntPtr point, int pos, double value)
        {
            // This overwrites the argument at pos with a double.
            try { Unsafe.HxEvaluationPointSetDoubleArgument(point, pos, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointAddIntArgument(IntPtr point, long value)
        {
            // This appends an argument and takes no position, unlike the setters above.
            try { Unsafe.HxEvaluationPointAddIntArgument(point, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxEvaluationPointAddDoubleArgument(IntPtr point, double value)
        {
            // This appends a double argument in the same way.
            try { Unsafe.HxEvaluationPointAddDoubleArgument(point, value); }
            finally { CheckPendingException(); }
        }

#endregion

#region Solution API
        internal static int HxSolutionStatus(IntPtr solution)
        {
            // The status is a raw int, with no enum mapping here.
            try { return Unsafe.HxSolutionStatus(solution); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionClear(IntPtr solution)
        {
            // This is a void call, so failures surface only through the pending-exception check.
            try { Unsafe.HxSolutionClear(solution); }
            finally { CheckPendingException(); }
        }

        internal static bool HxSolutionIsViolated(IntPtr solution, int exprId)
        {
            // The result is a one-byte native boolean for the given expression id.
            try { return Unsafe.HxSolutionIsViolated(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static bool HxSolutionIsUndefined(IntPtr solution, int exprId)
        {
            // The result is a one-byte native boolean for the given expression id.
            try { return Unsafe.HxSolutionIsUndefined(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static long HxSolutionIntObjectiveBound(IntPtr solution, int objectivePos)
        {
            // This returns a 64-bit long for the given objective position.
            try { return Unsafe.HxSolutionIntObjectiveBound(solution, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static double HxSolutionDoubleObjectiveBound(IntPtr solution, int objectivePos)
        {
            // This is the double form of the bound for the same position.
            try { return Unsafe.HxSolutionDoubleObjectiveBound(solution, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static double HxSolutionObjectiveGap(IntPtr solution, int objectivePos)
        {
            // The gap is returned as a double, unchanged from native code.
            try { return Unsafe.HxSolutionObjectiveGap(solution, objectivePos); }
            finally { CheckPendingException(); }
        }

        internal static long HxSolutionIntValue(IntPtr solution, int exprId)
        {
            // This reads the expression's value as a 64-bit integer.
            try { return Unsafe.HxSolutionIntValue(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static double HxSolutionDoubleValue(IntPtr solution, int exprId)
        {
            // This reads the expression's value as a double.
            try { return Unsafe.HxSolutionDoubleValue(solution, exprId); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// HxInterval.DataLayout crosses the boundary by value, so its managed layout must match
        /// the native struct exactly.
        /// </summary>
        internal static HxInterval.DataLayout HxSolutionIntervalValue(IntPtr solution, int exprId)
        {
            // Each call returns a fresh copy of the struct, so later changes on the native side do
            // not show up in a value already read.
            try { return Unsafe.HxSolutionIntervalValue(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxSolutionCollectionValue(IntPtr solution, int exprId)
        {
            // This returns a pointer that can be passed to the HxCollection wrappers, which take
            // an IntPtr collection.
            try { return Unsafe.HxSolutionCollectionValue(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxSolutionArrayValue(IntPtr solution, int exprId)
        {
            // This returns a pointer that can be passed to the HxArray wrappers.
            try { return Unsafe.HxSolutionArrayValue(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionSetIntValue(IntPtr solution, int exprId, long value)
        {
            // This writes a 64-bit integer value for the expression.
            try { Unsafe.HxSolutionSetIntValue(solution, exprId, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionSetDoubleValue(IntPtr solution, int exprId, double value)
        {
            // This writes a double value for the expression.
            try { Unsafe.HxSolutionSetDoubleValue(solution, exprId, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionSetIntervalValue(IntPtr solution, int exprId, HxInterval.DataLayout value)
        {
            // The struct is passed by value, so native code receives its own copy.
            try { Unsafe.HxSolutionSetIntervalValue(solution, exprId, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionCollectionClear(IntPtr solution, int exprId)
        {
            // This clears the collection held for the expression id in this solution.
            try { Unsafe.HxSolutionCollectionClear(solution, exprId); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionCollectionAdd(IntPtr solution, int exprId, long value)
        {
            // This adds one 64-bit value to that collection.
            try { Unsafe.HxSolutionCollectionAdd(solution, exprId, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxSolutionCollectionAddAll(IntPtr solution, int exprId, long[] values, int nbValues)
        {
            // nbValues limits the read from values, so it must not exceed values.Length.
            try { Unsafe.HxSolutionCollectionAddAll(solution, exprId, values, nbValues); }
            finally { CheckPendingException(); }
        }

        internal static int HxIntervalToString(HxInterval.DataLayout interval, byte[] str, int strSize)
        {
            // This takes the interval by value, so it converts to GetStringDelegate1<int,
            // HxInterval.DataLayout> and can be used with RetrieveString with the interval as
            // arg1.
            try { return Unsafe.HxIntervalToString(interval, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxCollectionCount(IntPtr collection)
        {
            // The count is re-read from native code on every call.
            try { return Unsafe.HxCollectionCount(collection); }
            finally { CheckPendingException(); }
        }

        internal static long HxCollectionGet(IntPtr collection, int pos)
        {
            // pos is forwarded unchanged, and the value comes back as a 64-bit long.
            try { return Unsafe.HxCollectionGet(collection, pos); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCollectionContains(IntPtr collection, long value)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxCollectionContains(collection, value); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// The output array is filled by native code and must hold at least size elements.
        /// </summary>
        internal static void HxCollectionCopy(IntPtr collection, long[] output, int size)
        {
            // Example: a collection of 4 values copied with size 4 needs an output array of length
            // 4 or more.
            try { Unsafe.HxCollectionCopy(collection, output, size); }
            finally { CheckPendingException(); }
        }

        internal static int HxCollectionToString(IntPtr collection, byte[] str, int strSize)
        {
            // This has the handle, buffer, size shape and can be used with RetrieveString<IntPtr>.
            try { return Unsafe.HxCollectionToString(collection, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxArrayCount(IntPtr array)
        {
            // The count is re-read from native code on every call.
            try { return Unsafe.HxArrayCount(array); }
            finally { CheckPendingException(); }
        }

        internal static int HxArrayType(IntPtr array)
        {
            // The element type is a raw int, which the caller uses to choose among the typed
            // getters below.
            try { return Unsafe.HxArrayType(array); }
            finally { CheckPendingException(); }
        }

        internal static long HxArrayGetInt(IntPtr array, int pos)
        {
            // This reads the element at pos as a 64-bit long.
            try { return Unsafe.HxArrayGetInt(array, pos); }
            finally { CheckPendingException(); }
        }

        internal static double HxArrayGetDouble(IntPtr array, int pos)
        {
            // This reads the element at pos as a double.
            try { return Unsafe.HxArrayGetDouble(array, pos); }
            finally { CheckPendingException(); }
        }

        internal static HxInterval.DataLayout HxArrayGetInterval(IntPtr array, int pos)
        {
            // The interval is returned by value as a copy.
            try { return Unsafe.HxArrayGetInterval(array, pos); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxArrayGetArray(IntPtr array, int pos)
        {
            // A nested array comes back as its own pointer.
            try { return Unsafe.HxArrayGetArray(array, pos); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxArrayGetCollection(IntPtr array, int pos)
        {
            // A nested collection comes back as a pointer that can be used with the HxCollection
            // wrappers.
            try { return Unsafe.HxArrayGetCollection(array, pos); }
            finally { CheckPendingException(); }
        }

        internal static bool HxArrayIsUndefined(IntPtr array, int pos)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxArrayIsUndefined(array, pos); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// The output array is filled by native code and must hold at least size elements.
        /// </summary>
        internal static void HxArrayCopyInt(IntPtr array, long[] output, int size)
        {
            // size elements of eight bytes each are written into output.
            try { Unsafe.HxArrayCopyInt(array, output, size); }
            finally { CheckPendingException(); }
        }

        internal static void HxArrayCopyDouble(IntPtr array, double[] output, int size)
        {
            // This is the same as HxArrayCopyInt, with doubles.
            try { Unsafe.HxArrayCopyDouble(array, output, size); }
            finally { CheckPendingException(); }
        }

        internal static void HxArrayAddInt(IntPtr array, long value)
        {
            // This appends a 64-bit value and takes no position.
            try { Unsafe.HxArrayAddInt(array, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxArrayAddDouble(IntPtr array, double value)
        {
            // This appends a double.
            try { Unsafe.HxArrayAddDouble(array, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxArrayAddInterval(IntPtr array, HxInterval.DataLayout value)
        {
            // The interval is appended by value.
            try { Unsafe.HxArrayAddInterval(array, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxArraySetInt(IntPtr array, int pos, long value)
        {
            // This overwrites the element at pos with a 64-bit value.
            try { Unsafe.HxArraySetInt(array, pos, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxArraySetDouble(IntPtr array, int pos, double value)
        {
            // This overwrites the element at pos with a double.
            try { Unsafe.HxArraySetDouble(array, pos, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxArraySetInterval(IntPtr array, int pos, HxInterval.DataLayout interval)
        {
            // The interval is passed by value.
            try { Unsafe.HxArraySetInterval(array, pos, interval); }
            finally { CheckPendingException(); }
        }

        internal static void HxArrayClear(IntPtr array)
        {
            // This is a void call, so any error surfaces through the pending check.
            try { Unsafe.HxArrayClear(array); }
            finally { CheckPendingException(); }
        }

        internal static int HxArrayToString(IntPtr array, byte[] str, int strSize)
        {
            // This has the handle, buffer, size shape and can be used with RetrieveString<IntPtr>.
            try { return Unsafe.HxArrayToString(array, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxArgumentsCount(IntPtr arguments)
        {
            // The count is read from native code on every call.
            try { return Unsafe.HxArgumentsCount(arguments); }
            finally { CheckPendingException(); }
        }

        internal static int HxArgumentsType(IntPtr arguments, int pos)
        {
            // The type is a raw int for position pos.
            try { return Unsafe.HxArgumentsType(arguments, pos); }
            finally { CheckPendingException(); }
        }

        internal static bool HxArgumentsIsUndefined(IntPtr arguments, int pos)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxArgumentsIsUndefined(arguments, pos); }
            finally { CheckPendingException(); }
        }

        internal static long HxArgumentsGetInt(IntPtr arguments, int pos)
        {
            // This reads the argument as a 64-bit long.
            try { return Unsafe.HxArgumentsGetInt(arguments, pos); }
            finally { CheckPendingException(); }
        }

        internal static double HxArgumentsGetDouble(IntPtr arguments, int pos)
        {
            // This reads the argument as a double.
            try { return Unsafe.HxArgumentsGetDouble(arguments, pos); }
            finally { CheckPendingException(); }
        }

        internal static HxInterval.DataLayout HxArgumentsGetInterval(IntPtr arguments, int pos)
        {
            // The interval is returned by value.
            try { return Unsafe.HxArgumentsGetInterval(arguments, pos); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxArgumentsGetArray(IntPtr arguments, int pos)
        {
            // An array argument comes back as a pointer that can be used with the HxArray
            // wrappers.
            try { return Unsafe.HxArgumentsGetArray(arguments, pos); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxArgumentsGetCollection(IntPtr arguments, int pos)
        {
            // A collection argument comes back as a pointer that can be used with the HxCollection
            // wrappers.
            try { return Unsafe.HxArgumentsGetCollection(arguments, pos); }
            finally { CheckPendingException(); }
        }
#endregion

#region Misc
        internal static int HxVersionCode()
        {
            // The version is a plain int, and its encoding is not interpreted here.
            try { return Unsafe.HxVersionCode(); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxGlobals()
        {
            // This takes no handle, unlike the other wrappers that return pointers.
            try { return Unsafe.HxGlobals(); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckPausedOrStopped(IntPtr optimizer)
        {
            // When a check fails, native code may also report through the hook. In that case the
            // finally block throws instead of letting false reach the caller.
            try { return Unsafe.HxCheckPausedOrStopped(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckModelingOrStopped(IntPtr optimizer)
        {
            // This follows the same pattern as HxCheckPausedOrStopped.
            try { return Unsafe.HxCheckModelingOrStopped(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckNotRunning(IntPtr optimizer)
        {
            // This follows the same pattern as HxCheckPausedOrStopped.
            try { return Unsafe.HxCheckNotRunning(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckModeling(IntPtr optimizer)
        {
            // This follows the same pattern as HxCheckPausedOrStopped.
            try { return Unsafe.HxCheckModeling(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckStopped(IntPtr optimizer)
        {
            // This follows the same pattern as HxCheckPausedOrStopped.
            try { return Unsafe.HxCheckStopped(optimizer); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckExprIndex(IntPtr optimizer, int exprId)
        {
            // The exprId is forwarded unchanged for the native side to test.
            try { return Unsafe.HxCheckExprIndex(optimizer, exprId); }
            finally { CheckPendingException(); }
        }

        internal static bool HxCheckOperator(IntPtr optimizer, int exprId, int expectedOperator)
        {
            // The expected operator is forwarded as a raw int.
            try { return Unsafe.HxCheckOperator(optimizer, exprId, expectedOperator); }
            finally { CheckPendingException(); }
        }
#endregion
#endregion Optimizer API.

#region Modeler API.

        internal static IntPtr HxmCreateModeler()
        {
            // The returned pointer is paired with HxmDeleteModeler, and nothing else in this class
            // releases it.
            try { return Unsafe.HxmCreateModeler(); }
            finally { CheckPendingException(); }
        }

        internal static void HxmDeleteModeler(IntPtr modeler)
        {
            // After this call the handle must not reach another wrapper, because nothing here
            // tracks it.
            try { Unsafe.HxmDeleteModeler(modeler); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// The writer and flusher are called from native code while the modeler runs. Both must
        /// stay reachable for as long as the stream is set.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StreamWriterHook(IntPtr modeler, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] message, int length, IntPtr userData);
        /// <summary>
        /// This delegate carries only the modeler and userData, with no data buffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StreamFlusherHook(IntPtr modeler, IntPtr userData);

        /// <summary>
        /// fd selects which standard stream is redirected to the writer and flusher delegates.
        /// </summary>
        internal static void HxmSetStdStream(IntPtr modeler, int fd, StreamWriterHook writer, StreamFlusherHook flusher, IntPtr userData)
        {
            // fd is forwarded unchanged. The writer has the same shape as LogWriterHook, so
            // DecodeString(message, length) can read its text.
            try { Unsafe.HxmSetStdStream(modeler, fd, writer, flusher, userData); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmCreateModule(IntPtr modeler, byte[] moduleName)
        {
            // moduleName is zero-terminated, and the module comes back as an HxmData struct by
            // value.
            try { return Unsafe.HxmCreateModule(modeler, moduleName); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmGetModule(IntPtr modeler, byte[] moduleName)
        {
            // This uses the same name convention as HxmCreateModule.
            try { return Unsafe.HxmGetModule(modeler, moduleName); }
            finally { CheckPendingException(); }
        }

        internal static void HxmAddModuleLookupPath(IntPtr modeler, byte[] path)
        {
            // path is a zero-terminated buffer and is forwarded unchanged.
            try { Unsafe.HxmAddModuleLookupPath(modeler, path); }
            finally { CheckPendingException(); }
        }

        internal static void HxmClearModuleLookupPaths(IntPtr modeler)
        {
            // Only the modeler handle is passed.
            try { Unsafe.HxmClearModuleLookupPaths(modeler); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmLoadModule(IntPtr modeler, byte[] moduleName, byte[] filename)
        {
            // This maps to hxm_load_module_from_file and takes two zero-terminated buffers.
            try { return Unsafe.HxmLoadModule(modeler, moduleName, filename); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmModuleGet(IntPtr module, byte[] varName)
        {
            // varName is zero-terminated, and the value comes back by value.
            try { return Unsafe.HxmModuleGet(module, varName); }
            finally { CheckPendingException(); }
        }

        internal static void HxmModuleSet(IntPtr module, byte[] varName, HxmData data)
        {
            // data is passed by value as a struct.
            try { Unsafe.HxmModuleSet(module, varName, data); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// args holds the strings packed by EncodeStringsNoNull, and strSize is the nbBytes it
        /// reported, not the array length.
        /// </summary>
        internal static void HxmModuleRun(IntPtr module, IntPtr optimizerRef, byte[] args, int strSize)
        {
            // Example: EncodeStringsNoNull over "a" and "bc" yields the bytes a, 0, b, c, 0 with
            // nbBytes 5, and 5 is the value passed here as strSize.
            try { Unsafe.HxmModuleRun(module, optimizerRef, args, strSize); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Takes the same packed argument buffer as HxmModuleRun, but without an optimizer
        /// reference.
        /// </summary>
        internal static void HxmModuleRunMain(IntPtr module, byte[] args, int strSize)
        {
            // This has the same strSize rule as HxmModuleRun.
            try { Unsafe.HxmModuleRunMain(module, args, strSize); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmCreateMap(IntPtr modeler)
        {
            // The map comes back as an HxmData struct.
            try { return Unsafe.HxmCreateMap(modeler); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmMapIsDefined(IntPtr map, HxmData key)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxmMapIsDefined(map, key); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmMapGet(IntPtr map, HxmData key)
        {
            // key is passed by value, and the result comes back by value.
            try { return Unsafe.HxmMapGet(map, key); }
            finally { CheckPendingException(); }
        }

        internal static void HxmMapSet(IntPtr map, HxmData key, HxmData value)
        {
            // Both the key and the value are passed by value.
            try { Unsafe.HxmMapSet(map, key, value); }
            finally { CheckPendingException(); }
        }

        internal static void HxmMapAdd(IntPtr map, HxmData data)
        {
            // This takes only a value, without a key.
            try { Unsafe.HxmMapAdd(map, data); }
            finally { CheckPendingException(); }
        }

        internal static void HxmMapClear(IntPtr map)
        {
            // Only the map pointer is passed.
            try { Unsafe.HxmMapClear(map); }
            finally { CheckPendingException(); }
        }

        internal static long HxmMapCount(IntPtr map)
        {
            // This returns a 64-bit long, unlike the int counts in the optimizer part of this
            // class.
            try { return Unsafe.HxmMapCount(map); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmCreateOptimizer(IntPtr modeler)
        {
            // The optimizer reference comes back as HxmData, not as an IntPtr.
            try { return Unsafe.HxmCreateOptimizer(modeler); }
            finally { CheckPendingException(); }
        }

        internal static void HxmOptimizerReset(IntPtr optimizerRef)
        {
            // The reference is forwarded unchanged.
            try { Unsafe.HxmOptimizerReset(optimizerRef); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmOptimizerHandle(IntPtr optimizerRef)
        {
            // The handle comes back by value.
            try { return Unsafe.HxmOptimizerHandle(optimizerRef); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmCreateExpr(IntPtr handleRef, int exprId)
        {
            // exprId is forwarded unchanged.
            try { return Unsafe.HxmCreateExpr(handleRef, exprId); }
            finally { CheckPendingException(); }
        }

        internal static int HxmExprIndex(IntPtr exprRef)
        {
            // The expression index comes back as an int.
            try { return Unsafe.HxmExprIndex(exprRef); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmExprHandle(IntPtr exprRef)
        {
            // The handle comes back by value.
            try { return Unsafe.HxmExprHandle(exprRef); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxmHandleOptimizer(IntPtr handleRef)
        {
            // This returns an IntPtr optimizer of the kind the optimizer wrappers take.
            try { return Unsafe.HxmHandleOptimizer(handleRef); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// strSize is the encoded byte count, so the string is bounded by length rather than by a
        /// terminator.
        /// </summary>
        internal static HxmData HxmCreateString(IntPtr modeler, byte[] str, int strSize)
        {
            // Example: EncodeString("héllo", out n) gives n = 6, and passing 6 here makes the
            // string exactly those six bytes.
            try { return Unsafe.HxmCreateString(modeler, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxmGetString(IntPtr strRef, byte[] str, int destSize)
        {
            // This converts to GetStringDelegate1<int, IntPtr> and works with RetrieveString.
            try { return Unsafe.HxmGetString(strRef, str, destSize); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// The marshaler copies nbArgs values into the args array. The delegate must stay alive
        /// while the function can still be called from the modeler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate HxmData HxmFunctionHook(IntPtr modeler, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] HxmData[] args, int nbArgs, IntPtr userData);

        /// <summary>
        /// funcName is zero-terminated, and the hook's HxmData return value is what the modeler
        /// receives from each call.
        /// </summary>
        internal static HxmData HxmCreateFunction(IntPtr modeler, byte[] funcName, HxmFunctionHook function, IntPtr userData)
        {
            try { return Unsafe.HxmCreateFunction(modeler, funcName, function, userData); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmFunctionCall(IntPtr function, HxmData[] args, int nbArgs)
        {
            // nbArgs must not exceed args.Length. SizeParamIndex on the import points at nbArgs,
            // the parameter at index 2.
            try { return Unsafe.HxmFunctionCall(function, args, nbArgs); }
            finally { CheckPendingException(); }
        }

        internal static int HxmFunctionName(IntPtr function, byte[] str, int destSize)
        {
            // This has the handle, buffer, size shape and can be used with RetrieveString<IntPtr>.
            try { return Unsafe.HxmFunctionName(function, str, destSize); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmCreateIterator(IntPtr map)
        {
            // The iterator comes back as an HxmData struct.
            try { return Unsafe.HxmCreateIterator(map); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// key and value are passed by reference and filled in on each step. The return value tells
        /// whether a new pair was produced.
        /// </summary>
        internal static bool HxmIteratorNext(IntPtr iterator, ref HxmData key, ref HxmData value)
        {
            // key and value are ref parameters, so C# requires them to be definitely assigned
            // before the call, for example with default(HxmData).
            try { return Unsafe.HxmIteratorNext(iterator, ref key, ref value); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmGetClass(HxmData data)
        {
            // data is passed by value.
            try { return Unsafe.HxmGetClass(data); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassName(IntPtr clazz, byte[] str, int strSize)
        {
            // This converts to GetStringDelegate1<int, IntPtr>, with clazz as arg1.
            try { return Unsafe.HxmClassName(clazz, str, strSize); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmClassIsFinal(IntPtr clazz)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxmClassIsFinal(clazz); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmClassHasSuperClass(IntPtr clazz)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxmClassHasSuperClass(clazz); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmClassSuperClass(IntPtr clazz)
        {
            // The superclass comes back by value.
            try { return Unsafe.HxmClassSuperClass(clazz); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmClassIsSubclassOf(IntPtr clazz, IntPtr parent)
        {
            // Both classes are passed as IntPtr.
            try { return Unsafe.HxmClassIsSubclassOf(clazz, parent); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmClassIsInstanceOf(IntPtr clazz, HxmData data)
        {
            // data is passed by value.
            try { return Unsafe.HxmClassIsInstanceOf(clazz, data); }
            finally { CheckPendingException(); }
        }

        internal static void HxmCheckClassInstance(IntPtr clazz, HxmData value)
        {
            // This is a void check, so the only failure signal is an exception from the pending
            // check.
            try { Unsafe.HxmCheckClassInstance(clazz, value); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmClassNewInstance(IntPtr clazz, HxmData[] args, int nbArgs)
        {
            // nbArgs alone tells native code how many elements of args to read.
            try { return Unsafe.HxmClassNewInstance(clazz, args, nbArgs); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassNbMembers(IntPtr clazz)
        {
            // The count is re-read from native code on every call.
            try { return Unsafe.HxmClassNbMembers(clazz); }
            finally { CheckPendingException(); }
        }

        internal static HxmMemberType HxmClassMemberType(IntPtr clazz, int memberId)
        {
            // The member type comes back as the HxmMemberType declared on the import.
            try { return Unsafe.HxmClassMemberType(clazz, memberId); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassMemberName(IntPtr clazz, int memberId, byte[] dest, int destSize)
        {
            // This converts to GetStringDelegate2<int, IntPtr, int>.
            try { return Unsafe.HxmClassMemberName(clazz, memberId, dest, destSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassFindMember(IntPtr clazz, byte[] memberName)
        {
            // memberName is zero-terminated.
            try { return Unsafe.HxmClassFindMember(clazz, memberName); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassMemberId(IntPtr clazz, byte[] memberName)
        {
            // This takes the same name buffer as HxmClassFindMember but maps to a separate entry
            // point.
            try { return Unsafe.HxmClassMemberId(clazz, memberName); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmClassMemberMethod(IntPtr clazz, int memberId)
        {
            // The method comes back by value.
            try { return Unsafe.HxmClassMemberMethod(clazz, memberId); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassMemberSlot(IntPtr clazz, int memberId)
        {
            // The slot comes back as an int.
            try { return Unsafe.HxmClassMemberSlot(clazz, memberId); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmClassMemberGetProperty(IntPtr clazz, int memberId, IntPtr obj)
        {
            // obj is a raw pointer, and the result comes back by value.
            try { return Unsafe.HxmClassMemberGetProperty(clazz, memberId, obj); }
            finally { CheckPendingException(); }
        }

        internal static void HxmClassMemberSetProperty(IntPtr clazz, int memberId, IntPtr obj, HxmData value)
        {
            // value is passed by value.
            try { Unsafe.HxmClassMemberSetProperty(clazz, memberId, obj, value); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmClassMemberIsReadOnlyProperty(IntPtr clazz, int memberId)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxmClassMemberIsReadOnlyProperty(clazz, memberId); }
            finally { CheckPendingException(); }
        }

        internal static void HxmCheckClassProperty(IntPtr clazz, int memberId)
        {
            // This is a void check, so failures surface as exceptions.
            try { Unsafe.HxmCheckClassProperty(clazz, memberId); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassNbStaticMembers(IntPtr clazz)
        {
            // The count is re-read from native code on every call.
            try { return Unsafe.HxmClassNbStaticMembers(clazz); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassStaticMemberName(IntPtr clazz, int staticMemberId, byte[] dest, int destSize)
        {
            // This converts to GetStringDelegate2<int, IntPtr, int>.
            try { return Unsafe.HxmClassStaticMemberName(clazz, staticMemberId, dest, destSize); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassFindStaticMember(IntPtr clazz, byte[] staticMemberName)
        {
            // staticMemberName is zero-terminated.
            try { return Unsafe.HxmClassFindStaticMember(clazz, staticMemberName); }
            finally { CheckPendingException(); }
        }

        internal static int HxmClassStaticMemberId(IntPtr clazz, byte[] staticMemberName)
        {
            // This maps to a separate entry point from HxmClassFindStaticMember.
            try { return Unsafe.HxmClassStaticMemberId(clazz, staticMemberName); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmClassGetStaticMember(IntPtr clazz, int staticMemberId)
        {
            // The static member comes back by value.
            try { return Unsafe.HxmClassGetStaticMember(clazz, staticMemberId); }
            finally { CheckPendingException(); }
        }

        internal static void HxmClassSetStaticMember(IntPtr clazz, int staticMemberId, HxmData value)
        {
            // value is passed by value.
            try { Unsafe.HxmClassSetStaticMember(clazz, staticMemberId, value); }
            finally { CheckPendingException(); }
        }

        /// <summary>
        /// Reference counts on modeler values are managed by hand. Each increment needs a matching
        /// HxmDecRef, or the value leaks or is released while still in use.
        /// </summary>
        internal static void HxmIncRef(IntPtr refValue)
        {
            // This class does not track the count, so the caller pairs each call with HxmDecRef.
            try { Unsafe.HxmIncRef(refValue); }
            finally { CheckPendingException(); }
        }

        internal static void HxmDecRef(IntPtr refValue)
        {
            // The reference is forwarded unchanged.
            try { Unsafe.HxmDecRef(refValue); }
            finally { CheckPendingException(); }
        }

        internal static HxmData HxmRefGetSlot(IntPtr refValue, int slotId)
        {
            // slotId is forwarded unchanged.
            try { return Unsafe.HxmRefGetSlot(refValue, slotId); }
            finally { CheckPendingException(); }
        }

        internal static void HxmRefSetSlot(IntPtr refValue, int slotId, HxmData value)
        {
            // value is passed by value.
            try { Unsafe.HxmRefSetSlot(refValue, slotId, value); }
            finally { CheckPendingException(); }
        }

        internal static int HxmType(IntPtr typeRef)
        {
            // The type is a raw int.
            try { return Unsafe.HxmType(typeRef); }
            finally { CheckPendingException(); }
        }

        internal static bool HxmCheckType(IntPtr typeRef, int expectedType)
        {
            // The result is a one-byte native boolean.
            try { return Unsafe.HxmCheckType(typeRef, expectedType); }
            finally { CheckPendingException(); }
        }

        internal static IntPtr HxmRefModeler(IntPtr refValue)
        {
            // The modeler handle comes back as an IntPtr.
            try { return Unsafe.HxmRefModeler(refValue); }
            finally { CheckPendingException(); }
        }
#endregion

        #region Raw native entry points

        /// <summary>
        /// The raw imports are private so that every native call goes through a wrapper that checks
        /// for pending exceptions; calling them directly would leave errors recorded but never
        /// thrown.
        /// </summary>
        private class Unsafe
        {
            /// <summary>
            /// Every import below names its native symbol through EntryPoint, so renaming a C#
            /// method does not change which native function is bound. Each symbol is resolved on
            /// the first call to its method, and a missing one throws EntryPointNotFoundException
            /// at that moment rather than when the class loads.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_optimizer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxCreateOptimizer();

            /// <summary>
            /// The handle is forwarded unchanged.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_delete_optimizer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxDeleteOptimizer(IntPtr optimizer);

            /// <summary>
            /// The state is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_state", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxState(IntPtr optimizer);

            /// <summary>
            /// This call blocks until the native solve returns.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solve", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolve(IntPtr optimizer);

            /// <summary>
            /// Only the handle is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_stop", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxStop(IntPtr optimizer);

            /// <summary>
            /// [In] means the bytes are copied to native code and nothing is copied back. The array
            /// must carry its trailing zero.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_save_environment", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSaveEnvironment(IntPtr optimizer, [In] byte[] filename);

            /// <summary>
            /// The filename array carries its trailing zero.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_load_environment", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxLoadEnvironment(IntPtr optimizer, [In] byte[] filename);

            /// <summary>
            /// This returns an opaque pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_stats", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxStats(IntPtr optimizer);

            /// <summary>
            /// This returns an opaque pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_params", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxParams(IntPtr optimizer);

            /// <summary>
            /// This returns an opaque pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_best_solution", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxBestSolution(IntPtr optimizer);

            /// <summary>
            /// [Out] marks the buffer as native output. With a null buffer and size 0, the call
            /// only returns the required length.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxToString(IntPtr optimizer, [Out] byte[] str, int strSize);

            /// <summary>
            /// This is a void import.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_compute_iis", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxComputeIis(IntPtr optimizer);

            /// <summary>
            /// The index is forwarded unchanged.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_iis_cause", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxIisCause(IntPtr optimizer, int causeIndex);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_iis_nb_causes", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxIisNbCauses(IntPtr optimizer);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_iis_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxIisToString(IntPtr optimizer, [Out] byte[] str, int strSize);

            /// <summary>
            /// The delegate is marshaled to a function pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_add_callback", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAddCallback(IntPtr optimizer, int type, CallbackHook callback, IntPtr userData);

            /// <summary>
            /// Native booleans are one byte, so returns and arguments are marshaled as I1. The
            /// default four-byte BOOL would read garbage into the upper bytes.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_callback", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxRemoveCallback(IntPtr optimizer, int type, CallbackHook callback);

            /// <summary>
            /// This maps to the entry point suffixed _2.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_callback_2", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxRemoveCallback(IntPtr optimizer, int type, CallbackHook callback, IntPtr userData);

            /// <summary>
            /// mode is forwarded as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_set_log_writer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSetLogWriter(IntPtr optimizer, LogWriterHook writer, IntPtr userData, int mode);

            /// <summary>
            /// This returns a phase pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_add_phase", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxAddPhase(IntPtr optimizer);

            /// <summary>
            /// phaseId is forwarded unchanged.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_phase", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxPhase(IntPtr optimizer, int phaseId);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_phases", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbPhases(IntPtr optimizer);

            /// <summary>
            /// This returns an opaque pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_phase_params", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxPhaseParams(IntPtr phase);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_phase_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxPhaseToString(IntPtr phase, [Out] byte[] str, int strSize);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_is_defined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxAttrsIsDefined(IntPtr attrs, [In] byte[] attrName);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxAttrsType(IntPtr attrs, [In] byte[] attrName);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_bool", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxAttrsGetBool(IntPtr attrs, [In] byte[] attrName);

            /// <summary>
            /// The bool argument is also marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_bool", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAttrsSetBool(IntPtr attrs, [In] byte[] attrName, [MarshalAs(UnmanagedType.I1)] bool value);

            /// <summary>
            /// The value is returned as a 32-bit int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxAttrsGetInt(IntPtr attrs, [In] byte[] attrName);

            /// <summary>
            /// The value is a 32-bit int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAttrsSetInt(IntPtr attrs, [In] byte[] attrName, int value);

            /// <summary>
            /// This is bound to the llong entry point.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_llong", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxAttrsGetLong(IntPtr attrs, [In] byte[] attrName);

            /// <summary>
            /// This is bound to the llong entry point.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_llong", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAttrsSetLong(IntPtr attrs, [In] byte[] attrName, long value);

            /// <summary>
            /// The value is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxAttrsGetDouble(IntPtr attrs, [In] byte[] attrName);

            /// <summary>
            /// The value is a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAttrsSetDouble(IntPtr attrs, [In] byte[] attrName, double value);

            /// <summary>
            /// The name goes in and the text comes out.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxAttrsGetString(IntPtr attrs, [In] byte[] attrName, [Out] byte[] str, int strSize);

            /// <summary>
            /// Both arrays are [In].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAttrsSetString(IntPtr attrs, [In] byte[] attrName, [In] byte[] value);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxAttrsToString(IntPtr attrs, [Out] byte[] str, int strSize);

            /// <summary>
            /// Only the handle is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_close", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxClose(IntPtr optimizer);

            /// <summary>
            /// Only the handle is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_open", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxOpen(IntPtr optimizer);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_is_closed", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxIsClosed(IntPtr optimizer);

            /// <summary>
            /// The value is a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_constant", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateIntConstant(IntPtr optimizer, long value);

            /// <summary>
            /// The value is a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_constant", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateDoubleConstant(IntPtr optimizer, double value);

            /// <summary>
            /// The array is bounded by nbValues.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_const_array", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateIntConstArray(IntPtr optimizer, long[] values, int nbValues);

            /// <summary>
            /// The array is bounded by nbValues.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_const_array", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateDoubleConstArray(IntPtr optimizer, double[] values, int nbValues);

            /// <summary>
            /// The delegate is marshaled to a function pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateIntExternalFunction(IntPtr optimizer, IntNativeFunctionHook func, IntPtr userData);

            /// <summary>
            /// The delegate is marshaled to a function pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateDoubleExternalFunction(IntPtr optimizer, DoubleNativeFunctionHook func, IntPtr userData);

            /// <summary>
            /// Two function pointers and one userData are passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_external_function_with_gradient", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateDoubleExternalFunctionWithGradient(IntPtr optimizer, DoubleNativeFunctionHook func, DoubleNativeGradientHook grad, IntPtr userData);

            /// <summary>
            /// This takes an array hook.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_array_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateIntArrayExternalFunction(IntPtr optimizer, ArrayNativeFunctionHook func, IntPtr userData);

            /// <summary>
            /// This takes an array hook.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_array_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateDoubleArrayExternalFunction(IntPtr optimizer, ArrayNativeFunctionHook func, IntPtr userData);

            /// <summary>
            /// This is the operator-only form.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateExpression(IntPtr optimizer, int op);

            /// <summary>
            /// This maps to the _1 entry point.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_1", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateExpression(IntPtr optimizer, int op, int op1);

            /// <summary>
            /// This maps to the _2 entry point.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_2", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateExpression(IntPtr optimizer, int op, int op1, int op2);

            /// <summary>
            /// This maps to the _3 entry point.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_3", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateExpression(IntPtr optimizer, int op, int op1, int op2, int op3);

            /// <summary>
            /// This maps to the _n entry point.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_n", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCreateExpression(IntPtr optimizer, int op, int[] operands, int nbOperands);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_expressions", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbExpressions(IntPtr optimizer);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_constraints", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbConstraints(IntPtr optimizer);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_objectives", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbObjectives(IntPtr optimizer);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_decisions", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbDecisions(IntPtr optimizer);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_operands", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbOperands(IntPtr optimizer);

            /// <summary>
            /// The argument is a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_constraint", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxConstraint(IntPtr optimizer, int constraintPos);

            /// <summary>
            /// The argument is an expression id.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_add_constraint", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAddConstraint(IntPtr optimizer, int exprId);

            /// <summary>
            /// The argument is a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_constraint", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxRemoveConstraint(IntPtr optimizer, int constraintPos);

            /// <summary>
            /// The argument is an expression id.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_constraint_with_expr", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxRemoveConstraintWithExpr(IntPtr optimizer, int exprId);

            /// <summary>
            /// The argument is a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_objective", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxObjective(IntPtr optimizer, int objectivePos);

            /// <summary>
            /// The direction is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_objective_direction", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxObjectiveDirection(IntPtr optimizer, int objectivePos);

            /// <summary>
            /// The direction is an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_add_objective", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxAddObjective(IntPtr optimizer, int exprId, int direction);

            /// <summary>
            /// The argument is a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_objective", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxRemoveObjective(IntPtr optimizer, int objectivePos);

            /// <summary>
            /// The argument is a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_decision", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxDecision(IntPtr optimizer, int decisionPos);

            /// <summary>
            /// The name array is [In].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expression_with_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExpressionWithName(IntPtr optimizer, [In] byte[] name);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_is_objective", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxExprIsObjective(IntPtr optimizer, int exprId);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_is_decision", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxExprIsDecision(IntPtr optimizer, int exprId);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_is_constraint", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxExprIsConstraint(IntPtr optimizer, int exprId);

            /// <summary>
            /// The operator is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_operator", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExprOperator(IntPtr optimizer, int exprId);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExprType(IntPtr optimizer, int exprId);

            /// <summary>
            /// This returns an attrs pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_attrs", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxExprAttrs(IntPtr optimizer, int exprId);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_nb_operands", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExprNbOperands(IntPtr optimizer, int exprId);

            /// <summary>
            /// The position is forwarded unchanged.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_operand", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExprOperand(IntPtr optimizer, int exprId, int operandPos);

            /// <summary>
            /// Both the position and the id are forwarded.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_set_operand", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxExprSetOperand(IntPtr optimizer, int exprId, int operandPos, int operandId);

            /// <summary>
            /// One id is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_add_operand", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxExprAddOperand(IntPtr optimizer, int exprId, int operandId);

            /// <summary>
            /// The array is bounded by nbOperands.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_add_operands", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxExprAddOperands(IntPtr optimizer, int exprId, int[] operands, int nbOperands);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExprName(IntPtr optimizer, int exprId, [Out] byte[] str, int strSize);

            /// <summary>
            /// The name array is [In].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_set_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxExprSetName(IntPtr optimizer, int exprId, [In] byte[] name);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxExprToString(IntPtr optimizer, int exprId, [Out] byte[] str, int strSize);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_model_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxModelToString(IntPtr optimizer, [Out] byte[] str, int strSize);

            /// <summary>
            /// The threshold is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_int_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxIntObjectiveThreshold(IntPtr optimizer, int objectivePos);

            /// <summary>
            /// The threshold is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_double_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxDoubleObjectiveThreshold(IntPtr optimizer, int objectivePos);

            /// <summary>
            /// The threshold is a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_set_int_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSetIntObjectiveThreshold(IntPtr optimizer, int objectivePos, long threshold);

            /// <summary>
            /// The threshold is a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_set_double_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSetDoubleObjectiveThreshold(IntPtr optimizer, int objectivePos, double threshold);

            /// <summary>
            /// This returns a point pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_create_evaluation_point", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxCreateEvaluationPoint(IntPtr optimizer, int funcId);

            /// <summary>
            /// The count is for one function.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_evaluation_points", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxNbEvaluationPoints(IntPtr optimizer, int funcId);

            /// <summary>
            /// The entry point name differs from the method name.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxGetEvaluationPoint(IntPtr optimizer, int funcId, int evalPos);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_return_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxEvaluationPointReturnType(IntPtr point);

            /// <summary>
            /// The value is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_int_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxEvaluationPointIntReturnValue(IntPtr point);

            /// <summary>
            /// The value is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_double_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxEvaluationPointDoubleReturnValue(IntPtr point);

            /// <summary>
            /// This returns an array pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_array_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxEvaluationPointArrayReturnValue(IntPtr point);

            /// <summary>
            /// The value is a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_int_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointSetIntReturnValue(IntPtr point, long retValue);

            /// <summary>
            /// The value is a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_double_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointSetDoubleReturnValue(IntPtr point, double retValue);

            /// <summary>
            /// The array is bounded by size.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_int_array_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointSetIntArrayReturnValue(IntPtr point, [In] long[] retValues, int size);

            /// <summary>
            /// The array is bounded by size.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_double_array_return_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointSetDoubleArrayReturnValue(IntPtr point, [In] double[] retValues, int size);

            /// <summary>
            /// The exported name is in mixed case.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_nbArguments", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxEvaluationPointNbArguments(IntPtr point);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_argument_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxEvaluationPointArgumentType(IntPtr point, int pos);

            /// <summary>
            /// The value is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_int_argument", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxEvaluationPointIntArgument(IntPtr point, int pos);

            /// <summary>
            /// The value is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_double_argument", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxEvaluationPointDoubleArgument(IntPtr point, int pos);

            /// <summary>
            /// The value is set at a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_int_argument", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointSetIntArgument(IntPtr point, int pos, long value);

            /// <summary>
            /// The value is set at a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_double_argument", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointSetDoubleArgument(IntPtr point, int pos, double value);

            /// <summary>
            /// The value is appended.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_add_int_argument", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointAddIntArgument(IntPtr point, long value);

            /// <summary>
            /// The value is appended.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_add_double_argument", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxEvaluationPointAddDoubleArgument(IntPtr point, double value);

            /// <summary>
            /// The status is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_status", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxSolutionStatus(IntPtr solution);

            /// <summary>
            /// Only the solution pointer is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionClear(IntPtr solution);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_is_violated", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxSolutionIsViolated(IntPtr solution, int exprId);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_is_undefined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxSolutionIsUndefined(IntPtr solution, int exprId);

            /// <summary>
            /// The bound is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_int_objective_bound", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxSolutionIntObjectiveBound(IntPtr solution, int objectivePos);

            /// <summary>
            /// The bound is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_double_objective_bound", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxSolutionDoubleObjectiveBound(IntPtr solution, int objectivePos);

            /// <summary>
            /// The gap is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_objective_gap", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxSolutionObjectiveGap(IntPtr solution, int objectivePos);

            /// <summary>
            /// The value is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_int_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxSolutionIntValue(IntPtr solution, int exprId);

            /// <summary>
            /// The value is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_double_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxSolutionDoubleValue(IntPtr solution, int exprId);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_interval_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxInterval.DataLayout HxSolutionIntervalValue(IntPtr solution, int exprId);

            /// <summary>
            /// This returns a collection pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxSolutionCollectionValue(IntPtr solution, int exprId);

            /// <summary>
            /// This returns an array pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_array_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxSolutionArrayValue(IntPtr solution, int exprId);

            /// <summary>
            /// The value is a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_set_int_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionSetIntValue(IntPtr solution, int exprId, long value);

            /// <summary>
            /// The value is a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_set_double_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionSetDoubleValue(IntPtr solution, int exprId, double value);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_set_interval_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionSetIntervalValue(IntPtr solution, int exprId, HxInterval.DataLayout value);

            /// <summary>
            /// An expression id is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionCollectionClear(IntPtr solution, int exprId);

            /// <summary>
            /// The value is a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_add", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionCollectionAdd(IntPtr solution, int exprId, long val);

            /// <summary>
            /// The array is bounded by nbValues.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_add_all", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxSolutionCollectionAddAll(IntPtr solution, int exprId, long[] values, int nbValues);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_interval_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxIntervalToString(HxInterval.DataLayout interval, [Out] byte[] str, int strSize);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCollectionCount(IntPtr collection);

            /// <summary>
            /// The value is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_get", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxCollectionGet(IntPtr collection, int pos);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_contains", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCollectionContains(IntPtr collection, long value);

            /// <summary>
            /// The output array is [Out].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_copy", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxCollectionCopy(IntPtr collection, [Out] long[] output, int size);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxCollectionToString(IntPtr collection, [Out] byte[] str, int strSize);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxArrayCount(IntPtr array);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxArrayType(IntPtr array);

            /// <summary>
            /// The value is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxArrayGetInt(IntPtr array, int pos);

            /// <summary>
            /// The value is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxArrayGetDouble(IntPtr array, int pos);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_interval", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxInterval.DataLayout HxArrayGetInterval(IntPtr array, int pos);

            /// <summary>
            /// This returns a nested array pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_array", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxArrayGetArray(IntPtr array, int pos);

            /// <summary>
            /// This returns a collection pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_collection", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxArrayGetCollection(IntPtr array, int pos);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_is_undefined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxArrayIsUndefined(IntPtr array, int pos);

            /// <summary>
            /// The output array is [Out].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_copy_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArrayCopyInt(IntPtr array, [Out] long[] output, int size);

            /// <summary>
            /// The output array is [Out].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_copy_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArrayCopyDouble(IntPtr array, [Out] double[] output, int size);

            /// <summary>
            /// The value is a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_add_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArrayAddInt(IntPtr array, long value);

            /// <summary>
            /// The value is a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_add_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArrayAddDouble(IntPtr array, double value);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_add_interval", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArrayAddInterval(IntPtr array, HxInterval.DataLayout value);

            /// <summary>
            /// The value is set at a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_set_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArraySetInt(IntPtr array, int pos, long value);

            /// <summary>
            /// The value is set at a position.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_set_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArraySetDouble(IntPtr array, int pos, double value);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_set_interval", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArraySetInterval(IntPtr array, int pos, HxInterval.DataLayout interval);

            /// <summary>
            /// Only the array pointer is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxArrayClear(IntPtr array);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_array_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxArrayToString(IntPtr array, [Out] byte[] str, int strSize);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxArgumentsCount(IntPtr arguments);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxArgumentsType(IntPtr arguments, int pos);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_is_undefined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxArgumentsIsUndefined(IntPtr arguments, int pos);

            /// <summary>
            /// The value is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxArgumentsGetInt(IntPtr arguments, int pos);

            /// <summary>
            /// The value is returned as a double.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double HxArgumentsGetDouble(IntPtr arguments, int pos);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_interval", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxInterval.DataLayout HxArgumentsGetInterval(IntPtr arguments, int pos);

            /// <summary>
            /// This returns an array pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_array", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxArgumentsGetArray(IntPtr arguments, int pos);

            /// <summary>
            /// This returns a collection pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_collection", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxArgumentsGetCollection(IntPtr arguments, int pos);

            /// <summary>
            /// The version is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_version_code", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxVersionCode();

            /// <summary>
            /// This takes no arguments.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_globals", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxGlobals();

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_paused_or_stopped", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckPausedOrStopped(IntPtr optimizer);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_modeling_or_stopped", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckModelingOrStopped(IntPtr optimizer);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_not_running", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckNotRunning(IntPtr optimizer);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_modeling", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckModeling(IntPtr optimizer);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_stopped", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckStopped(IntPtr optimizer);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_expr_index", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckExprIndex(IntPtr optimizer, int exprId);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hx_check_operator", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxCheckOperator(IntPtr optimizer, int exprId, int expectedOperator);

            /// <summary>
            /// This returns a modeler pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_modeler", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxmCreateModeler();

            /// <summary>
            /// Only the handle is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_delete_modeler", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmDeleteModeler(IntPtr modeler);

            /// <summary>
            /// Two function pointers are passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_set_std_stream", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmSetStdStream(IntPtr modeler, int fd, StreamWriterHook writer, StreamFlusherHook flusher, IntPtr userData);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_module", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateModule(IntPtr modeler, [In] byte[] moduleName);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_get_module", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmGetModule(IntPtr modeler, [In] byte[] moduleName);

            /// <summary>
            /// The path array is [In].
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_add_module_lookup_path", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmAddModuleLookupPath(IntPtr modeler, [In] byte[] path);

            /// <summary>
            /// Only the handle is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_clear_module_lookup_paths", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmClearModuleLookupPaths(IntPtr modeler);

            /// <summary>
            /// The entry point name differs from the method name.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_load_module_from_file", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmLoadModule(IntPtr modeler, [In] byte[] moduleName, [In] byte[] filename);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_get", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmModuleGet(IntPtr module, [In] byte[] varName);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_set", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmModuleSet(IntPtr module, [In] byte[] varName, HxmData data);

            /// <summary>
            /// The packed arguments are bounded by strSize.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_run", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmModuleRun(IntPtr module, IntPtr optimizerRef, [In] byte[] args, int strSize);

            /// <summary>
            /// The packed arguments are bounded by strSize.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_run_main", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmModuleRunMain(IntPtr module, [In] byte[] args, int strSize);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_map", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateMap(IntPtr modeler);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_is_defined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmMapIsDefined(IntPtr map, HxmData key);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_get", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmMapGet(IntPtr map, HxmData key);

            /// <summary>
            /// Two structs are passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_set", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmMapSet(IntPtr map, HxmData key, HxmData value);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_add", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmMapAdd(IntPtr map, HxmData data);

            /// <summary>
            /// Only the map pointer is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmMapClear(IntPtr map);

            /// <summary>
            /// The count is returned as a 64-bit long.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long HxmMapCount(IntPtr map);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_optimizer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateOptimizer(IntPtr modeler);

            /// <summary>
            /// Only the reference is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_optimizer_reset", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmOptimizerReset(IntPtr optimizerRef);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_optimizer_handle", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmOptimizerHandle(IntPtr optimizerRef);

            /// <summary>
            /// An expression id is passed.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_expr", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateExpr(IntPtr handleRef, int exprId);

            /// <summary>
            /// The index is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_expr_index", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmExprIndex(IntPtr exprRef);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_expr_handle", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmExprHandle(IntPtr exprRef);

            /// <summary>
            /// This returns an optimizer pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_handle_optimizer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxmHandleOptimizer(IntPtr handleRef);

            /// <summary>
            /// This maps to the entry point suffixed _2, which takes an explicit byte length.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_string_2", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateString(IntPtr modeler, [In] byte[] str, int strSize);

            /// <summary>
            /// This is bound to hxm_string.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmGetString(IntPtr strRef, [Out] byte[] str, int destSize);

            /// <summary>
            /// The delegate is marshaled to a function pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateFunction(IntPtr modeler, [In] byte[] funcName, HxmFunctionHook function, IntPtr userData);

            /// <summary>
            /// SizeParamIndex 2 refers to nbArgs.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_function_call", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmFunctionCall(IntPtr function, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] HxmData[] args, int nbArgs);

            /// <summary>
            /// The [Out] buffer can be null for the size probe.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_function_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmFunctionName(IntPtr function, [Out] byte[] str, int destSize);

            /// <summary>
            /// The struct is passed and returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_get_class", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmGetClass(HxmData data);

            /// <summary>
            /// The buffer carries no [Out] attribute.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassName(IntPtr clazz, byte[] str, int strSize);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_is_final", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmClassIsFinal(IntPtr clazz);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_has_super_class", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmClassHasSuperClass(IntPtr clazz);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_super_class", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmClassSuperClass(IntPtr clazz);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_is_subclass_of", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmClassIsSubclassOf(IntPtr clazz, IntPtr parent);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_is_instance_of", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmClassIsInstanceOf(IntPtr clazz, HxmData data);

            /// <summary>
            /// This is a void check.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_check_class_instance", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmCheckClassInstance(IntPtr clazz, HxmData value);

            /// <summary>
            /// The array is bounded by nbArgs.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_new_instance", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmClassNewInstance(IntPtr clazz, HxmData[] args, int nbArgs);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_nb_members", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassNbMembers(IntPtr clazz);

            /// <summary>
            /// This returns an HxmMemberType.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmMemberType HxmClassMemberType(IntPtr clazz, int memberId);

            /// <summary>
            /// The buffer carries no [Out] attribute.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassMemberName(IntPtr clazz, int memberId, byte[] dest, int destSize);

            /// <summary>
            /// The name is a byte array.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_find_member", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassFindMember(IntPtr clazz, byte[] memberName);

            /// <summary>
            /// The name is a byte array.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_id", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassMemberId(IntPtr clazz, byte[] memberName);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_method", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmClassMemberMethod(IntPtr clazz, int memberId);

            /// <summary>
            /// The slot is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_slot", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassMemberSlot(IntPtr clazz, int memberId);

            /// <summary>
            /// obj is a raw pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_get_property", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmClassMemberGetProperty(IntPtr clazz, int memberId, IntPtr obj);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_set_property", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmClassMemberSetProperty(IntPtr clazz, int memberId, IntPtr obj, HxmData value);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_is_readonly_property", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmClassMemberIsReadOnlyProperty(IntPtr clazz, int memberId);

            /// <summary>
            /// This is a void check.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_check_class_property", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmCheckClassProperty(IntPtr clazz, int memberId);

            /// <summary>
            /// The count is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_nb_static_members", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassNbStaticMembers(IntPtr clazz);

            /// <summary>
            /// The buffer carries no [Out] attribute.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_static_member_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassStaticMemberName(IntPtr clazz, int staticMemberId, byte[] dest, int destSize);

            /// <summary>
            /// The name is a byte array.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_find_static_member", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassFindStaticMember(IntPtr clazz, byte[] staticMemberName);

            /// <summary>
            /// The name is a byte array.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_static_member_id", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmClassStaticMemberId(IntPtr clazz, byte[] staticMemberName);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_get_static_member", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmClassGetStaticMember(IntPtr clazz, int staticMemberId);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_set_static_member", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmClassSetStaticMember(IntPtr clazz, int staticMemberId, HxmData value);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_iterator", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmCreateIterator(IntPtr map);

            /// <summary>
            /// The ref structs are passed as pointers.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_iterator_next", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmIteratorNext(IntPtr iterator, ref HxmData key, ref HxmData value);

            /// <summary>
            /// This increments the reference count.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_inc_ref", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmIncRef(IntPtr refValue);

            /// <summary>
            /// This decrements the reference count.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_dec_ref", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmDecRef(IntPtr refValue);

            /// <summary>
            /// The struct is returned by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_ref_get_slot", CallingConvention = CallingConvention.Cdecl)]
            internal static extern HxmData HxmRefGetSlot(IntPtr refValue, int slotId);

            /// <summary>
            /// The struct is passed by value.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_ref_set_slot", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void HxmRefSetSlot(IntPtr refValue, int slotId, HxmData value);

            /// <summary>
            /// The type is returned as an int.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HxmType(IntPtr typeRef);

            /// <summary>
            /// The bool is marshaled as one byte.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_check_type", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool HxmCheckType(IntPtr typeRef, int expectedType);

            /// <summary>
            /// This returns a modeler pointer.
            /// </summary>
            [DllImport(LIBRARY_NAME, EntryPoint = "hxm_ref_modeler", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr HxmRefModeler(IntPtr refValue);
        }

        #endregion

        #endregion // Native implementation
    }
}
