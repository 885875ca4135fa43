using System.Collections;
using System.Collections.Generic;

namespace priletix
{
    /// <summary>
    /// An interval object that can be iterated over.
    /// </summary>
    public struct LSInterval : IEnumerable<long>, System.IEquatable<LSInterval>
    {
        /// <summary>
        /// A void interval.
        /// </summary>
        public static LSInterval Void = new LSInterval { start = 1, end = 0 };
        /// <summary>
        /// The lower bound of this interval. This value must be lesser or equal than end.
        /// </summary>
        private long start;
        /// <summary>
        /// The upper bound of this interval. This value must be greater or equal than start.
        /// </summary>
        private long end;

        /// <summary>
        /// Create an interval whose both bounds are the given value.
        /// </summary>
        /// <param name="value">The value of the interval.</param>
        public LSInterval(long value)
        {
            // With both bounds equal, IsDegenerate holds, Count is 0 and enumeration yields
            // nothing.
            start = value;
            end = value;
        }

        /// <summary>
        /// Create the interval with given bounds.
        /// </summary>
        /// <param name="start">Lower bound of the interval.</param>
        /// <param name="end">Upper bound of the interval.</param>
        /// <exception cref="LSException">Given values are invalid.</exception>
        public LSInterval(long start, long end)
        {
            // Equal bounds are accepted. Only start above end is refused, so this constructor
            // never builds a void interval.
            if (start > end)
            {
                throw new LSException(LSExceptionType.DomainIntervalStructure, nameof(LSInterval), -1, nameof(LSInterval), "Cannot create an interval with invalid values.");
            }
            this.start = start;
            this.end = end;
        }

        /// <summary>
        /// Check if this interval is void (empty).
        /// </summary>
        /// <returns>True if interval is considered void.</returns>
        public bool IsVoid()
        {
            // The two-bound constructor refuses start above end, so this state comes from Void.
            return (start > end);
        }

        /// <summary>
        /// Check if both bounds of this interval are equal.
        /// </summary>
        /// <returns>True if interval is degenerated.</returns>
        public bool IsDegenerate()
        {

            return (start == end);
        }

        /// <summary>
        /// Retrieve the lower bound of this interval.
        /// </summary>
        /// <returns>The lower bound of this interval.</returns>
        /// <exception cref="LSException">Interval is void and has no valid bounds.</exception>
        public long Start()
        {
            if (IsVoid())
            {
                throw new LSException(LSExceptionType.DomainIntervalStructure, nameof(LSInterval), -1, nameof(Start), "This interval is void and has no valid bounds.");
            }
            return start;
        }

        /// <summary>
        /// Retrieve the upper bound of this interval.
        /// </summary>
        /// <returns>The upper bound of this interval.</returns>
        /// <exception cref="LSException">Interval is void and has no valid bounds.</exception>
        public long End()
        {
            if (IsVoid())
            {
                throw new LSException(LSExceptionType.DomainIntervalStructure, nameof(LSInterval), -1, nameof(End), "This interval is void and has no valid bounds.");
            }
            return end;
        }

        /// <summary>
        /// Count the number of elements in this interval.
        /// </summary>
        /// <returns>The number of elements.</returns>
        public long Count()
        {
            if (IsVoid()) return 0;
            // Bounds are half-open: start 3 and end 7 give 4 values, 3 to 6, as in Contains and
            // the enumerator.
            return end - start;
        }

        /// <summary>
        /// Check if a given value is in the range [start, end).<p/>
        /// As a pseudo-code, this method is equivalent to:<p/>
        /// <code>
        /// return (start() &lt;= val) and (val &lt; end());
        /// </code>
        /// </summary>
        /// <param name="val">The value to include in the interval.</param>
        /// <returns>True if the value is included in the interval, False otherwise.</returns>
        public bool Contains(long val)
        {
            if (IsVoid()) return false;
            // The upper bound is excluded, so with bounds 3 and 7 the value 7 is not contained.
            return start <= val && val < end;
        }

        /// <summary>
        /// Get the enumerator for this interval.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator<long> GetEnumerator()
        {
            // Yields start up to end - 1. A void or degenerate interval yields nothing.
            for (var i = start; i < end; i++)
                yield return i;
        }

        /// <summary>
        /// Get the enumerator for this interval.
        /// </summary>
        /// <returns>An enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Get this interval as a string.
        /// </summary>
        /// <returns>A string representing this interval.</returns>
        public override string ToString()
        {
            // The text comes from the native library, not from the managed fields.
            return EntryPoint.RetrieveString<LSInterval>(EntryPoint.LsIntervalToString, this);
        }

        public override int GetHashCode()
        {
            // Every void interval equals every other one, so they must all share one hash code
            // whatever their stored bounds. Returning 0 does that.
            if (IsVoid()) return 0;
            unchecked
            {
                var hashCode = 0;
                hashCode = (hashCode * 397) ^ start.GetHashCode();
                hashCode = (hashCode * 397) ^ end.GetHashCode();
                return hashCode;
            }
        }

        public bool Equals(LSInterval other)
        {
            // Void intervals compare equal even with different stored bounds, such as (1, 0) and
            // (5, 2). This must stay in step with GetHashCode.
            if (IsVoid() && other.IsVoid())
                return true;
            return start == other.start && end == other.end;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Values of any other type are rejected here, before the unboxing cast, which would
            // otherwise throw.
            if (obj.GetType() != GetType())
                return false;
            var intervalObj = (LSInterval)obj;

            return Equals(intervalObj);
        }
        
        public static bool operator ==(LSInterval interval1, LSInterval interval2)
        {
            return interval1.Equals(interval2);
        }
        
        public static bool operator !=(LSInterval interval1, LSInterval interval2)
        {
            // Defined through == so the two operators always agree.
            return !(interval1 == interval2);
        }
    }
}
