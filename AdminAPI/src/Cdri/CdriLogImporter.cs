/*
 * Copies log files from the PBX storage into a chosen folder, driven by storage and file state
 * events while a modal progress dialog is open. Import picks the folder, and the storage is opened
 * once the dialog shows. When it reports Open, the storage root is listed. The listed files,
 * optionally narrowed by the user, go into a queue. Next downloads one file at a time, and each
 * completed download triggers the next. Any error shows a message and ends the dialog, and Import
 * then closes the last file and the storage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonUtils;
using TracePrintGenerated;
using Wrapper;

namespace AdminAPI.Cdri
{
	/// <summary>
	/// Copies the PBX's log files (storage LOGVFS) into a local folder the user picks: all of
	/// them, or with selective only the ones checked in a list. The files are downloaded one
	/// after another with a progress bar.
	/// </summary>
	public class CdriLogImporter : Form
	{
		private CdriStorageAddr m_Addr = new CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE.LOGVFS);
		private CdriStorage m_Storage;
		private CdriFile m_File;
		/// <summary>
		/// Names still to copy; Next dequeues one per download, so only one CdriFile is active at a
		/// time.
		/// </summary>
		private Queue<string> m_Names = new Queue<string>();
		private string m_Folder;
		private bool m_Selective;
		private ProgressBar m_Progress;
		private Label m_Label;

		public CdriLogImporter()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(360, 90);
			Text = National.GetText("MAIN_MENU_IMPORT_LOGS");
			m_Label = new Label();
			m_Label.SetBounds(12, 10, 336, 20);
			m_Progress = new ProgressBar();
			m_Progress.SetBounds(12, 34, 336, 20);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(273, 60, 75, 24);
			Controls.AddRange(new Control[] { m_Label, m_Progress, cancel });
			CancelButton = cancel;
		}

		/// <summary>Asks for the target folder, lists the log storage and copies the files.</summary>
		public void Import(bool selective)
		{
			FolderBrowserDialog folder = new FolderBrowserDialog();
			if (folder.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			m_Folder = folder.SelectedPath;
			m_Selective = selective;
			m_Storage = new CdriStorage();
			m_Storage.StateChanged += new EventHandler<CdriStorageEventArgs>(Storage_StateChanged);
			// The storage is opened only once the dialog is on screen; ShowDialog then blocks
			// until a handler sets DialogResult or closes the form.
			Shown += delegate { m_Storage.Open(m_Addr); };
			ShowDialog();
			// Reached however the dialog ends (all copied, cancel or error), so the current file
			// and the storage are always closed.
			if (m_File != null)
			{
				m_File.Close();
			}
			m_Storage.Close();
		}

		private void Storage_StateChanged(object sender, CdriStorageEventArgs e)
		{
			if (e.State == CdriStorageState.Open)
			{
				// An empty path lists the storage root.
				m_Storage.List("", null);
			}
			else if (e.State == CdriStorageState.Result && e.Result != null && e.Result.CdriStorageInfoList != null)
			{
				List<string> names = new List<string>();
				foreach (CdriStorageInfo info in e.Result.CdriStorageInfoList)
				{
					// Only file items are queued; any other item type is skipped.
					if (info.Type == TracePrintGenerated.FS_E_STORAGE_ITEM_TYPE.FS_E_STORAGE_ITEM_FILE)
					{
						names.Add(info.Name);
					}
				}
				if (m_Selective)
				{
					// If the chooser is not confirmed with OK, this gives an empty list, so Next
					// ends the dialog at once with nothing copied.
					names = Choose(names);
				}
				foreach (string name in names)
				{
					m_Names.Enqueue(name);
				}
				// Keeps Maximum at least 1; with 0 names it becomes 1 rather than 0.
				m_Progress.Maximum = Math.Max(1, m_Names.Count);
				Next();
			}
			else if (e.State == CdriStorageState.Error)
			{
				MessageBox.Show(e.Message, National.GetText("COMMON_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				Close();
			}
		}

		/// <summary>The files checked in a list (all checked at first).</summary>
		private List<string> Choose(List<string> names)
		{
			Form form = new Form();
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = FormStartPosition.CenterParent;
			form.ClientSize = new Size(320, 300);
			form.Text = Text;
			CheckedListBox list = new CheckedListBox();
			list.CheckOnClick = true;
			list.SetBounds(12, 12, 296, 244);
			foreach (string name in names)
			{
				list.Items.Add(name, true);
			}
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(233, 266, 75, 24);
			form.Controls.Add(list);
			form.Controls.Add(ok);
			form.AcceptButton = ok;
			List<string> chosen = new List<string>();
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				foreach (object item in list.CheckedItems)
				{
					chosen.Add((string)item);
				}
			}
			return chosen;
		}

		private void Next()
		{
			if (m_Names.Count == 0)
			{
				// Setting DialogResult ends the modal dialog and returns control to Import.
				DialogResult = DialogResult.OK;
				return;
			}
			string name = m_Names.Dequeue();
			m_Label.Text = name;
			m_File = new CdriFile();
			m_File.StateChanged += new EventHandler<EventArgs>(File_StateChanged);
			// The target is the chosen folder plus the name's file part; for example, "dir/x.log"
			// is saved as "x.log" in the folder.
			m_File.DownloadFile(m_Addr, name, -1, Path.Combine(m_Folder, Path.GetFileName(name)));
		}

		private void File_StateChanged(object sender, EventArgs e)
		{
			// Events from an earlier CdriFile are ignored, so only the current download advances
			// the queue.
			if (sender != m_File)
			{
				return;
			}
			if (m_File.State == CdriFileState.Complete)
			{
				m_File.Close();
				// Min keeps Value from exceeding Maximum.
				m_Progress.Value = Math.Min(m_Progress.Maximum, m_Progress.Value + 1);
				Next();
			}
			else if (m_File.State == CdriFileState.SourceError || m_File.State == CdriFileState.DestinationError)
			{
				MessageBox.Show(m_File.FailureReason, National.GetText("COMMON_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// One failed file stops the whole import, and the names still queued are not
				// copied.
				Close();
			}
		}
	}
}
