/*
 * List view item holding an offline action's id and data row; its text is the row's pName, with
 * DBNull shown as empty.
 */
using System.Data;
using System.Windows.Forms;
using ZaldeDex.Constants;

namespace ZaldeDex.Offline
{
    public class OfflineListItem : ListViewItem
    {
        public decimal Id;
        public DataRowView Data;

        public OfflineListItem(decimal id, DataRowView data)
            : base()
        {
            Id = id;
            Data = data;

            Text = data["pName"].ToString();
        }
    }
}
