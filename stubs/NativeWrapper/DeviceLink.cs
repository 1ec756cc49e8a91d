// Stand-in for the native PBX link library (framing of the link): the stand-ins' own protocol between the
// link (WrapperExternal) and the device program (stubs/Device). A frame on the TCP stream is an int32
// little-endian length of (channel byte + payload), the channel byte, then the payload. What a channel's
// payloads hold is the business of its owner (link control, database, CTI, CDRI).
using System;
using System.IO;

namespace Wrapper
{
    public static class DeviceLink
    {
        /// <summary>Hello, authentication and link control.</summary>
        public const byte ChannelLink = 0;
        /// <summary>DbExternal requests, replies and notifications.</summary>
        public const byte ChannelDb = 1;
        /// <summary>CTI XML documents and their results.</summary>
        public const byte ChannelCti = 2;
        /// <summary>CDRI storage requests and replies.</summary>
        public const byte ChannelCdri = 3;

        // Link channel messages (first byte of a ChannelLink payload; texts follow as BinaryWriter strings).
        /// <summary>Device → link: log in (no data).</summary>
        public const byte LinkAuthRequest = 1;
        /// <summary>Link → device: user, password.</summary>
        public const byte LinkAuth = 2;
        /// <summary>Device → link: logged in (no data).</summary>
        public const byte LinkAuthOk = 3;
        /// <summary>Device → link: refused; the reason.</summary>
        public const byte LinkAuthFailed = 4;

        public static void WriteFrame(Stream s, byte channel, byte[] payload)
        {
            int len = 1 + (payload == null ? 0 : payload.Length);
            byte[] frame = new byte[4 + len];
            BitConverter.GetBytes(len).CopyTo(frame, 0);
            frame[4] = channel;
            if (payload != null)
                payload.CopyTo(frame, 5);
            s.Write(frame, 0, frame.Length);
            s.Flush();
        }

        /// <summary>Reads the next frame; false at the end of the stream.</summary>
        public static bool ReadFrame(Stream s, out byte channel, out byte[] payload)
        {
            channel = 0;
            payload = null;
            byte[] head = new byte[4];
            if (!ReadAll(s, head))
                return false;
            int len = BitConverter.ToInt32(head, 0);
            if (len < 1)
                throw new InvalidDataException("Bad frame length " + len);
            byte[] body = new byte[len];
            if (!ReadAll(s, body))
                return false;
            channel = body[0];
            payload = new byte[len - 1];
            Array.Copy(body, 1, payload, 0, payload.Length);
            return true;
        }

        private static bool ReadAll(Stream s, byte[] buf)
        {
            int pos = 0;
            while (pos < buf.Length)
            {
                int n = s.Read(buf, pos, buf.Length - pos);
                if (n <= 0)
                    return false;
                pos += n;
            }
            return true;
        }
    }
}
