/*
 * Holds one tagged value passed to the native entry points: an 8-byte payload, read as a long,
 * double or pointer at the same offset, plus a type tag at offset 8. Constructors fill the payload
 * for booleans, integers and doubles, while equality and hashing look only at the payload and the
 * tag's low two bits.
 */
using System.Runtime.InteropServices;

namespace priletix.modeler
{
    [StructLayout(LayoutKind.Explicit)]
    struct LSPData
    {
        [FieldOffset(0)] public long IntValue;
        [FieldOffset(0)] public double DblValue;
        [FieldOffset(0)] public System.IntPtr RefValue;
        [FieldOffset(8)] public System.IntPtr Type;

        internal LSPData(bool boolValue)
        {
            // The three payload fields overlap, so the last assignment wins and the earlier ones
            // only satisfy definite assignment.
            RefValue = System.IntPtr.Zero;
            DblValue = 0;
            IntValue = boolValue ? 1 : 0;
            Type = new System.IntPtr(5);
        }

        internal LSPData(long intValue)
        {
            RefValue = System.IntPtr.Zero;
            DblValue = 0;
            IntValue = intValue;
            Type = new System.IntPtr((int) LSPType.Int);
        }

        internal LSPData(double dblValue)
        {
            RefValue = System.IntPtr.Zero;
            IntValue = 0;
            DblValue = dblValue;
            Type = new System.IntPtr((int) LSPType.Double);
        }

        public override int GetHashCode()
        {
            // Only the shared 8 bytes and the low two bits of the tag are hashed, so this agrees
            // with Equals for both references and plain values.
            return IntValue.GetHashCode() * 397 ^ (Type.ToInt64() & 3L).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is LSPData)) return false;
            LSPData other = (LSPData)obj;
            // When the low tag bits match, 3 compares pointers and anything else compares the raw
            // payload bits, so doubles match by bit pattern.
            if ((Type.ToInt64() & 3L) == (other.Type.ToInt64() & 3L))
            {
                if ((Type.ToInt64() & 3L) == 3L)
                {
                    return RefValue == other.RefValue;
                }
                else
                {
                    return IntValue == other.IntValue;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
