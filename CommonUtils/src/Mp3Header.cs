/*
 * Finds the first MPEG audio frame in a file. Parse skips an ID3v2 tag, reads up to 64 KiB, and
 * looks for a four-byte header that Decode accepts. A candidate counts when Decode also accepts
 * the header one FrameLength further on, or when that position falls past the buffer.
 */
using System;
using System.IO;

namespace CommonUtils
{
    /// <summary>Audio parameters from the first MPEG audio frame header of a file.</summary>
    public class Mp3Header
    {
        /// <summary>1 = MPEG-1, 2 = MPEG-2, 25 = MPEG-2.5.</summary>
        public int m_Version;
        /// <summary>
        /// Layer number 1, 2 or 3.
        /// </summary>
        public int m_Layer;
        /// <summary>Bit rate in kbit/s.</summary>
        public int m_BitRate;
        /// <summary>Sample rate in Hz.</summary>
        public int m_SampleRate;
        /// <summary>
        /// 1 for single-channel mode, otherwise 2.
        /// </summary>
        public int m_Channels;
    }

    public static class Mp3HeaderParser
    {
        /// <summary>
        /// Rows are indexed by the 4-bit bit rate index. Row 0 is never used because Decode rejects
        /// index 0, and index 15 is rejected too.
        /// </summary>
        private static readonly int[,] s_BitRates =
        {
            // MPEG-1 layer I, II, III; MPEG-2/2.5 layer I, II+III
            { 0, 0, 0, 0, 0 },
            { 32, 32, 32, 32, 8 },
            { 64, 48, 40, 48, 16 },
            { 96, 56, 48, 56, 24 },
            { 128, 64, 56, 64, 32 },
            { 160, 80, 64, 80, 40 },
            { 192, 96, 80, 96, 48 },
            { 224, 112, 96, 112, 56 },
            { 256, 128, 112, 128, 64 },
            { 288, 160, 128, 144, 80 },
            { 320, 192, 160, 160, 96 },
            { 352, 224, 192, 176, 112 },
            { 384, 256, 224, 192, 128 },
            { 416, 320, 256, 224, 144 },
            { 448, 384, 320, 256, 160 }
        };

        /// <summary>
        /// MPEG-2 halves these rates and MPEG-2.5 quarters them in Decode.
        /// </summary>
        private static readonly int[] s_SampleRates = { 44100, 48000, 32000 };

        /// <summary>
        /// Reads the first valid frame header after an ID3v2 tag, if any, within the first 64 kB of
        /// audio. False when the file cannot be read or holds no MPEG audio frame there.
        /// </summary>
        public static bool Parse(string fileName, ref Mp3Header header)
        {
            byte[] data;
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    long start = SkipId3v2(stream);
                    stream.Position = start;
                    // The buffer holds what follows the tag, capped at 65536 bytes. Math.Max keeps
                    // the length at zero when the tag size runs past the end of the file.
                    data = new byte[(int)Math.Min(65536, Math.Max(0, stream.Length - start))];
                    int read = 0;
                    // Read may return fewer bytes than asked, so it loops. Bytes left unread stay
                    // zero and fail the sync check.
                    while (read < data.Length)
                    {
                        int n = stream.Read(data, read, data.Length - read);
                        if (n <= 0)
                        {
                            break;
                        }
                        read += n;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }

            for (int i = 0; i + 3 < data.Length; i++)
            {
                Mp3Header h = Decode(data[i], data[i + 1], data[i + 2], data[i + 3]);
                // A sync word inside other data is taken only when the next frame follows it.
                int next = h == null ? 0 : i + FrameLength(h, (data[i + 2] >> 1) & 1);
                if (h != null && (next + 3 >= data.Length
                                  || Decode(data[next], data[next + 1], data[next + 2], data[next + 3]) != null))
                {
                    header = h;
                    return true;
                }
            }
            return false;
        }

        private static int FrameLength(Mp3Header h, int padding)
        {
            if (h.m_Layer == 1)
            {
                return (12 * h.m_BitRate * 1000 / h.m_SampleRate + padding) * 4;
            }
            // MPEG-2 and MPEG-2.5 Layer III frames carry half the samples, so the factor is
            // halved.
            int factor = (h.m_Layer == 3 && h.m_Version != 1) ? 72 : 144;
            // Example: MPEG-1 Layer III at 128 kbit/s and 44100 Hz gives 144*128000/44100 = 417
            // bytes without padding.
            return factor * h.m_BitRate * 1000 / h.m_SampleRate + padding;
        }

        private static long SkipId3v2(Stream stream)
        {
            byte[] tag = new byte[10];
            // With no tag, audio starts at 0; Parse resets Position, so the bytes read here are
            // read again.
            if (stream.Read(tag, 0, 10) == 10 && tag[0] == 'I' && tag[1] == 'D' && tag[2] == '3')
            {
                // Each size byte carries 7 bits. Bytes 00 00 02 01 give 2*128+1 = 257.
                int size = (tag[6] & 0x7F) << 21 | (tag[7] & 0x7F) << 14 | (tag[8] & 0x7F) << 7 | (tag[9] & 0x7F);
                // The size counts only the tag body, so the 10-byte header is added, plus a
                // 10-byte footer when flag bit 0x10 is set.
                return 10 + size + ((tag[5] & 0x10) != 0 ? 10 : 0);
            }
            return 0;
        }

        private static Mp3Header Decode(byte b0, byte b1, byte b2, byte b3)
        {
            // The frame sync is 0xFF followed by a byte whose top three bits are set.
            if (b0 != 0xFF || (b1 & 0xE0) != 0xE0)
            {
                return null;
            }
            int versionBits = (b1 >> 3) & 3;
            int layerBits = (b1 >> 1) & 3;
            int bitRateIndex = (b2 >> 4) & 15;
            int sampleIndex = (b2 >> 2) & 3;
            // Reserved values are rejected: version 01, layer 00, bit rate indexes 0 and 15, and
            // sample index 3.
            if (versionBits == 1 || layerBits == 0 || bitRateIndex == 0 || bitRateIndex == 15 || sampleIndex == 3)
            {
                return null;
            }
            Mp3Header h = new Mp3Header();
            // Version bits 3, 2 and 0 map to 1, 2 and 25.
            h.m_Version = versionBits == 3 ? 1 : versionBits == 2 ? 2 : 25;
            h.m_Layer = 4 - layerBits;
            int column = h.m_Version == 1 ? h.m_Layer - 1 : (h.m_Layer == 1 ? 3 : 4);
            h.m_BitRate = s_BitRates[bitRateIndex, column];
            // Example: MPEG-2 with sample index 0 gives 44100/2 = 22050 Hz.
            h.m_SampleRate = s_SampleRates[sampleIndex] / (h.m_Version == 1 ? 1 : h.m_Version == 2 ? 2 : 4);
            h.m_Channels = ((b3 >> 6) & 3) == 3 ? 1 : 2;
            return h;
        }
    }
}
