/*
 * Shows stored files in a grid and offers a context menu to play, download, delete one file or
 * delete all files. Init creates an OwnFilesPar for this view, registers it, binds the grid to the
 * returned handle and builds the columns: name, service, create and valid times, size, then two
 * groups of address columns. Each menu handler except Delete All reads the selected DataRow and
 * passes its Service, Name or Id to the player, the download dialog or OwnFilesPar. All delete
 * handlers use m_FilesPar, which only exists once Init has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Wrapper;
using CommonUtils;
using CommonUtils.Wave;
using AdminAPI.Cdri;

namespace AdminAPI.CC.Common
{
	public class OwnFiles : DbBasicView
	{
		private OwnFilesPar m_FilesPar;
		private int m_Files;
		private FastDataGrid fastDataGrid1;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem downloadToolStripMenuItem;
		private ToolStripMenuItem listenToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem deleteToolStripMenuItem;
		private ToolStripMenuItem deleteAllToolStripMenuItem;
		private CdriPlayer cdriPlayer1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OwnFiles()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public override void Init()
		{
			m_FilesPar = new OwnFilesPar(this);
			// The handle AddNeededPar returns is what Assign uses to tie the grid to this
			// parameter's data.
			m_Files = AddNeededPar(m_FilesPar);
			DbAssignFastDataGrid assignGrid = Assign(fastDataGrid1, null, m_Files);
			FastDataGridItem Item;

			Item = new FastDataGridItem();
			Item.HeaderText = "COMMON_TITLE";
			Item.ColumnName = "Name";
			Item.Width = 300;
			Item.ReadOnly = true;
			assignGrid.m_Grid.Items.Add(Item);

			DbFastDataGridComboBox itemCombo = new DbFastDataGridComboBox(assignGrid);
			itemCombo.AddConstFillersFromEnum("FS_LOGICAL_STORAGE_SERVICE", true, "FS_LOGICAL_STORAGE_SERVICE_");
			itemCombo.HeaderText = "FS_LOGICAL_STORAGE_SERVICE_TYPE";
			itemCombo.ColumnName = "Service";
			itemCombo.Width = 150;
			itemCombo.ReadOnly = true;
			assignGrid.m_Grid.Items.Add(itemCombo);

			FastDataGridDateTime itemDate;
			itemDate = new FastDataGridDateTime();
			itemDate.HeaderText = "FS_STORAGE_CREATE_TIME";
			itemDate.ColumnName = "CreateTime";
			itemDate.Width = 150;
			itemDate.ReadOnly = true;
			assignGrid.m_Grid.Items.Add(itemDate);

			itemDate = new FastDataGridDateTime();
			itemDate.HeaderText = "FS_STORAGE_VALID_TIME";
			itemDate.ColumnName = "ValidTime";
			itemDate.Width = 150;
			itemDate.ReadOnly = true;
			assignGrid.m_Grid.Items.Add(itemDate);

			Item = new FastDataGridItem();
			Item.HeaderText = "FS_STORAGE_SIZE";
			Item.ColumnName = "Size";
			Item.Width = 150;
			Item.ReadOnly = true;
			assignGrid.m_Grid.Items.Add(Item);

			// The count is taken before the address columns are added, so the loop at the end only
			// touches the five fixed columns.
			int itemCount = assignGrid.m_Grid.Items.Count;

			CCAddress addressImpl = new CCAddress();
			// Passing the current column count as the position appends the address columns after
			// the fixed ones; unchecked((uint)~0) is 0xFFFFFFFF, all bits set.
			addressImpl.AddToFastDataGrid(assignGrid, assignGrid.m_Grid.Items.Count, 7, "CLIP_SCHEME", "CLIP_TYPE", "CLIP_INFO", "ClipScheme", "ClipType", "ClipInfo", "ADDRESS_ANY", "ADDRESS_ANY", "DEFAULT", unchecked((uint)~0), "", "");

			CCAddress cpnAddressImpl = new CCAddress();
			addressImpl.AddToFastDataGrid(assignGrid, assignGrid.m_Grid.Items.Count, 7, "CPN_SCHEME", "CPN_TYPE", "CPN_INFO", "CpnScheme", "CpnType", "CpnInfo", "ADDRESS_ANY", "ADDRESS_ANY", "DEFAULT", unchecked((uint)~0), "", "");

			for (int i = 0; i < itemCount; i++)
			{
				assignGrid.m_Grid.Items[i].ReadOnly = true;
			}
		}

		private void listenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// When no row is selected this returns null and the handler does nothing.
			System.Data.DataRow row = fastDataGrid1.GetSelectedRow();
			if (row != null)
			{
				// The Service cell's text becomes the storage address, and the Name cell is opened
				// for reading only.
				CdriStorageAddr storageAddr = new CdriStorageAddr(row["Service"].ToString());
				cdriPlayer1.Stream = new CdriFileStream(storageAddr,
					(string)row["Name"],
					System.IO.FileMode.Open, System.IO.FileAccess.Read);
				string ext = System.IO.Path.GetExtension((string)row["Name"]);
				// The comparison is case-sensitive, so a name ending in ".WAV" falls through to
				// the A-law branch.
				if (ext.CompareTo(".wav") == 0)
				{
					cdriPlayer1.Compression = WaveCompression.tWAVE_FORMAT_PCM;
					// Playback starts 44 bytes in, which skips a canonical RIFF/WAVE header; .pcm
					// files have no header and start at the first byte.
					cdriPlayer1.StreamOffset = 44;
				}
				else if (ext.CompareTo(".pcm") == 0)
				{
					cdriPlayer1.Compression = WaveCompression.tWAVE_FORMAT_PCM;
				}
				else
				{
					// Any other extension, or none, is played as A-law.
					cdriPlayer1.Compression = WaveCompression.tWAVE_FORMAT_PCM_A_LAW;
				}

				cdriPlayer1.Play();
			}
		}

		private void downloadToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Data.DataRow row = fastDataGrid1.GetSelectedRow();
			if (row != null)
			{
				CdriWaveFileProgressDialog dialog = new CdriWaveFileProgressDialog();
				dialog.RemoteStorage = new CdriStorageAddr(row["Service"].ToString());
				dialog.RemoteFileName = (string)row["Name"];
				// The default extension is ".pcm" when SwPbx.IsSw() is true, otherwise ".alaw".
				dialog.RemoteDefaultExt = (SwPbx.IsSw() ? ".pcm" : ".alaw");
				dialog.ShowDownloadFileDialog();
			}
		}

		private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// No row needs to be selected and no confirmation is asked here.
			m_FilesPar.DeleteAllFiles();
		}

		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Data.DataRow row = fastDataGrid1.GetSelectedRow();
			if (row != null)
			{
				// Unboxing with (decimal) throws if the Id cell holds any other type, including
				// DBNull.
				m_FilesPar.DeleteFile((decimal)row["Id"]);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components owns the context menu and the player, so disposing it releases them
				// too.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.fastDataGrid1 = new CommonUtils.FastDataGrid();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.downloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.listenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cdriPlayer1 = new AdminAPI.Cdri.CdriPlayer(this.components);
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// fastDataGrid1
			// 
			this.fastDataGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.fastDataGrid1.BackColor = System.Drawing.SystemColors.Window;
			this.fastDataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.fastDataGrid1.ContextMenuStrip = this.contextMenuStrip1;
			this.fastDataGrid1.DataView = null;
			this.fastDataGrid1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.fastDataGrid1.Location = new System.Drawing.Point(3, 3);
			this.fastDataGrid1.Name = "fastDataGrid1";
			this.fastDataGrid1.SectionsVisible = false;
			this.fastDataGrid1.SelectedColumn = -1;
			this.fastDataGrid1.SelectedRow = -1;
			this.fastDataGrid1.SelectedRowColor = System.Drawing.Color.WhiteSmoke;
			this.fastDataGrid1.Size = new System.Drawing.Size(598, 468);
			this.fastDataGrid1.TabIndex = 83;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadToolStripMenuItem,
            this.listenToolStripMenuItem,
            this.toolStripSeparator1,
            this.deleteToolStripMenuItem,
            this.deleteAllToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(153, 120);
			// 
			// downloadToolStripMenuItem
			// 
			this.downloadToolStripMenuItem.Name = "downloadToolStripMenuItem";
			this.downloadToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.downloadToolStripMenuItem.Tag = "PROP_MON_9";
			this.downloadToolStripMenuItem.Text = "Download";
			this.downloadToolStripMenuItem.Click += new System.EventHandler(this.downloadToolStripMenuItem_Click);
			// 
			// listenToolStripMenuItem
			// 
			this.listenToolStripMenuItem.Name = "listenToolStripMenuItem";
			this.listenToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.listenToolStripMenuItem.Tag = "PROP_MON_10";
			this.listenToolStripMenuItem.Text = "Listen";
			this.listenToolStripMenuItem.Click += new System.EventHandler(this.listenToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(129, 6);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.deleteToolStripMenuItem.Tag = "COMMON_REMOVE";
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// deleteAllToolStripMenuItem
			// 
			this.deleteAllToolStripMenuItem.Name = "deleteAllToolStripMenuItem";
			this.deleteAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.deleteAllToolStripMenuItem.Tag = "COMMON_REMOVE_ALL";
			this.deleteAllToolStripMenuItem.Text = "Delete All";
			this.deleteAllToolStripMenuItem.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
			// 
			// cdriPlayer1
			// 
			this.cdriPlayer1.Compression = CommonUtils.Wave.WaveCompression.tWAVE_FORMAT_PCM;
			// 
			// OwnFiles
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.fastDataGrid1);
			this.Name = "OwnFiles";
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
