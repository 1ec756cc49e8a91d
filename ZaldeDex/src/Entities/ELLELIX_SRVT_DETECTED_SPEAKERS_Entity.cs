/*
 * Wraps ELLELIX_SRVT_DETECTED_SPEAKERS rows as read-write entities holding a MAC, a serial number,
 * a speaker id, an IP address and a proxy id. GetAll indexes the rows of a DataView by the MAC and
 * serial pair, so callers can find a detected speaker by that identity. Getters read through
 * RowVersion, and setters assign into m_row without comparing against the current value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Common;


namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_DETECTED_SPEAKERS_Entity : AEntity
    {
        public ELLELIX_SRVT_DETECTED_SPEAKERS_Entity(DataRow row)
            : base(row)
        { }

        /// <summary>
        /// Returns an empty dictionary for a null view or one over another table. Otherwise every
        /// row becomes one entry.
        /// </summary>
        public static Dictionary<KeyValuePair<string, string>, ELLELIX_SRVT_DETECTED_SPEAKERS_Entity> GetAll(DataView dataView)
        {
            var result = new Dictionary<KeyValuePair<string, string>, ELLELIX_SRVT_DETECTED_SPEAKERS_Entity>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_DETECTED_SPEAKERS.TableName)
            { return result; }
            foreach (DataRowView rowView in dataView)
            {
                var src = new ELLELIX_SRVT_DETECTED_SPEAKERS_Entity(rowView.Row);
                // Only the MAC is upper-cased. Because KeyValuePair equality compares both parts,
                // "aa:bb" and "AA:BB" with the same serial form one key, while serials differing
                // only in letter case form two.
                var key = new KeyValuePair<string, string>(src.MAC.ToUpper(), src.SerialNumber);
                // Dictionary.Add throws ArgumentException when two rows yield the same key, for
                // example MACs that differ only in letter case paired with the same serial.
                result.Add(key, src);
            }
            return result;
        }

        public string MAC
        {
            get { return m_row.GetString(ELLELIX_SRVT_DETECTED_SPEAKERS.UniKey_Mac.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_DETECTED_SPEAKERS.UniKey_Mac.ColumnName] = value; }
        }
        
        public string SerialNumber
        {
            get { return m_row.GetString(ELLELIX_SRVT_DETECTED_SPEAKERS.UniKey_Serial.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_DETECTED_SPEAKERS.UniKey_Serial.ColumnName] = value; }
        }
        
        public decimal SpeakerId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_DETECTED_SPEAKERS.SpeakerId.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_DETECTED_SPEAKERS.SpeakerId.ColumnName] = value; }
        }
        
        public string Address
        {
            get { return m_row.GetString(ELLELIX_SRVT_DETECTED_SPEAKERS.pIpAddr.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_DETECTED_SPEAKERS.pIpAddr.ColumnName] = value; }
        }
        
        public decimal ProxyId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_DETECTED_SPEAKERS.ProxyId.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_DETECTED_SPEAKERS.ProxyId.ColumnName] = value; }
        }
    }
}
