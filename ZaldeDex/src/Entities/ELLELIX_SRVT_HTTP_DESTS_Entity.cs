using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// Getters read RowVersion, so a deleted row can still be read after setting it to Original.
    /// </summary>
    public class ELLELIX_SRVT_HTTP_DESTS_Entity : AEntity
    {
        public ELLELIX_SRVT_HTTP_DESTS_Entity(DataRow row) : base(row)
        {}

        public decimal Id { get { return m_row.GetDecimal(ELLELIX_SRVT_HTTP_DESTS.HttpDestId.ColumnName, RowVersion); } }
        public string Name { get { return m_row.GetString(ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName, RowVersion); } }
    }
}
