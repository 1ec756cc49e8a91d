/*
 * Wraps ELLELIX_SRVT_GROUPS rows, which hold a group id, a name, a parent group id, a type, a mute
 * flag and a volume. GetAll builds wrappers from a DataView in view order, or returns an empty
 * list for a null view or one over another table. Getters read through RowVersion. Name, Mute and
 * Volume write only on change, while the other setters always write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ZaldeDex.Constants;
using TracePrintGenerated;
using ZaldeDex.Common;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_GROUPS_Entity : AEntity
    {
        public ELLELIX_SRVT_GROUPS_Entity(DataRow row)
            : base(row)
        { }
        public static List<ELLELIX_SRVT_GROUPS_Entity> GetAll(DataView dataView)
        {
            var result = new List<ELLELIX_SRVT_GROUPS_Entity>();
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_GROUPS.TableName)
            { return result; }
            foreach (DataRowView groupRow in dataView)
            {
                result.Add(new ELLELIX_SRVT_GROUPS_Entity(groupRow.Row));
            }
            return result;
        }

        public decimal GroupId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_GROUPS.GroupId.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_GROUPS.GroupId.ColumnName] = value; }
        }
        public string Name
        {
            get { return m_row.GetString(ELLELIX_SRVT_GROUPS.pName.ColumnName, RowVersion); }
            // Assigns only when the new name differs from the current one, so setting the same
            // value leaves the row cell untouched.
            set { if (Name != value) m_row[ELLELIX_SRVT_GROUPS.pName.ColumnName] = value; }
        }

        public decimal ParentGroupId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_GROUPS.ParentGroupId.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_GROUPS.ParentGroupId.ColumnName] = value; }
        }

        /// <summary>
        /// The getter converts the stored string with GetEnum inherited from AEntity, while the
        /// setter assigns the enum value itself to the cell.
        /// </summary>
        public ELLELIX_SRV_E_GROUP_TYPE Type
        {
            get { return GetEnum<ELLELIX_SRV_E_GROUP_TYPE>(m_row.GetString(ELLELIX_SRVT_GROUPS.Type.ColumnName, RowVersion)); }
            set { m_row[ELLELIX_SRVT_GROUPS.Type.ColumnName] = value; }
        }
        public bool Mute
        {
            get { return m_row.GetBool(ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnName, RowVersion); }
            // The getter runs first to compare, so setting false on an already false flag writes
            // nothing.
            set { if (Mute != value) m_row[ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnName] = value; }
        }
        public decimal Volume
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_GROUPS.Volume.ColumnName, RowVersion); }
            // Decimal equality ignores scale, so setting 5.0 when the row holds 5 writes nothing.
            set { if (Volume != value) m_row[ELLELIX_SRVT_GROUPS.Volume.ColumnName] = value; }
        }

    }
}
