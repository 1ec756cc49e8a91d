/*
 * Lists the rows of m_DataView by Name when the form loads and hands the chosen row back in
 * m_SelectedRow with DialogResult.OK. The caller sets m_DataView before showing the form, and
 * double-click and OK both go through Accept.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CommonUtils;

namespace AdminAPI.CC.Ports
{
	/// <summary>Picks one station of m_DataView (the free stations) to put on a port.</summary>
	public class PortAddStation : Form
	{
		/// <summary>
		/// Read only in OnLoad; when it is null the list stays empty.
		/// </summary>
		public DataView m_DataView;
		public DataRow m_SelectedRow;
		private ListBox m_List;

		public PortAddStation()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new System.Drawing.Size(300, 320);
			Text = National.GetText("PORTS_ADD_STATION");
			m_List = new ListBox();
			m_List.SetBounds(12, 12, 276, 260);
			m_List.DoubleClick += delegate { Accept(); };
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(132, 284, 75, 24);
			ok.Click += delegate { Accept(); };
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(213, 284, 75, 24);
			Controls.AddRange(new Control[] { m_List, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		protected override void OnLoad(EventArgs e)
		{
			// Clearing first keeps a second load from listing the stations twice.
			m_List.Items.Clear();
			if (m_DataView != null)
			{
				foreach (DataRowView row in m_DataView)
				{
					m_List.Items.Add(new Stations.StationListItem(row["Name"].ToString(), row.Row));
				}
			}
			base.OnLoad(e);
		}

		private void Accept()
		{
			// With nothing selected, OK and double-click do nothing and the dialog stays open.
			if (m_List.SelectedItem == null)
			{
				return;
			}
			m_SelectedRow = ((Stations.StationListItem)m_List.SelectedItem).m_Row;
			DialogResult = DialogResult.OK;
		}
	}
}
