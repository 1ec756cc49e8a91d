/*
 * Wraps one record of a trace stream and lazily builds its parser, its address collections and its
 * printed lines, holding the heavier objects through weak references so the garbage collector can
 * reclaim them between uses. LockParser revives or creates the parser and pins it in a strong
 * field, and UnlockParser drops that pin while the weak reference keeps the parser recoverable.
 * GetLines and the internal FillAddressess use the Parser property directly, so a LockParser call
 * must come first. FillAddresses locks and unlocks around its own work.
 */
using System;
using Wrapper.Trace;

namespace Wrapper.TracePrint
{
    public class TraceRecord : TraceRecordBase, IDisposable
    {
        public Int64 Index;
        private TraceStreamReader m_Reader;
        public int Len;
        public TraceCoreInfo Core;

        public TraceStreamReader Reader
        {
            get { return m_Reader; }
        }
        public TraceRecord(TraceStreamReader Owner)
        {
            m_Reader = Owner;
            Index = Owner.NextIndex;
        }
        public string FormatTime(TracePrintTimeFormat Format)
        {
            // Time is the inherited record timestamp, formatted relative to the reader's
            // StartTime.
            return TraceTimePrint.FormatTraceTime(Time, m_Reader.StartTime, Format);
        }

        TraceRecordParser m_Parser;
        WeakReference WeakParser;
        WeakReference WeakLines;
        public TraceRecordParser Parser
        {
            get { return m_Parser; }
        }

        /// <summary>
        /// Revives the parser from the weak reference. If the parser has been collected, the dead
        /// reference is cleared so LockParser knows to build a new one.
        /// </summary>
        void GetWeakParser()
        {
            if (WeakParser != null)
            {
                m_Parser = WeakParser.Target as TraceRecordParser;
                if (m_Parser == null)
                {
                    WeakParser = null;
                }
            }
        }
        string[] GetWeakLines()
        {
            string[] Lines = null;
            if (WeakLines != null)
            {
                Lines = WeakLines.Target as string[];
                if (Lines == null)
                {
                    WeakLines = null;
                }
            }
            return Lines;
        }
        /// <summary>
        /// Strong reference held only while GetLines builds lines, so the printer can reach the
        /// node through TopNode. Afterwards only WeakTopNode refers to it.
        /// </summary>
        TraceRecordPrintNode m_TopNode;
        public TraceRecordPrintNode TopNode
        {
            get
            {
                return m_TopNode;
            }
        }
        void GetWeakTopNode()
        {
            if (WeakTopNode != null)
            {
                m_TopNode = WeakTopNode.Target as TraceRecordPrintNode;
                if (m_TopNode == null)
                {
                    WeakTopNode = null;
                }
            }
        }
        WeakReference WeakTopNode;

        internal void LockParser()
        {
            GetWeakParser();
            if (m_Parser == null)
            {
                m_Parser = new TraceRecordParser(this);
                WeakParser = new WeakReference(m_Parser);
            }
        }

        /// <summary>
        /// Drops only the strong reference. The parser stays reachable through WeakParser until it
        /// is collected, so the next LockParser may reuse it.
        /// </summary>
        internal void UnlockParser()
        {
            m_Parser = null;
        }

        public override void FillAddresses()
        {
            LockParser();
            // Ten fresh collections are filled by the parser and then become the record's
            // Addresses.
            var Addresses = new AddressCollection[10];
            for (int i = 0; i < 10; i++)
            {
                Addresses[i] = new AddressCollection();
            }
            Parser.ParseRecord();
            Parser.FillAddressess(Addresses);
            UnlockParser();
            this.Addresses = Addresses;
        }
        internal void FillAddressess(AddressCollection[] Addresses)
        {
            Parser.ParseRecord();
            Parser.FillAddressess(Addresses);
            // The caller's arrays are copied rather than kept, so the caller may reuse them. Each
            // copy has exactly Count entries: a collection with Count 3 inside a larger Addr array
            // yields a 3-element array.
            this.Addresses = new AddressCollection[Addresses.Length];
            for (int i = 0; i < Addresses.Length; i++)
            {
                var A = new AddressCollection();
                A.Count = Addresses[i].Count;
                A.Addr = new TraceRecordElementBaseType[A.Count];
                if (A.Count > 0)
                {
                    Array.Copy(Addresses[i].Addr, A.Addr, Addresses[i].Count);
                }
                this.Addresses[i] = A;
            }
        }

        public string[] GetLines(TraceRecordPrinter Printer)
        {
            // Runs even when cached lines exist, so Parser must already be non-null here.
            Parser.ParseRecord();
            string[] Lines = GetWeakLines();
            if (Lines == null)
            {
                GetWeakTopNode();
                if (m_TopNode == null)
                {
                    // The node is stored before FormatRecord runs, so the printer can fill it
                    // through TopNode.
                    m_TopNode = new TraceRecordPrintNode(null);
                    WeakTopNode = new WeakReference(m_TopNode);
                    Printer.FormatRecord(this);
                }
                Lines = m_TopNode.ToArray();
                WeakLines = new WeakReference(Lines);
                // Clearing the field leaves the node and the lines held only weakly, so a later
                // call may reuse them or rebuild them after collection.
                m_TopNode = null;
            }
            return Lines;
        }
        public void Dispose() { }
   
        public TraceRecordElementOrdinal CoreIdAddress 
        {
            get
            {
                // Null when no core information is attached to the record.
                if(this.Core != null)
                {
                    return this.Core.CoreIdAddress;
                }
                return null;
            }
        }
    }
}
