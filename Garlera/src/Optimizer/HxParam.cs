using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Garlera.Optimizer
{
    /// <summary>
    /// Contains the parameters of the Garlera Optimizer
    /// </summary>
    public class HxParam
    {
        private readonly HxHandle handle;
        private readonly IntPtr attrsPtr;

        /// <summary>
        /// Only SetLogWriter changes this field. It is kept so GetLogWriter can hand back the same
        /// object; the native side sees only the hook.
        /// </summary>
        private TextWriter logWriter;

        internal HxParam(HxHandle handle)
        {
            this.handle = handle;
            // The attribute set is fetched once, and every getter and setter below works on this
            // pointer. Each public member calls handle.Check() before touching it.
            this.attrsPtr = EntryPoint.HxParams(handle.OptimizerPtr);
        }

        /// <summary>
        /// Return the optimizer containing this object.
        /// </summary>
        public GarleraOptimizer GetOptimizer()
        {
            handle.Check();
            return handle.Optimizer;
        }

        /// <summary>
        /// Sets the seed used by the Garlera Optimizer.
        /// </summary>
        /// <param name="seed"> The seed of the pseudo-random number generator. </param>
        public void SetSeed(int seed)
        {
            handle.Check();
            // Keys are plain strings. A setter and its getter must spell the key identically, or
            // they address different attributes.
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("seed"), seed);
        }

        /// <summary>
        /// Retrieve the seed used and the starting search.
        /// </summary>
        /// <returns>The seed.</returns>
        public int GetSeed()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("seed"));
        }

        /// <summary>
        /// Sets the number of threads used by the Garlera Optimizer.
        /// </summary>
        /// <param name="nbThreads"> The number of threads.</param>
        public void SetNbThreads(int nbThreads)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("nbThreads"), nbThreads);
        }

        /// <summary>
        /// Retrieve the number of threads that the Garlera Optimizer is using.
        /// </summary>
        /// <returns> The number of threads. </returns>
        public int GetNbThreads()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("nbThreads"));
        }

        /// <summary>
        /// Sets the number of objectives to display in the logs.
        /// </summary>
        /// <param name="nbDisplayedObjectives"> The number of objectives to display. </param>
        public void SetNbDisplayedObjectives(int nbDisplayedObjectives)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("nbDisplayedObjectives"), nbDisplayedObjectives);
        }

        /// <summary>
        /// Retrieve the current number of objectives to display in the logs.
        /// </summary>
        /// <returns> The number of objectives to display.</returns>
        public int GetNbDisplayedObjectives()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("nbDisplayedObjectives"));
        }

        /// <summary>
        /// Sets the number of violated constraints to display in the logs.
        /// </summary>
        /// <param name="nbDisplayedViolatedConstraints"> The number of violated constraints to display.</param>
        public void SetNbDisplayedViolatedConstraints(int nbDisplayedViolatedConstraints)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("nbDisplayedViolatedConstraints"), nbDisplayedViolatedConstraints);
        }

        /// <summary>
        /// Retrieve the current number of violated constraints limit in the logs.
        /// </summary>
        /// <returns> The number of violated constraints to display.</returns>
        public int GetNbDisplayedViolatedConstraints()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("nbDisplayedViolatedConstraints"));
        }

        /// <summary>
        /// Sets the warning level of the Garlera Optimizer.
        /// </summary>
        /// <param name="warningLevel"> The warning level.</param>
        public void SetWarningLevel(int warningLevel)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("warningLevel"), warningLevel);
        }

        /// <summary>
        /// Retrieve the warning level of the Garlera Optimizer.
        /// </summary>
        /// <returns> The current warning level.</returns>
        public int GetWarningLevel()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("warningLevel"));
        }

        /// <summary>
        /// Sets the time limit of the Garlera Optimizer.
        /// </summary>
        /// <param name="timeLimit"> The time limit in seconds.</param>
        public void SetTimeLimit(int timeLimit)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"), timeLimit);
        }

        /// <summary>
        /// Retrieve the current time limit of the Garlera Optimizer.
        /// </summary>
        /// <returns> The time limit in seconds.</returns>
        public int GetTimeLimit()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"));
        }

        /// <summary>
        /// Sets the iteration limit of the Garlera Optimizer.
        /// </summary>
        /// <param name="iterationLimit"> The iteration limit.</param>
        public void SetIterationLimit(long iterationLimit)
        {
            handle.Check();
            // Iteration counts are 64-bit, so this key goes through the Long setter and getter,
            // unlike timeLimit, which uses the Int ones.
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"), iterationLimit);
        }

        /// <summary>
        /// Retrieve the current iteration limit of the Garlera Optimizer.
        /// </summary>
        ///  <returns> The iteration limit.</returns>
        public long GetIterationLimit()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"));
        }

        /// <summary>
        /// Sets the gap that must be reached to stop the resolution.
        /// </summary>
        /// <param name="gapLimit"> The gap limit.</param>
        public void SetGapLimit(double gapLimit)
        {
            handle.Check();
            EntryPoint.HxAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("gapLimit"), gapLimit);
        }

        /// <summary>
        /// Retrieve the current gap that must be reached to stop the resolution.
        /// </summary>
        /// <returns>The gap limit.</returns>
        public double GetGapLimit()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetDouble(attrsPtr, EntryPoint.EncodeString("gapLimit"));
        }

        /// <summary>
        /// Sets the verbosity of the Garlera Optimizer.
        /// </summary>
        /// <param name="verbosity"> The verbosity level.</param>
        public void SetVerbosity(int verbosity)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("verbosity"), verbosity);
        }

        /// <summary>
        /// Retrieve the current verbosity level of the Garlera Optimizer
        /// </summary>
        /// <returns> The verbosity level.</returns>
        public int GetVerbosity()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("verbosity"));
        }

        /// <summary>
        /// Minimum time between two displays.
        /// </summary>
        /// <param name="timeBetweenDisplays">The time in seconds.</param>
        public void SetTimeBetweenDisplays(int timeBetweenDisplays)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenDisplays"), timeBetweenDisplays);
        }

        /// <summary>
        /// Retrieve the minimum time in seconds between two displays.
        /// </summary>
        /// <returns>The minimum time in seconds between two displays.</returns>
        public int GetTimeBetweenDisplays()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenDisplays"));
        }

        /// <summary>
        /// Sets the minimum time between two ticks of the optimizer.
        /// </summary>
        /// <param name="timeBetweenTicks">The time in seconds.</param>
        public void SetTimeBetweenTicks(int timeBetweenTicks)
        {
            handle.Check();
            EntryPoint.HxAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenTicks"), timeBetweenTicks);
        }

        /// <summary>
        /// Retrieve the minimum time in seconds between two ticks of the optimizer.
        /// </summary>
        /// <returns>The minimum time in seconds between two ticks.</returns>
        public int GetTimeBetweenTicks()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeBetweenTicks"));
        }

        /// <summary>
        /// Sets the minimum number of iterations between two ticks of the optimizer.
        /// </summary>
        /// <param name="iterationBetweenTicks"> The number of iterations.</param>
        public void SetIterationBetweenTicks(long iterationBetweenTicks)
        {
            handle.Check();
            EntryPoint.HxAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationBetweenTicks"), iterationBetweenTicks);
        }
        
        /// <summary>
        /// Retrieve the minimum number of iterations between ticks of the optimizer.
        /// </summary>
        /// <returns>The minimum number of iterations between two ticks.</returns>
        public long GetIterationBetweenTicks()
        {
            handle.Check();
            return EntryPoint.HxAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationBetweenTicks"));
        }

        /// <summary>
        /// The text writer where the optimizer logs are written.
        /// </summary>
        /// <returns> The writer that is currently being used. </returns>
        public TextWriter GetLogWriter()
        {
            handle.Check();
            return logWriter;
        }

        /// <summary>
        /// Change the writer where the optimizer logs are written.
        /// </summary>
        /// <param name="writer"> The new log writer.</param>
        public void SetLogWriter(TextWriter writer)
        {
            handle.Check();
            // Called from native code once per log message. The writer is captured here, so a
            // later SetLogWriter installs a new hook rather than redirecting this one. With a null
            // writer, messages are dropped but the hook is still installed.
            EntryPoint.LogWriterHook hook = (optimizerPtr, message, length, userData) =>
            {
                try
                {
                    if (writer == null)
                        return;
                    writer.Write(EntryPoint.DecodeString(message, length));
                    // Flushing after each message makes log lines visible as they are produced, at
                    // the cost of one flush per message.
                    writer.Flush();
                }
                catch (Exception e)
                {
                    // An exception must not unwind through the native caller. It is pinned in a
                    // GCHandle so that only its IntPtr travels, with the message, to Interrupt.
                    // This method does not free that handle.
                    GCHandle gcHandle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(gcHandle));
                }
            };

            // The value is -1 only when the writer is the very Console.Out instance and standard
            // output is not redirected. Any other writer, including one that wraps the console,
            // gives 0.
            var setNoColorOnRedirectStreams = writer == Console.Out && !Console.IsOutputRedirected ? -1 : 0;
            
            // The native hook is registered before logWriter is updated, so if this call throws,
            // GetLogWriter still returns the previous writer.
            EntryPoint.HxSetLogWriter(handle.OptimizerPtr, hook, IntPtr.Zero, setNoColorOnRedirectStreams);
            logWriter = writer;
            // The native side holds only a function pointer to this delegate. It must stay
            // referenced from managed code, or the garbage collector may collect it while log
            // messages still arrive. Every call adds one more entry, and earlier hooks stay in the
            // list.
            handle.Optimizer.Hooks.Add(hook);
        }

        /// <summary>
        /// Sets the path of the file where the optimizer logs are printed.
        /// </summary>
        /// <param name="path"> The path of the log file.</param>
        public void SetLogFile(string path)
        {
            handle.Check();
            EntryPoint.HxAttrsSetString(attrsPtr, EntryPoint.EncodeString("logFile"), EntryPoint.EncodeStringNoNull(path));
        }

        /// <summary>
        /// Retrieve the path of the file where the optimizer logs are printed.
        /// </summary>
        /// <returns> The path to the log file.</returns>
        public string GetLogFile()
        {
            handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, attrsPtr, EntryPoint.EncodeString("logFile"));
        }
        
        /// <summary>
        /// Sets an integer threshold for the objective function.
        /// Search is interrupted when a solution is found with objective lower or equal to given objective threshold. 
        /// </summary>
        /// <param name="objectiveIndex"> The index of the objective limited to the given threshold.</param>
        /// <param name="threshold"> The objective integer threshold.</param>
        public void SetObjectiveThreshold(int objectiveIndex, long threshold)
        {
            // A whole-number argument such as 5 binds to this long overload and 5.0 binds to the
            // double one. Each reaches a different native setter.
            handle.Check();
            EntryPoint.HxSetIntObjectiveThreshold(handle.OptimizerPtr, objectiveIndex, threshold);
        }
        
        /// <summary>
        /// Sets a floating point number threshold for the objective function.
        /// Search is interrupted when a solution is found with objective lower or equal to given objective threshold.
        /// </summary>
        /// <param name="objectiveIndex"> The index of the objective limited to the given threshold.</param>
        /// <param name="threshold"> The objective float threshold.</param>
        public void SetObjectiveThreshold(int objectiveIndex, double threshold)
        {
            handle.Check();
            EntryPoint.HxSetDoubleObjectiveThreshold(handle.OptimizerPtr, objectiveIndex, threshold);
        }
        
        /// <summary>
        /// Sets an integer threshold for the objective function.
        /// Search is interrupted when a solution is found with objective lower or equal to given objective threshold.
        /// </summary>
        /// <param name="objectiveIndex"> The index of the objective limited to the given threshold.</param>
        /// <param name="threshold"> The objective integer threshold.</param>
        public void SetIntObjectiveThreshold(int objectiveIndex, long threshold)
        {
            handle.Check();
            EntryPoint.HxSetIntObjectiveThreshold(handle.OptimizerPtr, objectiveIndex, threshold);
        }

        /// <summary>
        /// Sets a floating point number threshold for the objective function.
        /// Search is interrupted when a solution is found with objective lower or equal to given objective threshold.
        /// </summary>
        /// <param name="objectiveIndex"> The index of the objective limited to the given threshold.</param>
        /// <param name="threshold"> The objective float threshold.</param>
        public void SetDoubleObjectiveThreshold(int objectiveIndex, double threshold)
        {
            handle.Check();
            EntryPoint.HxSetDoubleObjectiveThreshold(handle.OptimizerPtr, objectiveIndex, threshold);
        }
        
        /// <summary>
        /// Returns the integer value of the objective function threshold.
        /// </summary>
        /// <param name="objectiveIndex">The objective index.</param>
        /// <returns>If defined, returns the current threshold. 0 means undefined.</returns>
        public long GetObjectiveThreshold(int objectiveIndex)
        {
            handle.Check();
            // This is the same native call as GetIntObjectiveThreshold; both read only the integer
            // threshold.
            return EntryPoint.HxIntObjectiveThreshold(handle.OptimizerPtr, objectiveIndex);
        }
        
        /// <summary>
        /// Returns the integer value of the objective function threshold.
        /// </summary>
        /// <param name="objectiveIndex">The objective index.</param>
        /// <returns>If defined, returns the current threshold. 0 means undefined.</returns>
        public long GetIntObjectiveThreshold(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.HxIntObjectiveThreshold(handle.OptimizerPtr, objectiveIndex);
        }
        
        /// <summary>
        /// Returns the double value of the objective function threshold.
        /// </summary>
        /// <param name="objectiveIndex">The objective index.</param>
        /// <returns>If defined, returns the current threshold. NaN means undefined.</returns>
        public double GetDoubleObjectiveThreshold(int objectiveIndex)
        {
            handle.Check();
            return EntryPoint.HxDoubleObjectiveThreshold(handle.OptimizerPtr, objectiveIndex);
        }

        /// <summary>
        /// Sets an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// Does nothing if the parameter key is unknown.
        /// </summary>
        /// <param name="key">The key of the parameter.</param>
        /// <param name="value">The parameter value.</param>
        public void SetAdvancedParam(string key, int value)
        {
            handle.Check();
            byte[] keyBytes = EntryPoint.EncodeStringNoNull(key);
            // Unknown keys are ignored without error, so a misspelled key leaves every parameter
            // unchanged and nothing reports it.
            if (!EntryPoint.HxAttrsIsDefined(attrsPtr, keyBytes))
                return;
            EntryPoint.HxAttrsSetInt(attrsPtr, keyBytes, value);
        }

        /// <summary>
        /// Returns the value of an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// The parameter is considered undefined if its key is unknown.
        /// </summary>
        /// <param name="key">The key of the parameter.</param>
        /// <returns>The integer value of the advanced parameter.</returns>
        public int GetAdvancedParam(string key)
        {
            // This defaults to 0, so an unknown key and a parameter whose value is 0 give the same
            // result. Passing the literal 0 explicitly also selects the int overload.
            return GetAdvancedParam(key, 0);
        }

        /// <summary>
        /// Returns the value of an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// The parameter is considered undefined if its key is unknown.
        /// </summary>
        /// <param name="key">The key of the parameter.</param>
        /// <param name="defaultValue">The value to return if the parameter does not exist.</param>
        /// <returns>The integer value of the advanced parameter or the default value if unknown.</returns>
        public int GetAdvancedParam(string key, int defaultValue)
        {
            handle.Check();
            byte[] keyBytes = EntryPoint.EncodeStringNoNull(key);
            // Definition is checked first, so an unknown key returns defaultValue without calling
            // the native getter.
            if (!EntryPoint.HxAttrsIsDefined(attrsPtr, keyBytes))
                return defaultValue;
            else
                return EntryPoint.HxAttrsGetInt(attrsPtr, keyBytes);
        }
        
        /// <summary>
        /// Sets an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// Does nothing if the parameter key is unknown.
        /// </summary>
        /// <param name="key"> The key of the parameter.</param>
        /// <param name="value"> The parameter value.</param>
        public void SetAdvancedParam(string key, double value)
        {
            handle.Check();
            byte[] keyBytes = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.HxAttrsIsDefined(attrsPtr, keyBytes))
                return;
            EntryPoint.HxAttrsSetDouble(attrsPtr, keyBytes, value);
        }
        
        /// <summary>
        /// Returns the value of an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// The parameter is considered undefined if its key is unknown.
        /// </summary>
        /// <param name="key">The key of the parameter.</param>
        /// <returns>The double precision floating point value of the advanced parameter.</returns>
        public double GetAdvancedParam(string key, double defaultValue)
        {
            // The overload is chosen by the type of defaultValue. (key, 0) reads an int and (key,
            // 0.0) reads a double, through different native getters.
            handle.Check();
            byte[] keyBytes = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.HxAttrsIsDefined(attrsPtr, keyBytes))
                return defaultValue;
            else
                return EntryPoint.HxAttrsGetDouble(attrsPtr, keyBytes);
        }
        
        /// <summary>
        /// Sets an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// Does nothing if the parameter key is unknown.
        /// </summary>
        /// <param name="key">The key of the parameter.</param>
        /// <param name="value">The parameter value.</param>
        public void SetAdvancedParam(string key, string value)
        {
            handle.Check();
            byte[] keyBytes = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.HxAttrsIsDefined(attrsPtr, keyBytes))
                return;
            EntryPoint.HxAttrsSetString(attrsPtr, keyBytes, EntryPoint.EncodeStringNoNull(value));
        }
        
        /// <summary>
        /// Returns the value of an advanced parameter of the Garlera Optimizer. Warning, use only if you know what you are doing.
        /// The parameter is considered undefined if its key is unknown.
        /// </summary>
        /// <param name="key">The key of the parameter.</param>
        /// <returns>The string value of the advanced parameter.</returns>
        public string GetAdvancedParam(string key, string defaultValue)
        {
            handle.Check();
            byte[] keyBytes = EntryPoint.EncodeStringNoNull(key);
            if (!EntryPoint.HxAttrsIsDefined(attrsPtr, keyBytes))
                return defaultValue;
            else
                return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, attrsPtr, keyBytes);
        }
        
        public override string ToString()
        {
            handle.Check();
            // The text is produced natively from the whole attribute set.
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsToString, attrsPtr);
        }
        
        protected bool Equals(HxParam other)
        {
            // Two wrappers are equal when they share the handle and the native attribute pointer,
            // even if they are distinct objects.
            return object.Equals(handle, other.handle) && attrsPtr.Equals(other.attrsPtr);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so a derived instance never equals a base one.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HxParam) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = handle.GetHashCode();
                // 397 is an odd multiplier, and unchecked lets the product wrap instead of
                // throwing. For example, handle hash 1 and pointer hash 2 give (1 * 397) ^ 2 =
                // 399.
                hashCode = (hashCode * 397) ^ attrsPtr.GetHashCode();
                return hashCode;
            }
        }
    }
}
