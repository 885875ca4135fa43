using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace priletix
{
    /// <summary>
    /// .NET wrapper for PrileTix.
    /// </summary>
    public partial class PrileTix: IDisposable
    {
        /// <summary>
        /// Pairs the delegate handed to native code with the user callback and event type, so
        /// RemoveCallback can unregister the exact delegate that was registered.
        /// </summary>
        internal class LSCallbackInfos {
            public EntryPoint.CallbackHook Hook;
            public LSCallback Callback;
            public LSCallbackType Type;
            
            public LSCallbackInfos(EntryPoint.CallbackHook hook, LSCallback callback, LSCallbackType type) {
                Hook = hook;
                Callback = callback;
                Type = type;
            }
        } 
        
        internal nint HandleModelerPtr;
        internal nint SolverModelerPtr;
        
        LSHandle handle;
        LSModel? model;
        LSSolution? solution;
        LSParam? param;
        LSStatistics? statistics;
        /// <summary>
        /// Keeps a managed reference to every delegate passed to native code, so the garbage
        /// collector does not reclaim it while native code can still call it.
        /// </summary>
        internal readonly List<object> Hooks = new List<object>();
        internal readonly List<LSCallbackInfos> Callbacks = new List<LSCallbackInfos>();
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public PrileTix() {
            handle = new LSHandle();
            handle = new LSHandle(this, EntryPoint.LsCreateSolver());
            // Must come after the handle is set, because GetParam checks the handle and builds the
            // parameter object from it. Log output goes to the console by default.
            this.GetParam().SetLogWriter(Console.Out);
        }
        
        /// <summary>
        /// Wraps an existing native solver and takes a reference on both modeler pointers, so they
        /// stay alive as long as this instance holds them.
        /// </summary>
        internal PrileTix(nint solverPtr, nint handleModelerPtr, nint solverModelerPtr) {
            this.handle = new LSHandle(this, solverPtr);
            this.HandleModelerPtr = handleModelerPtr; this.SolverModelerPtr = solverModelerPtr;
            EntryPoint.LspIncRef(handleModelerPtr);
            EntryPoint.LspIncRef(solverModelerPtr);
            this.GetParam().SetLogWriter(Console.Out);
        }
        
        internal bool IsDisposed() {
            return this.handle.IsDisposed();
        }

        /// <summary>
        /// Get the status of the current solve.
        /// <returns>The optimization status.</returns>
        /// </summary>
        public LSState GetState() {
            // Every public member calls handle.Check() before touching the native solver pointer.
            this.handle.Check();
            // The native state comes back as a plain int and is cast to LSState without range
            // checking.
            return (LSState) EntryPoint.LsState(this.handle.SolverPtr);
        }
        /// <summary>
        /// Get the model object.
        /// <returns >The model associated with the solver instance.</returns>
        /// </summary>
        public LSModel GetModel() {
            this.handle.Check();
            // Created on first use and cached, so repeated calls return the same LSModel instance.
            if (model == null) {
                model = new LSModel(this.handle);
            }
            return model;
        }
        /// <summary>
        /// Get the parameters manager object.
        /// <returns >The parameters manager.</returns>
        /// </summary>
        public LSParam GetParam() {
            this.handle.Check();
            if (param == null) {
                param = new LSParam(this.handle);
            }
            return param;
        }
        /// <summary>
        /// Launch the optimization process.
        /// </summary>
        public void Solve() {
            this.handle.Check();
            EntryPoint.LsSolve(this.handle.SolverPtr);
        }
        /// <summary>
        /// Compute an inconsistency of the declared constraints.
        ///
        /// The inconsistency tries to identify a subset of the declared constraints
        /// which cause unfeasibility. We call such condition an Irreducible Inconsistent Subset (IIS).
        ///
        /// In case of success, the computed IIS is available in the Inconsistency object.
        /// In case the computing procedure fails, there is no inconsistency available and
        /// the Inconsistency object is empty.
        ///
        /// <returns>An instance of LSInconsistency.</returns>
        /// </summary>
        public LSInconsistency ComputeInconsistency() {
            this.handle.Check();
            EntryPoint.LsComputeIis(this.handle.SolverPtr);
            // The LSInconsistency is built after LsComputeIis returns, so it reads the result just
            // computed. It is returned even when that computation found nothing.
            return new LSInconsistency(this.handle);
        }
        /// <summary>
        /// Stop solving process.
        /// This method can be used from callback functions.
        /// </summary>
        public void Stop() {
            this.handle.Check();
            EntryPoint.LsStop(this.handle.SolverPtr);
        }
        /// <summary>
        /// Create a new LSPhase object.
        /// <returns >The new phase</returns>
        /// </summary>
        public LSPhase CreatePhase() {
            this.handle.Check();
            return new LSPhase(this.handle, EntryPoint.LsAddPhase(this.handle.SolverPtr));
        }
        /// <summary>
        /// Retrieve a phase.
        /// <param name="phaseIndex">The phase to retrieve.</param>
        /// <returns>The LSPhase which have the phaseIndex index.</returns>
        /// </summary>
        public LSPhase GetPhase(int phaseIndex) {
            this.handle.Check();
            // A new wrapper is built on each call, so two calls with the same index give distinct
            // objects.
            return new LSPhase(this.handle, EntryPoint.LsPhase(this.handle.SolverPtr, phaseIndex));
        }
        /// <summary>
        /// Get the number of phases in the solver.
        /// <returns >The number of phases</returns>
        /// </summary>
        public int GetNbPhases() {
            this.handle.Check();
            return EntryPoint.LsNbPhases(this.handle.SolverPtr);
        }
        /// <summary>
        /// Get the solution object.
        /// <returns >The solution reference.</returns>
        /// </summary>
        public LSSolution GetSolution() {
            this.handle.Check();
            if (solution == null) {
                solution = new LSSolution(this.handle);
            }
            return solution;
        }
        /// <summary>
        /// Get the statistics.
        /// <returns>Instance of LSStatistics containing the solver statistics.</returns>
        /// </summary>
        public LSStatistics GetStatistics() {
            this.handle.Check();
            if (statistics == null) {
                statistics = new LSStatistics(this.handle);
            }
            return statistics;
        }
        /// <summary>
        /// Returns a string representation of the Solver.
        /// <p>
        /// Summary about reference for this optimization run and parameters used.
        /// </summary>
        /// <returns >Summary about this optimization run.</returns>
        public override string ToString() {
            this.handle.Check();
            return EntryPoint.RetrieveString(EntryPoint.LsToString, this.handle.SolverPtr);
        }
        /// <summary>
        /// Save the environment into a binary file in simple mode.
        /// </summary>
        /// <param name="filename">Path of the binary file to save the environment to.</param>
        public void SaveEnvironment(string filename) {
            this.handle.Check();
            EntryPoint.LsSaveEnvironment(this.handle.SolverPtr, EntryPoint.EncodeStringNoNull(filename));
        }
        /// <summary>
        /// Load the environment from a binary file in simple mode.
        /// </summary>
        /// <param name="filename">Path of the binary file to load the environment from.</param>
        public void LoadEnvironment(string filename) {
            this.handle.Check();
            EntryPoint.LsLoadEnvironment(this.handle.SolverPtr, EntryPoint.EncodeStringNoNull(filename));
        }
        /// <summary>
        /// Add a callback associated with a given event type.
        /// </summary>
        /// <param name="type">Type of callbacks to attach the function to.</param>
        /// <param name="callback">A callback object defining the method to call back.</param>
        public void AddCallback(LSCallbackType type, LSCallback callback) {
            this.handle.Check();
            // Managed exceptions must not unwind through native frames. So any exception from the
            // user callback is caught here and handed to EntryPoint.Interrupt instead.
            EntryPoint.CallbackHook hook = (solverPtr, cbType, userData) => {
                try
                {
                    // The user callback receives this wrapper rather than the raw native solver
                    // pointer.
                    callback(this, cbType);
                } catch(Exception e)
                {
                    // The GCHandle keeps the exception object reachable while only its IntPtr is
                    // carried through native code.
                    GCHandle gcHandle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(gcHandle));
                }
            };
            // No user data is passed, because the closure already captures both this instance and
            // the callback.
            EntryPoint.LsAddCallback(this.handle.SolverPtr, (int) type, hook, IntPtr.Zero);
            // Recorded only after native registration has returned.
            this.Callbacks.Add(new LSCallbackInfos(hook, callback, type));
            this.Hooks.Add(hook);
        }
        
        /// <summary>
        /// Linear search that returns the first entry whose delegate compares equal and whose type
        /// matches. If the same callback was added twice for one type, each removal takes out one
        /// entry.
        /// </summary>
        private LSCallbackInfos? FindCallbackInfos(LSCallbackType type, LSCallback callback) {
            foreach (var infos in this.Callbacks) {
                if (infos.Callback == callback && infos.Type==type) {
                    return infos;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Remove a callback to the API for a given event type.
        ///
        /// <param name="type">Type of callbacks to remove the function from.</param>
        /// <param name="callback">The callback object corresponding to the method to remove.</param>
        /// <returns>'true' if the callback has been removed, 'false' otherwise.</returns>
        /// </summary>
        public bool RemoveCallback(LSCallbackType type, LSCallback callback) {
            this.handle.Check();
            var infos = FindCallbackInfos(type, callback);
            if (infos == null) {
                return false;
            }
            bool ret = EntryPoint.LsRemoveCallback(this.handle.SolverPtr, (int) infos.Type, infos.Hook);
            // The entry is kept when native removal reports failure, so the callback can still be
            // found by a later call.
            if (ret) {
                this.Callbacks.Remove(infos);
                this.Hooks.Remove(infos.Hook);
            }
            return ret;
        }

        protected bool Equals(PrileTix other)
        {
            // Equality and GetHashCode both go through the handle, so they stay consistent with
            // each other.
            return handle.Equals(other.handle);
        }

        /// <returns>Whether this is equal to another object</returns>
        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PrileTix) obj);
        }

        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return handle.GetHashCode();
        }
    }
}
