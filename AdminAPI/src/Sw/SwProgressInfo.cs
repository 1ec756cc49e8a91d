/*
 * Lists the names of the progresses used by the commands of the current source, each name once.
 * SetCommandSource must run before Init, because Init passes the column name to
 * SwProgressInfoListBox. That constructor uses it both as an extra selected column and as the
 * filter column of the command query. SetData then resolves each command's ProgressId against
 * SW_PROGRESS.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using TracePrintGenerated;
using AdminAPI.Sw;

namespace AdminAPI.Sw
{
	public class SwProgressInfo : Wrapper.DbBasicView
	{
		private SwProgressInfoListBox	m_List			= null;
		private string					CommandSource	= null;

        private System.ComponentModel.IContainer components;
        private CommonUtils.ExtendedListBox listBox1;
        private System.Windows.Forms.Label label1;

		public SwProgressInfo()
		{
			InitializeComponent();
		}

		public override void Init()
		{
			m_List = new SwProgressInfoListBox(this, listBox1, CommandSource);
			AddAssign(m_List);
        }

        public void		SetCommandSource(string col) { CommandSource = col; }
        
		#region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        private void InitializeComponent()
        {
            this.listBox1 = new CommonUtils.ExtendedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(0, 16);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(604, 458);
            this.listBox1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 1;
            this.label1.Tag = "SW_PROGRESS_INFO_OVERVIEW";
            this.label1.Text = "Overview";
            // 
            // SwProgressInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.Name = "SwProgressInfo";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
	}

	public class SwProgressInfoListBox : DbAssignCommon
	{
		private ListBox	m_ListBox = null;

		/// <summary>
		/// A value of -1 means the data set is not registered; SetData returns early in that case.
		/// </summary>
		int			m_Commands	= -1;
		int			m_Progresses	= -1;

		public SwProgressInfoListBox(DbBasicView view, ListBox list_box, string col) : base(view)
		{
			m_ListBox	 = list_box;

			m_Progresses = m_View.AddNeededPar("SW_PROGRESS", "", "Name", "", "Name");

			// With col "SeqId", the columns are "ProgressId,SeqId" and the filter is
			// "SeqId=Par(SourceId)".
			m_Commands   = m_View.AddNeededPar
			(
				"SW_PROGRESS_COMMAND", 
				"", 
				"ProgressId," + col,
				col + "=Par(SourceId)",
				""
			);
		}

		public override void SetData(SetDataEvent e)
		{
			if(m_Commands == -1 || m_Progresses == -1)
				return;

			DataView com_source = GetNeededPar(m_Commands);
			DataView progresses = GetNeededPar(m_Progresses);

			// Cleared before the null checks, so the list ends up empty when either data set is
			// missing.
			m_ListBox.Items.Clear();

			if(com_source == null)
				return;

			if(progresses == null)
				return;

			m_ListBox.BeginUpdate();

			foreach(DataRowView com_drow in com_source)
			{
				// Commands whose ProgressId has no SW_PROGRESS row are skipped.
				DataRow[] progress_row = progresses.Table.Select("Id="+com_drow["ProgressId"].ToString());

				if(progress_row.Length == 0)
					continue;

				object val = progress_row[0]["Name"];

				// Contains on the string keeps each progress name once when several commands share
				// a progress.
				if(!m_ListBox.Items.Contains(val.ToString()))
					m_ListBox.Items.Add(val.ToString());
			}

			m_ListBox.EndUpdate();
		}	
	}
}
