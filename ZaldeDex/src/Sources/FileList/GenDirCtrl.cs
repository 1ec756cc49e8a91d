/*
 * Renders one root-directory row as a row of controls in a shared TableLayoutPanel and writes user
 * edits back into the DataRow. Each control sits at the column given by its GDIndices value, and
 * its Tag holds that index. This lets the shared TextChanged and CheckedChanged handlers know
 * which field to set. When Data is reassigned, OnDataSet copies the row into the controls under
 * the updatingControls guard, so those handlers do not write the values back. The extensions box
 * opens the shared CheckedListBox popup, the directory box opens a storage file dialog, and the
 * delete button toggles Flags_DELETE after confirmation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using AdminAPI.Cdri;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sources.FileList
{
	public class GenDirCtrl : GenDir
	{
		/// <summary>
		/// Static and shared by every row; SetData resets it before building rows, and
		/// ShowOpenDialog uses it as the dialog's storage root.
		/// </summary>
		public static Wrapper.CdriAddr storageAddr = null;

		internal static bool hideSomeColumns = true;

		/// <summary>
		/// One popup serves all rows; while open, its Tag points at the GenDirCtrl using it.
		/// </summary>
		public CheckedListBox CheckedListBox
		{
			get
			{
				return checkedListBox;
			}
			set
			{
				checkedListBox = value;
			}
		}

		private TableLayoutPanel table;

		private Label idLabel;
		private TextBox nameTextBox;
		private TextBox directoryTextBox;
		private TextBox extensionsTextBox;
		private CheckBox subdirsCheckBox;
		private CheckBox genresCheckBox;
		private CheckBox authorsCheckBox;
		private CheckBox directoriesCheckBox;
		private CheckBox albumCheckBox;
		private Label statusLabel;
		private Button deleteButton;
		private CheckedListBox checkedListBox;

		/// <summary>
		/// Indexed by column and sized to the table's column count; null slots leave cells empty,
		/// and the last slot holds the delete button.
		/// </summary>
		Control[] controls;

		public GenDirCtrl(DataRow data, TableLayoutPanel table)
			: base(data)
		{
			this.table = table;
			CreateControls();
		}

		/// <summary>
		/// Set while UpdateControls fills the controls, so SafeSetRow ignores the change events
		/// this raises.
		/// </summary>
		bool updatingControls = false;

		void SafeSetRow(int index, object value)
		{
			if (!updatingControls)
			{
				data[index] = value;
			}
		}

		/// <summary>
		/// The early return blocks re-entry if a control change handler leads back here.
		/// </summary>
		void UpdateControls()
		{
			if (updatingControls)
			{
				return;
			}

			updatingControls = true;

			try
			{
				idLabel.Text = ((int)(decimal)data[GDIndices.GenDirId]).ToString();
				nameTextBox.Text = Utils.GetValueFromDBObject<string>(data[GDIndices.pName], "");
				directoryTextBox.Text = Utils.GetValueFromDBObject<string>(data[GDIndices.pDirectory], "");
				extensionsTextBox.Text = Utils.GetValueFromDBObject<string>(data[GDIndices.pExtensions], "");
				subdirsCheckBox.Checked = (bool)data[GDIndices.Flags_SUBDIRS];
				genresCheckBox.Checked = (bool)data[GDIndices.Flags_GENRE];
				authorsCheckBox.Checked = (bool)data[GDIndices.Flags_ARTIST];
				directoriesCheckBox.Checked = (bool)data[GDIndices.Flags_DIR];
				albumCheckBox.Checked = (bool)data[GDIndices.Flags_ALBUM];
				statusLabel.Text = CommonUtils.National.GetText("ELLELIX_SES_GEN_DIR_STATE_" + state);
			}
			catch (Exception ex)
			{
				throw new Exception("WTF???", ex);
			}

			updatingControls = false;
		}

		/// <summary>
		/// The first assignment, from the base constructor, has no previous row and returns here,
		/// since the controls are only created after the base constructor finishes.
		/// </summary>
		protected override void OnDataSet(DataRow oldData)
		{
			if (oldData == null)
			{
				return;
			}

			if (data == null)
			{
				markDeleted = true;
				CheckDeleted();
				return;
			}

			UpdateControls();
			CheckDeleted();
		}

		/// <summary>
		/// Uses the first control slot's Enabled value as the row's current state, and loops only
		/// when it disagrees with the mark. For example, an enabled row that is now marked gets
		/// every control disabled, including the delete button.
		/// </summary>
		private void CheckDeleted()
		{
			bool enable = (controls[0].Enabled && markDeleted) || (!controls[0].Enabled && !markDeleted);
			if (enable)
			{
				foreach (Control c in controls)
				{
					if (c != null)
					{
						c.Enabled = !markDeleted;
					}
				}
			}
		}

		private void CreateControls()
		{
			table.SuspendLayout();

			// The table must have more columns than the largest GDIndices value used, or the index
			// assignments below fail.
			controls = new Control[table.ColumnCount];

			idLabel = new Label();
			idLabel.Tag = GDIndices.GenDirId;
			controls[GDIndices.GenDirId] = idLabel;
			idLabel.Text = ((int)(decimal)data[GDIndices.GenDirId]).ToString();
			if (hideSomeColumns)
			{
				idLabel.Visible = false;
			}

			nameTextBox = new TextBox();
			nameTextBox.Tag = GDIndices.pName;
			controls[GDIndices.pName] = nameTextBox;
			nameTextBox.Text = Utils.GetValueFromDBObject<string>(data[GDIndices.pName], "");
			if (hideSomeColumns)
			{
				nameTextBox.Visible = false;
			}

			directoryTextBox = new TextBox();
			directoryTextBox.Tag = GDIndices.pDirectory;
			controls[GDIndices.pDirectory] = directoryTextBox;
			directoryTextBox.Text = Utils.GetValueFromDBObject<string>(data[GDIndices.pDirectory], "");
			directoryTextBox.MouseUp += directoryTextBox_MouseUp;

			extensionsTextBox = new TextBox();
			extensionsTextBox.Tag = GDIndices.pExtensions;
			controls[GDIndices.pExtensions] = extensionsTextBox;
			extensionsTextBox.Text = Utils.GetValueFromDBObject<string>(data[GDIndices.pExtensions], "");
			extensionsTextBox.MouseUp += extensionsTextBox_MouseUp;

			subdirsCheckBox = new CheckBox();
			subdirsCheckBox.Tag = GDIndices.Flags_SUBDIRS;
			controls[GDIndices.Flags_SUBDIRS] = subdirsCheckBox;
			subdirsCheckBox.Checked = (bool)data[GDIndices.Flags_SUBDIRS];

			genresCheckBox = new CheckBox();
			genresCheckBox.Tag = GDIndices.Flags_GENRE;
			controls[GDIndices.Flags_GENRE] = genresCheckBox;
			genresCheckBox.Checked = (bool)data[GDIndices.Flags_GENRE];

			authorsCheckBox = new CheckBox();
			authorsCheckBox.Tag = GDIndices.Flags_ARTIST;
			controls[GDIndices.Flags_ARTIST] = authorsCheckBox;
			authorsCheckBox.Checked = (bool)data[GDIndices.Flags_ARTIST];

			directoriesCheckBox = new CheckBox();
			directoriesCheckBox.Tag = GDIndices.Flags_DIR;
			controls[GDIndices.Flags_DIR] = directoriesCheckBox;
			directoriesCheckBox.Checked = (bool)data[GDIndices.Flags_DIR];

			albumCheckBox = new CheckBox();
			albumCheckBox.Tag = GDIndices.Flags_ALBUM;
			controls[GDIndices.Flags_ALBUM] = albumCheckBox;
			albumCheckBox.Checked = (bool)data[GDIndices.Flags_ALBUM];

			statusLabel = new Label();
			controls[GDIndices.State] = statusLabel;
			statusLabel.Text = CommonUtils.National.GetText("ELLELIX_SES_GEN_DIR_STATE_" + state);

			deleteButton = new Button();
			controls[controls.Length - 1] = deleteButton;
			deleteButton.Text = CommonUtils.National.GetText("GEN_PLAYLISTS_ADMIN_ROOTDIR_DELETE");
			deleteButton.Tag = "GEN_PLAYLISTS_ADMIN_ROOTDIR_DELETE";
			deleteButton.Dock = DockStyle.Fill;
			deleteButton.BackColor = Color.Red;
			deleteButton.Click += deleteButton_Click;

			// The control row is always appended below the existing ones.
			int newRow = table.RowCount;
			table.RowCount = newRow + 1;

			for (int i = 0; i < controls.Length; i++)
			{
				Control c = controls[i];

				if (c == null)
				{
					continue;
				}

				table.SetCellPosition(
					c,
					new TableLayoutPanelCellPosition(i, newRow)
				);

				// The cell position is set first, so the control lands in that cell when it joins
				// the table.
				c.Parent = table;

				// Every check box writes its flag back through flags_CheckedChanged using its Tag
				// index.
				if (c is CheckBox)
				{
					(c as CheckBox).Text = "";
					(c as CheckBox).AutoSize = true;
					(c as CheckBox).CheckAlign = ContentAlignment.MiddleCenter;
					(c as CheckBox).Dock = DockStyle.Fill;
					(c as CheckBox).FlatStyle = FlatStyle.Flat;
					(c as CheckBox).CheckedChanged += flags_CheckedChanged;
				}

				// The directory and extensions boxes also get this handler, so text set by the
				// dialog or popup reaches the row too.
				if (c is TextBox)
				{
					(c as TextBox).Width = 150;
					(c as TextBox).BorderStyle = BorderStyle.FixedSingle;
					(c as TextBox).TextChanged += textBox_TextChanged;
				}

				if (c is Label)
				{
					(c as Label).TextAlign = ContentAlignment.MiddleCenter;
					(c as Label).AutoSize = true;
					c.Margin = new Padding(0, 7, 0, 0);
				}

				// Rows already marked for deletion start disabled.
				c.Enabled = !markDeleted;
			}

			// A row style is adjusted only when one already exists for the new row index;
			// otherwise the table's default applies.
			if (table.RowStyles.Count == table.RowCount)
			{
				table.RowStyles[newRow].Height = 20;
				table.RowStyles[newRow].SizeType = SizeType.AutoSize;
			}

			table.ResumeLayout();
		}

		/// <summary>
		/// Toggles the shared extensions popup. When showing, it ticks the items present in the
		/// comma-separated text, places the list just below the text box and focuses it. Any other
		/// call hides it, and also commits unless abort is set. Committing rebuilds the text from
		/// the ticked items in list order, writing only when the set differs. For example, text
		/// "ogg,mp3" with mp3 and ogg ticked leaves the text as is, while ticking only mp3 writes
		/// "mp3".
		/// </summary>
		public void ExtensionsBox(bool show, bool abort = false)
		{
			var strings = extensionsTextBox.Text.Split(',');
			var hs = new HashSet<string>(strings);
			if (checkedListBox != null)
			{
				// A show request while the popup is already visible falls through to the hide
				// branch, so it commits instead.
				if (show && !checkedListBox.Visible)
				{
					for (int i = 0; i < CheckedListBox.Items.Count; i++)
					{
						string s = CheckedListBox.Items[i] as string;
						CheckedListBox.SetItemChecked(i, hs.Contains(s));
					}
					if (checkedListBox.Parent != null)
					{
						// Converts the text box position to screen coordinates and then into the
						// popup parent's coordinates, then shifts it down by the box height.
						Point p = extensionsTextBox.Parent.PointToScreen(extensionsTextBox.Location);
						p = checkedListBox.Parent.PointToClient(p);
						p.Offset(0, extensionsTextBox.Height);
						checkedListBox.Location = p;
					}
					checkedListBox.Tag = this;
					checkedListBox.Visible = true;
					checkedListBox.Focus();
				}
				else
				{
					checkedListBox.Visible = false;
					checkedListBox.Tag = null;

					if (abort)
					{
						return;
					}

					int length = CheckedListBox.CheckedItems.Count;
					int lhsLength = hs.Count;

					if (length > 0)
					{
						int lastIndex = length - 1;

						StringBuilder sb = new StringBuilder(length * 2 - 1);

						for (int i = 0; i < length; i++)
						{
							string s = CheckedListBox.CheckedItems[i] as string;
							hs.Remove(s);
							sb.Append(s);

							if (i < lastIndex)
							{
								sb.Append(",");
							}
						}

						// A leftover entry in hs, or a count mismatch, means the ticked set
						// differs from the text.
						if (hs.Count > 0 || length != lhsLength)
						{
							extensionsTextBox.Text = sb.ToString();
						}
					}
					else
					{
						extensionsTextBox.Text = string.Empty;
					}
				}
			}
		}

		private void extensionsTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Opens only when no text is selected, so selecting text with the mouse does not pop
			// the list.
			if (extensionsTextBox.SelectionLength == 0)
			{
				ExtensionsBox(true);
			}
		}

		private void directoryTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (directoryTextBox.SelectionLength == 0)
			{
				ShowOpenDialog();
			}
		}

		private void ShowOpenDialog()
		{
			CdriFileDialog cfd = new CdriFileDialog();

			cfd.ShowType = false;
			cfd.ShowFilename = false;
			cfd.AddStorageRoot(storageAddr);
			cfd.AcceptDirs = true;
			cfd.DefaultPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

			if (cfd.ShowOpenFileDialog() == DialogResult.OK)
			{
				// Keeps only the folder part of the selected name, adding a trailing backslash;
				// setting the text then writes the row through textBox_TextChanged.
				string path = Path.GetDirectoryName(cfd.SelectedFileName) + '\\';

				if (!string.IsNullOrEmpty(path))
				{
					directoryTextBox.Text = path;
				}
			}
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			DbYesNoTaskDialog tsd = new DbYesNoTaskDialog(
				"COMMON_APP_NAME",
				"GEN_PLAYLISTS_DELETE_CONFIRMATION_CAPTION",
				"GEN_PLAYLISTS_DELETE_CONFIRMATION",
				true);
			// The state text is parsed case-insensitively; text that names no GenDirState makes
			// Enum.Parse throw.
			GenDirState gds = (GenDirState)(Enum.Parse(typeof(GenDirState), data[GDIndices.State] as string, true));
			switch (gds)
			{
				case GenDirState.NONE:
				case GenDirState.QUEUED:
				case GenDirState.PROCESSING:
				case GenDirState.DONE:
				case GenDirState.ERROR:
				case GenDirState.ABORTED:
					{
						if (tsd.ShowDialog() == DialogResult.OK)
						{
							// Toggles the delete flag in the row and then updates the enabled
							// state of the row's controls.
							data[GDIndices.Flags_DELETE] = !(bool)data[GDIndices.Flags_DELETE];
							CheckDeleted();
						}
					}
					break;
				// Purged and purging directories ignore the button.
				case GenDirState.PURGED:
				case GenDirState.PURGING:
					break;
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;
			// The Tag holds the GDIndices column for this box, which is used directly as the row
			// index.
			if (textBox != null && textBox.Tag is int)
			{
				int index = (int)textBox.Tag;
				SafeSetRow(index, textBox.Text);
			}
		}

		private void flags_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null && checkBox.Tag is int)
			{
				int index = (int)checkBox.Tag;
				SafeSetRow(index, checkBox.Checked);
			}
		}
	}
}
