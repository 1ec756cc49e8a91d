/*
 * Leaf node for a common destination. Id and text are read from slot 2 by the column positions in
 * SIndices, falling back to NoId and the error text when that row is null or detached. Type
 * reports COMMON_DST, which is what SetDestinationState matches.
 */
namespace ZaldeDex.Speakers.Source
{
    using System;
    using System.Data;
    using System.Text;

    class CommonTreeViewItem : BasicSpeakerTreeViewItem
    {
		public CommonTreeViewItem(params DataRow[] rows)
        {
            IsGroup = false;
            this.Rows = rows;
        }

        #region Properties
        public override decimal Id
        {
            get
            {
				var dr = m_dr[2];
				if( dr==null || dr.RowState==DataRowState.Detached )
				{
					return NoId;
				}
				return dr.GetDecimal( (int)SIndices.SpeakerId );
            }
        }
        #endregion

        protected override void UpdateText()
        {
            var dr = m_dr[2];
            m_text = dr != null && dr.RowState != DataRowState.Detached ? dr.GetString((int)SIndices.pName) : ErrorText;
        }

        public override string Type
        {
            get
            {
                return IsGroup ? "GROUP" : "COMMON_DST";
            }
        }
    }
}
