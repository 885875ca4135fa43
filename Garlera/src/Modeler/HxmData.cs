/*
 * A value cell passed to and from native calls: an eight-byte payload that is read as an integer,
 * a double or a pointer, all at offset 0, plus a type word at offset 8. When the type word has
 * both low bits set, the payload is a reference; otherwise the value is held inline.
 */
using System;
using System.Runtime.InteropServices;

namespace Garlera.Modeler
{
    /// <summary>
    /// Explicit layout makes the three payload fields share the same eight bytes, so writing one
    /// overwrites the others.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct HxmData
    {
        [FieldOffset(0)]
        public long IntValue;

        [FieldOffset(0)]
        public double DblValue;

        [FieldOffset(0)]
        public IntPtr RefValue;

        [FieldOffset(8)]
        public IntPtr Type;

        internal HxmData(bool boolValue)
        {
            // Each overlapping field must be assigned before the constructor ends, so IntValue is
            // written last and its value survives; true, for example, leaves 1 in the payload.
            RefValue = IntPtr.Zero;
            DblValue = 0;
            IntValue = boolValue ? 1 : 0;
            Type = new IntPtr(5);
        }

        internal HxmData(long intValue)
        {
            RefValue = IntPtr.Zero;
            DblValue = 0;
            IntValue = intValue;
            Type = new IntPtr((int)HxmType.Int);
        }

        internal HxmData(double dblValue)
        {
            RefValue = IntPtr.Zero;
            IntValue = 0;
            // DblValue is written last so that the double's bits survive the earlier zeroing.
            DblValue = dblValue;
            Type = new IntPtr((int)HxmType.Double);
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the raw eight payload bytes read as a long, and only the low two bits of the
            // type, the group that Equals compares.
            return IntValue.GetHashCode() * 397 ^ (Type.ToInt64() & 3L).GetHashCode();
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == null) return false; else if (!(obj is HxmData)) return false; else
            {
                HxmData other = (HxmData)obj;
                if (((Type.ToInt64() & 3L) == (other.Type.ToInt64() & 3L)))
                {
                    // Inline values compare raw bits through IntValue, so 0.0 and -0.0 are
                    // unequal.
                    if ((Type.ToInt64() & 3L) == 3L) return RefValue == other.RefValue; else return IntValue == other.IntValue;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
