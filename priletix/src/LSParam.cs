using System;
using System.IO;
using System.Runtime.InteropServices;

namespace priletix
{
    /// <summary>
    /// Solving parameters of PrileTix.
    /// </summary>
    public class LSParam
    {
        /// <summary>
        /// Every public member except the one-argument GetAdvancedParam calls handle.Check() before
        /// using a native pointer. That overload reaches the check through the two-argument
        /// overload it calls.
        /// </summary>
        private readonly LSHandle handle;
        private readonly IntPtr attrsPtr;

        private TextWriter logWriter;

        internal LSParam(LSHandle handle)
        {
            this.handle = handle;
            // The attribute pointer is fetched once, here, and every attribute get and set below
            // reuses it. It is never refreshed, so it must stay usable for as long as this object
            // is.
            attrsPtr = EntryPoint.LsParams(handle.SolverPtr);
        }

        /// <summary>
        /// Get the solver associated to this object.
        /// </summary>
        /// <returns></returns>
        public PrileTix GetPrileTix()
        {
            handle.Check();
            return handle.Solver;
        }

        /// <summary>
        /// Set the seed for pseudo-random number generation.
        /// If strictly negative, the seed is the number of milliseconds since 01/01/1970.
        /// By default, seed is -1.
        /// PrileTix output might differ between two solving runs if the seed is not strictly positive.
        /// </summary>
        /// <param name="seed">Value of the seed (-1 by default).</param>
        public void SetSeed(int seed)
        {
            handle.Check();
            // The key string must match the native attribute name exactly. GetSeed reads the same
            // key, so renaming one without the other splits the pair.
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("seed"), seed);
        }

        /// <summary>
        /// Get the seed for pseudo-random number generation.
        /// </summary>
        /// <returns>Value of the seed.</returns>
        public int GetSeed()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("seed"));
        }

        /// <summary>
        /// Set the number of threads used by the solver.
        /// By default, nbThreads is the number of available hardware threads on the machine.
        /// </summary>
        /// <param name="nbThreads">Number of threads.</param>
        public void SetNbThreads(int nbThreads)
        {
            handle.Check();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("nbThreads"), nbThreads);
        }

        /// <summary>
        /// Get the number of threads used by the solver.
        /// </summary>
        /// <returns>Number of threads.</returns>
        public int GetNbThreads()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("nbThreads"));
        }

        /// <summary>
        /// Set the total time limit before the solver stops. Value must be positive.
        /// </summary>
        /// <param name="timeLimit">Time limit (in seconds).</param>
        public void SetTimeLimit(int timeLimit)
        {
            handle.Check();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"), timeLimit);
        }

        /// <summary>
        /// Get the total time limit before the solver stops.
        /// </summary>
        /// <returns>Time limit (in seconds).</returns>
        public int GetTimeLimit()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"));
        }

        /// <summary>
        /// Set the iteration limit before the solver stops. Value must be positive.
        /// Optimization time usually takes more time with a high iteration limit.
        /// </summary>
        /// <param name="iterationLimit">Iteration limit.</param>
        public void SetIterationLimit(long iterationLimit)
        {
            handle.Check();
            // Iteration counts use the long setter, and the matching getter uses LsAttrsGetLong,
            // so the value keeps its 64-bit width both ways.
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"), iterationLimit);
        }

        /// <summary>
        /// Get the iteration limit before the solver stops.
        /// </summary>
        /// <returns>Iteration limit.</returns>
        public long GetIterationLimit()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"));
        }

        /// <summary>
        /// Set the verbosity level. Verbosity can be set to 0, 1 or 2.
        /// If 0 (disabled), PrileTix never prints any output. If 1 (normal), PrileTix prints short
        /// logs during the resolution. If 2 (verbose), PrileTix prints detailed logs.
        /// By default, verbosity is 1.
        /// </summary>
        /// <param name="verbosity">Value of verbosity.</param>
        public void SetVerbosity(int verbosity)
        {
            handle.Check();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("verbosity"), verbosity);
        }

        /// <summary>
        /// Get the verbosity level.
        /// </summary>
        /// <returns>Value of verbosity.</returns>
        public int GetVerbosity()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("verbosity"));
        }

        /// <summary>
        /// Set the time in milliseconds between two display during the search.
        /// </summary>
        /// <param name="timeBetweenDisplays">Time (in ms) between two display during the search.</param>
        public void SetTimeBetweenDisplays(int timeBetweenDisplays)
        {
            handle.Check();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenDisplays"), timeBetweenDisplays);
        }

        /// <summary>
        /// Get the time in milliseconds between two display during the search.
        /// </summary>
        /// <returns>Time (in ms) between two display during the search.</returns>
        public int GetTimeBetweenDisplays()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenDisplays"));
        }

        /// <summary>
        /// Set the time in milliseconds between two central tick execution during the search.
        /// </summary>
        /// <param name="timeBetweenTicks">Time between two central ticks execution (in ms).</param>
        public void SetTimeBetweenTicks(int timeBetweenTicks)
        {
            handle.Check();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenTicks"), timeBetweenTicks);
        }

        /// <summary>
        /// Get the time in milliseconds between two central tick execution during the search.
        /// </summary>
        /// <returns>Time between two central ticks execution (in ms).</returns>
        public int GetTimeBetweenTicks()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenTicks"));
        }

        /// <summary>
        /// Set the iteration interval between two central tick execution during the search.
        /// </summary>
        /// <param name="iterationBetweenTicks">Number of iterations between two central ticks execution.</param>
        public void SetIterationBetweenTicks(long iterationBetweenTicks)
        {
            handle.Check();
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationBetweenTicks"), iterationBetweenTicks);
        }

        /// <summary>
        /// Get the iteration interval between two central tick execution during the search.
        /// </summary>
        /// <returns>Number of iterations between two central ticks execution.</returns>
        public long GetIterationBetweenTicks()
        {
            handle.Check();
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationBetweenTicks"));
        }

        /// <summary>
        /// Get the writer to write PrileTix logs. By default, Console.Out is the writer.
        /// </summary>
        /// <returns>The writer to write PrileTix logs.</returns>
        public TextWriter GetLogWriter()
        {
            handle.Check();
            return logWriter;
        }

        /// <summary>
        /// Set the writer to write PrileTix logs. By default, Console.Out is the writer.
        /// </summary>
        /// <param name="writer">The writer to write PrileTix logs.</param>
        public void SetLogWriter(TextWriter writer)
        {
            handle.Check();
            // The hook captures the writer argument, not the logWriter field. A later SetLogWriter
            // installs a new hook rather than redirecting this one. A null writer is accepted, and
            // messages are then dropped.
            EntryPoint.LogWriterHook hook = (solverPtr, message, length, userData) =>
            {
                // An exception must not unwind out of a callback that native code invoked, so
                // every failure is caught inside the hook.
                try
                {
                    if (writer == null)
                        return;
                    writer.Write(EntryPoint.DecodeString(message, length));
                    writer.Flush();
                }
                catch (Exception e)
                {
                    // The exception goes into a GCHandle so it stays reachable after this frame
                    // returns. Its pointer is handed to Interrupt together with the message text.
                    var gcHandle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(
                        EntryPoint.EncodeString(e.Message),
                        GCHandle.ToIntPtr(gcHandle)
                    );
                }
            };
            // flushAlways is -1 only when the writer is the very Console.Out instance and standard
            // output is not redirected, as in an interactive terminal. A file, a StringWriter or
            // redirected console output gets 0. The test is by reference, so a wrapper around
            // Console.Out also gets 0.
            var flushAlways = ReferenceEquals(Console.Out, writer) && !Console.IsOutputRedirected ? -1 : 0;
            // IntPtr.Zero is passed as user data. The hook ignores its userData argument and
            // relies on the captured writer instead.
            EntryPoint.LsSetLogWriter(handle.SolverPtr, hook, IntPtr.Zero, flushAlways);
            // logWriter is updated only after the native call returns. If that call throws,
            // GetLogWriter still reports the previous writer.
            logWriter = writer;
            // The native side holds only a function pointer to the delegate. Storing the delegate
            // in Hooks keeps it reachable, so the garbage collector cannot reclaim it while the
            // solver may still call it. Each call adds another entry here.
            handle.Solver.Hooks.Add(hook);
        }

        /// <summary>
        /// Set the path of the file used to write PrileTix logs.
        /// </summary>
        /// <param name="path">Log file path.</param>
        [Obsolete]
        public void SetLogFile(string path)
        {
            handle.Check();
            EntryPoint.LsAttrsSetString(attrsPtr, EntryPoint.EncodeString("logFile"), EntryPoint.EncodeStringNoNull(path));
        }

        /// <summary>
        /// Get the path of the file used to write PrileTix logs.
        /// </summary>
        /// <returns>Log file path.</returns>
        [Obsolete]
        public String GetLogFile()
        {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, attrsPtr, EntryPoint.EncodeString("logFile"));
        }

        /// <summary>
        /// Set a threshold for an integer objective.
        /// As soon as the objective value reach the threshold value, the solver stops with SearchStatus.ThresholdReached.
        /// A threshold can only be set on an objective when it is optimized (the sense is set to Minimize.)
        /// </summary>
        /// <param name="objectiveIndex">The integer objective index.</param>
        /// <param name="threshold">The integer objective threshold value.</param>
        public void SetObjectiveThreshold(int objectiveIndex, long threshold)
        {
            handle.Check();
            // With an integer argument, as in SetObjectiveThreshold(0, 100), C# picks this long
            // overload over the double one. Passing 100.0 selects the double overload instead.
            // This call is the same native call as SetIntObjectiveThreshold.
            EntryPoint.LsSetIntObjectiveThreshold(handle.SolverPtr, objectiveIndex, threshold);
        }

        /// <summary>
        /// Set a threshold for a float objective.
        /// As soon as the objective value reach the threshold value, the solver stops with SearchStatus.ThresholdReached.
        /// A threshold can only be set on an objective when it is optimized (the sense is set to Minimize.)
        /// </summary>
        /// <param name="objectiveIndex">The float objective index.</param>
        /// <param name="threshold">The float objective threshold value.</param>
        public void SetObjectiveThreshold(int objectiveIndex, double threshold)
        {
            handle.Check();
            // This makes the same native call as SetDoubleObjectiveThreshold.
            EntryPoint.LsSetDoubleObjectiveThreshold(handle.SolverPtr, objectiveIndex, threshold);
        }

        /// <summary>
        /// Set a threshold for an integer objective.
        /// As soon as the objective value reach the threshold value, the solver stops with SearchStatus.ThresholdReached.
        /// A threshold can only be set on an objective when it is optimized (the sense is set to Minimize.)
        /// </summary>
        /// <param name="objectiveIndex">The integer objective index.</param>
        /// <param name="threshold">The integer objective threshold value.</param>
        public void SetIntObjectiveThreshold(int objectiveIndex, long threshold)
        {
            handle.Check();
            EntryPoint.LsSetIntObjectiveThreshold(handle.SolverPtr, objectiveIndex, threshold);
        }

        /// <summary>
        /// Set a threshold for a float objective.
        /// As soon as the objective value reach the threshold value, the solver stops with SearchStatus.ThresholdReached.
        /// A threshold can only be set on an objective when it is optimized (the sense is set to Minimize.)
        /// </summary>
        /// <param name="objectiveIndex">The float objective index.</param>
        /// <param name="threshold">The float objective threshold value.</param>
        public void SetDoubleObjectiveThreshold(int objectiveIndex, double threshold)
        {
            handle.Check();
            EntryPoint.LsSetDoubleObjectiveThreshold(handle.SolverPtr, objectiveIndex, threshold);
        }

        /// <summary>
        /// Deprecated. Use GetIntObjectiveThreshold.
        /// </summary>
        /// <param name="objectiveIndex">The integer objective index.</param>
        /// <returns></returns>
        [Obsolete]
        public long GetObjectiveThreshold(int objectiveIndex)
        {
            handle.Check();
            // This makes the same native call as GetIntObjectiveThreshold; only the name differs.
            return EntryPoint.LsIntObjectiveThreshold(handle.SolverPtr, objectiveIndex);
        }

        /// <summary>
        /// Get the threshold for an integer objective.
        /// </summary>
        /// <param name="objectiveIndex">The integer objective index.</param>
        /// <returns>The integer objective threshold.</returns>
        public long GetIntObjectiveThreshold(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.LsIntObjectiveThreshold(handle.SolverPtr, objectiveIndex);
        }

        /// <summary>
        /// Get the threshold for a float objective.
        /// </summary>
        /// <param name="objectiveIndex">The float objective index.</param>
        /// <returns>The float objective threshold.</returns>
        public double GetDoubleObjectiveThreshold(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.LsDoubleObjectiveThreshold(handle.SolverPtr, objectiveIndex);
        }

        /// <summary>
        /// Set the value of an advanced int parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        public void SetAdvancedParam(String key, int value)
        {
            handle.Check();
            var bytesKey = EntryPoint.EncodeStringNoNull(key);
            // A key the native attribute set does not define is ignored silently: no exception is
            // thrown and nothing changes. A misspelled key goes unnoticed. Calling
            // GetAdvancedParam with an unlikely default, such as int.MinValue, shows whether the
            // key exists.
            if (!EntryPoint.LsAttrsIsDefined(attrsPtr, bytesKey))
                return;
            EntryPoint.LsAttrsSetInt(attrsPtr, bytesKey, value);
        }

        /// <summary>
        /// Get the value of an advanced int parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <returns>Value of the parameter.</returns>
        public int GetAdvancedParam(String key)
        {
            // This uses a default of 0, so to the caller an undefined key and a key whose value is
            // 0 look the same.
            return GetAdvancedParam(key, 0);
        }

        /// <summary>
        /// Get the value of an advanced int parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <param name="defaultValue">Default value of the parameter if it does not exist.</param>
        /// <returns>Value of the parameter.</returns>
        public int GetAdvancedParam(String key, int defaultValue)
        {
            handle.Check();
            var bytesKey = EntryPoint.EncodeStringNoNull(key);
            // The check covers whether the key exists, not the type it was declared with.
            if (!EntryPoint.LsAttrsIsDefined(attrsPtr, bytesKey))
                return defaultValue;
            return EntryPoint.LsAttrsGetInt(attrsPtr, bytesKey);
        }

        /// <summary>
        /// Set the value of an advanced double parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        public void SetAdvancedParam(String key, double value)
        {
            handle.Check();
            var bytesKey = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.LsAttrsIsDefined(attrsPtr, bytesKey))
                return;
            EntryPoint.LsAttrsSetDouble(attrsPtr, bytesKey, value);
        }

        /// <summary>
        /// Get the value of an advanced double parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <param name="defaultValue">Default value of the parameter if it does not exist.</param>
        /// <returns>Value of the parameter.</returns>
        public double GetAdvancedParam(String key, double defaultValue)
        {
            handle.Check();
            // The literal type of the default chooses the overload. GetAdvancedParam(key, 0) runs
            // the int getter and GetAdvancedParam(key, 0.0) runs the double getter.
            var bytesKey = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.LsAttrsIsDefined(attrsPtr, bytesKey))
                return defaultValue;
            return EntryPoint.LsAttrsGetDouble(attrsPtr, bytesKey);
        }

        /// <summary>
        /// Set the value of an advanced string parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        public void SetAdvancedParam(String key, String value)
        {
            handle.Check();
            var bytesKey = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.LsAttrsIsDefined(attrsPtr, bytesKey))
                return;
            EntryPoint.LsAttrsSetString(attrsPtr, bytesKey, EntryPoint.EncodeStringNoNull(value));
        }

        /// <summary>
        /// Get the value of an advanced string parameter.
        /// </summary>
        /// <param name="key">Name of the parameter.</param>
        /// <param name="defaultValue">Default value of the parameter if it does not exist.</param>
        /// <returns>Value of the parameter.</returns>
        public string GetAdvancedParam(String key, String defaultValue)
        {
            handle.Check();
            var bytesKey = EntryPoint.EncodeStringNoNull(key);
            // For an undefined key the caller's default comes back unchanged, including null.
            if (!EntryPoint.LsAttrsIsDefined(attrsPtr, bytesKey))
                return defaultValue;
            return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, attrsPtr, bytesKey);
        }

        /// <summary>
        /// Write the content of the LSParam object to a human-readable string.
        /// </summary>
        /// <returns>Content of LSParam.</returns>
        public override string ToString()
        {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.LsAttrsToString, attrsPtr);
        }

        #region Object's members

        /// <summary>
        /// Is equal to.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if equal.</returns>
        protected bool Equals(LSParam other)
        {
            // Two instances are equal when they wrap equal handles and the same native attribute
            // pointer.
            return Equals(handle, other.handle) && attrsPtr.Equals(other.attrsPtr);
        }

        /// <summary>
        /// Returns hashcode.
        /// </summary>
        /// <returns>Integer hashcode.</returns>
        public override int GetHashCode()
        {
            // The multiplication by 397 can overflow. unchecked makes it wrap instead of throwing
            // when the project builds with overflow checking on.
            unchecked
            {
                var hashCode = handle.GetHashCode();
                // Multiplying before the XOR keeps swapped field hashes apart. Hashes 1 and 2 give
                // (1 * 397) ^ 2 = 399, while 2 and 1 give (2 * 397) ^ 1 = 795.
                hashCode = (hashCode * 397) ^ attrsPtr.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
