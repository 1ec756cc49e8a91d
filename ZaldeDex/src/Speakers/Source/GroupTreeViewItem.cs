/*
 * Group node whose Id and name come from the group row in slot 0, read by SGIndices positions; its
 * Items hold its child nodes. Built with a null array, it is a placeholder with NoId and the error
 * text until a later Rows assignment supplies the row.
 */
namespace ZaldeDex.Speakers.Source
{
    using System.Collections.ObjectModel;
    using System.Data;

    public class GroupTreeViewItem : BasicSpeakerTreeViewItem
    {
        public GroupTreeViewItem(params DataRow[] rows)
        {
            IsGroup = true;
            Rows = rows;
            Items = new ObservableCollection<BasicSpeakerTreeViewItem>();
        }

        #region Properties
        public override decimal Id
        {
            get
            {
                var dr = m_dr[0];
                if (dr == null || dr.RowState == DataRowState.Detached)
                {
                    return NoId;
                }
                return dr.GetDecimal((int)SGIndices.GroupId);
            }
        }

        protected override void UpdateText()
        {
            var dr = m_dr[0];
            m_text = dr != null && dr.RowState != DataRowState.Detached ? dr.GetString((int)SGIndices.pName) : ErrorText;
        }

        public ObservableCollection<BasicSpeakerTreeViewItem> Items { get; set; }
        #endregion Properties
    }
}
