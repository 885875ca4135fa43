using System;

namespace Garlera.Optimizer
{
    /// <summary>
    /// An HxHandle object encapsulates a C/C++ pointer to an optimizer (GarleraOptimizer C/C++ class).
    /// <para>It acts as a smart pointer.</para>
    /// A field of type HxHandle cannot be public.
    /// </summary>
    class HxHandle : IDisposable
    {
        /// <summary>
        /// A null optimizer is the disposed state. Dispose clears both fields together.
        /// </summary>
        private GarleraOptimizer optimizer;
        private IntPtr optimizerPtr;

        /// <summary>
        /// The optimizer is left null, so such a handle reports itself disposed and Check always
        /// throws.
        /// </summary>
        internal HxHandle()
        {

        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="optimizer">the optimizer</param>
        /// <param name="optimizerPtr">the optimizer pointer</param>
        internal HxHandle(GarleraOptimizer optimizer, IntPtr optimizerPtr)
        {
            this.optimizer = optimizer;
            this.optimizerPtr = optimizerPtr;
        }
        
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">the handle to copy</param>
        internal HxHandle(HxHandle other)
        {
            // A copy shares the optimizer but is disposed on its own. Disposing one copy leaves
            // the other usable until the optimizer itself reports disposed.
            this.optimizer = other.optimizer;
            this.optimizerPtr = other.optimizerPtr;
        }

        /// <summary>
        /// Throw an exception if the optimizer is destroyed
        /// </summary>
        internal void Check()
        {
            // This covers two cases: this handle was disposed, or the optimizer it refers to was.
            if (optimizer == null || optimizer.IsDisposed())
            {
                throw new HxException((int) HxErrorCode.Api, "HxHandle", 0, "Check",
                    "Cannot call this method on an object that is no longer valid.");
            }
        }

        internal IntPtr OptimizerPtr
        {
            get { return optimizerPtr; }
        }

        internal GarleraOptimizer Optimizer
        {
            get { return optimizer; }
        }
        
        /// <summary>
        /// <param>Returns true if the optimizer object has been destroyed, false otherwise.</param>
        /// </summary>
        /// <returns>the boolean flag</returns>
        public bool IsDisposed()
        {
            return optimizer == null;
        }
        
        /// <summary>
        /// <param>Destroys the optimizer object</param>
        /// </summary>
        public void Dispose()
        {
            // Only this handle's fields are cleared, and repeated calls just clear them again.
            optimizer = null;
            optimizerPtr = IntPtr.Zero;
        }
    }
    }
