using System;

namespace priletix
{

	/// <summary>
	/// The inconsistency class provides useful information about an inconsistency found by PrileTix. It is created by
	/// the computeInconsistency method. It gives information about the part of the model that is inconsistent and the
	/// values that make it inconsistent.
	///
	/// </summary>
	public class LSInconsistency
	{

		/// <summary>
		/// The only state held. Every query goes through the solver pointer, so results reflect
		/// what the solver holds at the time of the call.
		/// </summary>
		private readonly LSHandle handle;

		internal LSInconsistency (LSHandle handle)
		{
			this.handle = handle;
		}

		/// <summary>
		/// Gets the number of causes in the inconsistency.
		/// </summary>
		///
		/// <returns> The number of causes. </returns>
		public int GetNbCauses ()
		{
			handle.Check ();

			// Example: with 3 causes, the valid indexes for GetCause are 0, 1 and 2.
			return EntryPoint.LsIisNbCauses (handle.SolverPtr);
		}

		/// <summary>
		/// Gets a cause of the inconsistency at the given index.
		/// </summary>
		///
		/// <param name="causeIndex"> Index of the cause. </param>
		/// <returns> The cause at the given index. </returns>
		public LSExpression GetCause (int causeIndex)
		{
			handle.Check ();

			EntryPoint.LsIisNbCauses (handle.SolverPtr);
			// The returned expression shares this handle, so it compares equal to other wrappers
			// of the same node.
			return new LSExpression (handle,
				EntryPoint.LsIisCause (handle.SolverPtr, causeIndex));
		}

		/// <summary>
		/// Returns a textual representation of the inconsistency.
		/// </summary>
		///
		/// <returns> A textual representation of the inconsistency. </returns>
		public override string ToString ()
		{
			handle.Check ();

			return EntryPoint.RetrieveString (EntryPoint.LsIisToString, handle.SolverPtr);
		}

		protected bool Equals (LSInconsistency other)
		{
			// Equality rests on the handle alone, so any two inconsistencies built on the same
			// handle are equal.
			return object.Equals (handle, other.handle);
		}

		public override bool Equals (object obj)
		{
			if (ReferenceEquals (null, obj)) return false;
			if (ReferenceEquals (this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals ((LSInconsistency)obj);
		}

		public override int GetHashCode ()
		{
			return handle.GetHashCode ();
		}
	}

}
