/*
 * Wraps ELLELIX_SRVT_COMMON_DSTS_INFO rows, pairing a destination id with a state that is stored
 * as text but exposed as an enum. Unlike the sibling entities, its getters do not pass RowVersion.
 */
using System;
using System.Text;
using ZaldeDex.Constants;
using System.Data;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_COMMON_DSTS_INFO_Entity : AEntity
    {
        public ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(DataRow row)
            : base(row)
        { }

        public decimal Id
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_COMMON_DSTS_INFO.CommonDstId.ColumnName);}
            set { m_row[ELLELIX_SRVT_COMMON_DSTS_INFO.CommonDstId.ColumnName] = value; }
        }
        /// <summary>
        /// The setter stores the member's name via ToString, which the case-insensitive Enum.Parse
        /// in the getter reads back. An unrecognised string in the column makes the getter throw
        /// ArgumentException.
        /// </summary>
        public ELLELIX_SRVT_COMMON_DSTS_INFO.State.Type State
        {
            get { return (ELLELIX_SRVT_COMMON_DSTS_INFO.State.Type)Enum.Parse(typeof(ELLELIX_SRVT_COMMON_DSTS_INFO.State.Type), m_row.GetString(ELLELIX_SRVT_COMMON_DSTS_INFO.State.ColumnName), true);}
            set { m_row[ELLELIX_SRVT_COMMON_DSTS_INFO.State.ColumnName] = value.ToString(); }
        }
    }
}
