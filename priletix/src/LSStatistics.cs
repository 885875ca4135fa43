using System;

namespace priletix
{
	/// <summary>
	/// Structure containing counters on the last solve.
	/// </summary>
	public class LSStatistics
	{
		private readonly LSHandle handle;
		private readonly IntPtr attrsPtr;

		internal LSStatistics(LSHandle handle)
		{
			this.handle = handle;
			// The counters pointer is taken once at construction. Reads go to it each time, so
			// they follow whatever the solver stores there.
			attrsPtr = EntryPoint.LsStats(handle.SolverPtr);
		}

		/// <summary>
		/// Returns the PrileTix instance that created this structure.
		/// </summary>
		public PrileTix GetPrileTix()
		{
			handle.Check();
			return handle.Solver;
		}

		/// <summary>
		/// Returns the running time of the last solve.
		/// </summary>
		public int GetRunningTime()
		{
			handle.Check();
			// Attribute keys are encoded strings. A misspelled key is passed to native code
			// unchecked.
			return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("runningTime"));
		}

		/// <summary>
		/// Returns the number of iterations of the last solve.
		/// </summary>
		public long GetNbIterations()
		{
			handle.Check();
			return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("nbIterations"));
		}

		public override string ToString()
		{
			handle.Check();
			// Asks native code for the formatted text of every counter in attrsPtr.
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsToString, attrsPtr);
		}

		/// <summary>
		/// Equality and hashing use the handle and the native pointer, not the counter values.
		/// </summary>
		protected bool Equals(LSStatistics other)
		{
			return Equals(handle, other.handle) && attrsPtr.Equals(other.attrsPtr);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((LSStatistics) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = handle.GetHashCode();
				hashCode = hashCode * 397 ^ attrsPtr.GetHashCode();
				return hashCode;
			}
		}
	}
}
