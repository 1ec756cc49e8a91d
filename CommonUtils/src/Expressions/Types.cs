/*
 * Defines the values of an expression engine: an integer, an unknown marker, and an IPv4 address
 * wrapper. IPv4Address packs its four octets into one big-endian unsigned number, and that number
 * drives its equality, hashing and ordering.
 */
using System;

namespace CommonUtils.Expressions.Types
{
    /// <summary>A value of the expression engine.</summary>
    public interface IType
    {
    }

    /// <summary>An integer; comparisons and logical operators give 1 (true) or 0 (false).</summary>
    public class LongType : IType
    {
        public long Value;

        public LongType(long value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>A value that is not available; operators on it give UnknownType again.</summary>
    public class UnknownType : IType
    {
        public override string ToString()
        {
            return "?";
        }
    }

    public class IPv4Address : IEquatable<IPv4Address>, IComparable<IPv4Address>
    {
        public readonly byte[] Octets;

        public IPv4Address(int a, int b, int c, int d)
        {
            // The cast to byte keeps only the low 8 bits, so 256 is stored as 0 and 300 as 44.
            Octets = new byte[] { (byte)a, (byte)b, (byte)c, (byte)d };
        }

        public uint ToUInt32()
        {
            return (uint)(Octets[0] << 24 | Octets[1] << 16 | Octets[2] << 8 | Octets[3]);
        }

        public bool Equals(IPv4Address other)
        {
            return other != null && ToUInt32() == other.ToUInt32();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IPv4Address);
        }

        public override int GetHashCode()
        {
            // Equal addresses pack to the same number, so they get the same hash.
            return (int)ToUInt32();
        }

        public int CompareTo(IPv4Address other)
        {
            return ToUInt32().CompareTo(other.ToUInt32());
        }

        public override string ToString()
        {
            return string.Join(".", Octets);
        }
    }

    public class IPv4Type : IType
    {
        public IPv4Address Value;

        public IPv4Type(IPv4Address value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
