/*
 * Routes every native call of the solver and modeler library through a managed wrapper that calls
 * a private import and then, in a finally block, rethrows any error that the native exception hook
 * recorded on the current thread. The static constructor installs that hook before any wrapper can
 * run. DefaultExceptionHandler fills the thread-static PendingException, and CheckPendingException
 * throws that error and clears it. Strings cross the boundary as UTF-8 byte arrays: the Encode
 * helpers build input buffers, and RetrieveString asks a getter for the length, then calls it
 * again to fill a buffer of that length. The delegate types near the end describe callbacks that
 * native code calls back into, and only their function pointers are handed over, so callers must
 * keep the delegates referenced.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Text;
using priletix.modeler;

namespace priletix
{

	/// <summary>
	/// Central P/Invoke gateway. Every wrapper below calls the native entry point and then, in a
	/// finally block, rethrows any error the native side reported through the exception hook during
	/// that call.
	/// </summary>
	internal static class EntryPoint
	{
		/// <summary>
		/// Bare library name. The runtime's native library loader adds the platform prefix and
		/// extension when resolving it.
		/// </summary>
		internal const string LIBRARY_NAME = "garlera145";
		
		// Internal builder/decoder for unmanaged strings using UTF-8 encoding (not zero-terminated)
		internal static readonly Encoding UTF8 =
			new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);

		/// <summary>
		/// Registers the exception hook before any other native call can run, so that errors raised
		/// by the very first call are already captured.
		/// </summary>
		static EntryPoint()
		{
			// The delegate is kept in a static readonly field so it stays reachable for the whole
			// process. The native side keeps only the function pointer, and a collected delegate
			// would leave that pointer dangling.
			exceptionHook = new ExceptionHook(DefaultExceptionHandler);
			// IntPtr.Zero is passed as user data because the default handler ignores it.
			SetExceptionCallback(exceptionHook, IntPtr.Zero);
		}
		
		// No NULL allowed
		internal static byte[] EncodeStringNoNull(string str)
		{
			// A null string passes this check and comes back as null from EncodeString. Only an
			// embedded '\0' is rejected, because native code would take it as the end of the
			// string.
			if (str != null && str.IndexOf('\0') != -1)
				throw new LSException(LSErrorCode.InvalidArgument,
					"EntryPoint", 0, "EncodeStringNoNull", "String contains an unauthorized NULL character");
				
			// The byte count is dropped here, so this form only suits imports that take a bare
			// byte[] and find the end of the text themselves by its zero padding.
			return EncodeString(str);
		}

		/// <summary>
		/// Packs every string into one buffer, each followed by a zero byte, and reports the used
		/// length in nbBytes. Unlike EncodeStringNoNull, a null element is rejected here.
		/// </summary>
		internal static byte[] EncodeStringsNoNull(IEnumerable<string> strs, out int nbBytes)
		{
			// This is an upper bound: the worst-case UTF-8 size of each string plus one byte for
			// its separator.
			int maxBytes = 0;
			// Validation runs over the whole sequence before any buffer is allocated, so a bad
			// element anywhere throws before anything is encoded.
			foreach (string str in strs) {
				// Both null and an embedded '\0' are refused because either would break the
				// zero-separated layout; an embedded zero would make the native side see one
				// string as two.
				if (str == null || str.IndexOf('\0') != -1)
					throw new LSException(LSErrorCode.InvalidArgument, "EntryPoint", 0, "EncodeStringsNoNull",
							"One of the strings is null or contains an unauthorized NULL character");
				// For example, "ab" reserves GetMaxByteCount(2) + 1 = 10 bytes, although it only
				// uses 3.
				maxBytes += EntryPoint.UTF8.GetMaxByteCount(str.Length) + 1;
			}
			// The new array is zero-filled, so the byte after each encoded string is already the
			// separator; the second pass only has to skip over it.
			byte[] ret = new byte[maxBytes];
			// nbBytes doubles as the write offset. Each pass adds the encoded length plus one, so
			// for ["ab", "c"] it goes 0, then 3, then 5, and the buffer starts with a, b, 0, c, 0.
			nbBytes = 0;
			// This enumerates strs a second time. The sequence must yield the same strings in the
			// same order as in the first pass, or the size computed above no longer holds.
			foreach (string str in strs)
				nbBytes += EntryPoint.UTF8.GetBytes(str, 0, str.Length, ret, nbBytes) + 1;
			// Only the first nbBytes bytes are meaningful; ret.Length also counts the worst-case
			// slack, which for ["ab", "c"] is 10 + 7 = 17 bytes against 5 used.
			return ret;	
		}

		/// <summary>
		/// Encodes a string when the caller does not need the byte count. A null string gives null.
		/// </summary>
		internal static byte[] EncodeString(string str)
		{
			int nbBytes;
			// Delegates to the two-argument form and discards the count. A null input therefore
			// also gives null here.
			return EncodeString(str, out nbBytes);
		}

		/// <summary>
		/// Returns a buffer one byte longer than the worst-case encoding. The spare trailing bytes
		/// stay zero, so native code that reads up to a terminator stops right after the text.
		/// nbBytes counts only the encoded text, without that terminator.
		/// </summary>
		internal static byte[] EncodeString(string str, out int nbBytes)
		{
			// The null test comes first, so str.Length is never read on a null reference.
			if (str != null) {
				// This is a worst-case bound, not the exact size. For example, "abc" reserves 12
				// bytes plus 1, while nbBytes ends up as 3.
				int maxBytes = EntryPoint.UTF8.GetMaxByteCount(str.Length);
				// The extra byte keeps at least one zero after the text even when the encoded text
				// fills all maxBytes bytes, which is the case GetMaxByteCount allows for.
				byte[] bytes = new byte[maxBytes + 1];
				// GetBytes returns the number of bytes actually written, and that becomes nbBytes.
				// Because the encoding throws on invalid input, a lone surrogate in str makes this
				// call throw instead of writing a replacement character.
				nbBytes = EntryPoint.UTF8.GetBytes(str, 0, str.Length, bytes, 0);
				// The whole padded buffer is returned. Callers that must pass an exact length use
				// nbBytes, not bytes.Length.
				return bytes;
			}
			// With null input, nbBytes is 0 and the result is null. An empty string, by contrast,
			// returns a one-byte zeroed buffer.
			nbBytes = 0;
			return null;
		}

		/// <summary>
		/// Decodes exactly nbBytes bytes. Because the encoding throws on invalid input, malformed
		/// UTF-8 raises an exception instead of producing replacement characters.
		/// </summary>
		internal static string DecodeString(byte[] str, int nbBytes)
		{
			// nbBytes must not exceed str.Length, or GetString throws. Bytes past nbBytes are
			// ignored, so a padded buffer from EncodeString decodes back to the original text when
			// its count is used.
			return EntryPoint.UTF8.GetString(str, 0, nbBytes);
		}
		
		/// <summary>
		/// Signatures of the native getters that follow the two-call string protocol used by
		/// RetrieveString: a size query with a null buffer, then a fill call.
		/// </summary>
		internal delegate TR GetStringDelegate0<TR>(byte[] builder, int size);
		/// <summary>
		/// Fits getters with one leading argument, such as LsToString or LspGetString, with T1 as
		/// IntPtr.
		/// </summary>
		internal delegate TR GetStringDelegate1<TR, T1>(T1 arg1, byte[] builder, int size);
		/// <summary>
		/// Fits getters with two leading arguments, such as LsExprName with T1 IntPtr and T2 int,
		/// or LsAttrsGetString with T2 byte[].
		/// </summary>
		internal delegate TR GetStringDelegate2<TR, T1, T2>(T1 arg1, T2 arg2, byte[] builder, int size);

		/// <summary>
		/// Two-call protocol. The first call with a null buffer and size 0 returns the byte length,
		/// and the second call fills a buffer of that length. The length is taken as the exact
		/// UTF-8 byte count, with no terminator included.
		/// </summary>
		internal static string RetrieveString(GetStringDelegate0<int> stringDelegate)
		{
			// The size query passes a null buffer, which the marshaller turns into a null pointer,
			// so the getter can only report the length on this call.
			int size = stringDelegate(null, 0);
			// A zero length skips the second native call and returns an empty string, never null.
			if (size == 0)
				return "";
			// No extra byte is reserved, so the reported size must already be the full number of
			// bytes the fill call writes.
			byte[] bytes = new byte[size];
			// The fill call's return value is ignored; decoding relies on the size from the first
			// call.
			stringDelegate(bytes, size);
			// For a reported size of 5, both calls see 5 and all five bytes are decoded. Invalid
			// UTF-8 makes GetString throw, because the shared encoding was built to throw on
			// invalid bytes.
			return UTF8.GetString(bytes, 0, size);
		}
		
		/// <summary>
		/// Same two-call protocol as the overload without arguments; arg1 is passed unchanged to
		/// both calls.
		/// </summary>
		internal static string RetrieveString<T1>(GetStringDelegate1<int, T1> stringDelegate, T1 arg1)
		{
			// arg1 is a single value reused for both calls, so the size query and the fill call
			// address the same native object.
			int size = stringDelegate(arg1, null, 0);
			if (size == 0)
				return "";
			// The buffer is sized from the first call. If the native text changed between the two
			// calls, the fill call would still be limited to this size.
			byte[] bytes = new byte[size];
			// The same arg1 is passed again, now with a real buffer and its length.
			stringDelegate(arg1, bytes, size);
			return UTF8.GetString(bytes, 0, size);
		}
		
		/// <summary>
		/// Same two-call protocol as the overload without arguments; arg1 and arg2 are passed
		/// unchanged to both calls.
		/// </summary>
		internal static string RetrieveString<T1, T2>(GetStringDelegate2<int, T1, T2> stringDelegate, T1 arg1, T2 arg2)
		{
			int size = stringDelegate(arg1, arg2, null, 0);
			if (size == 0)
				return "";
			// Same exact-size allocation as the other overloads, with no room reserved for a
			// terminator.
			byte[] bytes = new byte[size];
			// arg1 and arg2 are passed in the same order as in the size query, so both calls read
			// the same item.
			stringDelegate(arg1, arg2, bytes, size);
			return UTF8.GetString(bytes, 0, size);
		}

		/// <summary>
		/// Rethrows the error captured by DefaultExceptionHandler on this thread during the last
		/// native call.
		/// </summary>
		private static void CheckPendingException()
		{
			// The field is thread-static. An error recorded while a native call runs on one thread
			// is therefore only rethrown by a wrapper on that same thread.
			if (PendingException != null)
			{
				// The exception is copied to a local first, because the field is cleared on the
				// next line.
				Exception ex = PendingException;
				// The field is cleared before throwing. Otherwise the same exception would be
				// rethrown again by the next, unrelated native call.
				PendingException = null;
				// ExceptionDispatchInfo keeps the original stack trace. This matters for managed
				// exceptions that came back through a native callback.
				ExceptionDispatchInfo.Capture(ex).Throw();
			}
		}

		/// <summary>
		/// Every wrapper follows this pattern. The native call runs first, and the finally block
		/// then surfaces any error the hook stored. If the hook stored an error, the exception
		/// thrown from the finally block takes the place of the return value.
		/// </summary>
		internal static IntPtr LsCreateSolver()
		{
			// The first call to any wrapper runs the static constructor. If the library cannot be
			// loaded there, the failure comes out as a TypeInitializationException rather than
			// from this method.
			try
			{
				// A return inside try still runs the finally. The value is computed first and is
				// then lost if CheckPendingException throws.
				return Unsafe.LsCreateSolver();
			}
			finally
			{
				// This also runs when the import itself throws a managed exception, such as a
				// missing entry point. A pending native error thrown here then replaces that
				// exception.
				CheckPendingException();
			}
		}

		/// <summary>
		/// Void wrappers follow the same pattern. With no return value, a rethrown pending error is
		/// the only outcome the caller can observe.
		/// </summary>
		internal static void LsDeleteSolver(IntPtr solver)
		{
			try
			{
				Unsafe.LsDeleteSolver(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The int is passed through unconverted; no enum mapping happens at this layer.
		/// </summary>
		internal static int LsState(IntPtr solver)
		{
			try
			{
				return Unsafe.LsState(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The P/Invoke call blocks the calling thread until the native function returns, and any
		/// error raised during it is rethrown on this same thread.
		/// </summary>
		internal static void LsSolve(IntPtr solver)
		{
			try
			{
				Unsafe.LsSolve(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Because PendingException is thread-static, an error raised by this call surfaces here,
		/// not in a wrapper running at the same time on another thread.
		/// </summary>
		internal static void LsStop(IntPtr solver)
		{
			try
			{
				Unsafe.LsStop(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// filename is raw bytes with no length, so the buffer must be terminated; a buffer from
		/// EncodeStringNoNull is zero-padded after the text and has no embedded zero.
		/// </summary>
		internal static void LsSaveEnvironment(IntPtr solver, byte[] filename)
		{
			try
			{
				Unsafe.LsSaveEnvironment(solver, filename);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same buffer rule as LsSaveEnvironment: one encoded, zero-padded file name.
		/// </summary>
		internal static void LsLoadEnvironment(IntPtr solver, byte[] filename)
		{
			try
			{
				Unsafe.LsLoadEnvironment(solver, filename);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a bare IntPtr. This class has no release call tied to it, and no reference count
		/// is taken on it.
		/// </summary>
		internal static IntPtr LsStats(IntPtr solver)
		{
			try
			{
				return Unsafe.LsStats(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Also a bare pointer, with the same IntPtr type as the attrs parameter of the LsAttrs*
		/// wrappers.
		/// </summary>
		internal static IntPtr LsParams(IntPtr solver)
		{
			try
			{
				return Unsafe.LsParams(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The pointer is returned unchanged; the solution wrappers further down take an IntPtr of
		/// this kind.
		/// </summary>
		internal static IntPtr LsBestSolution(IntPtr solver)
		{
			try
			{
				return Unsafe.LsBestSolution(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Has the shape of GetStringDelegate1&lt;int, IntPtr&gt;, so
		/// RetrieveString(EntryPoint.LsToString, solver) reads the full text with the two-call
		/// protocol.
		/// </summary>
		internal static int LsToString(IntPtr solver, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsToString(solver, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// These check wrappers return the one-byte native bool unchanged. A false result does not
		/// throw by itself; only an error reported through the hook does.
		/// </summary>
		internal static bool LsCheckPausedOrStopped(IntPtr solver)
		{
			try
			{
				return Unsafe.LsCheckPausedOrStopped(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same pattern as LsCheckPausedOrStopped: a plain bool result, plus any error the native
		/// side raises, thrown in the finally.
		/// </summary>
		internal static bool LsCheckModelingOrStopped(IntPtr solver)
		{
			try
			{
				return Unsafe.LsCheckModelingOrStopped(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the native answer directly; any exception comes only from the pending-error
		/// check.
		/// </summary>
		internal static bool LsCheckNotRunning(IntPtr solver)
		{
			try
			{
				return Unsafe.LsCheckNotRunning(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The bool is read through one-byte marshalling, so any nonzero native byte gives true.
		/// </summary>
		internal static bool LsCheckModeling(IntPtr solver)
		{
			try
			{
				return Unsafe.LsCheckModeling(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Last of the state checks, with the same bool handling as the others.
		/// </summary>
		internal static bool LsCheckStopped(IntPtr solver)
		{
			try
			{
				return Unsafe.LsCheckStopped(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns nothing. Its results are read afterwards through LsIisNbCauses, LsIisCause and
		/// LsIisToString.
		/// </summary>
		internal static void LsComputeIis(IntPtr solver)
		{
			try
			{
				Unsafe.LsComputeIis(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// causeIndex is passed unchecked. If the native side rejects it, the error arrives through
		/// the hook and is thrown in the finally.
		/// </summary>
		internal static int LsIisCause(IntPtr solver, int causeIndex)
		{
			try
			{
				return Unsafe.LsIisCause(solver, causeIndex);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The count is a plain int, read fresh from the native side on each call.
		/// </summary>
		internal static int LsIisNbCauses(IntPtr solver)
		{
			try
			{
				return Unsafe.LsIisNbCauses(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same one-argument string shape as LsToString, so it also fits RetrieveString.
		/// </summary>
		internal static int LsIisToString(IntPtr solver, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsIisToString(solver, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The native side keeps only a function pointer to callback. The caller must keep the
		/// delegate alive for as long as it stays registered.
		/// </summary>
		internal static void LsAddCallback(IntPtr solver, int type, CallbackHook callback, IntPtr userData)
		{
			// The delegate is converted to a function pointer only for this call. After it
			// returns, a managed reference held by the caller is the only thing that keeps the
			// delegate from being collected.
			try
			{
				Unsafe.LsAddCallback(solver, type, callback, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// This overload removes by type and delegate only. The overload below also matches the
		/// user data given at registration.
		/// </summary>
		internal static bool LsRemoveCallback(IntPtr solver, int type, CallbackHook callback)
		{
			// Returns whether a matching callback was removed, as a one-byte bool. This overload
			// binds the plain removal symbol.
			try
			{
				return Unsafe.LsRemoveCallback(solver, type, callback);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Maps to a separate native entry point that also compares userData. It returns whether a
		/// matching registration was found.
		/// </summary>
		internal static bool LsRemoveCallback(IntPtr solver, int type, CallbackHook callback, IntPtr userData)
		{
			// This overload binds the _2 export, so userData takes part in the match.
			try
			{
				return Unsafe.LsRemoveCallback(solver, type, callback, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// As with callbacks, the writer delegate must stay referenced by managed code for as long
		/// as the native side may log through it.
		/// </summary>
		internal static void LsSetLogWriter(IntPtr solver, LogWriterHook writer, IntPtr userData, int mode)
		{
			// mode is forwarded as a plain int; this layer gives it no meaning.
			try
			{
				Unsafe.LsSetLogWriter(solver, writer, userData, mode);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a new phase pointer, the IntPtr kind that LsPhaseParams and LsPhaseToString
		/// take.
		/// </summary>
		internal static IntPtr LsAddPhase(IntPtr solver)
		{
			try
			{
				return Unsafe.LsAddPhase(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// phaseId is not range-checked here; any rejection comes back through the hook.
		/// </summary>
		internal static IntPtr LsPhase(IntPtr solver, int phaseId)
		{
			try
			{
				return Unsafe.LsPhase(solver, phaseId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Plain int count, read from the native side on every call.
		/// </summary>
		internal static int LsNbPhases(IntPtr solver)
		{
			try
			{
				return Unsafe.LsNbPhases(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns an attrs-style pointer for one phase, the same IntPtr type that LsParams returns
		/// for the solver.
		/// </summary>
		internal static IntPtr LsPhaseParams(IntPtr phase)
		{
			try
			{
				return Unsafe.LsPhaseParams(phase);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Another GetStringDelegate1 fit, with the phase pointer as arg1.
		/// </summary>
		internal static int LsPhaseToString(IntPtr phase, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsPhaseToString(phase, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The native side reads attrName up to its terminator. A buffer from EncodeStringNoNull
		/// ends in zero padding and has no embedded zero that could cut the name short.
		/// </summary>
		internal static bool LsAttrsIsDefined(IntPtr attrs, byte[] attrName)
		{
			try
			{
				return Unsafe.LsAttrsIsDefined(attrs, attrName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The type code is returned raw. Choosing between the bool, int, long, double and string
		/// getters is left to the caller.
		/// </summary>
		internal static int LsAttrsType(IntPtr attrs, byte[] attrName)
		{
			try
			{
				return Unsafe.LsAttrsType(attrs, attrName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The bool comes back through one-byte marshalling, like the other native predicates.
		/// </summary>
		internal static bool LsAttrsGetBool(IntPtr attrs, byte[] attrName)
		{
			try
			{
				return Unsafe.LsAttrsGetBool(attrs, attrName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// value is marshalled as a single byte, so true is sent as 1 and false as 0.
		/// </summary>
		internal static void LsAttrsSetBool(IntPtr attrs, byte[] attrName, bool value)
		{
			try
			{
				Unsafe.LsAttrsSetBool(attrs, attrName, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// A 32-bit read. Values that need 64 bits go through LsAttrsGetLong instead.
		/// </summary>
		internal static int LsAttrsGetInt(IntPtr attrs, byte[] attrName)
		{
			try
			{
				return Unsafe.LsAttrsGetInt(attrs, attrName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// value is a 32-bit int; the long pair below carries 64 bits.
		/// </summary>
		internal static void LsAttrsSetInt(IntPtr attrs, byte[] attrName, int value)
		{
			try
			{
				Unsafe.LsAttrsSetInt(attrs, attrName, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The C# long is always 64 bits, unlike the int returned by LsAttrsGetInt.
		/// </summary>
		internal static long LsAttrsGetLong(IntPtr attrs, byte[] attrName)
		{
			try
			{
				return Unsafe.LsAttrsGetLong(attrs, attrName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Writes a 64-bit value through its own export, separate from the int setter.
		/// </summary>
		internal static void LsAttrsSetLong(IntPtr attrs, byte[] attrName, long value)
		{
			try
			{
				Unsafe.LsAttrsSetLong(attrs, attrName, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The double is passed back by value in its native 64-bit form, with no conversion.
		/// </summary>
		internal static double LsAttrsGetDouble(IntPtr attrs, byte[] attrName)
		{
			try
			{
				return Unsafe.LsAttrsGetDouble(attrs, attrName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The setter takes the double unchanged; any range check happens on the native side.
		/// </summary>
		internal static void LsAttrsSetDouble(IntPtr attrs, byte[] attrName, double value)
		{
			try
			{
				Unsafe.LsAttrsSetDouble(attrs, attrName, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Has the shape of GetStringDelegate2&lt;int, IntPtr, byte[]&gt;, so RetrieveString can
		/// pass attrs and the encoded name as arg1 and arg2 to both calls.
		/// </summary>
		internal static int LsAttrsGetString(IntPtr attrs, byte[] attrName, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsAttrsGetString(attrs, attrName, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Both attrName and value are terminated buffers, since the import passes no length for
		/// either.
		/// </summary>
		internal static void LsAttrsSetString(IntPtr attrs, byte[] attrName, byte[] value)
		{
			try
			{
				Unsafe.LsAttrsSetString(attrs, attrName, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Another one-argument string getter, usable with RetrieveString.
		/// </summary>
		internal static int LsAttrsToString(IntPtr attrs, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsAttrsToString(attrs, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// LsClose, LsOpen and LsIsClosed form a trio on the same solver pointer; this one changes
		/// state and returns nothing.
		/// </summary>
		internal static void LsClose(IntPtr solver)
		{
			try
			{
				Unsafe.LsClose(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns nothing, so a refused state change can only appear as a thrown pending error.
		/// </summary>
		internal static void LsOpen(IntPtr solver)
		{
			try
			{
				Unsafe.LsOpen(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The closed flag is read through a one-byte bool, the same marshalling as the check
		/// wrappers.
		/// </summary>
		internal static bool LsIsClosed(IntPtr solver)
		{
			try
			{
				return Unsafe.LsIsClosed(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns an int rather than a pointer. The expression wrappers below take int ids in
		/// their exprId and operand parameters.
		/// </summary>
		internal static int LsCreateIntConstant(IntPtr solver, long value)
		{
			try
			{
				return Unsafe.LsCreateIntConstant(solver, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The double crosses in its native 64-bit form, so the constant keeps its full precision.
		/// </summary>
		internal static int LsCreateDoubleConstant(IntPtr solver, double value)
		{
			try
			{
				return Unsafe.LsCreateDoubleConstant(solver, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Registers a managed function as an external function. The delegate must outlive every
		/// evaluation the solver can make through it, because only its function pointer is stored
		/// natively.
		/// </summary>
		internal static int LsCreateIntExternalFunction(IntPtr solver, IntNativeFunctionHook func, IntPtr userData)
		{
			// func must be stored by the caller in a field or list. A delegate created inline
			// becomes collectable as soon as this call returns.
			try
			{
				return Unsafe.LsCreateIntExternalFunction(solver, func, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// userData is forwarded untouched; the hook signature has a matching userData parameter
		/// for it.
		/// </summary>
		internal static int LsCreateDoubleExternalFunction(IntPtr solver, DoubleNativeFunctionHook func, IntPtr userData)
		{
			try
			{
				return Unsafe.LsCreateDoubleExternalFunction(solver, func, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The int and double array variants share the same hook signature. The result array is
		/// passed as a native handle for the hook to fill.
		/// </summary>
		internal static int LsCreateIntArrayExternalFunction(IntPtr solver, ArrayNativeFunctionHook func, IntPtr userData)
		{
			// Same lifetime rule as the scalar variants: the ArrayNativeFunctionHook delegate must
			// stay referenced.
			try
			{
				return Unsafe.LsCreateIntArrayExternalFunction(solver, func, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Uses the same ArrayNativeFunctionHook type as the int variant, so one delegate type
		/// serves both, and only the native export differs.
		/// </summary>
		internal static int LsCreateDoubleArrayExternalFunction(IntPtr solver, ArrayNativeFunctionHook func, IntPtr userData)
		{
			try
			{
				return Unsafe.LsCreateDoubleArrayExternalFunction(solver, func, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The operator is a plain int. With no operands, this overload binds the bare
		/// hx_create_expression export.
		/// </summary>
		internal static int LsCreateExpression(IntPtr solver, int op)
		{
			try
			{
				return Unsafe.LsCreateExpression(solver, op);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Each fixed-arity overload binds its own export, so one operand selects the _1 symbol.
		/// </summary>
		internal static int LsCreateExpression(IntPtr solver, int op, int op1)
		{
			try
			{
				return Unsafe.LsCreateExpression(solver, op, op1);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Two operands select the _2 symbol.
		/// </summary>
		internal static int LsCreateExpression(IntPtr solver, int op, int op1, int op2)
		{
			try
			{
				return Unsafe.LsCreateExpression(solver, op, op1, op2);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Three operands select the _3 symbol. Anything longer goes through the array overload
		/// below.
		/// </summary>
		internal static int LsCreateExpression(IntPtr solver, int op, int op1, int op2, int op3)
		{
			try
			{
				return Unsafe.LsCreateExpression(solver, op, op1, op2, op3);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Only the first nbOperands entries of operands are read. nbOperands must not exceed
		/// operands.Length.
		/// </summary>
		internal static int LsCreateExpression(IntPtr solver, int op, int[] operands, int nbOperands)
		{
			// An int[] is blittable, so the runtime pins it for the call and passes a pointer
			// instead of copying it.
			try
			{
				return Unsafe.LsCreateExpression(solver, op, operands, nbOperands);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the count as a plain int, with no caching, so each call goes to the native side.
		/// </summary>
		internal static int LsNbExpressions(IntPtr solver)
		{
			try
			{
				return Unsafe.LsNbExpressions(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same uncached count pattern as LsNbExpressions.
		/// </summary>
		internal static int LsNbConstraints(IntPtr solver)
		{
			try
			{
				return Unsafe.LsNbConstraints(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Plain int count of objectives, read on each call.
		/// </summary>
		internal static int LsNbObjectives(IntPtr solver)
		{
			try
			{
				return Unsafe.LsNbObjectives(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Plain int count of decisions, read on each call.
		/// </summary>
		internal static int LsNbDecisions(IntPtr solver)
		{
			try
			{
				return Unsafe.LsNbDecisions(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns an operand count for the whole solver, not for one expression; LsExprNbOperands
		/// takes an exprId for that.
		/// </summary>
		internal static int LsNbOperands(IntPtr solver)
		{
			try
			{
				return Unsafe.LsNbOperands(solver);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes a position, constraintPos, whereas LsAddConstraint and LsRemoveConstraintWithExpr
		/// take an exprId; the two kinds of int must not be mixed.
		/// </summary>
		internal static int LsConstraint(IntPtr solver, int constraintPos)
		{
			try
			{
				return Unsafe.LsConstraint(solver, constraintPos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// exprId is an expression id, such as a value returned by LsCreateExpression.
		/// </summary>
		internal static void LsAddConstraint(IntPtr solver, int exprId)
		{
			try
			{
				Unsafe.LsAddConstraint(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Removes by position among constraints. Removing by expression id uses the next wrapper.
		/// </summary>
		internal static void LsRemoveConstraint(IntPtr solver, int constraintPos)
		{
			try
			{
				Unsafe.LsRemoveConstraint(solver, constraintPos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The by-expression counterpart of LsRemoveConstraint, with its own export.
		/// </summary>
		internal static void LsRemoveConstraintWithExpr(IntPtr solver, int exprId)
		{
			try
			{
				Unsafe.LsRemoveConstraintWithExpr(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// objectivePos is a position among objectives, and the result is an expression id.
		/// </summary>
		internal static int LsObjective(IntPtr solver, int objectivePos)
		{
			try
			{
				return Unsafe.LsObjective(solver, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The direction comes back as a raw int, the same form LsAddObjective takes.
		/// </summary>
		internal static int LsObjectiveDirection(IntPtr solver, int objectivePos)
		{
			try
			{
				return Unsafe.LsObjectiveDirection(solver, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// direction is forwarded as a plain int; its values are defined on the native side.
		/// </summary>
		internal static void LsAddObjective(IntPtr solver, int exprId, int direction)
		{
			try
			{
				Unsafe.LsAddObjective(solver, exprId, direction);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Removes by position, like LsRemoveConstraint.
		/// </summary>
		internal static void LsRemoveObjective(IntPtr solver, int objectivePos)
		{
			try
			{
				Unsafe.LsRemoveObjective(solver, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// decisionPos is a position, and the returned int is an expression id.
		/// </summary>
		internal static int LsDecision(IntPtr solver, int decisionPos)
		{
			try
			{
				return Unsafe.LsDecision(solver, decisionPos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// name must be an encoded, terminated buffer. The result is an int id, like the other
		/// expression lookups.
		/// </summary>
		internal static int LsExpressionWithName(IntPtr solver, byte[] name)
		{
			try
			{
				return Unsafe.LsExpressionWithName(solver, name);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The three role predicates share one shape: solver and exprId in, one-byte bool out.
		/// </summary>
		internal static bool LsExprIsObjective(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprIsObjective(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same one-byte bool marshalling as LsExprIsObjective.
		/// </summary>
		internal static bool LsExprIsDecision(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprIsDecision(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same predicate shape, with its own export.
		/// </summary>
		internal static bool LsExprIsConstraint(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprIsConstraint(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Operator, type and subtype are each returned as raw ints, with no enum conversion at
		/// this layer.
		/// </summary>
		internal static int LsExprOperator(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprOperator(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Raw int type code, passed through unchanged.
		/// </summary>
		internal static int LsExprType(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprType(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Raw int subtype code; LsCheckExprSubType takes a similar int as expectedTypes.
		/// </summary>
		internal static int LsExprSubType(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprSubType(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns an attrs pointer for one expression, of the same IntPtr kind that the LsAttrs*
		/// wrappers take.
		/// </summary>
		internal static IntPtr LsExprAttrs(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprAttrs(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Per-expression operand count, unlike the solver-wide LsNbOperands.
		/// </summary>
		internal static int LsExprNbOperands(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsExprNbOperands(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// operandPos counts within this expression's operands, and the result is the operand's
		/// expression id.
		/// </summary>
		internal static int LsExprOperand(IntPtr solver, int exprId, int operandPos)
		{
			try
			{
				return Unsafe.LsExprOperand(solver, exprId, operandPos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Replaces the operand at operandPos with operandId. Both are plain ints passed unchecked.
		/// </summary>
		internal static void LsExprSetOperand(IntPtr solver, int exprId, int operandPos, int operandId)
		{
			try
			{
				Unsafe.LsExprSetOperand(solver, exprId, operandPos, operandId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Adds one operand id; the array overload below adds several in one native call.
		/// </summary>
		internal static void LsExprAddOperand(IntPtr solver, int exprId, int operandId)
		{
			try
			{
				Unsafe.LsExprAddOperand(solver, exprId, operandId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Only the first nbOperands entries of operands are read. nbOperands must not exceed
		/// operands.Length.
		/// </summary>
		internal static void LsExprAddOperands(IntPtr solver, int exprId, int[] operands, int nbOperands)
		{
			// As with LsCreateExpression's array overload, the int[] is pinned for the call and
			// only nbOperands entries are used.
			try
			{
				Unsafe.LsExprAddOperands(solver, exprId, operands, nbOperands);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Two leading arguments, solver and exprId, so this fits GetStringDelegate2&lt;int,
		/// IntPtr, int&gt;.
		/// </summary>
		internal static int LsExprName(IntPtr solver, int exprId, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsExprName(solver, exprId, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// name goes in as terminated bytes. If it came from EncodeStringNoNull, any '\0' inside it
		/// was already rejected.
		/// </summary>
		internal static void LsExprSetName(IntPtr solver, int exprId, byte[] name)
		{
			try
			{
				Unsafe.LsExprSetName(solver, exprId, name);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Also a GetStringDelegate2 fit, with solver and exprId as the two leading arguments.
		/// </summary>
		internal static int LsExprToString(IntPtr solver, int exprId, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsExprToString(solver, exprId, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same one-argument string shape as LsToString.
		/// </summary>
		internal static int LsModelToString(IntPtr solver, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsModelToString(solver, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The int and double threshold getters are separate exports; picking the one that matches
		/// the objective is left to the caller.
		/// </summary>
		internal static long LsIntObjectiveThreshold(IntPtr solver, int objectivePos)
		{
			try
			{
				return Unsafe.LsIntObjectiveThreshold(solver, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The double counterpart of LsIntObjectiveThreshold.
		/// </summary>
		internal static double LsDoubleObjectiveThreshold(IntPtr solver, int objectivePos)
		{
			try
			{
				return Unsafe.LsDoubleObjectiveThreshold(solver, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// threshold is a 64-bit long, matching the int getter's return type.
		/// </summary>
		internal static void LsSetIntObjectiveThreshold(IntPtr solver, int objectivePos, long threshold)
		{
			try
			{
				Unsafe.LsSetIntObjectiveThreshold(solver, objectivePos, threshold);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The double setter, paired with LsDoubleObjectiveThreshold.
		/// </summary>
		internal static void LsSetDoubleObjectiveThreshold(IntPtr solver, int objectivePos, double threshold)
		{
			try
			{
				Unsafe.LsSetDoubleObjectiveThreshold(solver, objectivePos, threshold);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a one-byte bool for the id; a native error raised during the check is thrown in
		/// the finally instead.
		/// </summary>
		internal static bool LsCheckExprIndex(IntPtr solver, int exprId)
		{
			try
			{
				return Unsafe.LsCheckExprIndex(solver, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// expectedTypes is a plain int, passed through unchanged.
		/// </summary>
		internal static bool LsCheckExprSubType(IntPtr solver, int exprId, int expectedTypes)
		{
			try
			{
				return Unsafe.LsCheckExprSubType(solver, exprId, expectedTypes);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// expectedOperator uses the same int operator form that LsCreateExpression takes as op.
		/// </summary>
		internal static bool LsCheckOperator(IntPtr solver, int exprId, int expectedOperator)
		{
			try
			{
				return Unsafe.LsCheckOperator(solver, exprId, expectedOperator);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a new point pointer, the IntPtr kind that the LsEvaluationPoint* wrappers take
		/// as point.
		/// </summary>
		internal static IntPtr LsCreateEvaluationPoint(IntPtr solver, int funcId)
		{
			try
			{
				return Unsafe.LsCreateEvaluationPoint(solver, funcId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// funcId is an expression id for the function; the count is a plain int.
		/// </summary>
		internal static int LsNbEvaluationPoints(IntPtr solver, int funcId)
		{
			try
			{
				return Unsafe.LsNbEvaluationPoints(solver, funcId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// evalPos is a position among the function's points and is passed unchecked.
		/// </summary>
		internal static IntPtr LsGetEvaluationPoint(IntPtr solver, int funcId, int evalPos)
		{
			try
			{
				return Unsafe.LsGetEvaluationPoint(solver, funcId, evalPos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The return type is a raw int code; the int, double and array getters below each read one
		/// kind of return value.
		/// </summary>
		internal static int LsEvaluationPointReturnType(IntPtr point)
		{
			try
			{
				return Unsafe.LsEvaluationPointReturnType(point);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// 64-bit int return value, read as long.
		/// </summary>
		internal static long LsEvaluationPointIntReturnValue(IntPtr point)
		{
			try
			{
				return Unsafe.LsEvaluationPointIntReturnValue(point);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double return value, read unchanged.
		/// </summary>
		internal static double LsEvaluationPointDoubleReturnValue(IntPtr point)
		{
			try
			{
				return Unsafe.LsEvaluationPointDoubleReturnValue(point);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The array return value comes back as a pointer, the kind the LsArray* wrappers take.
		/// </summary>
		internal static IntPtr LsEvaluationPointArrayReturnValue(IntPtr point)
		{
			try
			{
				return Unsafe.LsEvaluationPointArrayReturnValue(point);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// retValue is a 64-bit long, the same width as the int getter's result.
		/// </summary>
		internal static void LsEvaluationPointSetIntReturnValue(IntPtr point, long retValue)
		{
			try
			{
				Unsafe.LsEvaluationPointSetIntReturnValue(point, retValue);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double counterpart of the int return setter.
		/// </summary>
		internal static void LsEvaluationPointSetDoubleReturnValue(IntPtr point, double retValue)
		{
			try
			{
				Unsafe.LsEvaluationPointSetDoubleReturnValue(point, retValue);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Only the first size values are passed. size must not exceed retValues.Length.
		/// </summary>
		internal static void LsEvaluationPointSetIntArrayReturnValue(IntPtr point, long[] retValues, int size)
		{
			// retValues is marked [In], so the native side reads it and nothing is copied back
			// into the managed array.
			try
			{
				Unsafe.LsEvaluationPointSetIntArrayReturnValue(point, retValues, size);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Only the first size values are passed. size must not exceed retValues.Length.
		/// </summary>
		internal static void LsEvaluationPointSetDoubleArrayReturnValue(IntPtr point, double[] retValues, int size)
		{
			// A double[] is blittable, so with [In] it is pinned for the call and the native side
			// reads its first size entries.
			try
			{
				Unsafe.LsEvaluationPointSetDoubleArrayReturnValue(point, retValues, size);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The argument count is a plain int. The symbol behind it is spelled nbArguments, in mixed
		/// case.
		/// </summary>
		internal static int LsEvaluationPointNbArguments(IntPtr point)
		{
			try
			{
				return Unsafe.LsEvaluationPointNbArguments(point);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// pos is passed unchecked, and the type comes back as a raw int code.
		/// </summary>
		internal static int LsEvaluationPointArgumentType(IntPtr point, int pos)
		{
			try
			{
				return Unsafe.LsEvaluationPointArgumentType(point, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads the argument at pos as a 64-bit long.
		/// </summary>
		internal static long LsEvaluationPointIntArgument(IntPtr point, int pos)
		{
			try
			{
				return Unsafe.LsEvaluationPointIntArgument(point, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads the argument at pos as a double.
		/// </summary>
		internal static double LsEvaluationPointDoubleArgument(IntPtr point, int pos)
		{
			try
			{
				return Unsafe.LsEvaluationPointDoubleArgument(point, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The Set forms overwrite the argument at pos, while the Add forms below take no position;
		/// neither checks pos here.
		/// </summary>
		internal static void LsEvaluationPointSetIntArgument(IntPtr point, int pos, long value)
		{
			try
			{
				Unsafe.LsEvaluationPointSetIntArgument(point, pos, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double counterpart of LsEvaluationPointSetIntArgument.
		/// </summary>
		internal static void LsEvaluationPointSetDoubleArgument(IntPtr point, int pos, double value)
		{
			try
			{
				Unsafe.LsEvaluationPointSetDoubleArgument(point, pos, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes no position, only the value, in contrast to the Set forms.
		/// </summary>
		internal static void LsEvaluationPointAddIntArgument(IntPtr point, long value)
		{
			try
			{
				Unsafe.LsEvaluationPointAddIntArgument(point, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double counterpart of LsEvaluationPointAddIntArgument.
		/// </summary>
		internal static void LsEvaluationPointAddDoubleArgument(IntPtr point, double value)
		{
			try
			{
				Unsafe.LsEvaluationPointAddDoubleArgument(point, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The status is a raw int, with no enum conversion here.
		/// </summary>
		internal static int LsSolutionStatus(IntPtr solution)
		{
			try
			{
				return Unsafe.LsSolutionStatus(solution);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes only the solution pointer and returns nothing.
		/// </summary>
		internal static void LsSolutionClear(IntPtr solution)
		{
			try
			{
				Unsafe.LsSolutionClear(solution);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Violation and undefined checks return one-byte bools, like the other native predicates.
		/// </summary>
		internal static bool LsSolutionIsViolated(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionIsViolated(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same predicate shape as LsSolutionIsViolated, with its own export.
		/// </summary>
		internal static bool LsSolutionIsUndefined(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionIsUndefined(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Bounds come as a long or a double depending on the export, while the gap below is always
		/// a double.
		/// </summary>
		internal static long LsSolutionIntObjectiveBound(IntPtr solution, int objectivePos)
		{
			try
			{
				return Unsafe.LsSolutionIntObjectiveBound(solution, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double form of the objective bound.
		/// </summary>
		internal static double LsSolutionDoubleObjectiveBound(IntPtr solution, int objectivePos)
		{
			try
			{
				return Unsafe.LsSolutionDoubleObjectiveBound(solution, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returned as a double for every objective position.
		/// </summary>
		internal static double LsSolutionObjectiveGap(IntPtr solution, int objectivePos)
		{
			try
			{
				return Unsafe.LsSolutionObjectiveGap(solution, objectivePos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// exprId selects the expression whose value is read; the value arrives as a 64-bit long.
		/// </summary>
		internal static long LsSolutionIntValue(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionIntValue(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double counterpart of LsSolutionIntValue.
		/// </summary>
		internal static double LsSolutionDoubleValue(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionDoubleValue(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}
		
		/// <summary>
		/// The interval is copied back by value into an LSInterval struct.
		/// </summary>
		internal static LSInterval LsSolutionIntervalValue(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionIntervalValue(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a pointer of the kind the LsCollection* wrappers take.
		/// </summary>
		internal static IntPtr LsSolutionCollectionValue(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionCollectionValue(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a pointer of the kind the LsArray* wrappers take.
		/// </summary>
		internal static IntPtr LsSolutionArrayValue(IntPtr solution, int exprId)
		{
			try
			{
				return Unsafe.LsSolutionArrayValue(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// value is a 64-bit long, the same width that LsSolutionIntValue returns.
		/// </summary>
		internal static void LsSolutionSetIntValue(IntPtr solution, int exprId, long value)
		{
			try
			{
				Unsafe.LsSolutionSetIntValue(solution, exprId, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double counterpart of LsSolutionSetIntValue.
		/// </summary>
		internal static void LsSolutionSetDoubleValue(IntPtr solution, int exprId, double value)
		{
			try
			{
				Unsafe.LsSolutionSetDoubleValue(solution, exprId, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The interval is passed by value, so the managed struct is copied onto the native stack
		/// for the call.
		/// </summary>
		internal static void LsSolutionSetIntervalValue(IntPtr solution, int exprId, LSInterval value)
		{
			try
			{
				Unsafe.LsSolutionSetIntervalValue(solution, exprId, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// A collection value can be rebuilt with one clear followed by one LsSolutionCollectionAdd
		/// per element.
		/// </summary>
		internal static void LsSolutionCollectionClear(IntPtr solution, int exprId)
		{
			try
			{
				Unsafe.LsSolutionCollectionClear(solution, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Adds a single 64-bit value per call.
		/// </summary>
		internal static void LsSolutionCollectionAdd(IntPtr solution, int exprId, long value)
		{
			try
			{
				Unsafe.LsSolutionCollectionAdd(solution, exprId, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes the interval by value as its first argument, so it fits GetStringDelegate1 with T1
		/// as LSInterval rather than IntPtr.
		/// </summary>
		internal static int LsIntervalToString(LSInterval interval, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsIntervalToString(interval, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Count as an int; LsCollectionGet reads one element at a time by position.
		/// </summary>
		internal static int LsCollectionCount(IntPtr collection)
		{
			try
			{
				return Unsafe.LsCollectionCount(collection);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// pos is passed unchecked, and the element comes back as a 64-bit long.
		/// </summary>
		internal static long LsCollectionGet(IntPtr collection, int pos)
		{
			try
			{
				return Unsafe.LsCollectionGet(collection, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// A one-byte bool membership test on a long value.
		/// </summary>
		internal static bool LsCollectionContains(IntPtr collection, long value)
		{
			try
			{
				return Unsafe.LsCollectionContains(collection, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The native side writes up to size values into output. The array must hold at least size
		/// elements.
		/// </summary>
		internal static void LsCollectionCopy(IntPtr collection, long[] output, int size)
		{
			// With a long[4] and size 4, at most four values are written back through the [Out]
			// array.
			try
			{
				Unsafe.LsCollectionCopy(collection, output, size);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// One-argument string getter, usable with RetrieveString.
		/// </summary>
		internal static int LsCollectionToString(IntPtr collection, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsCollectionToString(collection, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Element count as an int.
		/// </summary>
		internal static int LsArrayCount(IntPtr array)
		{
			try
			{
				return Unsafe.LsArrayCount(array);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The element type comes back as an int, and the typed getters below each read one kind of
		/// element.
		/// </summary>
		internal static int LsArrayType(IntPtr array)
		{
			try
			{
				return Unsafe.LsArrayType(array);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads a 64-bit int at pos.
		/// </summary>
		internal static long LsArrayGetInt(IntPtr array, int pos)
		{
			try
			{
				return Unsafe.LsArrayGetInt(array, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads a double at pos.
		/// </summary>
		internal static double LsArrayGetDouble(IntPtr array, int pos)
		{
			try
			{
				return Unsafe.LsArrayGetDouble(array, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}
		
		/// <summary>
		/// Reads an interval at pos by value.
		/// </summary>
		internal static LSInterval LsArrayGetInterval(IntPtr array, int pos)
		{
			try
			{
				return Unsafe.LsArrayGetInterval(array, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Nested arrays come back as pointers, so the LsArray* wrappers can be applied again to
		/// the result.
		/// </summary>
		internal static IntPtr LsArrayGetArray(IntPtr array, int pos)
		{
			try
			{
				return Unsafe.LsArrayGetArray(array, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a pointer of the kind the LsCollection* wrappers take.
		/// </summary>
		internal static IntPtr LsArrayGetCollection(IntPtr array, int pos)
		{
			try
			{
				return Unsafe.LsArrayGetCollection(array, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// One-byte bool for the element at pos.
		/// </summary>
		internal static bool LsArrayIsUndefined(IntPtr array, int pos)
		{
			try
			{
				return Unsafe.LsArrayIsUndefined(array, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The native side writes up to size values into output. The array must hold at least size
		/// elements.
		/// </summary>
		internal static void LsArrayCopyInt(IntPtr array, long[] output, int size)
		{
			// The long[] is blittable and marked [Out], so the native side writes straight into
			// the pinned array.
			try
			{
				Unsafe.LsArrayCopyInt(array, output, size);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The native side writes up to size values into output. The array must hold at least size
		/// elements.
		/// </summary>
		internal static void LsArrayCopyDouble(IntPtr array, double[] output, int size)
		{
			// Same as LsArrayCopyInt, for doubles.
			try
			{
				Unsafe.LsArrayCopyDouble(array, output, size);
			}
			finally
			{
				CheckPendingException();
			}
		}
		
		/// <summary>
		/// Adds a 64-bit int element.
		/// </summary>
		internal static void LsArrayAddInt(IntPtr array, long value)
		{
			try
			{
				Unsafe.LsArrayAddInt(array, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Adds a double element.
		/// </summary>
		internal static void LsArrayAddDouble(IntPtr array, double value)
		{
			try
			{
				Unsafe.LsArrayAddDouble(array, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Adds an interval, copied by value.
		/// </summary>
		internal static void LsArrayAddInterval(IntPtr array, LSInterval value)
		{
			try
			{
				Unsafe.LsArrayAddInterval(array, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Overwrites the element at pos; pos is passed unchecked.
		/// </summary>
		internal static void LsArraySetInt(IntPtr array, int pos, long value)
		{
			try
			{
				Unsafe.LsArraySetInt(array, pos, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Double counterpart of LsArraySetInt.
		/// </summary>
		internal static void LsArraySetDouble(IntPtr array, int pos, double value)
		{
			try
			{
				Unsafe.LsArraySetDouble(array, pos, value);
			}
			finally
			{
				CheckPendingException();
			}
		}
		
		/// <summary>
		/// Interval counterpart, copied by value.
		/// </summary>
		internal static void LsArraySetInterval(IntPtr array, int pos, LSInterval interval)
		{
			try
			{
				Unsafe.LsArraySetInterval(array, pos, interval);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes only the array pointer and returns nothing.
		/// </summary>
		internal static void LsArrayClear(IntPtr array)
		{
			try
			{
				Unsafe.LsArrayClear(array);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// One-argument string getter, usable with RetrieveString.
		/// </summary>
		internal static int LsArrayToString(IntPtr array, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LsArrayToString(array, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// arguments has the same name and type as the second parameter of IntNativeFunctionHook
		/// and its siblings.
		/// </summary>
		internal static int LsArgumentsCount(IntPtr arguments)
		{
			try
			{
				return Unsafe.LsArgumentsCount(arguments);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The type at pos comes back as a raw int code.
		/// </summary>
		internal static int LsArgumentsType(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsType(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// One-byte bool for the argument at pos.
		/// </summary>
		internal static bool LsArgumentsIsUndefined(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsIsUndefined(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads the argument at pos as a 64-bit long.
		/// </summary>
		internal static long LsArgumentsGetInt(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsGetInt(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads the argument at pos as a double.
		/// </summary>
		internal static double LsArgumentsGetDouble(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsGetDouble(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Reads the argument at pos as an interval, by value.
		/// </summary>
		internal static LSInterval LsArgumentsGetInterval(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsGetInterval(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Array arguments come back as pointers for the LsArray* wrappers.
		/// </summary>
		internal static IntPtr LsArgumentsGetArray(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsGetArray(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Collection arguments come back as pointers for the LsCollection* wrappers.
		/// </summary>
		internal static IntPtr LsArgumentsGetCollection(IntPtr arguments, int pos)
		{
			try
			{
				return Unsafe.LsArgumentsGetCollection(arguments, pos);
			}
			finally
			{
				CheckPendingException();
			}
		}
		
		/// <summary>
		/// The version code is a plain int, returned unchanged.
		/// </summary>
		internal static int LsVersionCode()
		{
			try
			{
				return Unsafe.LsVersionCode();
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes no handle at all, so it can be called before any solver exists.
		/// </summary>
		internal static IntPtr LsGlobals()
		{
			try
			{
				return Unsafe.LsGlobals();
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a raw modeler pointer, unlike LspCreateSolver below, which returns an LSPData
		/// value.
		/// </summary>
		internal static IntPtr LspCreateModeler()
		{
			try
			{
				return Unsafe.LspCreateModeler();
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes the same raw pointer that LspCreateModeler returns.
		/// </summary>
		internal static void LspDeleteModeler(IntPtr modeler)
		{
			try
			{
				Unsafe.LspDeleteModeler(modeler);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// fd selects which standard stream is redirected. The writer and flusher delegates must
		/// remain referenced while the modeler may write to that stream.
		/// </summary>
		internal static void LspSetStdStream(IntPtr modeler, int fd, StreamWriterHook writer, StreamFlusherHook flusher, IntPtr userData)
		{
			// fd is forwarded as a plain int, and the delegates go across as function pointers for
			// this call.
			try
			{
				Unsafe.LspSetStdStream(modeler, fd, writer, flusher, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The module comes back as an LSPData value rather than as a pointer.
		/// </summary>
		internal static LSPData LspCreateModule(IntPtr modeler, byte[] moduleName)
		{
			try
			{
				return Unsafe.LspCreateModule(modeler, moduleName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same LSPData by-value return as LspCreateModule, through a different export.
		/// </summary>
		internal static LSPData LspGetModule(IntPtr modeler, byte[] moduleName)
		{
			try
			{
				return Unsafe.LspGetModule(modeler, moduleName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// path is one terminated buffer per call.
		/// </summary>
		internal static void LspAddModuleLookupPath(IntPtr modeler, byte[] path)
		{
			try
			{
				Unsafe.LspAddModuleLookupPath(modeler, path);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes only the modeler pointer and returns nothing.
		/// </summary>
		internal static void LspClearModuleLookupPaths(IntPtr modeler)
		{
			try
			{
				Unsafe.LspClearModuleLookupPaths(modeler);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Fits GetStringDelegate1&lt;int, IntPtr&gt;. Its import has no [Out], but a byte[] is
		/// blittable and pinned, so native writes still reach the buffer.
		/// </summary>
		internal static int LspModuleName(IntPtr module, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LspModuleName(module, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// moduleName and filename are two separate terminated buffers.
		/// </summary>
		internal static LSPData LspLoadModule(IntPtr modeler, byte[] moduleName, byte[] filename)
		{
			try
			{
				return Unsafe.LspLoadModule(modeler, moduleName, filename);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// varName is an encoded name, and the value comes back as LSPData by value.
		/// </summary>
		internal static LSPData LspModuleGet(IntPtr module, byte[] varName)
		{
			try
			{
				return Unsafe.LspModuleGet(module, varName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// data is passed by value; the native side decides how it keeps it.
		/// </summary>
		internal static void LspModuleSet(IntPtr module, byte[] varName, LSPData data)
		{
			try
			{
				Unsafe.LspModuleSet(module, varName, data);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// args is passed with an explicit byte count in strSize, so the buffer may hold several
		/// zero-separated arguments rather than one terminated string.
		/// </summary>
		internal static void LspModuleRun(IntPtr module, IntPtr solverRef, byte[] args, int strSize)
		{
			// args fits the output of EncodeStringsNoNull: pass its buffer, and its nbBytes as
			// strSize, for example 5 for ["ab", "c"].
			try
			{
				Unsafe.LspModuleRun(module, solverRef, args, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same argument convention as LspModuleRun, without a solver reference.
		/// </summary>
		internal static void LspModuleRunMain(IntPtr module, byte[] args, int strSize)
		{
			// The strSize rule is the same as for LspModuleRun, so trailing slack in the buffer is
			// never read.
			try
			{
				Unsafe.LspModuleRunMain(module, args, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the new map as an LSPData value.
		/// </summary>
		internal static LSPData LspCreateMap(IntPtr modeler)
		{
			try
			{
				return Unsafe.LspCreateMap(modeler);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// key is passed by value, and the answer is a one-byte bool.
		/// </summary>
		internal static bool LspMapIsDefined(IntPtr map, LSPData key)
		{
			try
			{
				return Unsafe.LspMapIsDefined(map, key);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the stored value as LSPData by value.
		/// </summary>
		internal static LSPData LspMapGet(IntPtr map, LSPData key)
		{
			try
			{
				return Unsafe.LspMapGet(map, key);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// key and value are both passed by value.
		/// </summary>
		internal static void LspMapSet(IntPtr map, LSPData key, LSPData value)
		{
			try
			{
				Unsafe.LspMapSet(map, key, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes only a value, with no key.
		/// </summary>
		internal static void LspMapAdd(IntPtr map, LSPData data)
		{
			try
			{
				Unsafe.LspMapAdd(map, data);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes only the map pointer and returns nothing.
		/// </summary>
		internal static void LspMapClear(IntPtr map)
		{
			try
			{
				Unsafe.LspMapClear(map);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The count is a 64-bit long, unlike the int counts of the solver arrays and collections.
		/// </summary>
		internal static long LspMapCount(IntPtr map)
		{
			try
			{
				return Unsafe.LspMapCount(map);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Unlike LsCreateSolver, this returns an LSPData modeler value rather than a bare pointer.
		/// </summary>
		internal static LSPData LspCreateSolver(IntPtr modeler)
		{
			try
			{
				return Unsafe.LspCreateSolver(modeler);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes a solverRef pointer and returns nothing.
		/// </summary>
		internal static void LspSolverReset(IntPtr solverRef)
		{
			try
			{
				Unsafe.LspSolverReset(solverRef);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the handle as LSPData; its pointer part is the kind LspCreateExpr and
		/// LspHandleSolver take as handleRef.
		/// </summary>
		internal static LSPData LspSolverHandle(IntPtr solverRef)
		{
			try
			{
				return Unsafe.LspSolverHandle(solverRef);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Builds a modeler value from a handle pointer and an int expression id; LspExprIndex and
		/// LspExprHandle read those two parts back.
		/// </summary>
		internal static LSPData LspCreateExpr(IntPtr handleRef, int exprId)
		{
			try
			{
				return Unsafe.LspCreateExpr(handleRef, exprId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the int id stored in the expression value.
		/// </summary>
		internal static int LspExprIndex(IntPtr exprRef)
		{
			try
			{
				return Unsafe.LspExprIndex(exprRef);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the handle part of the expression value as LSPData.
		/// </summary>
		internal static LSPData LspExprHandle(IntPtr exprRef)
		{
			try
			{
				return Unsafe.LspExprHandle(exprRef);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Turns a handle pointer back into a raw solver pointer of the kind the Ls* wrappers take.
		/// </summary>
		internal static IntPtr LspHandleSolver(IntPtr handleRef)
		{
			try
			{
				return Unsafe.LspHandleSolver(handleRef);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The string is passed with an explicit byte length, so the bytes after strSize are not
		/// read.
		/// </summary>
		internal static LSPData LspCreateString(IntPtr modeler, byte[] str, int strSize)
		{
			// Pair with EncodeString(str, out size): pass the buffer and size, so the zero padding
			// after the text is not included.
			try
			{
				return Unsafe.LspCreateString(modeler, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Fits GetStringDelegate1&lt;int, IntPtr&gt;, so RetrieveString(EntryPoint.LspGetString,
		/// strRef) returns the text.
		/// </summary>
		internal static int LspGetString(IntPtr strRef, byte[] str, int destSize)
		{
			try
			{
				return Unsafe.LspGetString(strRef, str, destSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The hook delegate must stay referenced by managed code for as long as the modeler can
		/// call the function.
		/// </summary>
		internal static LSPData LspCreateFunction(IntPtr modeler, byte[] funcName, LSPFunctionHook function,
				IntPtr userData)
		{
			// funcName is a terminated buffer, and the hook goes across as a function pointer.
			try
			{
				return Unsafe.LspCreateFunction(modeler, funcName, function, userData);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Only the first nbArgs entries of args are passed.
		/// </summary>
		internal static LSPData LspFunctionCall(IntPtr function, LSPData[] args, int nbArgs)
		{
			// The result is a new LSPData, returned by value.
			try
			{
				return Unsafe.LspFunctionCall(function, args, nbArgs);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Another one-argument name getter, usable with RetrieveString.
		/// </summary>
		internal static int LspFunctionName(IntPtr function, byte[] str, int destSize)
		{
			try
			{
				return Unsafe.LspFunctionName(function, str, destSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// data goes in by value here, not as a pointer, and the class comes back as LSPData.
		/// </summary>
		internal static LSPData LspGetClass(LSPData data)
		{
			try
			{
				return Unsafe.LspGetClass(data);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// No [Out] on this import either; as a pinned blittable byte[], the buffer still receives
		/// the bytes.
		/// </summary>
		internal static int LspClassName(IntPtr clazz, byte[] str, int strSize)
		{
			try
			{
				return Unsafe.LspClassName(clazz, str, strSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// One-byte bool taken from the class pointer.
		/// </summary>
		internal static bool LspClassIsFinal(IntPtr clazz)
		{
			try
			{
				return Unsafe.LspClassIsFinal(clazz);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same one-byte bool shape as LspClassIsFinal.
		/// </summary>
		internal static bool LspClassHasSuperClass(IntPtr clazz)
		{
			try
			{
				return Unsafe.LspClassHasSuperClass(clazz);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the parent as LSPData by value.
		/// </summary>
		internal static LSPData LspClassSuperClass(IntPtr clazz)
		{
			try
			{
				return Unsafe.LspClassSuperClass(clazz);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Both classes are raw pointers here, while LspClassIsInstanceOf takes the candidate as an
		/// LSPData value.
		/// </summary>
		internal static bool LspClassIsSubclassOf(IntPtr clazz, IntPtr parent)
		{
			try
			{
				return Unsafe.LspClassIsSubclassOf(clazz, parent);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// The candidate is passed by value as LSPData.
		/// </summary>
		internal static bool LspClassIsInstanceOf(IntPtr clazz, LSPData data)
		{
			try
			{
				return Unsafe.LspClassIsInstanceOf(clazz, data);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns nothing, so a failed check can only show up as an exception from the hook,
		/// thrown in the finally.
		/// </summary>
		internal static void LspCheckClassInstance(IntPtr clazz, LSPData value)
		{
			try
			{
				Unsafe.LspCheckClassInstance(clazz, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Only the first nbArgs entries of args are passed.
		/// </summary>
		internal static LSPData LspClassNewInstance(IntPtr clazz, LSPData[] args, int nbArgs)
		{
			// args and nbArgs follow the same convention as LspFunctionCall.
			try
			{
				return Unsafe.LspClassNewInstance(clazz, args, nbArgs);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Member count as an int.
		/// </summary>
		internal static int LspClassNbMembers(IntPtr clazz)
		{
			try
			{
				return Unsafe.LspClassNbMembers(clazz);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// LSPMemberType is returned directly as an enum, so its underlying size must match the
		/// native return type.
		/// </summary>
		internal static LSPMemberType LspClassMemberType(IntPtr clazz, int memberId)
		{
			try
			{
				return Unsafe.LspClassMemberType(clazz, memberId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Fits GetStringDelegate2&lt;int, IntPtr, int&gt;, with clazz and memberId as the leading
		/// arguments.
		/// </summary>
		internal static int LspClassMemberName(IntPtr clazz, int memberId, byte[] dest, int destSize)
		{
			try
			{
				return Unsafe.LspClassMemberName(clazz, memberId, dest, destSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Takes an encoded name and returns an int, which this layer does not interpret.
		/// </summary>
		internal static int LspClassFindMember(IntPtr clazz, byte[] memberName)
		{
			try
			{
				return Unsafe.LspClassFindMember(clazz, memberName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same inputs as LspClassFindMember, through its own export.
		/// </summary>
		internal static int LspClassMemberId(IntPtr clazz, byte[] memberName)
		{
			try
			{
				return Unsafe.LspClassMemberId(clazz, memberName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the method as LSPData by value.
		/// </summary>
		internal static LSPData LspClassMemberMethod(IntPtr clazz, int memberId)
		{
			try
			{
				return Unsafe.LspClassMemberMethod(clazz, memberId);
			}
			finally
			{
				CheckPendingException();
			}
		}


		/// <summary>
		/// The returned int has the same type as the slotId parameter of LspRefGetSlot and
		/// LspRefSetSlot.
		/// </summary>
		internal static int LspClassMemberSlot(IntPtr clazz, int memberId)
		{
			try
			{
				return Unsafe.LspClassMemberSlot(clazz, memberId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// obj is a raw IntPtr rather than an LSPData value.
		/// </summary>
		internal static LSPData LspClassMemberGetProperty(IntPtr clazz, int memberId, IntPtr obj)
		{
			try
			{
				return Unsafe.LspClassMemberGetProperty(clazz, memberId, obj);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// value is passed by value, and obj as a raw pointer.
		/// </summary>
		internal static void LspClassMemberSetProperty(IntPtr clazz, int memberId, IntPtr obj, LSPData value)
		{
			try
			{
				Unsafe.LspClassMemberSetProperty(clazz, memberId, obj, value);
			}
			finally
			{
				CheckPendingException();
			}
		}


		/// <summary>
		/// One-byte bool for a member id.
		/// </summary>
		internal static bool LspClassMemberIsReadOnlyProperty(IntPtr clazz, int memberId)
		{
			try
			{
				return Unsafe.LspClassMemberIsReadOnlyProperty(clazz, memberId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns nothing; a failing check shows only as an exception thrown in the finally.
		/// </summary>
		internal static void LspCheckClassProperty(IntPtr clazz, int memberId)
		{
			try
			{
				Unsafe.LspCheckClassProperty(clazz, memberId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Static member count as an int.
		/// </summary>
		internal static int LspClassNbStaticMembers(IntPtr clazz)
		{
			try
			{
				return Unsafe.LspClassNbStaticMembers(clazz);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Fits GetStringDelegate2&lt;int, IntPtr, int&gt;, with clazz and staticMemberId as the
		/// leading arguments.
		/// </summary>
		internal static int LspClassStaticMemberName(IntPtr clazz, int staticMemberId, byte[] dest, int destSize)
		{
			try
			{
				return Unsafe.LspClassStaticMemberName(clazz, staticMemberId, dest, destSize);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Static counterpart of LspClassFindMember.
		/// </summary>
		internal static int LspClassFindStaticMember(IntPtr clazz, byte[] staticMemberName)
		{
			try
			{
				return Unsafe.LspClassFindStaticMember(clazz, staticMemberName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Static counterpart of LspClassMemberId.
		/// </summary>
		internal static int LspClassStaticMemberId(IntPtr clazz, byte[] staticMemberName)
		{
			try
			{
				return Unsafe.LspClassStaticMemberId(clazz, staticMemberName);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the static value as LSPData.
		/// </summary>
		internal static LSPData LspClassGetStaticMember(IntPtr clazz, int staticMemberId)
		{
			try
			{
				return Unsafe.LspClassGetStaticMember(clazz, staticMemberId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// value is passed by value.
		/// </summary>
		internal static void LspClassSetStaticMember(IntPtr clazz, int staticMemberId, LSPData value)
		{
			try
			{
				Unsafe.LspClassSetStaticMember(clazz, staticMemberId, value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Creates an iterator value, and LspIteratorNext then advances it by one entry per call.
		/// </summary>
		internal static LSPData LspCreateIterator(IntPtr map)
		{
			try
			{
				return Unsafe.LspCreateIterator(map);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns false when iteration is over. On true, key and value are overwritten with the
		/// next entry.
		/// </summary>
		internal static bool LspIteratorNext(IntPtr iterator, ref LSPData key, ref LSPData value)
		{
			// A loop runs while this returns true, reading key and value after each call; as C#
			// requires for ref arguments, both variables must be assigned before the first call.
			try
			{
				return Unsafe.LspIteratorNext(iterator, ref key, ref value);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Increments a native reference count. Each call must be matched by a LspDecRef, or the
		/// native object is kept alive.
		/// </summary>
		internal static void LspIncRef(IntPtr refValue)
		{
			// Each successful call here must be paired with exactly one LspDecRef on the same
			// pointer.
			try
			{
				Unsafe.LspIncRef(refValue);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Releases one reference taken with LspIncRef. The native object must not be used through
		/// this pointer after its last reference is released.
		/// </summary>
		internal static void LspDecRef(IntPtr refValue)
		{
			try
			{
				// If the native side reports an error while releasing, it is thrown here, after
				// the release call has already returned.
				Unsafe.LspDecRef(refValue);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// slotId is an int index, and the value comes back by value.
		/// </summary>
		internal static LSPData LspRefGetSlot(IntPtr refValue, int slotId)
		{
			try
			{
				return Unsafe.LspRefGetSlot(refValue, slotId);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// value is copied in by value.
		/// </summary>
		internal static void LspRefSetSlot(IntPtr refValue, int slotId, LSPData value)
		{
			try
			{
				Unsafe.LspRefSetSlot(refValue, slotId, value);
			}
			finally
			{
				CheckPendingException();
			}
		}
		
		/// <summary>
		/// Takes the type word as an IntPtr and returns its int type code.
		/// </summary>
		internal static int LspType(IntPtr typeRef)
		{
			try
			{
				return Unsafe.LspType(typeRef);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns a bool, but if the native side raises an error through the hook, the finally
		/// throws instead of returning.
		/// </summary>
		internal static bool LspCheckType(IntPtr typeRef, int expectedType)
		{
			try
			{
				return Unsafe.LspCheckType(typeRef, expectedType);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the modeler pointer that a reference belongs to.
		/// </summary>
		internal static IntPtr LspRefModeler(IntPtr refValue)
		{
			try
			{
				return Unsafe.LspRefModeler(refValue);
			}
			finally
			{
				CheckPendingException();
			}
		}

		/// <summary>
		/// Raw native imports. They are kept private so that every call goes through a wrapper that
		/// checks for a pending exception.
		/// </summary>
		private class Unsafe
		{
			/// <summary>
			/// Each import names its exported symbol through EntryPoint, so the managed method name
			/// can differ from the symbol, as it does here.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_optimizer", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsCreateSolver();

			/// <summary>
			/// The delete export takes the same pointer that hx_create_optimizer returns.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_delete_optimizer", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsDeleteSolver(IntPtr solver);

			/// <summary>
			/// Cdecl must match the export on every import. The DllImport default is StdCall on
			/// Windows x86, which would leave the stack unbalanced.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_state", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsState(IntPtr solver);

			/// <summary>
			/// Declared void, so no native return value is read after the call.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solve", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolve(IntPtr solver);

			/// <summary>
			/// Same Cdecl binding as the other imports.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_stop", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsStop(IntPtr solver);

			/// <summary>
			/// [In] byte[] parameters are copied to native memory only. The string must already
			/// carry its zero terminator, as EncodeString provides.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_save_environment", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSaveEnvironment(IntPtr solver, [In] byte[] filename);

			/// <summary>
			/// [In] marks the name as input only.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_load_environment", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsLoadEnvironment(IntPtr solver, [In] byte[] filename);

			/// <summary>
			/// Returns a raw pointer, with no marshalling beyond the pointer width.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_stats", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsStats(IntPtr solver);

			/// <summary>
			/// Returns a raw pointer, like hx_stats.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_params", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsParams(IntPtr solver);

			/// <summary>
			/// Returns a raw pointer, like hx_stats.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_best_solution", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsBestSolution(IntPtr solver);

			/// <summary>
			/// [Out] buffers are copied back after the call. This is how the second call of the
			/// two-call string protocol receives its bytes.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsToString(IntPtr solver, [Out] byte[] str, int strSize);

			/// <summary>
			/// No parameters besides the solver.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_compute_iis", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsComputeIis(IntPtr solver);

			/// <summary>
			/// Returns an int for the cause at causeIndex.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_iis_cause", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsIisCause(IntPtr solver, int causeIndex);

			/// <summary>
			/// Returns the cause count as an int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_iis_nb_causes", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsIisNbCauses(IntPtr solver);

			/// <summary>
			/// [Out] buffer, used in the same way as hx_to_string.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_iis_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsIisToString(IntPtr solver, [Out] byte[] str, int strSize);

			/// <summary>
			/// The delegate parameter is marshalled to a function pointer for the duration of the
			/// call.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_add_callback", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAddCallback(IntPtr solver, int type, CallbackHook callback, IntPtr userData);

			/// <summary>
			/// UnmanagedType.I1 marshals the result as a one-byte bool. The default four-byte BOOL
			/// would read undefined high bytes from a one-byte native return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_callback", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsRemoveCallback(IntPtr solver, int type, CallbackHook callback);

			/// <summary>
			/// The second removal overload binds a different symbol, _2, so C# overloading maps
			/// onto two separate exports.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_callback_2", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsRemoveCallback(IntPtr solver, int type, CallbackHook callback, IntPtr userData);

			/// <summary>
			/// mode is the last parameter, after userData, matching the wrapper's order.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_set_log_writer", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSetLogWriter(IntPtr solver, LogWriterHook writer, IntPtr userData, int mode);

			/// <summary>
			/// Returns a raw phase pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_add_phase", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsAddPhase(IntPtr solver);

			/// <summary>
			/// phaseId is passed as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_phase", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsPhase(IntPtr solver, int phaseId);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_phases", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbPhases(IntPtr solver);

			/// <summary>
			/// Returns a raw attrs-style pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_phase_params", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsPhaseParams(IntPtr phase);

			/// <summary>
			/// [Out] buffer for the phase text.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_phase_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsPhaseToString(IntPtr phase, [Out] byte[] str, int strSize);

			/// <summary>
			/// The name goes in through an [In] buffer, and the answer comes back through one-byte
			/// bool marshalling.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_is_defined", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsAttrsIsDefined(IntPtr attrs, [In] byte[] attrName);

			/// <summary>
			/// Returns the type code as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsAttrsType(IntPtr attrs, [In] byte[] attrName);

			/// <summary>
			/// One-byte bool return for the bool attribute.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_bool", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsAttrsGetBool(IntPtr attrs, [In] byte[] attrName);

			/// <summary>
			/// The argument is marshalled as a one-byte bool, to match the one-byte return
			/// marshalling used for the native getters.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_bool", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAttrsSetBool(IntPtr attrs, [In] byte[] attrName, [MarshalAs(UnmanagedType.I1)] bool value);

			/// <summary>
			/// 32-bit int return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsAttrsGetInt(IntPtr attrs, [In] byte[] attrName);

			/// <summary>
			/// 32-bit int argument.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAttrsSetInt(IntPtr attrs, [In] byte[] attrName, int value);

			/// <summary>
			/// The C# long is always 64 bits, so this export's return must use a 64-bit type.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_llong", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsAttrsGetLong(IntPtr attrs, [In] byte[] attrName);

			/// <summary>
			/// 64-bit argument, paired with the getter above.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_llong", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAttrsSetLong(IntPtr attrs, [In] byte[] attrName, long value);

			/// <summary>
			/// Double return, passed in its native form.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsAttrsGetDouble(IntPtr attrs, [In] byte[] attrName);

			/// <summary>
			/// Double argument, passed in its native form.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAttrsSetDouble(IntPtr attrs, [In] byte[] attrName, double value);

			/// <summary>
			/// Mixes an [In] name buffer with an [Out] result buffer in one call.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_get_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsAttrsGetString(IntPtr attrs, [In] byte[] attrName, [Out] byte[] str, int strSize);

			/// <summary>
			/// Two [In] buffers, neither with a length.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_set_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAttrsSetString(IntPtr attrs, [In] byte[] attrName, [In] byte[] value);

			/// <summary>
			/// [Out] buffer for the attrs text.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_attrs_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsAttrsToString(IntPtr attrs, [Out] byte[] str, int strSize);

			/// <summary>
			/// Solver pointer only, void return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_close", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsClose(IntPtr solver);

			/// <summary>
			/// Solver pointer only, void return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_open", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsOpen(IntPtr solver);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_is_closed", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsIsClosed(IntPtr solver);

			/// <summary>
			/// The long value crosses as 64 bits.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_constant", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateIntConstant(IntPtr solver, long value);

			/// <summary>
			/// The double value crosses unchanged.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_constant", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateDoubleConstant(IntPtr solver, double value);

			/// <summary>
			/// The hook delegate becomes a function pointer during the call.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_external_function", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateIntExternalFunction(IntPtr solver, IntNativeFunctionHook func, IntPtr userData);

			/// <summary>
			/// Same as the int variant, with the double hook type.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_external_function", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateDoubleExternalFunction(IntPtr solver, DoubleNativeFunctionHook func, IntPtr userData);

			/// <summary>
			/// ArrayNativeFunctionHook is shared with the double array export below.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_int_array_external_function", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateIntArrayExternalFunction(IntPtr solver, ArrayNativeFunctionHook func, IntPtr userData);

			/// <summary>
			/// Same hook type as the int array export, bound to its own symbol.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_double_array_external_function", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateDoubleArrayExternalFunction(IntPtr solver, ArrayNativeFunctionHook func, IntPtr userData);

			/// <summary>
			/// hx_create_expression through the _1, _2, _3 and _n forms give each arity its own
			/// symbol, matching the overloads below.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateExpression(IntPtr solver, int op);

			/// <summary>
			/// One operand, bound to the _1 symbol.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_1", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateExpression(IntPtr solver, int op, int op1);

			/// <summary>
			/// Two operands, bound to the _2 symbol.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_2", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateExpression(IntPtr solver, int op, int op1, int op2);

			/// <summary>
			/// Three operands, bound to the _3 symbol.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_3", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateExpression(IntPtr solver, int op, int op1, int op2, int op3);

			/// <summary>
			/// The array is pinned or copied only for the duration of the call. The native side
			/// must not keep the operands pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_expression_n", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCreateExpression(IntPtr solver, int op, int[] operands, int nbOperands);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_expressions", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbExpressions(IntPtr solver);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_constraints", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbConstraints(IntPtr solver);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_objectives", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbObjectives(IntPtr solver);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_decisions", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbDecisions(IntPtr solver);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_operands", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbOperands(IntPtr solver);

			/// <summary>
			/// Position in, expression id out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_constraint", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsConstraint(IntPtr solver, int constraintPos);

			/// <summary>
			/// Expression id in, nothing out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_add_constraint", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAddConstraint(IntPtr solver, int exprId);

			/// <summary>
			/// Position in, nothing out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_constraint", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsRemoveConstraint(IntPtr solver, int constraintPos);

			/// <summary>
			/// Expression id in, nothing out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_constraint_with_expr", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsRemoveConstraintWithExpr(IntPtr solver, int exprId);

			/// <summary>
			/// Position in, expression id out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_objective", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsObjective(IntPtr solver, int objectivePos);

			/// <summary>
			/// Returns the direction as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_objective_direction", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsObjectiveDirection(IntPtr solver, int objectivePos);

			/// <summary>
			/// exprId and direction are passed as plain ints.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_add_objective", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsAddObjective(IntPtr solver, int exprId, int direction);

			/// <summary>
			/// Position in, nothing out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_remove_objective", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsRemoveObjective(IntPtr solver, int objectivePos);

			/// <summary>
			/// Position in, expression id out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_decision", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsDecision(IntPtr solver, int decisionPos);

			/// <summary>
			/// [In] buffer holding the name.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expression_with_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExpressionWithName(IntPtr solver, [In] byte[] name);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_is_objective", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsExprIsObjective(IntPtr solver, int exprId);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_is_decision", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsExprIsDecision(IntPtr solver, int exprId);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_is_constraint", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsExprIsConstraint(IntPtr solver, int exprId);

			/// <summary>
			/// Returns the operator as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_operator", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprOperator(IntPtr solver, int exprId);

			/// <summary>
			/// Returns the type as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprType(IntPtr solver, int exprId);

			/// <summary>
			/// Returns the subtype as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_subtype", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprSubType(IntPtr solver, int exprId);

			/// <summary>
			/// Returns a raw attrs pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_attrs", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsExprAttrs(IntPtr solver, int exprId);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_nb_operands", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprNbOperands(IntPtr solver, int exprId);

			/// <summary>
			/// Position in, operand id out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_operand", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprOperand(IntPtr solver, int exprId, int operandPos);

			/// <summary>
			/// Four plain int-sized arguments, no buffers.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_set_operand", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsExprSetOperand(IntPtr solver, int exprId, int operandPos, int operandId);

			/// <summary>
			/// exprId and operandId are passed as plain ints.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_add_operand", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsExprAddOperand(IntPtr solver, int exprId, int operandId);

			/// <summary>
			/// No [In] attribute, but an int[] is blittable and pinned, so the native side reads
			/// the caller's array directly.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_add_operands", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsExprAddOperands(IntPtr solver, int exprId, int[] operands, int nbOperands);

			/// <summary>
			/// [Out] name buffer, with solver and exprId as leading arguments.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprName(IntPtr solver, int exprId, [Out] byte[] str, int strSize);

			/// <summary>
			/// [In] name buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_set_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsExprSetName(IntPtr solver, int exprId, [In] byte[] name);

			/// <summary>
			/// [Out] text buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_expr_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsExprToString(IntPtr solver, int exprId, [Out] byte[] str, int strSize);

			/// <summary>
			/// [Out] text buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_model_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsModelToString(IntPtr solver, [Out] byte[] str, int strSize);

			/// <summary>
			/// Returns a 64-bit threshold.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_int_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsIntObjectiveThreshold(IntPtr solver, int objectivePos);

			/// <summary>
			/// Returns a double threshold.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_double_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsDoubleObjectiveThreshold(IntPtr solver, int objectivePos);

			/// <summary>
			/// Takes a 64-bit threshold.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_set_int_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSetIntObjectiveThreshold(IntPtr solver, int objectivePos, long threshold);

			/// <summary>
			/// Takes a double threshold.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_set_double_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSetDoubleObjectiveThreshold(IntPtr solver, int objectivePos, double threshold);

			/// <summary>
			/// Returns a raw point pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_create_evaluation_point", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsCreateEvaluationPoint(IntPtr solver, int funcId);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_nb_evaluation_points", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsNbEvaluationPoints(IntPtr solver, int funcId);

			/// <summary>
			/// Returns a raw point pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsGetEvaluationPoint(IntPtr solver, int funcId, int evalPos);

			/// <summary>
			/// Returns the return type as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_return_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsEvaluationPointReturnType(IntPtr point);

			/// <summary>
			/// Returns a 64-bit value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_int_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsEvaluationPointIntReturnValue(IntPtr point);

			/// <summary>
			/// Returns a double value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_double_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsEvaluationPointDoubleReturnValue(IntPtr point);

			/// <summary>
			/// Returns a raw array pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_array_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsEvaluationPointArrayReturnValue(IntPtr point);

			/// <summary>
			/// Takes a 64-bit value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_int_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointSetIntReturnValue(IntPtr point, long retValue);

			/// <summary>
			/// Takes a double value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_double_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointSetDoubleReturnValue(IntPtr point, double retValue);

			/// <summary>
			/// The [In] long[] is read by the native side, with size giving the count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_int_array_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointSetIntArrayReturnValue(IntPtr point, [In] long[] retValues, int size);

			/// <summary>
			/// The [In] double[] is read by the native side, with size giving the count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_double_array_return_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointSetDoubleArrayReturnValue(IntPtr point, [In] double[] retValues, int size);

			/// <summary>
			/// This symbol mixes cases, nbArguments, and must be spelled exactly for the runtime to
			/// bind it.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_nbArguments", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsEvaluationPointNbArguments(IntPtr point);

			/// <summary>
			/// Position in, type code out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_argument_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsEvaluationPointArgumentType(IntPtr point, int pos);

			/// <summary>
			/// Position in, 64-bit value out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_int_argument", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsEvaluationPointIntArgument(IntPtr point, int pos);

			/// <summary>
			/// Position in, double out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_double_argument", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsEvaluationPointDoubleArgument(IntPtr point, int pos);

			/// <summary>
			/// Position and 64-bit value in.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_int_argument", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointSetIntArgument(IntPtr point, int pos, long value);

			/// <summary>
			/// Position and double in.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_set_double_argument", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointSetDoubleArgument(IntPtr point, int pos, double value);

			/// <summary>
			/// 64-bit value in, no position.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_add_int_argument", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointAddIntArgument(IntPtr point, long value);

			/// <summary>
			/// Double value in, no position.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_evaluation_point_add_double_argument", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsEvaluationPointAddDoubleArgument(IntPtr point, double value);

			/// <summary>
			/// Returns the status as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_status", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsSolutionStatus(IntPtr solution);

			/// <summary>
			/// Solution pointer only.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_clear", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolutionClear(IntPtr solution);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_is_violated", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsSolutionIsViolated(IntPtr solution, int exprId);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_is_undefined", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsSolutionIsUndefined(IntPtr solution, int exprId);

			/// <summary>
			/// Returns a 64-bit bound.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_int_objective_bound", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsSolutionIntObjectiveBound(IntPtr solution, int objectivePos);

			/// <summary>
			/// Returns a double bound.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_double_objective_bound", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsSolutionDoubleObjectiveBound(IntPtr solution, int objectivePos);

			/// <summary>
			/// Returns a double gap.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_objective_gap", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsSolutionObjectiveGap(IntPtr solution, int objectivePos);

			/// <summary>
			/// Returns a 64-bit value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_int_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsSolutionIntValue(IntPtr solution, int exprId);

			/// <summary>
			/// Returns a double value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_double_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsSolutionDoubleValue(IntPtr solution, int exprId);
			
			/// <summary>
			/// LSInterval is returned by value, so its managed layout must match the native
			/// structure exactly.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_interval_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSInterval LsSolutionIntervalValue(IntPtr solution, int exprId);
			
			/// <summary>
			/// Returns a raw collection pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsSolutionCollectionValue(IntPtr solution, int exprId);

			/// <summary>
			/// Returns a raw array pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_array_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsSolutionArrayValue(IntPtr solution, int exprId);

			/// <summary>
			/// Takes a 64-bit value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_set_int_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolutionSetIntValue(IntPtr solution, int exprId, long value);

			/// <summary>
			/// Takes a double value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_set_double_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolutionSetDoubleValue(IntPtr solution, int exprId, double value);

			/// <summary>
			/// The interval is passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_set_interval_value", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolutionSetIntervalValue(IntPtr solution, int exprId, LSInterval value);

			/// <summary>
			/// exprId selects which collection value is cleared.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_clear", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolutionCollectionClear(IntPtr solution, int exprId);

			/// <summary>
			/// The parameter is named val here and value in the wrapper, which makes no difference
			/// to marshalling.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_solution_collection_add", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsSolutionCollectionAdd(IntPtr solution, int exprId, long val);

			/// <summary>
			/// The interval goes by value, followed by an [Out] buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_interval_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsIntervalToString(LSInterval interval, [Out] byte[] str, int strSize);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_count", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCollectionCount(IntPtr collection);

			/// <summary>
			/// Position in, 64-bit value out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_get", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsCollectionGet(IntPtr collection, int pos);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_contains", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCollectionContains(IntPtr collection, long value);

			/// <summary>
			/// [Out] on a blittable long[] still pins it; the attribute records that data flows
			/// back.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_copy", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsCollectionCopy(IntPtr collection, [Out] long[] output, int size);

			/// <summary>
			/// [Out] text buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_collection_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsCollectionToString(IntPtr collection, [Out] byte[] str, int strSize);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_count", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsArrayCount(IntPtr array);

			/// <summary>
			/// Returns the element type as a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsArrayType(IntPtr array);

			/// <summary>
			/// Position in, 64-bit value out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsArrayGetInt(IntPtr array, int pos);

			/// <summary>
			/// Position in, double out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsArrayGetDouble(IntPtr array, int pos);
			
			/// <summary>
			/// Position in, interval out by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_interval", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSInterval LsArrayGetInterval(IntPtr array, int pos);

			/// <summary>
			/// Position in, nested array pointer out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_array", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsArrayGetArray(IntPtr array, int pos);

			/// <summary>
			/// Position in, collection pointer out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_get_collection", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsArrayGetCollection(IntPtr array, int pos);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_is_undefined", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsArrayIsUndefined(IntPtr array, int pos);

			/// <summary>
			/// [Out] long[] filled by the native side.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_copy_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArrayCopyInt(IntPtr array, [Out] long[] output, int size);
			
			/// <summary>
			/// [Out] double[] filled by the native side.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_copy_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArrayCopyDouble(IntPtr array, [Out] double[] output, int size);
			
			/// <summary>
			/// Takes a 64-bit value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_add_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArrayAddInt(IntPtr array, long value);

			/// <summary>
			/// Takes a double value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_add_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArrayAddDouble(IntPtr array, double value);

			/// <summary>
			/// Takes an interval by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_add_interval", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArrayAddInterval(IntPtr array, LSInterval value);

			/// <summary>
			/// Position and 64-bit value in.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_set_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArraySetInt(IntPtr array, int pos, long value);

			/// <summary>
			/// Position and double in.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_set_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArraySetDouble(IntPtr array, int pos, double value);
			
			/// <summary>
			/// Position and interval in.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_set_interval", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArraySetInterval(IntPtr array, int pos, LSInterval interval);

			/// <summary>
			/// Array pointer only.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_clear", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LsArrayClear(IntPtr array);

			/// <summary>
			/// [Out] text buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_array_to_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsArrayToString(IntPtr array, [Out] byte[] str, int strSize);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_count", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsArgumentsCount(IntPtr arguments);

			/// <summary>
			/// Position in, type code out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsArgumentsType(IntPtr arguments, int pos);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_is_undefined", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsArgumentsIsUndefined(IntPtr arguments, int pos);

			/// <summary>
			/// Position in, 64-bit value out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_int", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LsArgumentsGetInt(IntPtr arguments, int pos);

			/// <summary>
			/// Position in, double out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_double", CallingConvention = CallingConvention.Cdecl)]
			internal static extern double LsArgumentsGetDouble(IntPtr arguments, int pos);

			/// <summary>
			/// Position in, interval out by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_interval", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSInterval LsArgumentsGetInterval(IntPtr arguments, int pos);

			/// <summary>
			/// Position in, array pointer out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_array", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsArgumentsGetArray(IntPtr arguments, int pos);

			/// <summary>
			/// Position in, collection pointer out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_arguments_get_collection", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsArgumentsGetCollection(IntPtr arguments, int pos);

			/// <summary>
			/// No arguments; returns a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_version_code", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LsVersionCode();

			/// <summary>
			/// No arguments; returns a raw pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_globals", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LsGlobals();

			/// <summary>
			/// The check exports each return a one-byte bool for the solver.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_paused_or_stopped", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckPausedOrStopped(IntPtr solver);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_modeling_or_stopped", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckModelingOrStopped(IntPtr solver);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_not_running", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckNotRunning(IntPtr solver);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_modeling", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckModeling(IntPtr solver);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_stopped", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckStopped(IntPtr solver);

			/// <summary>
			/// One-byte bool return for an expression id.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_expr_index", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckExprIndex(IntPtr solver, int exprId);

			/// <summary>
			/// One-byte bool return, with the expected types as an int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_expr_subtype", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckExprSubType(IntPtr solver, int exprId, int expectedTypes);

			/// <summary>
			/// One-byte bool return, with the expected operator as an int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hx_check_operator", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckOperator(IntPtr solver, int exprId, int expectedOperator);

			// Modeler

			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_modeler", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LspCreateModeler();

			/// <summary>
			/// Takes the modeler pointer returned by hxm_create_modeler.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_delete_modeler", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspDeleteModeler(IntPtr modeler);

			/// <summary>
			/// Both hook delegates become function pointers during the call.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_set_std_stream", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspSetStdStream(IntPtr modeler, int fd, StreamWriterHook writer, StreamFlusherHook flusher, IntPtr userData);

			/// <summary>
			/// LSPData is returned by value. Its managed layout must match the native value type
			/// exactly, like LSInterval.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_module", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateModule(IntPtr modeler, [In] byte[] moduleName);

			/// <summary>
			/// [In] name buffer, LSPData returned by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_get_module", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspGetModule(IntPtr modeler, [In] byte[] moduleName);

			/// <summary>
			/// [In] path buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_add_module_lookup_path", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspAddModuleLookupPath(IntPtr modeler, [In] byte[] path);

			/// <summary>
			/// Modeler pointer only.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_clear_module_lookup_paths", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspClearModuleLookupPaths(IntPtr modeler);

			/// <summary>
			/// Two [In] buffers, LSPData returned by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_load_module_from_file", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspLoadModule(IntPtr modeler, [In] byte[] moduleName, [In] byte[] filename);

			/// <summary>
			/// [In] name buffer, LSPData returned by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_get", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspModuleGet(IntPtr module, [In] byte[] varName);

			/// <summary>
			/// [In] name buffer, LSPData passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_set", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspModuleSet(IntPtr module, [In] byte[] varName, LSPData data);

			/// <summary>
			/// The explicit strSize lets args hold zero-separated items.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_run", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspModuleRun(IntPtr module, IntPtr solverRef, [In] byte[] args, int strSize);

			/// <summary>
			/// Same argument layout as hxm_module_run, without the solver reference.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_run_main", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspModuleRunMain(IntPtr module, [In] byte[] args, int strSize);

			/// <summary>
			/// No [Out] here, unlike hx_to_string; pinning the blittable array still lets the fill
			/// call write into it.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_module_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspModuleName(IntPtr module, byte[] str, int strSize);

			/// <summary>
			/// Returns the map as LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_map", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateMap(IntPtr modeler);

			/// <summary>
			/// One-byte bool return, with the key passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_is_defined", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspMapIsDefined(IntPtr map, LSPData key);

			/// <summary>
			/// Key passed by value, value returned by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_get", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspMapGet(IntPtr map, LSPData key);
			
			/// <summary>
			/// Key and value both passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_set", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspMapSet(IntPtr map, LSPData key, LSPData value);
			
			/// <summary>
			/// Value passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_add", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspMapAdd(IntPtr map, LSPData data);
			
			/// <summary>
			/// Map pointer only.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_clear", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspMapClear(IntPtr map);

			/// <summary>
			/// Returns a 64-bit count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_map_count", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LspMapCount(IntPtr map);

			/// <summary>
			/// Returns LSPData, unlike hx_create_optimizer, which returns a raw pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_optimizer", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateSolver(IntPtr modeler);

			/// <summary>
			/// solverRef pointer only.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_optimizer_reset", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspSolverReset(IntPtr solverRef);

			/// <summary>
			/// Returns LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_optimizer_handle", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspSolverHandle(IntPtr solverRef);

			/// <summary>
			/// Handle pointer and int id in, LSPData out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_expr", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateExpr(IntPtr handleRef, int exprId);

			/// <summary>
			/// Returns an int id.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_expr_index", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspExprIndex(IntPtr exprRef);

			/// <summary>
			/// Returns LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_expr_handle", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspExprHandle(IntPtr exprRef);

			/// <summary>
			/// Returns a raw pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_handle_optimizer", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LspHandleSolver(IntPtr handleRef);

			/// <summary>
			/// Binds the _2 variant, the one that takes an explicit length.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_string_2", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateString(IntPtr modeler, [In] byte[] str, int strSize);

			/// <summary>
			/// [Out] buffer, used with the two-call protocol.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspGetString(IntPtr strRef, [Out] byte[] str, int destSize);

			/// <summary>
			/// [In] name buffer, with the hook delegate marshalled to a function pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_function", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateFunction(IntPtr modeler, [In] byte[] funcName, LSPFunctionHook function,
					IntPtr userData);

			/// <summary>
			/// SizeParamIndex = 2 tells the marshaller that nbArgs (parameter 2, counting from 0)
			/// gives the array length.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_function_call", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspFunctionCall(IntPtr function, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] LSPData[] args, int nbArgs);

			/// <summary>
			/// [Out] name buffer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_function_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspFunctionName(IntPtr function, [Out] byte[] str, int destSize);

			/// <summary>
			/// LSPData passed in and returned by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_get_class", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspGetClass(LSPData data);

			/// <summary>
			/// Pinned byte[] buffer with no [Out].
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassName(IntPtr clazz, byte[] str, int strSize);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_is_final", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspClassIsFinal(IntPtr clazz);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_has_super_class", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspClassHasSuperClass(IntPtr clazz);

			/// <summary>
			/// Returns LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_super_class", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspClassSuperClass(IntPtr clazz);

			/// <summary>
			/// One-byte bool return, with two raw class pointers.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_is_subclass_of", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspClassIsSubclassOf(IntPtr clazz, IntPtr parent);

			/// <summary>
			/// One-byte bool return, with the candidate passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_is_instance_of", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspClassIsInstanceOf(IntPtr clazz, LSPData data);

			/// <summary>
			/// Void return; any outcome besides success comes through the hook.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_check_class_instance", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspCheckClassInstance(IntPtr clazz, LSPData value);

			/// <summary>
			/// No MarshalAs on args here; the default for an array parameter is still a pointer to
			/// its first element.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_new_instance", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspClassNewInstance(IntPtr clazz, LSPData[] args, int nbArgs);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_nb_members", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassNbMembers(IntPtr clazz);

			/// <summary>
			/// Returns the enum by value; its underlying type sets how many bytes are read.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPMemberType LspClassMemberType(IntPtr clazz, int memberId);

			/// <summary>
			/// Pinned byte[] buffer with no [Out].
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassMemberName(IntPtr clazz, int memberId, byte[] dest, int destSize);

			/// <summary>
			/// Name buffer in, int out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_find_member", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassFindMember(IntPtr clazz, byte[] memberName);

			/// <summary>
			/// Name buffer in, int out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_id", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassMemberId(IntPtr clazz, byte[] memberName);

			/// <summary>
			/// Returns LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_method", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspClassMemberMethod(IntPtr clazz, int memberId);

			/// <summary>
			/// Returns a plain int.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_slot", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassMemberSlot(IntPtr clazz, int memberId);

			/// <summary>
			/// LSPData returned by value, with obj as a raw pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_get_property", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspClassMemberGetProperty(IntPtr clazz, int memberId, IntPtr obj);

			/// <summary>
			/// Value passed by value, with obj as a raw pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_set_property", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspClassMemberSetProperty(IntPtr clazz, int memberId, IntPtr obj, LSPData value);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_member_is_readonly_property", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspClassMemberIsReadOnlyProperty(IntPtr clazz, int memberId);

			/// <summary>
			/// Void return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_check_class_property", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspCheckClassProperty(IntPtr clazz, int memberId);

			/// <summary>
			/// Returns a plain int count.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_nb_static_members", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassNbStaticMembers(IntPtr clazz);

			/// <summary>
			/// Pinned byte[] buffer with no [Out].
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_static_member_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassStaticMemberName(IntPtr clazz, int staticMemberId,
					byte[] dest, int destSize);

			/// <summary>
			/// Name buffer in, int out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_find_static_member", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassFindStaticMember(IntPtr clazz, byte[] staticMemberName);

			/// <summary>
			/// Name buffer in, int out.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_static_member_id", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspClassStaticMemberId(IntPtr clazz, byte[] staticMemberName);

			/// <summary>
			/// Returns LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_get_static_member", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspClassGetStaticMember(IntPtr clazz, int staticMemberId);

			/// <summary>
			/// Value passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_class_set_static_member", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspClassSetStaticMember(IntPtr clazz, int staticMemberId, LSPData value);

			/// <summary>
			/// Returns the iterator as LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_create_iterator", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateIterator(IntPtr map);

			/// <summary>
			/// key and value are passed by reference, so the native side writes the current entry
			/// directly into the caller's variables.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_iterator_next", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspIteratorNext(IntPtr iterator, ref LSPData key, ref LSPData value);

			/// <summary>
			/// Void return; the wrapper pairs it with the pending-error check.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_inc_ref", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspIncRef(IntPtr refValue);

			/// <summary>
			/// Void return, paired with hxm_inc_ref.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_dec_ref", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspDecRef(IntPtr refValue);

			/// <summary>
			/// Returns LSPData by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_ref_get_slot", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspRefGetSlot(IntPtr refValue, int slotId);

			/// <summary>
			/// Value passed by value.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_ref_set_slot", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspRefSetSlot(IntPtr refValue, int slotId, LSPData value);
			
			/// <summary>
			/// Returns a plain int type code.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspType(IntPtr typeRef);

			/// <summary>
			/// One-byte bool return.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_check_type", CallingConvention = CallingConvention.Cdecl)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspCheckType(IntPtr typeRef, int expectedType);

			/// <summary>
			/// Returns a raw modeler pointer.
			/// </summary>
			[DllImport(LIBRARY_NAME, EntryPoint = "hxm_ref_modeler", CallingConvention = CallingConvention.Cdecl)]
			internal static extern IntPtr LspRefModeler(IntPtr refValue);
		}

		//---------------------------------------------------------------------
		// GARLERA NATIVE FUNCTIONS HOOK
		// Definition of native C++ function signatures mapping the .NET functions to be called in the optimizer
		//---------------------------------------------------------------------
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate long IntNativeFunctionHook(IntPtr solver, IntPtr arguments, IntPtr userData);
		/// <summary>
		/// Cdecl is required here. A mismatch with the native calling convention would corrupt the
		/// stack on every callback.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate double DoubleNativeFunctionHook(IntPtr solver, IntPtr arguments, IntPtr userData);
		/// <summary>
		/// Has no return value; its output goes through the result pointer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void ArrayNativeFunctionHook(IntPtr solver, IntPtr arguments, IntPtr result, IntPtr userData);
		/// <summary>
		/// type is marshalled as the LSCallbackType enum, so the enum's underlying size must match
		/// the native parameter.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void CallbackHook(IntPtr solver, LSCallbackType type, IntPtr userData);
		/// <summary>
		/// The message arrives as length bytes with SizeParamIndex = 2. It is copied into a managed
		/// array and is not zero-terminated.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void LogWriterHook(IntPtr solver, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] message, int length, IntPtr userData);
		/// <summary>
		/// Called from native code with nbArgs values, where nbArgs is parameter 2. The returned
		/// LSPData is copied back by value.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate LSPData LSPFunctionHook(IntPtr modeler, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] LSPData[] args, int nbArgs, IntPtr userData);
		/// <summary>
		/// Same message layout as LogWriterHook: length bytes copied into a managed array, with the
		/// modeler pointer first.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void StreamWriterHook(IntPtr modeler, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] message, int length, IntPtr userData);
		/// <summary>
		/// Takes only the modeler pointer and userData, so it carries no data of its own.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void StreamFlusherHook(IntPtr modeler, IntPtr userData);
		/// <summary>
		/// The strings are marshalled as LPStr from native char pointers. externalData is only
		/// meaningful for ExternalException, where it carries a GCHandle.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void ExceptionHook(LSErrorCode errCode,
			[MarshalAs(UnmanagedType.LPStr)] string msg,
			[MarshalAs(UnmanagedType.LPStr)] string fileName,
			[MarshalAs(UnmanagedType.LPStr)] string funcName,
			int lineNo, IntPtr externalData, IntPtr userData);

		/// <summary>
		/// Declared outside Unsafe and called directly. It runs once from the static constructor,
		/// before any hook exists to report errors.
		/// </summary>
		[DllImport(LIBRARY_NAME, EntryPoint = "hx_set_exception_callback", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetExceptionCallback(ExceptionHook callback, IntPtr userData);

		/// <summary>
		/// reason is passed as raw bytes. exdata travels to the exception hook as externalData.
		/// </summary>
		[DllImport(LIBRARY_NAME, EntryPoint = "hx_interrupt", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Interrupt([In] byte[] reason, IntPtr exdata);

		/// <summary>
		/// ThreadStatic keeps errors from concurrent native calls on different threads from
		/// overwriting each other. Each thread sees only its own pending error.
		/// </summary>
		[ThreadStatic]
		private static Exception PendingException;
		/// <summary>
		/// Holds the hook delegate alive for the process lifetime. See the static constructor.
		/// </summary>
		private static readonly ExceptionHook exceptionHook;

		// Default hook storing the error raised on the native side so that it is rethrown once the native call returns
		private static void DefaultExceptionHandler(LSErrorCode errCode,
			[MarshalAs(UnmanagedType.LPStr)] string msg,
			[MarshalAs(UnmanagedType.LPStr)] string fileName,
			[MarshalAs(UnmanagedType.LPStr)] string funcName,
			int lineNo, IntPtr externalData, IntPtr userData)
		{
			// For ExternalException, externalData is a GCHandle to a managed exception that was
			// thrown earlier. The handle must still be allocated when this runs. This method
			// neither frees it nor checks its type beyond the cast.
			if (errCode == LSErrorCode.ExternalException)
				PendingException = (Exception) GCHandle.FromIntPtr(externalData).Target;
			else
				PendingException = new LSException(errCode, fileName, lineNo, funcName, msg);
		}
	}
}
