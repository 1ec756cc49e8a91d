/*
 * Wraps a row of physical-storage data as a name and a Guid, both read through DataRow helpers and
 * written through the row indexer.
 */
namespace ZaldeDex.Entities
{
    using System;
    using System.Data;
    using ZaldeDex.Constants;

    public class FS_PHYSICAL_STORAGE_Entity: AEntity
    {
        #region Properties

        public string Name
        {
            get
            {
                return m_row.GetString(FS_PHYSICAL_STORAGE.Name.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.FS_PHYSICAL_STORAGE.Name.ColumnName] = value;
            }
        }

        /// <summary>
        /// The setter hands the Guid value itself to the indexer, so the column's DataType governs
        /// how it is stored.
        /// </summary>
        public Guid DeprecatedUuid
        {
            get
            {
                return m_row.GetGuid(FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnName);
            }
            set
            {
                m_row[ZaldeDex.Constants.FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnName] = value;
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Only forwards the row to AEntity, which sets RowVersion to Default.
        /// </summary>
        public FS_PHYSICAL_STORAGE_Entity(DataRow row)
            : base(row)
        {
        }

        #endregion
    }
}
