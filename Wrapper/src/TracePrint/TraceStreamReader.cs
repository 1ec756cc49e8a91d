using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Wrapper.Trace;

namespace Wrapper.TracePrint
{
    /// <summary>
    /// One period of a core (a processor sending trace): the records from StartValidityIndex to
    /// StopValidityIndex came from the same run of that core.
    /// </summary>
    public class TraceCoreInfo
    {
        private TraceCoreInfoLink m_Link;
        public long StartValidityIndex;
        public long StopValidityIndex { get; set; }

        public TraceCoreInfo(TraceCoreInfoLink Link, long StartIndex)
        {
            m_Link = Link;
            StartValidityIndex = StartIndex;
            StopValidityIndex = long.MaxValue;
        }

        public TraceRecordElementOrdinal CoreIdAddress
        {
            get { return m_Link.CoreIdAddress; }
        }

        public int CoreId
        {
            get { return m_Link.CoreId; }
        }

        /// <summary>
        /// Records before Index are gone, so the period starts there at the earliest.
        /// </summary>
        public void RecordDeletedToIndex(long Index)
        {
            if (StartValidityIndex < Index)
            {
                StartValidityIndex = Index;
            }
        }

        /// <summary>
        /// Writes the intro that opens this period in a trace file.
        /// </summary>
        public void WriteFileIntro(BinaryWriter W, long FromIndex)
        {
            W.Write(TraceStreamReader.CoreIntroTag);
            W.Write(m_Link.CoreId);
        }
    }

    /// <summary>
    /// A sequence of trace records with their bytes, read from trace files and written to them.
    /// A trace file is "NSPKTRC1", the start time (Int64 ticks), then items: a core intro
    /// (byte 1, Int32 core id), which opens a new period of that core at the next record, or a
    /// record (byte 2, Int32 trace id, UInt32 time in ms from the start, Int32 core id, Int32
    /// length, the bytes). All numbers are little endian.
    /// </summary>
    public class TraceStreamReader : ITraceRecordsContainer
    {
        internal const byte CoreIntroTag = 1;
        internal const byte RecordTag = 2;
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("NSPKTRC1");

        private TraceMain m_Main;
        private List<TraceRecord> m_Records;
        private List<byte[]> m_Data;
        private Dictionary<int, TraceCoreInfoLink> m_Cores;
        private long m_NextIndex;
        private DateTime m_StartTime;
        private bool m_Started;
        // The record being handed out while records are not kept, with its bytes.
        private TraceRecord m_Current;
        private byte[] m_CurrentData;

        public TraceStreamReader(TraceMain Main)
        {
            m_Main = Main;
            m_Records = new List<TraceRecord>();
            m_Data = new List<byte[]>();
            m_Cores = new Dictionary<int, TraceCoreInfoLink>();
            m_StartTime = DateTime.Now;
        }

        public TraceMain Main
        {
            get { return m_Main; }
        }

        public TraceDescriptors Descs
        {
            get { return m_Main.Descs; }
        }

        /// <summary>
        /// Index the next record gets.
        /// </summary>
        public long NextIndex
        {
            get { return m_NextIndex; }
        }

        /// <summary>
        /// Wall clock time of record time 0.
        /// </summary>
        public DateTime StartTime
        {
            get { return m_StartTime; }
        }

        public int Count
        {
            get { return m_Records.Count; }
        }

        public TraceRecordBase this[int index]
        {
            get { return m_Records[index]; }
        }

        internal byte[] GetData(TraceRecord Record)
        {
            if (Record == m_Current)
            {
                return m_CurrentData;
            }
            long i = Record.Index - (m_NextIndex - m_Records.Count);
            if (i >= 0 && i < m_Records.Count && m_Records[(int)i] == Record)
            {
                return m_Data[(int)i];
            }
            return null;
        }

        public void Clear()
        {
            m_Records.Clear();
            m_Data.Clear();
            m_Cores.Clear();
            m_Current = null;
            m_CurrentData = null;
            m_Started = false;
            m_StartTime = DateTime.Now;
        }

        private TraceCoreInfoLink GetCore(int CoreId)
        {
            TraceCoreInfoLink Link;
            if (!m_Cores.TryGetValue(CoreId, out Link))
            {
                Link = new TraceCoreInfoLink(this, CoreId);
                m_Cores.Add(CoreId, Link);
            }
            return Link;
        }

        /// <summary>
        /// Adds a record. Kept records stay in this reader; otherwise only the last one can be
        /// decoded.
        /// </summary>
        internal TraceRecord AddRecord(int Id, uint Time, int CoreId, byte[] Data, bool Keep)
        {
            TraceRecord R = new TraceRecord(this);
            R.Id = Id;
            R.Time = Time;
            R.Len = Data.Length;
            R.Core = GetCore(CoreId).CoreGet(R.Index);
            m_NextIndex++;
            if (Keep)
            {
                m_Records.Add(R);
                m_Data.Add(Data);
                m_Current = null;
                m_CurrentData = null;
            }
            else
            {
                m_Current = R;
                m_CurrentData = Data;
            }
            return R;
        }

        /// <summary>
        /// Reads a trace file, handing each record to Handler. Times of a file appended to records
        /// of another start are moved to this reader's start.
        /// </summary>
        public void ReadFile(string FileName, OnTraceRecord Handler, bool Keep)
        {
            using (BinaryReader Rd = new BinaryReader(File.OpenRead(FileName)))
            {
                byte[] M = Rd.ReadBytes(Magic.Length);
                if (M.Length != Magic.Length || Encoding.ASCII.GetString(M) != Encoding.ASCII.GetString(Magic))
                {
                    throw new InvalidDataException(string.Format("'{0}' is not a trace file.", FileName));
                }
                DateTime FileStart = new DateTime(Rd.ReadInt64());
                long Shift = 0;
                if (!m_Started || (Keep && m_Records.Count == 0))
                {
                    m_StartTime = FileStart;
                    m_Started = true;
                }
                else
                {
                    Shift = (long)(FileStart - m_StartTime).TotalMilliseconds;
                }
                while (Rd.BaseStream.Position < Rd.BaseStream.Length)
                {
                    byte Tag = Rd.ReadByte();
                    if (Tag == CoreIntroTag)
                    {
                        GetCore(Rd.ReadInt32()).CoreCreate(m_NextIndex);
                    }
                    else if (Tag == RecordTag)
                    {
                        int Id = Rd.ReadInt32();
                        long Time = Rd.ReadUInt32() + Shift;
                        int CoreId = Rd.ReadInt32();
                        int Len = Rd.ReadInt32();
                        byte[] Data = Rd.ReadBytes(Len);
                        if (Len < 0 || Data.Length != Len)
                        {
                            throw new InvalidDataException(string.Format("'{0}' ends inside a record.", FileName));
                        }
                        TraceRecord R = AddRecord(Id, (uint)Math.Max(0, Math.Min(uint.MaxValue, Time)), CoreId, Data, Keep);
                        if (Handler != null)
                        {
                            Handler(R);
                        }
                    }
                    else
                    {
                        throw new InvalidDataException(string.Format("'{0}' is damaged.", FileName));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the kept records to a trace file.
        /// </summary>
        public void WriteFile(string FileName)
        {
            using (BinaryWriter W = new BinaryWriter(File.Create(FileName)))
            {
                W.Write(Magic);
                W.Write(m_StartTime.Ticks);
                Dictionary<int, TraceCoreInfo> Written = new Dictionary<int, TraceCoreInfo>();
                for (int i = 0; i < m_Records.Count; i++)
                {
                    TraceRecord R = m_Records[i];
                    int CoreId = R.Core.CoreId;
                    TraceCoreInfo Last;
                    Written.TryGetValue(CoreId, out Last);
                    // A record of a later period of its core than the one written last gets the
                    // intro of its period first.
                    if (Last != null && Last != R.Core)
                    {
                        R.Core.WriteFileIntro(W, R.Index);
                    }
                    Written[CoreId] = R.Core;
                    W.Write(RecordTag);
                    W.Write(R.Id);
                    W.Write(R.Time);
                    W.Write(CoreId);
                    W.Write(m_Data[i].Length);
                    W.Write(m_Data[i]);
                }
            }
        }
    }
}
