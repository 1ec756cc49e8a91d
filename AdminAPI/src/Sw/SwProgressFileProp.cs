/*
 * Shows and edits the progress files attached to one source, as a grid where each row pairs a
 * language with a file held in the file storage service. SwProgressFileProp registers the
 * SW_PROGRESS_FILE and FS_FILE data sets in Init, binds the grid to the first, and hands both
 * indices to a SwProgressFileAssign. The context menu handlers gather a file name from a storage
 * dialog or the selected row and pass it to that assign object. The assign object inserts or
 * deletes rows through the view's accessor, inside Begin/End brackets.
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
	public class SwProgressFileProp : Wrapper.DbBasicView
	{
		private DbAssignFastDataGrid	m_DataGrid		= null;
        private SwProgressFileAssign	m_FilePropAssign= null;

		/// <summary>
		/// Indices returned by AddNeededPar; they are the handles later used to reach the link rows
		/// (m_SwFiles) and the storage file rows (m_FsFiles).
		/// </summary>
		int				m_SwFiles;
		int				m_FsFiles;
		string			m_Service;										// FS_E_LOG_STORAGE_SERVICE.VA == 3

        private System.ComponentModel.IContainer components;
        private CommonUtils.FastDataGrid fastDataGrid1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem addExistingToolStripMenuItem;
        private ToolStripMenuItem removeNotFileToolStripMenuItem;

		public SwProgressFileProp()
		{
			InitializeComponent();
        }

		public override void Init()
		{
			m_Service	 = FS_E_LOG_STORAGE_SERVICE.VA.ToString();

			// Link rows are narrowed by the filter text to those whose Key_SourceId matches the
			// SourceId parameter, the same parameter AddProgressFile reads through FormatParam.
			m_SwFiles= AddNeededPar
			(
				"SW_PROGRESS_FILE", 
				"", 
				"",
				"Key_SourceId=Par(SourceId)",
				""
			);

			// Only files of the service in m_Service are loaded, so the file-name combo and every
			// FS_FILE lookup in the assign object see just that service.
			m_FsFiles= AddNeededPar
			(
				"FS_FILE",
				"", 
				"",
				"Key_Service='"+m_Service+"'",
				""
			);

			// Must run before the columns below are built, because each combo box is constructed
			// against m_DataGrid.
			m_DataGrid = Assign(this.fastDataGrid1, null, m_SwFiles);

            DbFastDataGridComboBox language_file_ext_cb;

            #region LanguageDescriptor
            {
                language_file_ext_cb = new DbFastDataGridComboBox(m_DataGrid);
                language_file_ext_cb.HeaderText = "SW_PROGRESS_SOURCE_GRID_LANGUAGE";
                language_file_ext_cb.ColumnName = "Key_LanguageId";
                language_file_ext_cb.Width = 180;
                language_file_ext_cb.AddConstFillersFromEnum("KER_LANGUAGES", true, "LANGUAGE_");
                m_DataGrid.m_Grid.Items.Add(language_file_ext_cb);
            }
            #endregion

            #region Name
            {
                language_file_ext_cb = new DbFastDataGridComboBox(m_DataGrid);
                language_file_ext_cb.HeaderText = "SW_PROGRESS_SOURCE_GRID_FILE_NAME";
                language_file_ext_cb.ColumnName = "FileId";
                language_file_ext_cb.Width = 200;
                // The column stores the FS_FILE Id in FileId but shows the matching Key_FullName,
                // so a link whose file is not loaded has no name to show.
                language_file_ext_cb.AddParFiller(m_FsFiles, "Key_FullName", "Id");
                m_DataGrid.m_Grid.Items.Add(language_file_ext_cb);
            }
            #endregion

			// Created last because it needs both parameter indices registered above.
			m_FilePropAssign = new SwProgressFileAssign(this, m_SwFiles, m_FsFiles);
			AddAssign(m_FilePropAssign);
		}

	
		/// <summary>
		/// The two remove items act on the selected row, so they are enabled only when one exists;
		/// the add items stay enabled.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			if(m_DataGrid.m_Grid.GetSelectedRow() != null)
			{	
				removeToolStripMenuItem.Enabled = true;
				removeNotFileToolStripMenuItem.Enabled = true;
			}
			else
			{
				removeToolStripMenuItem.Enabled = false;
				removeNotFileToolStripMenuItem.Enabled = false;
			}
		}

		private void addToolStripMenuItem_Click(object sender, EventArgs e)
		{
            AdminAPI.Cdri.CdriWaveFileProgressDialog dlg = new AdminAPI.Cdri.CdriWaveFileProgressDialog();
			dlg.RemoteStorage	= new AdminAPI.Cdri.CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE.VA);
			// Sets the default extension for the uploaded file, chosen by SwPbx.IsSw().
			dlg.RemoteDefaultExt= SwPbx.IsSw() ? ".pcm" : ".alaw";
			if(dlg.ShowUploadFileDialog() != DialogResult.OK)
				return;

			m_FilePropAssign.AddProgressFile(m_Service, dlg.RemoteFileName);
		}

        private void addExistingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AdminAPI.Cdri.CdriFileDialog dlg = new AdminAPI.Cdri.CdriFileDialog();
			dlg.AddStorageRoot(new AdminAPI.Cdri.CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE.VA));
            if (dlg.ShowOpenFileDialog() != DialogResult.OK)
                return;

			m_FilePropAssign.AddProgressFile(m_Service, dlg.SelectedFileName);
        }

		private void removeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DataRow drow = m_DataGrid.m_Grid.GetSelectedRow();
			if(drow == null)
				return;

			// Removes the row for this source and language and also deletes its stored file; the
			// casts assume Key_SourceId holds a decimal and Key_LanguageId a string.
			m_FilePropAssign.Remove((decimal)drow["Key_SourceId"], (string)drow["Key_LanguageId"], true);
		}

        private void removeNotFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataRow drow = m_DataGrid.m_Grid.GetSelectedRow();
            if (drow == null)
                return;

            m_FilePropAssign.Remove((decimal)drow["Key_SourceId"], (string)drow["Key_LanguageId"], false);
        }

		/// <summary>
		/// Unlike the menu handlers, this ignores the language and removes the first link row found
		/// for the selected row's source.
		/// </summary>
		public void Remove(bool WithFiles)
		{
			DataRow drow = m_DataGrid.m_Grid.GetSelectedRow();
			if(drow == null)
				return;

			m_FilePropAssign.Remove((decimal)drow["Key_SourceId"], WithFiles);
		}

		#region Component Designer generated code
        protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
            }
			base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fastDataGrid1 = new CommonUtils.FastDataGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addExistingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeNotFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // fastDataGrid1
            // 
            this.fastDataGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.fastDataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fastDataGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.fastDataGrid1.DataView = null;
            this.fastDataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fastDataGrid1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.fastDataGrid1.Location = new System.Drawing.Point(0, 0);
            this.fastDataGrid1.Name = "fastDataGrid1";
            this.fastDataGrid1.SelectedColumn = -1;
            this.fastDataGrid1.SelectedRow = -1;
            this.fastDataGrid1.Size = new System.Drawing.Size(604, 474);
            this.fastDataGrid1.TabIndex = 5;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.addExistingToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.removeNotFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(158, 114);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.addToolStripMenuItem.Tag = "COMMON_ADD";
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // addExistingToolStripMenuItem
            // 
            this.addExistingToolStripMenuItem.Name = "addExistingToolStripMenuItem";
            this.addExistingToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.addExistingToolStripMenuItem.Tag = "SW_PROGRESS_FILE_ADD_EXISTING";
            this.addExistingToolStripMenuItem.Text = "AddExisting";
            this.addExistingToolStripMenuItem.Click += new System.EventHandler(this.addExistingToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.removeToolStripMenuItem.Tag = "COMMON_REMOVE";
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // removeNotFileToolStripMenuItem
            // 
            this.removeNotFileToolStripMenuItem.Name = "removeNotFileToolStripMenuItem";
            this.removeNotFileToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.removeNotFileToolStripMenuItem.Tag = "SW_PROGRESS_FILE_REMOVE_NOT_FILE";
            this.removeNotFileToolStripMenuItem.Text = "RemoveNotFile";
            this.removeNotFileToolStripMenuItem.Click += new System.EventHandler(this.removeNotFileToolStripMenuItem_Click);
            // 
            // SwProgressFileProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.fastDataGrid1);
            this.Name = "SwProgressFileProp";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
	}

	/// <summary>
	/// Performs the inserts and deletes behind SwProgressFileProp; it writes only through accessors
	/// and keeps no grid state of its own.
	/// </summary>
	public class SwProgressFileAssign : DbAssignCommon
	{
		private DbAccessor	m_Accessor1	= null;
		private int			m_FsFiles;
		private int			m_SwFiles;

		public SwProgressFileAssign(DbBasicView view, int SwFiles, int FsFiles) : base(view)
		{
			m_Accessor1	= new DbAccessor(view);

			// AddPar replaces the indices passed in with this object's own handles, which GetPar
			// then resolves.
			m_SwFiles = AddPar
			(
				SwFiles, 
				false,
				new DbAssignColumn("Key_Id",typeof(object)),
				new DbAssignColumn("Key_SourceId",typeof(object)),
				new DbAssignColumn("Key_LanguageId",typeof(object)),
				new DbAssignColumn("FileId",typeof(object))
			);

			m_FsFiles = AddPar
			(
				FsFiles, 
				false,
				new DbAssignColumn("Id",typeof(object)),
				new DbAssignColumn("Key_Service",typeof(object)),
				new DbAssignColumn("Key_FullName", typeof(object))
				,new DbAssignColumn("Flags_ETERNAL", typeof(object))
			);
		}

		public override void SetData(SetDataEvent e){}

		/// <summary>
		/// Looks up the link row by source and language and stops if none is found or it is already
		/// deleted or detached. Inside one Begin/End bracket it deletes the stored file's FS_FILE
		/// row when WithFile is set, then deletes the link row. For example, SourceId 12 and
		/// LanguageId "EN" give the filter Key_SourceId='12' AND Key_LanguageId='EN'.
		/// </summary>
		public void Remove(decimal SourceId, string LanguageId, bool WithFile)
		{
			DataView files = GetPar(m_FsFiles);
			DataView swpro = GetPar(m_SwFiles);

			if(files == null || swpro == null)
				return;

			DataRow[] rows = swpro.Table.Select("Key_SourceId='" + SourceId.ToString() + "' AND Key_LanguageId='" + LanguageId + "'");

			if(rows.Length == 0) { return; }
			if(rows[0].RowState == DataRowState.Deleted) { return; }
			if(rows[0].RowState == DataRowState.Detached) { return; }

            m_View.Accessor.Begin();

			if(WithFile == true)
			{
				DataRow[] f_rows = files.Table.Select("Id='" + rows[0]["FileId"].ToString() + "'");

				if(f_rows.Length > 0)
				{
					object obj = f_rows[0]["Key_FullName"];

					// A null Key_FullName comes back as DBNull, so no delete dialog is shown and
					// the FS_FILE row is kept.
					if (obj is string) 
					{
						AdminAPI.Cdri.CdriFileProgressDialog dlg = new AdminAPI.Cdri.CdriFileProgressDialog();
						dlg.RemoteStorage = new AdminAPI.Cdri.CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE.VA);
						dlg.RemoteFileName = (string)obj;
						// The dialog's result is not read; the FS_FILE row is deleted after it
						// returns.
						dlg.ShowDeleteFileDialog();

						if (f_rows[0].RowState != DataRowState.Deleted && f_rows[0].RowState != DataRowState.Detached) 
						{
							m_View.Accessor.Delete(f_rows[0]);
						}
					}
				}
			}

			m_View.Accessor.Delete(rows[0]);
            m_View.Accessor.End();
		}

		/// <summary>
		/// Same flow as the overload above, but it takes the first link row for the source in any
		/// language, and it casts Key_FullName to string without a type check.
		/// </summary>
		public void Remove(decimal SourceId, bool WithFile)
		{
			DataView files = GetPar(m_FsFiles);
			DataView swpro = GetPar(m_SwFiles);

			if(files == null || swpro == null)
				return;

			DataRow[] rows = swpro.Table.Select("Key_SourceId='" + SourceId.ToString() + "'");

			if(rows.Length == 0) { return; }
			if(rows[0].RowState == DataRowState.Deleted) { return; }
			if(rows[0].RowState == DataRowState.Detached) { return; }

            m_View.Accessor.Begin();
			
			if(WithFile == true)
			{
				DataRow[] f_rows = files.Table.Select("Id='" + rows[0]["FileId"].ToString() + "'");

				if(f_rows.Length > 0)
				{										
					AdminAPI.Cdri.CdriFileProgressDialog dlg = new AdminAPI.Cdri.CdriFileProgressDialog();
					dlg.RemoteStorage = new AdminAPI.Cdri.CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE.VA);
					dlg.RemoteFileName = (string)f_rows[0]["Key_FullName"];
					dlg.ShowDeleteFileDialog();
						
					if(f_rows[0].RowState != DataRowState.Deleted && f_rows[0].RowState != DataRowState.Detached)
					{
						m_View.Accessor.Delete(f_rows[0]);
					}
				}
			}

			m_View.Accessor.Delete(rows[0]);
            m_View.Accessor.End();
		}

		/// <summary>
		/// Links a storage file to the current source. If an FS_FILE row with this service and name
		/// already exists, it is flagged eternal and a link row is inserted at once. Otherwise a
		/// new FS_FILE row is inserted, and the link row is added later in AddProgressFile_Step1,
		/// which receives the inserted row.
		/// </summary>
		public void AddProgressFile(string Service, string Name)
		{
			DataView files = GetPar(m_FsFiles);

			string   source_id = m_View.Accessor.FormatParam("Par(SourceId)");

			if(files == null || source_id == null)
				return;

			DataRow[] rows = files.Table.Select
			(
				"Key_Service='"			+ EscapeFilterValue(Service)	+ 
				"' AND Key_FullName='"	+ EscapeFilterValue(Name)		+ "'"
			);

			if(rows.Length > 0 && rows[0].RowState != DataRowState.Deleted && rows[0].RowState != DataRowState.Detached)
			{
				rows[0]["Flags_ETERNAL"] = true;
				// EndEdit commits the flag change to the row before the link insert starts.
				rows[0].EndEdit();

                m_View.Accessor.Begin();
				m_View.Accessor.Insert("SW_PROGRESS_FILE", "", new DbColFill("Key_SourceId",source_id), new DbColFill("FileId",rows[0]["Id"]));
                m_View.Accessor.End();
				return;
			}

            // The link needs the new file's Id, so it is not inserted here; the callback gets the
            // inserted row and reads Id from it.
            m_View.Accessor.Begin(null, new WrapperDataRowDel(AddProgressFile_Step1));
			m_View.Accessor.Insert
			(
				"FS_FILE", string.Empty,
				new DbColFill("Key_Service", Service),
				new DbColFill("Key_FullName", Name),
				new DbColFill("Flags_ETERNAL", true)
			);
            m_View.Accessor.End();
		}

        /// <summary>
        /// Reads SourceId again and inserts the link row through m_Accessor1, the second accessor
        /// built in the constructor, rather than through m_View.Accessor.
        /// </summary>
        private void AddProgressFile_Step1(DataRow File)
        {
            string   source_id = m_View.Accessor.FormatParam("Par(SourceId)");

            if (source_id == null)
                return;

            m_Accessor1.Begin();
            m_Accessor1.Insert("SW_PROGRESS_FILE", "", new DbColFill("Key_SourceId", source_id), new DbColFill("FileId", File["Id"]));
            m_Accessor1.End();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable filter literal:
        /// it's.pcm becomes it''s.pcm. Null is returned as null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
	}
}
