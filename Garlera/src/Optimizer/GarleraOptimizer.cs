using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Garlera.Optimizer;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Garlera.Optimizer
{
	/// <summary>
	/// Garlera Optimizer object.<br></br>
	/// It is responsible for the solving execution using the given <see cref="HxModel"/>. 
	/// </summary>
	public class GarleraOptimizer : IDisposable
	{
		/// <summary>
		/// Keeps the hook delegate registered with the engine next to the user callback and its
		/// type. RemoveCallback must hand back this same hook instance, not a new wrapper around
		/// the callback.
		/// </summary>
		internal class HxCallbackInfos
		{
			public HxCallback Callback;
			public HxCallbackType Type;
			public EntryPoint.CallbackHook Hook;
            public HxCallbackInfos(EntryPoint.CallbackHook hook, HxCallback callback, HxCallbackType type)
			{
				Hook = hook;
				Callback = callback;
				Type = type;
			}
		}

		/// <summary>
		/// Both modeler pointers stay zero unless the internal constructor set them. Dispose uses
		/// OptimizerModelerPtr to choose between releasing references and deleting the optimizer.
		/// </summary>
		internal IntPtr HandleModelerPtr;
		internal IntPtr OptimizerModelerPtr;

        private HxHandle handle;
		private HxModel model;
        private HxSolution solution;
		private HxParam param;
        private HxStatistics statistics;
        /// <summary>
        /// Holds every hook delegate given to the engine so the garbage collector cannot reclaim
        /// one the engine may still call. RemoveCallback drops a hook once the engine has removed
        /// it; Dispose releases the rest.
        /// </summary>
        internal readonly List<Object> Hooks = new List<Object>();
        internal readonly List<HxCallbackInfos> Callbacks = new List<HxCallbackInfos>();

		/// <summary>
		/// Creates a Garlera Optimizer instance.
		/// </summary>
		public GarleraOptimizer()
		{
			handle = new HxHandle();
            // This instance owns the pointer returned here. OptimizerModelerPtr stays zero, so
            // Dispose deletes the optimizer directly.
            handle = new HxHandle(this, EntryPoint.HxCreateOptimizer());
			// Must come after the handle is assigned, because GetParam calls handle.Check. Log
			// output goes to the console by default.
			GetParam().SetLogWriter(Console.Out);
		}

		/// <summary>
		/// Wraps an optimizer reached through a modeler. Each HxmIncRef here is balanced by one
		/// HxmDecRef in Dispose.
		/// </summary>
		internal GarleraOptimizer(IntPtr optimizerPtr, IntPtr handleModelerPtr, IntPtr optimizerModelerPtr)
        {
			handle = new HxHandle(this, optimizerPtr);
			HandleModelerPtr = handleModelerPtr;
			OptimizerModelerPtr = optimizerModelerPtr;
            EntryPoint.HxmIncRef(handleModelerPtr);
            EntryPoint.HxmIncRef(optimizerModelerPtr);
			GetParam().SetLogWriter(Console.Out);
		}

		internal bool IsDisposed()
		{
			return handle.IsDisposed();
		}

		/// <summary>
		/// Release the memory allocated.
		/// </summary>
		public void Dispose()
		{
            if(OptimizerModelerPtr != IntPtr.Zero)
            {
                // Reset runs before the references are released, since a release may be the last
                // one keeping the object alive.
                EntryPoint.HxmOptimizerReset(OptimizerModelerPtr);
                EntryPoint.HxmDecRef(OptimizerModelerPtr);
                EntryPoint.HxmDecRef(HandleModelerPtr);
            }
            else
            {
                EntryPoint.HxDeleteOptimizer(handle.OptimizerPtr);
            }
            // Cleared so the modeler reference counts are decremented only once.
            OptimizerModelerPtr = IntPtr.Zero;
            HandleModelerPtr = IntPtr.Zero;

			// Every wrapper built from this optimizer shares this handle and calls handle.Check
			// before each native call.
			handle.Dispose();

			// Delegates are dropped only after the native optimizer is released, so the engine
			// cannot call a delegate that has been collected.
			Hooks.Clear();
			Callbacks.Clear();
		}

		/// <summary>
		/// Get the state of the Optimizer.
		/// </summary>
		/// <returns> The state of the Optimizer.</returns>
		public HxState GetState()
		{
            handle.Check();
			// The engine's integer is cast without validation; a value with no matching HxState
			// member passes through unchanged.
			return (HxState) EntryPoint.HxState(handle.OptimizerPtr);
		}

		/// <summary>
		/// Export the environment of the Optimizer.
		/// </summary>
		/// <returns> The <see cref="HxModel"/> object of the Optimizer.</returns>
		public HxModel GetModel()
		{
			handle.Check();
			// Created on first use and cached, so repeated calls return the same HxModel instance.
			// GetParam, GetSolution and GetStatistics work the same way.
			if (model == null) model = new HxModel(handle);
			return model;
		}

		/// <summary>
		/// Export the parameters of the Optimizer.
		/// </summary>
		/// <returns> The <see cref="HxParam"/> object of the Optimizer.</returns>
		public HxParam GetParam()
		{
            handle.Check();
			if (param == null) param = new HxParam(handle);
			return param;
		}

		/// <summary>
		/// Optimize the model.
		/// </summary>	
		public void Solve()
		{
			handle.Check();
			EntryPoint.HxSolve(handle.OptimizerPtr);
		}

		/// <summary>
		/// Optimize the model and computes inconsistency.
		/// </summary>
		/// <returns>After optimization, returns inconsistency object.</returns>
		public HxInconsistency ComputeInconsistency()
		{
			handle.Check();
			EntryPoint.HxComputeIis(handle.OptimizerPtr);
			return new HxInconsistency(handle);
		}
		
		/// <summary>
		/// Manually stops the resolution.
		/// </summary>
		public void Stop()
		{
			handle.Check();
			EntryPoint.HxStop(handle.OptimizerPtr);
		}
        
		/// <summary>
		/// Create a <see cref="HxPhase"/> instance in GarleraOptimizer. <br></br>
		/// This method creates a phase and add it to GarleraOptimizer.
		/// </summary>
		/// <returns> A <see cref="HxPhase"/> instance created.</returns>
		public HxPhase CreatePhase()
		{
			handle.Check();
			return new HxPhase(handle, EntryPoint.HxAddPhase(handle.OptimizerPtr));
		}
        
		/// <summary>
		/// Return a <see cref="HxPhase"/> instance.
		/// </summary>
		/// <param name="phaseIndex"> The index of a phase.</param>
		/// <returns> A <see cref="HxPhase"/> instance at the position phaseIndex.</returns>
		public HxPhase GetPhase(int phaseIndex)
		{
			handle.Check();
			// phaseIndex is passed to the engine without any range check.
			return new HxPhase(handle, EntryPoint.HxPhase(handle.OptimizerPtr, phaseIndex));
		}
        
		/// <summary>
		/// Return the number of successive phases in GarleraOptimizer.
		/// </summary>
		/// <returns> The number of successive phases in GarleraOptimizer.</returns>
		public int GetNbPhases()
		{
			handle.Check();
			return EntryPoint.HxNbPhases(handle.OptimizerPtr);
		}

        /// <summary>
        /// Get all results of the Garlera Optimizer. Once solved, all solutions are registered in GarleraOptimizer.
        /// </summary>
        /// <returns> An <see cref="HxSolution"/> instance. </returns>
        public HxSolution GetSolution()
		{
			handle.Check();
			if (solution == null) solution = new HxSolution(handle);
			return solution;
		}
        
		/// <summary>
		/// Retrieve exploration statistics in the form of a <see cref="HxStatistics"/> instance.
		/// </summary>
		/// <returns> A <see cref="HxStatistics"/> instance.</returns>
		public HxStatistics GetStatistics()
		{
			handle.Check();
			if (statistics == null) statistics = new HxStatistics(handle);
			return statistics;
		}
        
		/// <summary>
		/// ToString().<br></br>
		/// User-defined string description of GarleraOptimizer.
		/// </summary>
		/// <returns>The string representation of this <see cref="GarleraOptimizer"/> object.</returns>
		public override string ToString()
		{
			handle.Check();
			return EntryPoint.RetrieveString(EntryPoint.HxToString, handle.OptimizerPtr);
		}

		/// <summary>
		/// Dumps the content of the optimizer in a file.
		/// </summary>
		/// <param name="filename">This is the file in which the content will be saved. If it exists, will be overwritten. Must not be null.</param>
		public void SaveEnvironment(string filename)
		{
			handle.Check();
			EntryPoint.HxSaveEnvironment(handle.OptimizerPtr, EntryPoint.EncodeStringNoNull(filename));
		}
        
		/// <summary>
		/// Clears the optimizer and loads the given environment file instead.
		/// </summary>
		/// <param name="filename">This is the environment file containing the environment to be loaded.</param>
		public void LoadEnvironment(string filename)
		{
			handle.Check();
            EntryPoint.HxLoadEnvironment(handle.OptimizerPtr, EntryPoint.EncodeStringNoNull(filename));
		}

        /// <summary>
        /// Add a callback to the Optimizer.
        /// </summary>
        /// <param name="type">Type of callback.</param>
        /// <param name="callback">The callback to be added.</param>
        public void AddCallback(HxCallbackType type, HxCallback callback)
        {
			handle.Check();
            // Exceptions thrown by the user callback are caught here instead of unwinding through
            // native frames.
            EntryPoint.CallbackHook hook = delegate(IntPtr optimizer, HxCallbackType cbType, IntPtr userData) {
                try
                {
                    callback(this, cbType);
                }
                catch (Exception e)
                {
                    // The GCHandle keeps the exception alive and is passed as a pointer to
                    // EntryPoint.Interrupt. It is not freed here.
                    GCHandle handle = GCHandle.Alloc(e);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(e.Message), GCHandle.ToIntPtr(handle));
                }
            };
			// No user data is passed. The closure already captures this optimizer and the
			// callback.
			EntryPoint.HxAddCallback(handle.OptimizerPtr, (int) type, hook, IntPtr.Zero);
            // Recorded only after HxAddCallback returns, so a registration that throws leaves both
            // lists unchanged.
            Callbacks.Add(new HxCallbackInfos(hook, callback, type));
            Hooks.Add(hook);
        }

        /// <summary>
        /// Matches on delegate equality and type and returns the first match. A callback registered
        /// twice needs two removals.
        /// </summary>
        private HxCallbackInfos FindCallbackInfos(HxCallbackType type, HxCallback callback)
        {
            foreach (HxCallbackInfos infos in Callbacks)
            {
                if (infos.Callback == callback && infos.Type == type) return infos;
            }
            return null;
        }

        /// <summary>
        /// Remove a callback already registered to the optimizer.
        /// </summary>
        /// <param name="type">Type of the callback to be removed.</param>
        /// <param name="callback">The callback to be removed.</param>
        /// <returns></returns>
        public bool RemoveCallback(HxCallbackType type, HxCallback callback)
        {
			handle.Check();
            HxCallbackInfos callbackInfos = FindCallbackInfos(type, callback);
            if (callbackInfos == null) return false;
			bool status = EntryPoint.HxRemoveCallback(handle.OptimizerPtr, (int) callbackInfos.Type, callbackInfos.Hook);
			// The entry is dropped only when the engine reports success. On failure it stays, so
			// the call can be retried.
			if (status) { Callbacks.Remove(callbackInfos); Hooks.Remove(callbackInfos.Hook); }
            return status;
		}

		/// <summary>
		/// Two wrappers are equal when they share the same handle.
		/// </summary>
		protected bool Equals(GarleraOptimizer other)
		{
			return handle.Equals(other.handle);
		}

		/// <summary>
		/// Checks whether the current object is equal to the object provided.
		/// </summary>
		/// <param name="obj">Object to compare with.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((GarleraOptimizer) obj);
		}

		/// <summary>
		/// Provides a hash function making it possible to place object in containers such as dictionary or hash sets.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return handle.GetHashCode();
		}
	}
}
