using System;
using System.Collections.Generic;
using Wrapper.Trace;

namespace Wrapper.TracePrint
{
    /// <summary>
    /// Settings of TraceMain, kept in its IniFileName.
    /// </summary>
    [Serializable]
    public class TraceMainPref
    {
        public TraceNumFormat m_NumFormat;
        /// <summary>The trace file loaded or saved last.</summary>
        public string m_LastFile;
    }

    /// <summary>
    /// Owner of the trace: the descriptors and printer, the records shown (the online reader),
    /// the trace files and the children (viewer, analyzer manager) that use the records.
    /// </summary>
    public class TraceMain
    {
        private TraceDescriptors m_Descs;
        private TraceRecordPrinter m_Printer;
        private TraceStreamReader m_OnlineReader;
        private List<ITraceChild> m_Childs;
        private string[] m_Lines;
        private int m_LinesCount;
        private string m_IniFileName;
        private TraceMainPref m_Pref;
        private DbMode m_Mode;

        public TraceMain()
        {
            m_Descs = new TraceDescriptors(this);
            new TracePrintRegistrar(m_Descs);
            m_Printer = new TraceRecordPrinter(this);
            m_OnlineReader = new TraceStreamReader(this);
            m_Childs = new List<ITraceChild>();
            m_Lines = new string[0];
            m_Mode = DbMode.Uninitialized;
        }

        /// <summary>
        /// Settings file name in the configuration folder.
        /// </summary>
        public string IniFileName
        {
            get { return m_IniFileName; }
            set
            {
                m_IniFileName = value;
                m_Pref = null;
            }
        }

        public TraceDescriptors Descs
        {
            get { return m_Descs; }
        }

        public TraceRecordPrinter Printer
        {
            get { return m_Printer; }
        }

        /// <summary>
        /// The records loaded or received.
        /// </summary>
        public ITraceRecordsContainer Records
        {
            get { return m_OnlineReader; }
        }

        private TraceMainPref Pref
        {
            get
            {
                if (m_Pref == null)
                {
                    object P = null;
                    string Path = GetSettingsPath();
                    if (Path != null)
                    {
                        CommonUtils.Serializer.Deserialize(typeof(TraceMainPref), Path, ref P);
                    }
                    m_Pref = P as TraceMainPref ?? new TraceMainPref();
                }
                return m_Pref;
            }
        }

        private string GetSettingsPath()
        {
            if (string.IsNullOrEmpty(m_IniFileName) || WrapperMain.m_AppStorage == null)
            {
                return null;
            }
            return WrapperMain.m_AppStorage.GetConfigFilePath(m_IniFileName);
        }

        private void SavePref()
        {
            string Path = GetSettingsPath();
            if (Path != null)
            {
                CommonUtils.Serializer.Serialize(typeof(TraceMainPref), Path, Pref);
            }
        }

        /// <summary>
        /// Number format of the analyzers' texts (ForceHex: ids in hexadecimal).
        /// </summary>
        public TraceNumFormat NumFormat
        {
            get { return Pref.m_NumFormat; }
        }

        /// <summary>
        /// The trace file loaded or saved last, or null.
        /// </summary>
        public string LastFile
        {
            get { return Pref.m_LastFile; }
        }

        /// <summary>
        /// Lines of the record printed last by PrintRecord.
        /// </summary>
        public string[] Lines
        {
            get { return m_Lines; }
        }

        public int LinesCount
        {
            get { return m_LinesCount; }
        }

        public void AddTraceChild(ITraceChild Child)
        {
            m_Childs.Add(Child);
            Child.Init(this);
            Child.ModeChanged(m_Mode);
        }

        /// <summary>
        /// Tells the children that the database mode changed (called by the wrapper).
        /// </summary>
        public void ModeChanged(DbMode Mode)
        {
            m_Mode = Mode;
            foreach (ITraceChild C in m_Childs)
            {
                C.ModeChanged(Mode);
            }
        }

        public object GetOnlineReader()
        {
            return m_OnlineReader;
        }

        /// <summary>
        /// A reader of its own, for reading files without touching the shown records.
        /// </summary>
        public object GetNewReader()
        {
            return new TraceStreamReader(this);
        }

        public DateTime GetStartTime()
        {
            return m_OnlineReader.StartTime;
        }

        /// <summary>
        /// Reads a trace file with the given reader, handing each record to Handler. Read with the
        /// online reader, the records are added to Records and the children are told.
        /// </summary>
        public void ReadTraceFile(string FileName, object Reader, OnTraceRecord Handler)
        {
            TraceStreamReader R = Reader as TraceStreamReader ?? new TraceStreamReader(this);
            bool Online = R == m_OnlineReader;
            int Count = m_OnlineReader.Count;
            bool Read = false;
            try
            {
                R.ReadFile(FileName, Handler, Online);
                Read = true;
            }
            finally
            {
                if (Online)
                {
                    foreach (ITraceChild C in m_Childs)
                    {
                        C.AddRecords();
                    }
                    if (WrapperMain.TraceMain == this && m_OnlineReader.Count > 0)
                    {
                        WrapperMain.TraceRecordsChanged();
                    }
                    // Also after a partial read: the status shows the records now held; a file
                    // refused before any record of it was read is not named as loaded.
                    if (Read || m_OnlineReader.Count > Count)
                    {
                        InfoEvent(ITraceMainInfoEventType.FileLoaded, FileName);
                    }
                }
            }
            if (Online)
            {
                Pref.m_LastFile = FileName;
                SavePref();
            }
        }

        /// <summary>
        /// Replaces the records by those of the file.
        /// </summary>
        public void LoadTraceFile(string FileName)
        {
            // The records shown stay until the file proves a trace.
            new TraceStreamReader(this).ReadFile(FileName, null, false);
            ClearRecords();
            ReadTraceFile(FileName, m_OnlineReader, null);
        }

        public void AppendTraceFile(string FileName)
        {
            ReadTraceFile(FileName, m_OnlineReader, null);
        }

        public void SaveTraceFile(string FileName)
        {
            m_OnlineReader.WriteFile(FileName);
            Pref.m_LastFile = FileName;
            SavePref();
            InfoEvent(ITraceMainInfoEventType.FileSaved, FileName);
        }

        public void ClearRecords()
        {
            m_OnlineReader.Clear();
            foreach (ITraceChild C in m_Childs)
            {
                C.ClearRecords();
            }
        }

        private void InfoEvent(ITraceMainInfoEventType Type, params object[] Pars)
        {
            foreach (ITraceChild C in m_Childs)
            {
                C.InfoEvent(Type, Pars);
            }
        }

        /// <summary>
        /// With Print, puts the record's lines into Lines/LinesCount; with Addr, fills its
        /// addresses.
        /// </summary>
        public void PrintRecord(TraceRecordBase Rec, bool Print, bool Addr)
        {
            TraceRecord R = Rec as TraceRecord;
            m_LinesCount = 0;
            if (R == null)
            {
                return;
            }
            if (Print)
            {
                R.LockParser();
                try
                {
                    m_Lines = R.GetLines(m_Printer);
                    m_LinesCount = m_Lines.Length;
                }
                finally
                {
                    R.UnlockParser();
                }
            }
            if (Addr)
            {
                R.FillAddresses();
            }
        }

        /// <summary>
        /// Lines of the record in one text, for showing it.
        /// </summary>
        public string GetRecordText(TraceRecordBase Rec)
        {
            PrintRecord(Rec, true, false);
            return string.Join(Environment.NewLine, m_Lines, 0, m_LinesCount);
        }

        public string GetTraceIdName(int Id)
        {
            return Enum.IsDefined(typeof(TracePrintGenerated.KerDefinesTraceIds), Id)
                ? ((TracePrintGenerated.KerDefinesTraceIds)Id).ToString() : Id.ToString();
        }

        /// <summary>
        /// The trace id of that name, or -1.
        /// </summary>
        public int GetTraceIdFromString(string Id)
        {
            if (Id == null || !Enum.IsDefined(typeof(TracePrintGenerated.KerDefinesTraceIds), Id))
            {
                return -1;
            }
            return (int)Enum.Parse(typeof(TracePrintGenerated.KerDefinesTraceIds), Id);
        }

        /// <summary>
        /// The address kinds (indexes of a record's address collections) that have no name, each
        /// with a name of its own ("gap" and the index).
        /// </summary>
        public static List<KeyValuePair<int, string>> GetAddressesGaps()
        {
            List<KeyValuePair<int, string>> Gaps = new List<KeyValuePair<int, string>>();
            for (int i = 0; i < AddressCollection.KindsCount; i++)
            {
                if (!Enum.IsDefined(typeof(TracePrintGenerated.KerDefinesTraceAddresses), i))
                {
                    Gaps.Add(new KeyValuePair<int, string>(i, "gap" + i));
                }
            }
            return Gaps;
        }
    }
}
