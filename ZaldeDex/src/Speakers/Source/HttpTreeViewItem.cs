/*
 * Leaf node for an HTTP destination. Id and text come from slot 2 by SIndices positions, with NoId
 * and the error text when that row is null or detached. The constructor sets IsGroup false, so
 * Type reports HTTP.
 */
namespace ZaldeDex.Speakers.Source
{
    using System;
    using System.Data;
    using System.Text;

	public class HttpTreeViewItem : BasicSpeakerTreeViewItem
    {
		public HttpTreeViewItem(params DataRow[] rows)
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
                return IsGroup ? "GROUP" : "HTTP";
            }
        }
    }
}
