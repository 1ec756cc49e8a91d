/*
 * Plain data and preference classes for a trace viewer: a trace header, address colors,
 * per-trace-id and per-address filters, named filter sets, and the TraceViewerPref object that
 * holds them with layout and history settings. Fields marked XmlAttribute become attributes when
 * XmlSerializer writes these objects; other public fields and read/write properties become child
 * elements. Constructors set the defaults that apply when nothing else has been loaded.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Wrapper
{
    /// <summary>
    /// Arguments is not created here and stays null until assigned.
    /// </summary>
    public class TraceHeader
    {
        public int Index { get; set; }               // index in the trace file
        public int AddressIndex { get; set; }        // index in additional info
        public string[] Arguments { get; set; }              // arguments
        // Trace ID parameters
        public TraceHeaderType Type;             // trace header type
        public int Par;                          // trace header parameter
        public int Pos;                          // parameter position
        public string Format;                    // format
    }

    /// <summary>
    /// Foreground and background color pair, both 0 unless set.
    /// </summary>
    public class AddrCol
    {
        public int ColorFor;
        public int ColorBck;
    }

    /// <summary>
    /// A filter for one trace id, found by Name; new filters start inactive and hidden with
    /// ColorBck 15 and ColorFor 0.
    /// </summary>
    [Serializable]
    public class TraceIDFilter
    {
        [XmlAttribute]
        public string Name;                       // filter name
        [XmlAttribute]
        public bool Active;                       // filter active
        [XmlAttribute]
        public bool Visible;                      // filter visible
        [XmlAttribute]
        public int ColorFor;
        [XmlAttribute]
        public int ColorBck;

        public TraceIDFilter()
        {
            Active = false;
            Visible = false;
            ColorBck = 15;
            ColorFor = 0;
        }

        /// <summary>
        /// Returns an empty string for an unnamed filter so callers never get null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
            {
                return Name;
            }
            return "";
        }
    }

    /// <summary>
    /// Filter for one address type; AddressType and Arguments carry no XmlAttribute, so
    /// XmlSerializer writes them as elements. Defaults: inactive, hex display, Len 4, Width 42,
    /// empty Filter and Arguments.
    /// </summary>
    [Serializable]
    public class TraceAddressIDFilter
    {
        public TracePrintGenerated.KerDefinesTraceAddresses AddressType { get; set; }           // address type
        public string Arguments { get; set; }              // arguments
        [XmlAttribute]
        public string Name;                       // filter name
        [XmlAttribute]
        public bool Active;                       // filter active
        [XmlAttribute]
        public bool Hex;                          // hex address
        [XmlAttribute]
        public int Len;                           // displayed length
        [XmlAttribute]
        public int Width;                         // required character width
        [XmlAttribute]
        public string Filter;                     // address filter
        [XmlAttribute]
        public int Indexes;                       // number of indexes

        public TraceAddressIDFilter()
        {
            Active = false;
            Hex = true;
            Len = 4;
            Width = 42;
            Filter = "";
            Arguments = string.Empty;
        }

        /// <summary>
        /// Same null-to-empty rule as TraceIDFilter.ToString.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
            {
                return Name;
            }
            return "";
        }
    }

    /// <summary>
    /// A named set of enabled trace ids, stored as strings and so matched by name; the list starts
    /// empty and m_Name null.
    /// </summary>
    [Serializable]
    public class TraceFilterSettings
    {
        public string m_Name;
        public List<string> m_EnabledTraceIDs;  // Filter has string compatible name
        public TraceFilterSettings()
        {
            m_EnabledTraceIDs = new List<string>();
        }
    }

    [Serializable]
    public class TraceViewerPref
    {
        public string m_traceRecordExpression = string.Empty;

        public List<TraceIDFilter> m_TraceIDs;
        public List<TraceAddressIDFilter> m_AddressIDs;
        public List<TraceFilterSettings> m_FilterSettings;
        /// <summary>
        /// Not set by the constructor, so it is null until loaded or assigned.
        /// </summary>
        public string m_ActFilterSettings;
        public CommonUtils.FontParam m_FontParam;

        public int m_ItemSize;
        public bool m_ExpandAll;
        public bool m_AutoScrolling;
        public int m_FilterType;
        public int m_TimeType;
        public bool m_TraceRecType;
        public bool m_StringFilterActive;
        public string m_StringFilter;
        public bool m_AddressFilterActive;
        public bool m_OnlyMatching;
        /// <summary>
        /// Five entries; the constructor leaves index 0 at 0 and sets 1 to 4.
        /// </summary>
        public int[] m_TimeWidth;
        public int m_TraceRecTypeWidth;

        public int m_FilterX;
        public int m_FilterY;
        public int m_FilterSizeX;
        public int m_FilterSizeY;

        // Search preferences ****************************
        public List<string> m_FindHistory;          // Search history
        // Dump preferences ****************************
        public List<string> m_RowsHistory;
        public List<string> m_ColumnsHistory;
        // TCP history
        public List<string> m_TCPHistory;
        // Phone history
        public List<string> m_PhoneHistory;

        public int m_DumpHead, m_DumpTail, m_DumpRow;  // Preferences for dump

        public bool m_TabifyBody;  // Should body be shown as a table or as text?

        /// <summary>
        /// Creates every list, the width array and the font object so later code can add to them
        /// without null checks; m_ActFilterSettings and m_StringFilter stay null. Booleans stay
        /// false except m_AutoScrolling, and m_FilterType and the filter window position and size
        /// stay 0.
        /// </summary>
        public TraceViewerPref()
        {
            m_TraceIDs = new List<TraceIDFilter>();
            m_AddressIDs = new List<TraceAddressIDFilter>();
            m_FontParam = new CommonUtils.FontParam();
            m_FindHistory = new List<string>();
            m_TimeWidth = new int[5];
            m_RowsHistory = new List<string>();
            m_ColumnsHistory = new List<string>();
            m_FilterSettings = new List<TraceFilterSettings>();
            m_TCPHistory = new List<string>();
            m_PhoneHistory = new List<string>();
            m_TimeWidth[1] = 95;
            m_TimeWidth[2] = 123;
            m_TimeWidth[3] = 212;
            m_TimeWidth[4] = 105;
            m_ItemSize = 18;
            m_TimeType = 1;
            m_TraceRecTypeWidth = 250;
            m_AutoScrolling = true;
            m_DumpHead = 100;
            m_DumpTail = 100;
            m_DumpRow = 16;
        }

        //-----------------------------------------------------------------------------
        // Name: FindTraceId
        // Desc: Find trace id by name
        //-----------------------------------------------------------------------------
        public TraceIDFilter FindTraceId(string name)
        {
            // Linear search returning the first filter whose Name equals name by ordinal,
            // case-sensitive comparison, or null; a null name matches a filter with no Name.
            for (int i = 0; i < m_TraceIDs.Count; i++)
            {
                if (m_TraceIDs[i].Name == name)
                {
                    return m_TraceIDs[i];
                }
            }
            return null;
        }

        //-----------------------------------------------------------------------------
        // Name: AddTraceId
        // Desc: Add trace id
        //-----------------------------------------------------------------------------
        public void AddTraceId(TraceIDFilter trace_id)
        {
            // No duplicate check: a second filter with an existing name is appended but
            // FindTraceId keeps returning the first.
            m_TraceIDs.Add(trace_id);
        }

        //-----------------------------------------------------------------------------
        // Name: FindAddressId
        // Desc: Find address id by name
        //-----------------------------------------------------------------------------
        public TraceAddressIDFilter FindAddressId(string name)
        {
            // Same first-match, case-sensitive search as FindTraceId over the address filters.
            for (int i = 0; i < m_AddressIDs.Count; i++)
            {
                if (m_AddressIDs[i].Name == name)
                {
                    return m_AddressIDs[i];
                }
            }
            return null;
        }

        //-----------------------------------------------------------------------------
        // Name: AddAddressId
        // Desc: Add address id
        //-----------------------------------------------------------------------------
        public void AddAddressId(TraceAddressIDFilter address_id)
        {
            // Appends without checking names, so a duplicate is shadowed by the earlier entry in
            // FindAddressId.
            m_AddressIDs.Add(address_id);
        }
    }

}
