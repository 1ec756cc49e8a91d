/*
 * Renders a byte range as hex-dump rows of up to 32 bytes, each row holding a four-digit hex
 * address, the byte values in hex and a printable-character column. Long ranges are shortened to a
 * head block and a tail block joined by a separator line. Row state lives in shared builders and
 * counters, so PrepareLine must start each row. AddLine emits a full row and starts the next, and
 * AddLastLine emits a partial row padded to line up with full ones. Calls on one instance share
 * this state.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Wrapper.TracePrint
{
    public class TraceMainOwnedObject
    {
        private TraceMain m_TraceMain;

        public TraceMainOwnedObject(TraceMain Owner)
        {
            m_TraceMain = Owner;
        }
        public TraceMain Main
        {
            get { return m_TraceMain; }
        }
    }
    public class TracePrintDump
    {
        int m_HeadCount;
        int m_TailCount;
        int m_RowWidth;
        int m_AddrOffset;
        int m_RowPosition;
        StringBuilder m_Line;
        StringBuilder m_Nums;
        StringBuilder m_Chars;
        private int m_MaxNumWidth;
        private IFormatProvider m_Formater;

        public TracePrintDump(IFormatProvider Formater) : this(Formater, 64, 64, 16) { }
        public TracePrintDump(IFormatProvider Formater, int HeadCount, int TailCount, int RowWidth)
        {
            m_HeadCount = HeadCount;
            m_TailCount = TailCount;
            m_RowWidth = RowWidth;
            // Row width is capped at 32 bytes. The builders are sized from it, allowing three
            // characters per byte in the number column plus slack.
            if (m_RowWidth > 32)
            {
                m_RowWidth = 32;
            }
            m_Nums = new StringBuilder(m_RowWidth * 4 + 16);
            m_Chars = new StringBuilder(m_RowWidth + 16);
            m_Line = new StringBuilder(m_Nums.Capacity + m_Chars.Capacity + 16);
            m_Formater = Formater;
        }
        string BlockSeparator
        {
            get { return " ... "; }
        }
        void PrepareLine()
        {
            m_Line.Remove(0, m_Line.Length);
            m_Nums.Remove(0, m_Nums.Length);
            m_Chars.Remove(0, m_Chars.Length);
            m_RowPosition = 0;
            // Writes the offset of this row, then advances the counter by a full row width. For
            // width 16, rows are addressed 0000, 0010, 0020 and so on.
            m_Line.AppendFormat(m_Formater, "{0:x4} : ", m_AddrOffset);
            m_Chars.Append(" : ");
            m_AddrOffset += m_RowWidth;
        }
        void AddLine(List<string> L)
        {
            if (m_Nums.Length > m_MaxNumWidth)
            {
                m_MaxNumWidth = m_Nums.Length;
            }
            m_Line.Append(m_Nums);
            m_Line.Append(m_Chars);
            L.Add(m_Line.ToString());
            PrepareLine();
        }
        void AddLastLine(List<string> L)
        {
            // Nothing is printed when the block ended exactly on a row boundary or was empty,
            // since AddLine already emitted the last full row.
            if (m_RowPosition == 0)
            {
                return;
            }
            m_Line.Append(m_Nums);
            if (m_Nums.Length < m_MaxNumWidth)
            {
                // Pads with spaces so the character column aligns with full rows. Width 16 gives
                // 48 number characters, so a 5-byte row of 15 characters is padded by 33.
                m_Line.Append(' ', m_MaxNumWidth - m_Nums.Length);
            }
            m_Line.Append(m_Chars);
            L.Add(m_Line.ToString());
        }
        List<string> DumpBlock(byte[] Bytes, int from, int Len)
        {
            // Reset per block, so head and tail padding is measured separately.
            m_MaxNumWidth = 0;
            var L = new List<string>();
            PrepareLine();
            for (int i = 0; i < Len; i++)
            {
                byte B = Bytes[i + from];
                m_Nums.AppendFormat(m_Formater, "{0:x2} ", B);
                // Bytes that map to control characters, 0 to 31 and 127 to 159, show as dots.
                // Other bytes appear as the character with the same code.
                if (!char.IsControl((char)B)) 
                {
                    m_Chars.Append((char)B);
                }
                else
                {
                    m_Chars.Append('.');
                }
                m_RowPosition++;
                if (m_RowPosition == m_RowWidth)
                {
                    AddLine(L);
                }
            }
            AddLastLine(L);
            return L;
        }
        public List<string> Dump(byte[] Bytes, int From, int Len, int AddrOffset)
        {
            // With the default head and tail of 64 each, a range shorter than 128 bytes is dumped
            // whole.
            if (Len < m_HeadCount + m_TailCount)
            {
                m_AddrOffset = AddrOffset;
                return DumpBlock(Bytes, From, Len);
            }
            var L = new List<string>();
            m_AddrOffset = AddrOffset;
            L.AddRange(DumpBlock(Bytes, From, m_HeadCount));
            L.Add(BlockSeparator);
            // For Len 200, this dumps bytes 0 to 63, then the separator, then bytes 136 to 199
            // addressed from AddrOffset + 136, so the shown addresses match positions in the
            // input.
            int TailFrom = Len - m_TailCount;
            From += TailFrom;
            m_AddrOffset = AddrOffset + TailFrom;
            L.AddRange(DumpBlock(Bytes, From, m_TailCount));
            return L;
        }
        public List<string> Dump(byte[] Bytes)
        {
            return Dump(Bytes, 0, Bytes.Length, 0);
        }
    }
}
