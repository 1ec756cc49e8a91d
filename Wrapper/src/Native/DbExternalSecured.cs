// Stand-in for the native PBX link library (DbExternal, secured columns): a secured value travels as
// a 13-byte header (record key, shared-key flag, value length, hash length) and the data. The value
// is protected with WrapperExternal.DataEncode and its SHA-256 hash is kept for comparisons.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Wrapper
{
    public static partial class DbExternal
    {
        public const int SecHeaderSize = 13;

        private static DbSecuredColumn s_SecColumn;
        private static uint s_SecKey;
        private static bool s_SecShared;
        private static int s_SecValueLen;
        private static int s_SecHashLen;

        /// <summary>Makes sc the secured column the next SecColumn* call works on.</summary>
        public static void SecColumnSet(DbSecuredColumn sc)
        {
            s_SecColumn = sc;
        }

        private static byte[] Hash(byte[] value)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(value ?? new byte[0]);
        }

        /// <summary>Whether the plain value equals the value of the current column.</summary>
        public static bool SecColumnIsEqual(byte[] value)
        {
            DbSecuredColumn sc = s_SecColumn;
            if ((object)sc == null)
                return false;
            byte[] a = sc.Hash != null ? sc.Hash : sc.Value;
            byte[] b = sc.Hash != null ? Hash(value) : value;
            if (a == null || b == null || a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        /// <summary>The current column as stored: header and data, the value protected when it is still plain.</summary>
        public static byte[] SecColumnEncode()
        {
            DbSecuredColumn sc = s_SecColumn;
            byte[] value = sc.Value ?? new byte[0];
            byte[] hash = sc.Hash;
            if (hash == null)
            {
                hash = Hash(value);
                value = WrapperExternal.DataEncode(value);
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(sc.RecordKey);
            w.Write(sc.UseSharedKey);
            w.Write(value.Length);
            w.Write(hash.Length);
            w.Write(value);
            w.Write(hash);
            return ms.ToArray();
        }

        /// <summary>Reads a stored header; returns the length of the data after it.</summary>
        public static int SecColumnParseHeader(byte[] header)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(header));
            s_SecKey = r.ReadUInt32();
            s_SecShared = r.ReadBoolean();
            s_SecValueLen = r.ReadInt32();
            s_SecHashLen = r.ReadInt32();
            return s_SecValueLen + s_SecHashLen;
        }

        public static void SecColumnParseData(byte[] data)
        {
            s_SecColumn = new DbSecuredColumn(true);
            s_SecColumn.RecordKey = s_SecKey;
            s_SecColumn.UseSharedKey = s_SecShared;
            s_SecColumn.Value = new byte[s_SecValueLen];
            Array.Copy(data, 0, s_SecColumn.Value, 0, s_SecValueLen);
            s_SecColumn.Hash = new byte[s_SecHashLen];
            Array.Copy(data, s_SecValueLen, s_SecColumn.Hash, 0, s_SecHashLen);
        }

        /// <summary>The column last parsed, as a text or binary secured value.</summary>
        public static DbSecuredColumn SecColumnGet(bool isString)
        {
            s_SecColumn.IsString = isString;
            return s_SecColumn;
        }
    }
}
