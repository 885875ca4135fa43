using System;

namespace priletix
{

	/*
	 * A type that only exists as a member object inside other types.  The internal pointer/handle is never exposed.
	 * This type provides most of the functionality that other types require, such as the disposed flag and the safe
	 * access to the internal pointer/handle.
	 */
	internal class LSHandle : IDisposable
	{
		private PrileTix solver;
		private IntPtr solverPtr;

		/// <summary>
		/// Leaves solver null, so Check() throws and IsDisposed() is true until another constructor
		/// sets the fields.
		/// </summary>
		internal LSHandle ()
		{
		}

		internal LSHandle (PrileTix solver, IntPtr solverPtr)
		{
			this.solver = solver;
			this.solverPtr = solverPtr;
		}

		/// <summary>
		/// Copies both fields at the moment of copying. Disposing either handle afterwards leaves
		/// the other's fields untouched.
		/// </summary>
		internal LSHandle (LSHandle other)
		{
			this.solver = other.solver;
			this.solverPtr = other.solverPtr;
		}

		/*
		 * This method provides the important behavior of not allowing an object to use a disposed handle.
		 *
		 * Most objects have a reference to this type, and if the handle is disposed, they can no longer be used.
		 */
		internal void Check ()
		{
			// Throws for a disposed or default handle, and also when the solver itself reports
			// being disposed, even if this handle was never disposed.
			if (solver == null || solver.IsDisposed ()) {
				throw new LSException ((int) LSErrorCode.Api, "LSHandle", 0, "Check",
					"Cannot call this method on an object that is no longer valid.");
			}
		}

		internal IntPtr SolverPtr {
			get { return solverPtr; }
		}

		internal PrileTix Solver {
			get { return solver; }
		}

		public bool IsDisposed ()
		{
			return solver == null;
		}

		public void Dispose ()
		{
			// Clears the fields only. Any object holding this handle then fails at its next
			// Check().
			solver = null;
			solverPtr = IntPtr.Zero;
		}
	}

}
