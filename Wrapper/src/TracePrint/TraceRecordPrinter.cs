using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CommonUtils.DefsGen;
using Wrapper.Trace;

namespace Wrapper.TracePrint
{
    /// <summary>Prints a record into its print node.</summary>
    public delegate void FormatRecordDelegate(TraceRecordPrinter Printer, TraceRecord Record, TraceRecordPrintNode Node);
    /// <summary>Prints one information element of a record into the node.</summary>
    public delegate void FormatIEDelegate(TraceRecordPrinter Printer, TraceRecordElementIE Element, TraceRecordPrintNode Node);
    /// <summary>Gives the text of a value of one type.</summary>
    public delegate string FormaterTypeDelegate(TraceRecordPrinter Printer, TraceRecordElementBaseType Element);

    /// <summary>
    /// A module's registrar of its own formaters (Wrapper.TracePrint.Modules.&lt;Name&gt;.TracePrintModuleRegistrar).
    /// </summary>
    public interface ITracePrintRegistrar
    {
        void Registrar(TracePrintRegistrar Registrar);
    }

    /// <summary>
    /// A printed line with the lines below it.
    /// </summary>
    public class TraceRecordPrintNode
    {
        public string Text;
        private List<TraceRecordPrintNode> m_Nodes;

        public TraceRecordPrintNode(TraceRecordPrintNode Parent)
        {
            if (Parent != null)
            {
                Parent.Nodes.Add(this);
            }
        }

        public List<TraceRecordPrintNode> Nodes
        {
            get
            {
                if (m_Nodes == null)
                {
                    m_Nodes = new List<TraceRecordPrintNode>();
                }
                return m_Nodes;
            }
        }

        public TraceRecordPrintNode AddLine(string Line)
        {
            TraceRecordPrintNode N = new TraceRecordPrintNode(this);
            N.Text = Line;
            return N;
        }

        /// <summary>
        /// The lines below this node in order, two spaces of indent per level below the first.
        /// </summary>
        public string[] ToArray()
        {
            List<string> L = new List<string>();
            Collect(L, "");
            return L.ToArray();
        }

        private void Collect(List<string> L, string Indent)
        {
            if (m_Nodes == null)
            {
                return;
            }
            foreach (TraceRecordPrintNode N in m_Nodes)
            {
                L.Add(Indent + N.Text);
                N.Collect(L, Indent + "  ");
            }
        }
    }

    /// <summary>
    /// Prints records through the format information of their descriptors. A value is printed by
    /// the format of the member holding it, else by the format of its type, else by the type's
    /// formater: numbers in decimal (hexadecimal with TraceNumFormat.ForceHex), enums by name,
    /// structures as "Name:value" pairs, arrays as items separated by ", ".
    /// </summary>
    public class TraceRecordPrinter
    {
        private TraceMain m_Main;

        public TraceRecordPrinter(TraceMain Main)
        {
            m_Main = Main;
        }

        public TraceNumFormat NumFormat
        {
            get { return m_Main != null ? m_Main.NumFormat : TraceNumFormat.Auto; }
        }

        /// <summary>
        /// The record's parser must be locked (TraceRecord.GetLines).
        /// </summary>
        public void FormatRecord(TraceRecord Record)
        {
            TraceIdDescriptor TD = Record.Reader.Descs[(TracePrintGenerated.KerDefinesTraceIds)Record.Id];
            TD.Formater(this, Record, Record.TopNode);
        }

        public static FormatRecordDelegate GetDefaultFormatRecordDelegate(TraceRecordContentsType ContentsType)
        {
            if (ContentsType == TraceRecordContentsType.TRC_TYPEUNION)
            {
                return FormatTypeUnionRecord;
            }
            return FormatDumpRecord;
        }

        public static FormatIEDelegate GetDefaultFormatIEDelegate(IEContentsType ContentsType)
        {
            return FormatIE;
        }

        public static FormaterTypeDelegate GetDefaultFormaterTypeDelegate(TypeContents Contents, TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            switch (Contents)
            {
                case TypeContents.ct_BaseType:
                case TypeContents.ct_PointerType:
                    return FormatNumber;
                case TypeContents.ct_EnumType:
                case TypeContents.ct_BitfieldType:
                    return FormatEnum;
                default:
                    return FormatMembers;
            }
        }

        /// <summary>
        /// The contents in one line (by the trace id's format when it has one, then by the lines
        /// of its type), then one line per information element.
        /// </summary>
        static void FormatTypeUnionRecord(TraceRecordPrinter Printer, TraceRecord Record, TraceRecordPrintNode Node)
        {
            TraceIdDescriptor TD = Record.Reader.Descs[(TracePrintGenerated.KerDefinesTraceIds)Record.Id];
            foreach (TraceRecordElementBase B in Record.Parser.Elements)
            {
                TraceRecordElementIE IE = B as TraceRecordElementIE;
                TraceRecordElementRaw Raw = B as TraceRecordElementRaw;
                TraceRecordElementBaseType E = B as TraceRecordElementBaseType;
                if (IE != null)
                {
                    IE.IE.Format(Printer, IE, Node);
                }
                else if (Raw != null)
                {
                    Printer.Dump(Raw.Bytes, Node.AddLine(Raw.Name));
                }
                else if (TD.FormatInfo != null && TD.FormatInfo.Format != null)
                {
                    Node.AddLine(Printer.Format(TD.FormatInfo, E));
                }
                else
                {
                    Node.AddLine(Printer.FormatElement(E));
                }
                if (IE == null && Raw == null && E.Desc != null && E.Desc.Contents == TypeContents.ct_StructureOrClass)
                {
                    SortedList<int, TracePrintFormatInfo> Lines = Record.Reader.Descs.SearchConstructedTypeFormatInfo(E.Desc.Id).LinesFormatInfo;
                    if (Lines != null)
                    {
                        foreach (TracePrintFormatInfo L in Lines.Values)
                        {
                            Node.AddLine(Printer.Format(L, E));
                        }
                    }
                }
            }
        }

        static void FormatDumpRecord(TraceRecordPrinter Printer, TraceRecord Record, TraceRecordPrintNode Node)
        {
            Printer.Dump(Record.Reader.GetData(Record) ?? new byte[0], Node);
        }

        /// <summary>
        /// "NAME (contents)"; contents that could not be decoded follow as a dump.
        /// </summary>
        static void FormatIE(TraceRecordPrinter Printer, TraceRecordElementIE Element, TraceRecordPrintNode Node)
        {
            StringBuilder B = new StringBuilder();
            List<byte[]> Dumps = new List<byte[]>();
            foreach (TraceRecordElementBaseType E in Element.Elements)
            {
                TraceRecordElementRaw Raw = E as TraceRecordElementRaw;
                if (Raw != null)
                {
                    Dumps.Add(Raw.Bytes);
                }
                else
                {
                    B.Append(Printer.FormatElement(E));
                }
            }
            TraceRecordPrintNode Line = Node.AddLine(string.Format("{0} ({1})", Element.Name, B));
            foreach (byte[] D in Dumps)
            {
                Printer.Dump(D, Line);
            }
        }

        void Dump(byte[] Bytes, TraceRecordPrintNode Node)
        {
            foreach (string L in new TracePrintDump(CultureInfo.InvariantCulture).Dump(Bytes))
            {
                Node.AddLine(L);
            }
        }

        /// <summary>
        /// The text of a value.
        /// </summary>
        public string FormatElement(TraceRecordElementBaseType E)
        {
            if (E == null)
            {
                return "";
            }
            if (E.FormatInfo != null && E.FormatInfo.Format != null)
            {
                return Format(E.FormatInfo, E);
            }
            return FormatType(E);
        }

        /// <summary>
        /// The text of a value by its type only (not by the member holding it).
        /// </summary>
        string FormatType(TraceRecordElementBaseType E)
        {
            TraceRecordElementArray A = E as TraceRecordElementArray;
            if (A != null)
            {
                if (A.Text != null)
                {
                    return A.Text;
                }
                StringBuilder B = new StringBuilder();
                foreach (TraceRecordElementBaseType Item in A.Elements)
                {
                    if (B.Length > 0)
                    {
                        B.Append(", ");
                    }
                    B.Append(FormatType(Item));
                }
                return B.ToString();
            }
            if (E is TraceRecordElementUnion)
            {
                return E.Elements.Count > 0 ? FormatElement(E.Elements[0]) : "";
            }
            if (E.Desc == null)
            {
                return E.ToString();
            }
            if (E.Desc.FormatInfo != null && E.Desc.FormatInfo.Format != null)
            {
                return Format(E.Desc.FormatInfo, E);
            }
            return E.Desc.Formater(this, E);
        }

        static string FormatNumber(TraceRecordPrinter Printer, TraceRecordElementBaseType E)
        {
            TraceRecordElementOrdinal O = E as TraceRecordElementOrdinal;
            if (O == null)
            {
                return E.ToString();
            }
            if (Printer.NumFormat == TraceNumFormat.ForceHex)
            {
                return string.Format(CultureInfo.InvariantCulture, "0x{0:x}", O.ValueLong);
            }
            return O.ValueLong.ToString(CultureInfo.InvariantCulture);
        }

        static string FormatEnum(TraceRecordPrinter Printer, TraceRecordElementBaseType E)
        {
            return E.Value.ToString();
        }

        static string FormatMembers(TraceRecordPrinter Printer, TraceRecordElementBaseType E)
        {
            StringBuilder B = new StringBuilder();
            foreach (TraceRecordElementBaseType M in E.Elements)
            {
                if (B.Length > 0)
                {
                    B.Append(' ');
                }
                B.Append(M.Name).Append(':').Append(Printer.FormatElement(M));
            }
            return B.ToString();
        }

        /// <summary>
        /// Fills Info.Format with the values of the members named in Info.Args, or with the value
        /// itself when there are no args. Numbers and enums are passed as values (so "{0:x}"
        /// works), anything else as its text.
        /// </summary>
        public string Format(TracePrintFormatInfo Info, TraceRecordElementBaseType E)
        {
            object[] Values;
            if (Info.Args == null || Info.Args.Length == 0)
            {
                Values = new object[] { E is TraceRecordElementOrdinal ? E.Value : FormatType(E) };
            }
            else
            {
                Values = new object[Info.Args.Length];
                for (int i = 0; i < Values.Length; i++)
                {
                    TraceRecordElementBaseType M = E.GetMember(Info.Args[i].Trim(), false);
                    if (M == null)
                    {
                        Values[i] = "";
                    }
                    else if (M is TraceRecordElementOrdinal && (M.FormatInfo == null || M.FormatInfo.Format == null)
                        && (M.Desc.FormatInfo == null || M.Desc.FormatInfo.Format == null))
                    {
                        Values[i] = M.Value;
                    }
                    else
                    {
                        Values[i] = FormatElement(M);
                    }
                }
            }
            try
            {
                return string.Format(CultureInfo.InvariantCulture, Info.Format, Values);
            }
            catch (FormatException)
            {
                return Info.Format;
            }
        }
    }
}
