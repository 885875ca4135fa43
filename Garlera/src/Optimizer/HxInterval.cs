using System;
using System.Collections;
using System.Collections.Generic;

namespace Garlera.Optimizer
{
    /// <summary>
    /// Class representing an interval of whole numbers.
    /// This class should be used as a constant  (often in Macro Blocks [see <see cref="HxContext.MakeMacroBlock(HxExpression)"/>]).
    /// </summary>
    public class HxInterval : IEnumerable<long>, IEquatable<HxInterval>
    {
        /// <summary>
        /// This struct is passed as is to EntryPoint in ToString, so its fields are what that call
        /// receives.
        /// </summary>
        internal readonly struct DataLayout
        {
            internal readonly long start;
            internal readonly long end;

            internal DataLayout(long start, long end)
            {
                this.start = start;
                this.end = end;
            }
        }
        
        internal DataLayout Data;

        internal HxInterval(DataLayout data)
        {
            Data = data;
        }

        /// <summary>
        /// Construct void interval.
        /// </summary>
        public HxInterval()
        {
            // Void is encoded as start > end, and (0, -1) is one such pair. The public two-bound
            // constructor rejects start > end, so a void interval comes only from here or from the
            // internal constructor.
            Data = new DataLayout(0, -1);
        }

        /// <summary>
        /// Construct a degenerate interval (i.e. an interval whose start and end bounds are both equal to <c>value</c>).
        /// </summary>
        /// <param name="value">The value of the degenerate interval.</param>
        public HxInterval(long value)
        {
            // With an exclusive end, a degenerate interval is present but holds no elements: Count
            // is 0, Contains is false for every value, and enumeration yields nothing.
            Data = new DataLayout(value, value);
        }

        /// <summary>
        /// Construct an interval.
        /// </summary>
        /// <param name="start">The start value of interval (inclusive).</param>
        /// <param name="end">The end value of interval (exclusive, must be greater or equal to start value).</param>
        public HxInterval(long start, long end)
        {
            // start == end is accepted and gives a degenerate interval, not a void one.
            if (start > end)
            {
                throw new HxException((int) HxErrorCode.Api, "HxInterval", -1, "HxInterval",
                                      "Cannot create an interval with invalid values.");
            }

            Data = new DataLayout(start, end);
        }

        /// <summary>
        /// Returns whether the interval is present, which is true for every 
        /// interval except for the void interval. If an interval is present, its start and end bounds can be used.
        /// </summary>
        /// <returns>True if the interval is present, false otherwise.</returns>
        public bool IsPresent()
        {
            return Data.start <= Data.end;
        }

        /// <summary>
        /// Returns whether the interval is the void interval.
        /// </summary>
        /// <returns>True if the interval is void, false otherwise.</returns>
        public bool IsVoid()
        {
            // This must stay the exact negation of IsPresent, since every other member treats
            // start > end as the only void state.
            return Data.start > Data.end;
        }

        /// <summary>
        /// Returns whether the interval is degenerate (i.e. its start and end bounds are equal).
        /// </summary>
        /// <returns>True if the interval is degenerate, False otherwise.</returns>
        public bool IsDegenerate()
        {
            return Data.start == Data.end;
        }

        /// <summary>
        /// Gets the start bound of the interval.
        /// </summary>
        /// <returns>The start bound.</returns>
        public long Start()
        {
            if (IsVoid())
            {
                throw new HxException((int) HxErrorCode.Api, "HxInterval", -1, "Start",
                    "This interval is void and has no valid bounds.");
            }

            return Data.start;
        }

        /// <summary>
        /// Gets the end bound of the interval (excluded).
        /// </summary>
        /// <returns>The end bound.</returns>
        public long End()
        {
            if (IsVoid())
            {
                throw new HxException((int) HxErrorCode.Api, "HxInterval", -1, "End",
                    "This interval is void and has no valid bounds.");
            }

            return Data.end;
        }

        /// <summary>
        /// Gets the number of elements in the interval.
        /// </summary>
        /// <returns>The number of elements in the interval.</returns>
        public long Count()
        {
            if (IsVoid())
                return 0;

            // The end is excluded, so (2, 5) counts 3 elements: 2, 3 and 4.
            return Data.end - Data.start;
        }

        /// <summary>
        /// Checks if a value is contained within the interval.
        /// </summary>
        /// <param name="val">The value to be checked.</param>
        /// <returns>True if the value is contained within the interval.</returns>
        public bool Contains(long val)
        {
            if (IsVoid()) return false;
            // For (2, 5), both 2 and 4 are contained but 5 is not.
            return Data.start <= val && val < Data.end;
        }

        /// <summary>
        /// Gets the enumerator of the interval. The values are enumerated in increasing order.
        /// </summary>
        /// <returns>The enumerator for the interval.</returns>
        public IEnumerator<long> GetEnumerator()
        {
            // The strict < stops at end, so `it` never passes end even when end is long.MaxValue.
            // A void interval yields nothing because start > end.
            for (var it = Data.start; it < Data.end; ++it)
            {
                yield return it;
            }
        }

        /// <summary>
        /// Non-generic version of GetEnumerator method.
        /// </summary>
        /// <returns>The enumerator for the interval.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets a string representation of the interval.
        /// </summary>
        /// <returns>A string representation of the interval.</returns>
        public override string ToString()
        {
            return EntryPoint.RetrieveString(EntryPoint.HxIntervalToString, Data);
        }

        /// <summary>
        /// Returns the hash code of the interval.
        /// Two equal intervals must have the same hash code.
        /// </summary>
        /// <returns>The hash code of the interval.</returns>
        public override int GetHashCode()
        {
            // Void intervals compare equal whatever their bounds, so they must all share one hash.
            if (IsVoid())
                return 0;

            unchecked
            {
                var hashCode = 0;
                // For (2, 5) this gives (0 * 397 ^ 2) * 397 ^ 5 = 794 ^ 5 = 799.
                hashCode = (hashCode * 397) ^ Data.start.GetHashCode();
                hashCode = (hashCode * 397) ^ Data.end.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Checks if another instance of HxInterval is equal to this one.
        /// All void intervals are equal together.
        /// </summary>
        /// <param name="other">The interval to be compared to this one.</param>
        /// <returns>True if both intervals are equal or if both are void.</returns>
        public bool Equals(HxInterval other)
        {
            if (ReferenceEquals(other, null))
                return false;

            // This check must come before the bound comparison, because two void intervals may
            // hold different start/end pairs.
            if (IsVoid() && other.IsVoid())
                return true;

            return Data.start == other.Data.start && Data.end == other.Data.end;
        }

        /// <summary>
        /// Checks if another object is equal to this interval.
        /// </summary>
        /// <param name="obj">The object to be compared to this interval.</param>
        /// <returns>True if obj is an HxInterval and is equal to this one, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Exact type matching means an instance of a derived type never equals a base
            // HxInterval through this overload.
            if (obj.GetType() != GetType())
                return false;

            var interval2 = (HxInterval) obj;
            return Equals(interval2);
        }

        /// <summary>
        /// Checks if two intervals are equal.
        /// </summary>
        /// <param name="interval1">First interval to be compared.</param>
        /// <param name="interval2">Second interval to be compared.</param>
        /// <returns>True if both intervals are equal or if both are void.</returns>
        public static bool operator ==(HxInterval interval1, HxInterval interval2)
        {
            // ReferenceEquals is used instead of == so this operator does not call itself. Two
            // nulls are equal, and null never equals an instance.
            if (ReferenceEquals(interval1, null))
                return ReferenceEquals(interval2, null);

            return interval1.Equals(interval2);
        }

        /// <summary>
        /// Checks if two intervals are unequal.
        /// </summary>
        /// <param name="interval1">First interval to be compared.</param>
        /// <param name="interval2">Second interval to be compared.</param>
        /// <returns>True if the intervals are not equal.</returns>
        public static bool operator !=(HxInterval interval1, HxInterval interval2)
        {
            return !(interval1 == interval2);
        }
    }
}
