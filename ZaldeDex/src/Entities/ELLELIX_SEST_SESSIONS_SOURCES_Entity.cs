/*
 * Wraps ELLELIX_SEST_SESSIONS_SOURCES rows, each tying a session to a source with a typed kind.
 * GetAll builds the wrappers from a DataView in view order, and gives an empty list for a null
 * view or one over another table. All properties are read-only, and Type converts its stored
 * string into an enum on every read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SEST_SESSIONS_SOURCES_Entity : AEntity
    {
        public ELLELIX_SEST_SESSIONS_SOURCES_Entity(DataRow row)
            : base(row)
        {
        }

        public static List<ELLELIX_SEST_SESSIONS_SOURCES_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SEST_SESSIONS_SOURCES_Entity>();

            if (dataView == null || dataView.Table.TableName != ELLELIX_SEST_SESSIONS_SOURCES.TableName)
            { return result; }

            foreach (DataRowView dataRow in dataView)
            {
                result.Add(new ELLELIX_SEST_SESSIONS_SOURCES_Entity(dataRow.Row));
            }

            return result;
        }

        public decimal Id
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS_SOURCES.Id.ColumnName); }
        }
        public decimal SessionId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS_SOURCES.SessionId.ColumnName); }
        }
        public decimal SourceId
        {
            get { return m_row.GetDecimal(ELLELIX_SEST_SESSIONS_SOURCES.SourceId.ColumnName); }
        }
        /// <summary>
        /// Enum.Parse is called with ignoreCase true, so "abc" and "ABC" resolve to the same member
        /// if one exists. A string that names no member makes the getter throw ArgumentException.
        /// </summary>
        public Constants.ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType Type
        {
            get {
                string val = m_row.GetString(ELLELIX_SEST_SESSIONS_SOURCES.Type.ColumnName);
                return (Constants.ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType)Enum.Parse(typeof(Constants.ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType), val, true);
            }
        }
    }
}
