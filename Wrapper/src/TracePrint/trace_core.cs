/*
 * Tracks, per core id, an ordered list of core-info entries, each valid over a span of trace
 * record indices, and answers which entry applies to a given index. CoreGet finds an entry or
 * appends one, and CoreCreate closes the current entry one index earlier before starting a new
 * one. RecordDeleteToIndex trims entries that end before a cut point. The link also acts as
 * element owner for a single synthetic CoreId element, so the core id can be addressed like a
 * record field.
 */
using System;
using System.Collections.Generic;

namespace Wrapper.TracePrint
{
    /// <summary>
    /// Element of the generated Int32 type, named CoreId, whose value is fixed to the link's core
    /// id.
    /// </summary>
    public class TraceCoreCoreIdAddress : TraceRecordElementOrdinal
    {
        public TraceCoreCoreIdAddress(TraceCoreInfoLink CoreLink)
            : base(CoreLink, CoreLink.Reader.Descs[TracePrintGenerated.KerDefinesGeneratedTypes.Int32_type], "CoreId", CoreLink.Reader.Descs[TracePrintGenerated.KerDefinesGeneratedTypes.Int32_type].ExplicitWidth)
        {
            ValueLong = CoreLink.CoreId;
        }
    }
    public class TraceCoreInfoLink : ITraceRecordElementOwner
    {
        public TraceStreamReader Reader;
        public int CoreId;
        public LinkedList<TraceCoreInfo> List;
        public TraceCoreInfoLink(TraceStreamReader Owner, int CoreId)
        {
            Reader = Owner;
            this.CoreId = CoreId;
            List = new LinkedList<TraceCoreInfo>();
            m_Elements = new List<TraceRecordElementBase>();
            m_CoreIdAddress = new TraceCoreCoreIdAddress(this);
        }
        private TraceRecordElementOrdinal m_CoreIdAddress;
        public TraceRecordElementOrdinal CoreIdAddress
        {
            get { return m_CoreIdAddress; }
        }
        /// <summary>
        /// Walks back from the last entry and returns the earliest entry whose StopValidityIndex is
        /// at least the index; start indices are not checked. With stops 10, 20 and 30, index 15
        /// passes the entry ending at 30 and stops at the one ending at 20, because the entry
        /// before it ends at 10. Index 5 reaches the first entry, and index 35 gives null because
        /// even the last entry ends earlier.
        /// </summary>
        private TraceCoreInfo CoreSearchValid(long TraceRecordIndex)
        {
            LinkedListNode<TraceCoreInfo> TempNode = List.Last;
            if (TempNode == null || TempNode.Value.StopValidityIndex < TraceRecordIndex)
            {
                return null;
            }
            do
            {
                if (TempNode.Previous == null)
                {
                    return TempNode.Value;
                }
                else if (TempNode.Previous.Value.StopValidityIndex < TraceRecordIndex)
                {
                    return TempNode.Value;
                }
                TempNode = TempNode.Previous;
            } while (true);
        }
        private TraceCoreInfo CoreAddNew(long TraceRecordIndex)
        {
            TraceCoreInfo Core = new TraceCoreInfo(this, TraceRecordIndex);
            List.AddLast(Core);
            return Core;
        }
        public TraceCoreInfo CoreGet(long TraceRecordIndex)
        {
            TraceCoreInfo Core = CoreSearchValid(TraceRecordIndex);
            if (Core == null)
            {
                Core = CoreAddNew(TraceRecordIndex);
            }
            return Core;
        }
        internal TraceCoreInfo CoreSearch(long Index)
        {
            return CoreSearchValid(Index);
        }
        internal void CoreDelete(long TraceRecordIndex)
        {
            TraceCoreInfo Core = CoreSearchValid(TraceRecordIndex);
            if (Core != null)
            {
                Core.StopValidityIndex = TraceRecordIndex;
            }
        }
        internal void CoreCreate(long TraceRecordIndex)
        {
            // Closes the entry covering the previous index. For a new entry at 50, the old entry's
            // stop becomes 49 before the new entry is appended.
            CoreDelete(TraceRecordIndex - 1);
            CoreAddNew(TraceRecordIndex);
        }
        /// <summary>
        /// Drops entries from the front while they end before Index and tells the remaining entries
        /// about the cut. True means nothing is left, so the caller can discard this link.
        /// </summary>
        internal bool RecordDeleteToIndex(long Index)
        {
            while (List.Count > 0)
            {
                if (List.First.Value.StopValidityIndex >= Index)
                {
                    break;
                }
                List.RemoveFirst();
            }
            foreach (var Core in List)
            {
                Core.RecordDeletedToIndex(Index);
            }
            return List.Count == 0;
        }
        internal void WriteFileIntro(System.IO.BinaryWriter W, Int64 FromIndex)
        {
            for (var Core = List.First; Core != null; Core = Core.Next)
            {
                var CoreValue = Core.Value;
                // Entries are appended in start order, so once one starts at or after FromIndex,
                // no later entry can span it.
                if (CoreValue.StartValidityIndex >= FromIndex)
                {
                    break;
                }
                // Only the first entry still valid past FromIndex writes its intro.
                if (CoreValue.StopValidityIndex > FromIndex)
                {
                    CoreValue.WriteFileIntro(W, FromIndex);
                    break;
                }
            }
        }
        private List<TraceRecordElementBase> m_Elements;
        public List<TraceRecordElementBase> Elements
        {
            get { return m_Elements; }
        }
        public TraceRecordParser Parser
        {
            // The link has no parser of its own.
            get { return null; }
        }
        public bool ContainsUnion { get; set; }
        public bool ContainsOffsetPointer { get; set; }
    }
}
