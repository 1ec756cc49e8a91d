using System;
using System.Net;
using System.Text;

namespace Wrapper
{
    /// <summary>
    /// Texts of the network address columns of the database. An IPv4 address is held as a number (first octet
    /// in the high byte), as bytes (4 raw bytes, or the address text, NUL-terminated) or as text.
    /// </summary>
    public static class NetIpAddress
    {
        /// <summary>The address as "a.b.c.d" (IPv6 in its usual form); "" for no value.</summary>
        public static string ToString(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                if (bytes.Length == 4)
                    return new IPAddress(bytes).ToString();
                string text = Encoding.ASCII.GetString(bytes);
                int end = text.IndexOf('\0');
                if (end >= 0)
                    text = text.Substring(0, end);
                IPAddress parsed;
                if (IPAddress.TryParse(text, out parsed) || bytes.Length != 16)
                    return text;
                return new IPAddress(bytes).ToString();
            }
            if (value is string)
                return (string)value;
            uint v = unchecked((uint)Convert.ToInt64(value));
            return string.Format("{0}.{1}.{2}.{3}", (v >> 24) & 255, (v >> 16) & 255, (v >> 8) & 255, v & 255);
        }

        /// <summary>The network mask of a prefix length, in the form the address is held in (number, bytes or text).</summary>
        public static object FromPrefixLength(object address, decimal prefixLength)
        {
            int bits = Math.Max(0, Math.Min(32, (int)prefixLength));
            uint mask = bits == 0 ? 0u : uint.MaxValue << (32 - bits);
            if (address is byte[] && ((byte[])address).Length == 4)
                return new byte[] { (byte)(mask >> 24), (byte)(mask >> 16), (byte)(mask >> 8), (byte)mask };
            if (address is string || address is byte[])
                return ToString((decimal)mask);
            return (decimal)mask;
        }

        /// <summary>The prefix length of a network mask (the count of its leading one bits).</summary>
        public static decimal ToPrefixLength(object mask)
        {
            IPAddress parsed;
            string text = ToString(mask);
            if (!IPAddress.TryParse(text, out parsed))
                return 0;
            byte[] b = parsed.GetAddressBytes();
            int count = 0;
            foreach (byte octet in b)
            {
                for (int bit = 7; bit >= 0; bit--)
                {
                    if ((octet & (1 << bit)) == 0)
                        return count;
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>Text of a MAC address column ("00:11:22:33:44:55"), held as 6 bytes or as text.</summary>
    public static class NetMacAddress
    {
        public static string ToString(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            byte[] bytes = value as byte[];
            if (bytes == null)
                return value.ToString();
            if (bytes.Length != 6)
            {
                string text = Encoding.ASCII.GetString(bytes);
                int end = text.IndexOf('\0');
                return end >= 0 ? text.Substring(0, end) : text;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i > 0)
                    sb.Append(':');
                sb.Append(bytes[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The stored form of a MAC address text: 6 bytes for "00:11:22:33:44:55" (or '-' separated, or 12 hex
        /// digits); DBNull for "" (ToString gives "" for no value). Other text throws FormatException.
        /// </summary>
        public static object Parse(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
                return DBNull.Value;
            string hex = text.Trim().Replace(":", "").Replace("-", "");
            if (hex.Length != 12)
                throw new FormatException("Invalid MAC address '" + text + "'");
            byte[] bytes = new byte[6];
            for (int i = 0; i < 6; i++)
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            return bytes;
        }
    }
}
