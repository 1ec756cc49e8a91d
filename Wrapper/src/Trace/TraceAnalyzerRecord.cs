using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wrapper.Trace
{
    /// <summary>
    /// Reads one record for an analyzer through its printed lines. The first line is the message
    /// ("NAME FROM -> TO"); each further line is an information element, "NAME (value)". An
    /// element is chosen with SetElement; the GetXxxOfElement methods read its value.
    /// </summary>
    internal class TraceAnalyzerRecord
    {
        private TraceAnalyzer m_Analyzer;
        private TraceRecordBase m_Rec;
        private string[] m_Lines;
        private int m_Element;

        public TraceAnalyzerRecord(TraceAnalyzer Analyzer)
        {
            m_Analyzer = Analyzer;
            m_Lines = new string[0];
            m_Element = -1;
        }

        public void Begin(TraceRecordBase Rec)
        {
            m_Rec = Rec;
            m_Analyzer.m_Tm.Print(Rec, true, false);
            m_Lines = new string[m_Analyzer.m_Tm.LinesCount];
            Array.Copy(m_Analyzer.m_Tm.Lines, m_Lines, m_Lines.Length);
            m_Element = -1;
        }

        public uint GetTime()
        {
            return m_Rec == null ? 0 : m_Rec.Time;
        }

        private string Message
        {
            get { return m_Lines.Length > 0 ? m_Lines[0] : ""; }
        }

        public bool IsMessage(string Name)
        {
            string M = Message;
            int End = M.IndexOf(' ');
            return (End < 0 ? M : M.Substring(0, End)) == Name;
        }

        /// <summary>
        /// The message name; From gets the sending task, the text between the name and "->".
        /// </summary>
        public string ParseMessage(out string From)
        {
            string M = Message;
            int End = M.IndexOf(' ');
            if (End < 0)
            {
                From = null;
                return M;
            }
            int Arrow = M.IndexOf("->", End, StringComparison.Ordinal);
            From = (Arrow < 0 ? M.Substring(End) : M.Substring(End, Arrow - End)).Trim();
            return M.Substring(0, End);
        }

        public int IndexOf(string Text, int Start)
        {
            string M = Message;
            return Start > M.Length ? -1 : M.IndexOf(Text, Start, StringComparison.Ordinal);
        }

        private static string ElementName(string Line)
        {
            int End = Line.IndexOf(" (", StringComparison.Ordinal);
            return End < 0 ? Line : Line.Substring(0, End);
        }

        private int FindElement(string Name)
        {
            for (int i = 1; i < m_Lines.Length; i++)
            {
                if (ElementName(m_Lines[i]) == Name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Chooses the first element of that name; returns its line (above 0) or -1.
        /// </summary>
        public int SetElement(string Name)
        {
            m_Element = FindElement(Name);
            return m_Element;
        }

        public bool HasElement(string Name)
        {
            return FindElement(Name) > 0;
        }

        /// <summary>
        /// The value of the chosen element: the text within its outer brackets.
        /// </summary>
        private string ElementValue
        {
            get
            {
                if (m_Element < 1)
                {
                    return null;
                }
                string L = m_Lines[m_Element];
                int Start = L.IndexOf(" (", StringComparison.Ordinal);
                if (Start < 0)
                {
                    return "";
                }
                Start += 2;
                int End = L.EndsWith(")") ? L.Length - 1 : L.Length;
                return End > Start ? L.Substring(Start, End - Start) : "";
            }
        }

        /// <summary>
        /// The number after Prefix in any line of the record; blanks do not count, so "CP_IE_CR ("
        /// and "CP_IE_CR(" find the same.
        /// </summary>
        public int? GetNumOf(string Prefix, bool Hex)
        {
            string P = Prefix.Replace(" ", "");
            foreach (string Line in m_Lines)
            {
                string L = Line.Replace(" ", "");
                int i = L.IndexOf(P, StringComparison.Ordinal);
                if (i >= 0)
                {
                    return ParseNum(L, i + P.Length, Hex);
                }
            }
            return null;
        }

        /// <summary>
        /// The number after Prefix in the chosen element ("" for the first number of it).
        /// </summary>
        public int? GetNumOfElement(string Prefix, bool Hex)
        {
            return GetNum(ElementValue, Prefix, Hex);
        }

        public int? GetNum(string Text, string Prefix, bool Hex)
        {
            if (Text == null)
            {
                return null;
            }
            int i = Text.IndexOf(Prefix, StringComparison.Ordinal);
            return i < 0 ? null : ParseNum(Text, i + Prefix.Length, Hex);
        }

        /// <summary>
        /// The first number from Pos on: decimal, or hexadecimal (with or without "0x") when Hex.
        /// </summary>
        private static int? ParseNum(string Text, int Pos, bool Hex)
        {
            while (Pos < Text.Length && !char.IsDigit(Text[Pos]) && Text[Pos] != '-')
            {
                Pos++;
            }
            bool Negative = Pos < Text.Length && Text[Pos] == '-';
            if (Negative)
            {
                Pos++;
            }
            if (Pos + 1 < Text.Length && Text[Pos] == '0' && (Text[Pos + 1] == 'x' || Text[Pos + 1] == 'X'))
            {
                Hex = true;
                Pos += 2;
            }
            int Start = Pos;
            while (Pos < Text.Length && (Hex ? Uri.IsHexDigit(Text[Pos]) : char.IsDigit(Text[Pos])))
            {
                Pos++;
            }
            long V;
            if (Pos == Start || !long.TryParse(Text.Substring(Start, Pos - Start), Hex ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out V))
            {
                return null;
            }
            return (int)(Negative ? -V : V);
        }

        /// <summary>
        /// The text after Prefix in the chosen element, up to a blank or the end.
        /// </summary>
        public string GetStrOfElement(string Prefix)
        {
            return GetStrOfElement(Prefix, new char[] { ' ' });
        }

        public string GetStrOfElement(string Prefix, char End)
        {
            return GetStrOfElement(Prefix, new char[] { End });
        }

        /// <summary>
        /// The chosen element's value up to the first of Ends.
        /// </summary>
        public string GetStrOfElement(char[] Ends)
        {
            return GetStrOfElement("", Ends);
        }

        private string GetStrOfElement(string Prefix, char[] Ends)
        {
            string V = ElementValue;
            if (V == null)
            {
                return null;
            }
            int i = V.IndexOf(Prefix, StringComparison.Ordinal);
            if (i < 0)
            {
                return null;
            }
            i += Prefix.Length;
            int End = V.IndexOfAny(Ends, i);
            return End < 0 ? V.Substring(i) : V.Substring(i, End - i);
        }

        /// <summary>
        /// The items of the chosen element's value (separated by ", ").
        /// </summary>
        public string[] GetStrsOfElement()
        {
            string V = ElementValue;
            if (string.IsNullOrEmpty(V))
            {
                return new string[0];
            }
            return V.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Splits a destination "TYPE[id]" into its type (returned) and the id text; null when it is
        /// not one.
        /// </summary>
        public string ParseDest(string Dest, out string Id)
        {
            Id = null;
            if (Dest == null)
            {
                return null;
            }
            int Open = Dest.IndexOf('[');
            int Close = Open < 0 ? -1 : Dest.IndexOf(']', Open);
            if (Open <= 0 || Close < 0)
            {
                return null;
            }
            Id = Dest.Substring(Open + 1, Close - Open - 1).Trim();
            return Dest.Substring(0, Open).Trim();
        }

        /// <summary>
        /// As above, with the id as a number (null when it is not one).
        /// </summary>
        public string ParseDest(string Dest, out int? Id)
        {
            string S;
            string Type = ParseDest(Dest, out S);
            Id = S == null ? null : ParseNum(S, 0, false);
            return Type;
        }

        /// <summary>
        /// A destination followed by a parameter: "TYPE[id] Par:n".
        /// </summary>
        public string ParseDestEx(string Dest, string ParPrefix, out string Id, out int? Par)
        {
            Par = GetNum(Dest, ParPrefix, false);
            return ParseDest(Dest, out Id);
        }
    }
}
