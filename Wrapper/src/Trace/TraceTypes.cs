using System;
using System.Collections.Generic;
using Wrapper.TracePrint;

namespace Wrapper.Trace
{
    /// <summary>
    /// How an analysis gets its records. The values are bits, so a set of permitted modes fits in
    /// one int (TraceAnalyzerManager.m_PermittedModes).
    /// </summary>
    public enum TraceAnalyzerMode
    {
        FromFile = 1,
        Once = 2,
        OnTheFly = 4,
    }

    public enum AddressTime
    {
        Start,
        End,
    }

    public enum TraceNumFormat
    {
        Auto,
        ForceHex,
    }

    /// <summary>
    /// How a record time (milliseconds from the trace start) is printed; see TraceTimePrint.
    /// </summary>
    public enum TracePrintTimeFormat
    {
        None = 0,
        Relative = 1,
        RelativeHms = 2,
        Absolute = 3,
        TimeOfDay = 4,
    }

    /// <summary>
    /// Information TraceMain passes to its children besides records and modes.
    /// </summary>
    public enum ITraceMainInfoEventType
    {
        FileLoaded,
        FileSaved,
    }

    public delegate void OnTraceRecord(TraceRecordBase Rec);

    /// <summary>
    /// A consumer of the trace records held by TraceMain.
    /// </summary>
    public interface ITraceChild
    {
        void AddRecords();
        void ClearRecords();
        void Init(TraceMain trace_main);
        void ModeChanged(DbMode Mode);
        void InfoEvent(ITraceMainInfoEventType infoEventType, params object[] pars);
    }

    public interface ITraceRecordsContainer
    {
        int Count { get; }
        TraceRecordBase this[int index] { get; }
    }

    public interface ITraceAnalyzerSettings
    {
        void Init();
        void SetTraceAnalyzerMode();
    }

    /// <summary>
    /// One trace record: its id, its time in milliseconds from the trace start and, once filled,
    /// the address values it carries per address kind.
    /// </summary>
    public abstract class TraceRecordBase
    {
        public int Id;
        public uint Time;
        private AddressCollection[] m_Addresses;
        private AddressCollection[] m_AssociatedAddresses;

        public AddressCollection[] Addresses
        {
            get
            {
                if (m_Addresses == null)
                {
                    FillAddresses();
                }
                return m_Addresses;
            }
            set { m_Addresses = value; }
        }

        /// <summary>
        /// Address values the record does not carry itself but gets from an association.
        /// </summary>
        public AddressCollection[] AssociatedAddresses
        {
            get
            {
                if (m_AssociatedAddresses == null)
                {
                    m_AssociatedAddresses = new AddressCollection[AddressCollection.KindsCount];
                    for (int i = 0; i < m_AssociatedAddresses.Length; i++)
                    {
                        m_AssociatedAddresses[i] = new AddressCollection();
                    }
                }
                return m_AssociatedAddresses;
            }
        }

        public abstract void FillAddresses();
    }

    /// <summary>
    /// Active state of one analyzer, saved with the manager preferences.
    /// </summary>
    [Serializable]
    public class ActiveDef
    {
        public string m_Type;
        public bool m_Active;

        public ActiveDef()
        {
        }

        public ActiveDef(string type, bool active)
        {
            m_Type = type;
            m_Active = active;
        }

        /// <summary>
        /// An analyzer with no saved state is active.
        /// </summary>
        public static bool GetState(List<ActiveDef> actives, string type)
        {
            if (actives != null)
            {
                foreach (ActiveDef def in actives)
                {
                    if (def.m_Type == type)
                    {
                        return def.m_Active;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Saved settings of the trace analyzer manager.
    /// </summary>
    [Serializable]
    public class TraceAnalyzerManagerPref
    {
        public TraceAnalyzerMode m_Mode;
        /// <summary>Display refresh of the on-the-fly mode, in seconds.</summary>
        public int m_Interval;
        public List<ActiveDef> m_Actives;
        public List<string> m_OfflineFiles;
        public bool m_UseDb;
        public bool m_TimeActive;
        public int m_TimeFrom;
        public int m_TimeTo;
        public TracePrintTimeFormat m_TimeType;
        /// <summary>Records after this time are not analyzed; 0 means no limit.</summary>
        public int m_LastCounter;
        public bool m_ShowTimesForObjects;

        public TraceAnalyzerManagerPref()
        {
            m_Mode = TraceAnalyzerMode.Once;
            m_Interval = 5;
            m_Actives = new List<ActiveDef>();
            m_OfflineFiles = new List<string>();
            m_UseDb = true;
            m_TimeType = TracePrintTimeFormat.Relative;
        }
    }

    /// <summary>
    /// Prints and parses record times. A time is in milliseconds from the trace start; startTime
    /// is the wall clock time of that start.
    /// </summary>
    public static class TraceTimePrint
    {
        public static string FormatTraceTime(uint time, DateTime startTime, TracePrintTimeFormat format)
        {
            TimeSpan span = TimeSpan.FromMilliseconds(time);
            switch (format)
            {
                case TracePrintTimeFormat.Relative:
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1:000}", time / 1000, time % 1000);
                case TracePrintTimeFormat.RelativeHms:
                    return string.Format("{0:00}:{1:00}:{2:00}.{3:000}", (int)span.TotalHours, span.Minutes, span.Seconds, span.Milliseconds);
                case TracePrintTimeFormat.Absolute:
                    return (startTime + span).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                case TracePrintTimeFormat.TimeOfDay:
                    return (startTime + span).ToString("HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return "";
            }
        }

        /// <summary>
        /// The reverse of FormatTraceTime; text that does not parse gives 0.
        /// </summary>
        public static uint ParseTraceTime(string text, DateTime startTime, TracePrintTimeFormat format)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            text = text.Trim();
            switch (format)
            {
                case TracePrintTimeFormat.Relative:
                    decimal seconds;
                    if (decimal.TryParse(text, System.Globalization.NumberStyles.Number, ci, out seconds) && seconds >= 0)
                    {
                        return (uint)Math.Round(seconds * 1000);
                    }
                    return 0;
                case TracePrintTimeFormat.RelativeHms:
                    string[] parts = text.Split(':');
                    decimal s;
                    int h, m;
                    if (parts.Length == 3 && int.TryParse(parts[0], out h) && int.TryParse(parts[1], out m)
                        && decimal.TryParse(parts[2], System.Globalization.NumberStyles.Number, ci, out s))
                    {
                        return (uint)Math.Round(((h * 60 + m) * 60 + s) * 1000);
                    }
                    return 0;
                case TracePrintTimeFormat.Absolute:
                case TracePrintTimeFormat.TimeOfDay:
                    DateTime t;
                    string pattern = format == TracePrintTimeFormat.Absolute ? "yyyy-MM-dd HH:mm:ss.fff" : "HH:mm:ss.fff";
                    if (!DateTime.TryParseExact(text, pattern, ci, System.Globalization.DateTimeStyles.None, out t))
                    {
                        return 0;
                    }
                    if (format == TracePrintTimeFormat.TimeOfDay)
                    {
                        t = startTime.Date + t.TimeOfDay;
                        // A time of day before the start belongs to the next day.
                        if (t < startTime)
                        {
                            t = t.AddDays(1);
                        }
                    }
                    double ms = (t - startTime).TotalMilliseconds;
                    return ms <= 0 ? 0 : (uint)ms;
                default:
                    return 0;
            }
        }
    }
}

namespace Wrapper
{
    /// <summary>
    /// Kind of a trace header column: a trace id or an address value.
    /// </summary>
    public enum TraceHeaderType
    {
        TraceId,
        Address,
    }
}
