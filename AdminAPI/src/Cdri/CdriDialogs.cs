/*
 * Moves files between the local disk and a PBX storage, browses and picks storage entries, and
 * plays voice files. CdriFileProgressDialog works through a queue of local/remote name pairs: each
 * CdriFile transfer reports by StateChanged and starts the next one when it completes.
 * CdriFileView asks its CdriStorage for a listing whenever the storage opens or notifies, and
 * fills the list from the Result state. CdriFileDialog combines a CdriFileView with a combo of
 * storage roots and the local file dialog. CdriPlayer reads a stream chunk by chunk into memory
 * and then wraps the bytes in a WAV header to play them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Wave;
using Wrapper;

namespace AdminAPI.Cdri
{
	/// <summary>
	/// Moves files between the local disk and a PBX storage (CDRI) with a progress bar: upload,
	/// download and delete. The local side is picked with the standard file dialogs.
	/// </summary>
	public class CdriFileProgressDialog : Form
	{
		/// <summary>
		/// Storage that every queued job and the delete use.
		/// </summary>
		public CdriAddr RemoteStorage;
		/// <summary>
		/// For an upload this is the target name or directory, and for a download or delete it is
		/// the source. NextJob overwrites it with each upload's remote name.
		/// </summary>
		public string RemoteFileName;
		/// <summary>
		/// Filter string for the local open and save dialogs; an empty filter sets none.
		/// </summary>
		public string LocalFilter = "";
		public bool Multiselect;
		/// <summary>Upload to RemoteFileName + local file name (RemoteFileName is a directory).</summary>
		public bool AddLocalNameToRemotePath;

		private ProgressBar m_Progress;
		private Label m_Label;
		/// <summary>
		/// Pairs of local and remote name, handled one at a time in queue order. All jobs in the
		/// queue run in the direction given by m_Upload.
		/// </summary>
		private Queue<string[]> m_Jobs = new Queue<string[]>();
		private CdriFile m_File;
		/// <summary>
		/// Used only by the delete.
		/// </summary>
		private CdriStorage m_Storage;
		private bool m_Upload;
		/// <summary>
		/// When set, Finish shows the label text, which then holds the failure reason, in an error
		/// box.
		/// </summary>
		private bool m_Failed;

		public CdriFileProgressDialog()
		{
			m_Label = new Label();
			m_Label.Dock = DockStyle.Top;
			m_Label.Height = 40;
			m_Progress = new ProgressBar();
			m_Progress.Dock = DockStyle.Top;
			Button cancel = new Button();
			cancel.Tag = "COMMON_CANCEL";
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.Dock = DockStyle.Bottom;
			cancel.DialogResult = DialogResult.Cancel;
			Controls.Add(cancel);
			Controls.Add(m_Progress);
			Controls.Add(m_Label);
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(360, 100);
			Text = National.GetText("COMMON_APP_NAME");
		}

		/// <summary>
		/// An empty value appends no extension to upload names.
		/// </summary>
		protected virtual string DefaultExt { get { return ""; } }

		public DialogResult ShowUploadFileDialog()
		{
			OpenFileDialog open = new OpenFileDialog();
			open.Filter = LocalFilter;
			open.Multiselect = Multiselect;
			if (open.ShowDialog() != DialogResult.OK)
			{
				// Cancelling the picker returns before any progress window is shown.
				return DialogResult.Cancel;
			}
			foreach (string local in open.FileNames)
			{
				string remote = RemoteName(local);
				m_Jobs.Enqueue(new string[] { local, remote });
			}
			m_Upload = true;
			return Run();
		}

		/// <summary>The remote name of an upload: the given name, or the local name added to the remote path.</summary>
		protected virtual string RemoteName(string local)
		{
			// Example: RemoteFileName "voice", local "C:\x\greet" and DefaultExt ".wav" give
			// "voice\greet.wav". A RemoteFileName of "voice/" gets no extra separator. An empty
			// RemoteFileName gives just "greet.wav".
			if (AddLocalNameToRemotePath || string.IsNullOrEmpty(RemoteFileName))
			{
				string dir = RemoteFileName ?? "";
				if (dir != "" && !dir.EndsWith("\\") && !dir.EndsWith("/"))
				{
					dir += "\\";
				}
				string name = Path.GetFileName(local);
				if (DefaultExt != "" && Path.GetExtension(name) == "")
				{
					name += DefaultExt;
				}
				return dir + name;
			}
			return RemoteFileName;
		}

		public DialogResult ShowDownloadFileDialog()
		{
			SaveFileDialog save = new SaveFileDialog();
			save.Filter = LocalFilter;
			// Proposes the last segment of the remote name as the local name, after '/' has been
			// turned into '\'.
			save.FileName = Path.GetFileName((RemoteFileName ?? "").Replace('/', '\\'));
			if (save.ShowDialog() != DialogResult.OK)
			{
				return DialogResult.Cancel;
			}
			m_Jobs.Enqueue(new string[] { save.FileName, RemoteFileName });
			m_Upload = false;
			return Run();
		}

		/// <summary>Deletes RemoteFileName from RemoteStorage after a confirmation.</summary>
		public DialogResult ShowDeleteFileDialog()
		{
			// If the user declines, no storage is opened.
			if (!DbYesNoForm.Question("COMMON_APP_NAME", "COMMON_DELETE_CURRENT"))
			{
				return DialogResult.Cancel;
			}
			m_Storage = new CdriStorage();
			m_Storage.StateChanged += new EventHandler<CdriStorageEventArgs>(Storage_StateChanged);
			m_Label.Text = RemoteFileName;
			// A delete reports no progress, so the bar only shows activity.
			m_Progress.Style = ProgressBarStyle.Marquee;
			// The storage is opened only once the modal dialog is shown, so the Close triggered by
			// its result acts on a visible form.
			Shown += delegate { m_Storage.Open(RemoteStorage); };
			return Finish(ShowDialog());
		}

		private void Storage_StateChanged(object sender, CdriStorageEventArgs e)
		{
			// Sequence: Open sends the delete, and Result or Error closes the dialog.
			if (e.State == CdriStorageState.Open)
			{
				m_Storage.DeleteFile(RemoteFileName, null);
			}
			else if (e.State == CdriStorageState.Result)
			{
				// A Result with no result object counts as success.
				m_Failed = e.Result != null && !e.Result.IsOpSuccesful();
				if (m_Failed)
				{
					m_Label.Text = e.Result.GetOpFailureReason();
				}
				Close(m_Failed ? DialogResult.Abort : DialogResult.OK);
			}
			else if (e.State == CdriStorageState.Error)
			{
				m_Failed = true;
				m_Label.Text = e.Message;
				Close(DialogResult.Abort);
			}
		}

		private DialogResult Run()
		{
			// The first job starts once the dialog is visible. Each completed job starts the next,
			// and an empty queue closes with OK.
			Shown += delegate { NextJob(); };
			return Finish(ShowDialog());
		}

		/// <summary>
		/// Runs after ShowDialog returns, whether the result is OK, Abort or a user Cancel. It
		/// closes the current file and the storage, then reports a failure.
		/// </summary>
		private DialogResult Finish(DialogResult result)
		{
			if (m_File != null)
			{
				m_File.Close();
			}
			if (m_Storage != null)
			{
				m_Storage.Close();
			}
			if (m_Failed)
			{
				MessageBox.Show(m_Label.Text, National.GetText("COMMON_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return result;
		}

		private void NextJob()
		{
			if (m_Jobs.Count == 0)
			{
				Close(DialogResult.OK);
				return;
			}
			string[] job = m_Jobs.Dequeue();
			// The label shows the remote name of the current job.
			m_Label.Text = job[1];
			m_Progress.Value = 0;
			m_File = new CdriFile();
			// The handler is attached before the transfer starts, so no state change is missed.
			m_File.StateChanged += new EventHandler<EventArgs>(File_StateChanged);
			if (m_Upload)
			{
				// After the dialog, RemoteFileName holds the name of the last file uploaded.
				RemoteFileName = job[1];
				m_File.UploadFile(job[0], RemoteStorage, job[1]);
			}
			else
			{
				m_File.DownloadFile(RemoteStorage, job[1], -1, job[0]);
			}
		}

		private void File_StateChanged(object sender, EventArgs e)
		{
			// Ignores events from a CdriFile that a later job has replaced.
			if (sender != m_File)
			{
				return;
			}
			// Complete is clamped to 0..100 because ProgressBar.Value throws outside its default
			// range.
			m_Progress.Value = Math.Max(0, Math.Min(100, m_File.Complete));
			switch (m_File.State)
			{
				case CdriFileState.Complete:
					// Other states only update the bar; an error ends the whole queue with Abort.
					m_File.Close();
					NextJob();
					break;
				case CdriFileState.SourceError:
				case CdriFileState.DestinationError:
					m_Failed = true;
					m_Label.Text = m_File.FailureReason;
					Close(DialogResult.Abort);
					break;
			}
		}

		private void Close(DialogResult result)
		{
			// The result is set before Close so that ShowDialog returns it.
			DialogResult = result;
			Close();
		}
	}

	/// <summary>Progress dialog for voice files: an upload without extension gets RemoteDefaultExt.</summary>
	public class CdriWaveFileProgressDialog : CdriFileProgressDialog
	{
		/// <summary>
		/// Appended to upload names that have no extension; an empty value appends nothing.
		/// </summary>
		public string RemoteDefaultExt = "";

		public CdriWaveFileProgressDialog()
		{
			LocalFilter = "Wave (*.wav;*.pcm;*.alaw)|*.wav;*.pcm;*.alaw|*.*|*.*";
		}

		protected override string DefaultExt { get { return RemoteDefaultExt; } }
	}

	/// <summary>Event data of CdriFileView: the storage and the full name of the chosen entry.</summary>
	public class CdriFileViewEventArgs : EventArgs
	{
		public CdriAddr StorageAddr;
		public string FullName;

		public CdriFileViewEventArgs(CdriAddr addr, string full_name)
		{
			StorageAddr = addr;
			FullName = full_name;
		}
	}

	/// <summary>
	/// Lists a directory of a PBX storage. Double click enters a directory (".." goes up); the
	/// context menu raises FileAdd (upload into the directory) and FileSave (download the file).
	/// </summary>
	public class CdriFileView : UserControl
	{
		/// <summary>
		/// FileAdd carries the current directory, and FileSave carries that directory plus the
		/// selected file's name.
		/// </summary>
		public event EventHandler<CdriFileViewEventArgs> FileAdd;
		public event EventHandler<CdriFileViewEventArgs> FileSave;

		public ListView listView;
		private CdriStorage m_Storage;
		/// <summary>
		/// Null until SetStorage is called. The Add menu item and Raise both need it.
		/// </summary>
		private CdriAddr m_Addr;
		/// <summary>
		/// "" is the root. Entering a directory appends its name and '\'.
		/// </summary>
		private string m_Path = "";
		private ToolStripMenuItem m_AddItem, m_SaveItem, m_RefreshItem;
		/// <summary>
		/// These are set only through the write-only properties below. m_EnableDirs controls both
		/// whether directories are listed and whether the ".." entry appears.
		/// </summary>
		private bool m_EnableDirs, m_EnableEdit, m_EnableFileAdd, m_EnableFileSave;

		public CdriFileView()
		{
			// View mode and column widths come from the user preferences when they are loaded, and
			// from defaults otherwise.
			CdriFileViewPref pref = AdminMain.m_UserPref != null ? AdminMain.m_UserPref.m_CdriFileViewPref : new CdriFileViewPref();
			listView = new ListView();
			listView.Dock = DockStyle.Fill;
			listView.View = pref.m_View;
			listView.FullRowSelect = true;
			listView.Columns.Add(National.GetText("COMMON_NAME"), pref.m_NameWidth);
			listView.Columns.Add(National.GetText("COMMON_SIZE"), pref.m_SizeWidth, HorizontalAlignment.Right);
			listView.Columns.Add(National.GetText("COMMON_DATE"), pref.m_DateWidth);
			listView.DoubleClick += new EventHandler(m_List_DoubleClick);
			ContextMenuStrip menu = new ContextMenuStrip();
			m_AddItem = new ToolStripMenuItem(National.GetText("COMMON_ADD"), null, delegate { Raise(FileAdd, m_Path); });
			m_SaveItem = new ToolStripMenuItem(National.GetText("COMMON_SAVE"), null, delegate { SaveSelected(); });
			m_RefreshItem = new ToolStripMenuItem(National.GetText("COMMON_REFRESH"), null, delegate { Reload(); });
			menu.Items.AddRange(new ToolStripItem[] { m_AddItem, m_SaveItem, m_RefreshItem });
			// Recomputed each time the menu opens. Save needs exactly one selected file; directory
			// and ".." entries carry a string Tag.
			menu.Opening += delegate
			{
				m_AddItem.Enabled = m_EnableEdit && m_EnableFileAdd && m_Addr != null;
				m_SaveItem.Enabled = m_EnableFileSave && listView.SelectedItems.Count == 1 && !(listView.SelectedItems[0].Tag is string);
			};
			listView.ContextMenuStrip = menu;
			Controls.Add(listView);
		}

		public bool EnableDirs { set { m_EnableDirs = value; } }
		public bool EnableEdit { set { m_EnableEdit = value; } }
		public bool EnableFileAdd { set { m_EnableFileAdd = value; } }
		public bool EnableFileSave { set { m_EnableFileSave = value; } }

		/// <summary>Shows the directory path of the storage addr.</summary>
		public void SetStorage(CdriAddr addr, string path)
		{
			// The previous storage is closed before a new one replaces it. The listing arrives
			// later: the Open state triggers Reload.
			if (m_Storage != null)
			{
				m_Storage.Close();
			}
			m_Addr = addr;
			m_Path = path ?? "";
			m_Storage = new CdriStorage();
			m_Storage.StateChanged += new EventHandler<CdriStorageEventArgs>(Storage_StateChanged);
			m_Storage.Open(addr);
		}

		private void Reload()
		{
			if (m_Storage != null)
			{
				// The answer comes back as a Result state in Storage_StateChanged.
				m_Storage.List(m_Path, null);
			}
		}

		private void Storage_StateChanged(object sender, CdriStorageEventArgs e)
		{
			if (e.State == CdriStorageState.Open || e.State == CdriStorageState.Notify)
			{
				Reload();
			}
			else if (e.State == CdriStorageState.Result && e.Result != null && e.Result.IsOpSuccesful() && e.Result.CdriStorageInfoList != null)
			{
				listView.BeginUpdate();
				listView.Items.Clear();
				// ".." appears only below the root, and only when directories are shown.
				if (m_Path != "" && m_EnableDirs)
				{
					ListViewItem up = new ListViewItem("..");
					up.Tag = "..";
					listView.Items.Add(up);
				}
				foreach (CdriStorageInfo info in e.Result.CdriStorageInfoList)
				{
					// Any item type other than a file is treated as a directory.
					bool dir = info.Type != TracePrintGenerated.FS_E_STORAGE_ITEM_TYPE.FS_E_STORAGE_ITEM_FILE;
					if (dir && !m_EnableDirs)
					{
						continue;
					}
					ListViewItem item = new ListViewItem(info.Name);
					item.SubItems.Add(dir ? "" : info.Size.ToString());
					item.SubItems.Add(info.LastWriteTimeUtc.ToLocalTime().ToString());
					// Double click and Save tell entries apart by this Tag: a string for
					// directories, a CdriStorageInfo for files.
					item.Tag = dir ? (object)info.Name : info;
					listView.Items.Add(item);
				}
				listView.EndUpdate();
			}
		}

		private void m_List_DoubleClick(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count != 1 || !(listView.SelectedItems[0].Tag is string))
			{
				return;
			}
			string dir = (string)listView.SelectedItems[0].Tag;
			if (dir == "..")
			{
				// Example: "a\b\" trims to "a\b", cut is 1, and the path becomes "a\". From "a\",
				// cut is -1, so the path becomes "".
				string trimmed = m_Path.TrimEnd('\\', '/');
				int cut = trimmed.LastIndexOfAny(new char[] { '\\', '/' });
				m_Path = cut < 0 ? "" : trimmed.Substring(0, cut + 1);
			}
			else
			{
				// Example: "a\" plus "c" gives "a\c\".
				m_Path = m_Path + dir + "\\";
			}
			Reload();
		}

		private void SaveSelected()
		{
			// The Save item is enabled only when the Tag is a CdriStorageInfo.
			CdriStorageInfo info = (CdriStorageInfo)listView.SelectedItems[0].Tag;
			Raise(FileSave, m_Path + info.Name);
		}

		private void Raise(EventHandler<CdriFileViewEventArgs> handler, string name)
		{
			// Does nothing when there is no handler or no storage.
			if (handler != null && m_Addr != null)
			{
				handler(this, new CdriFileViewEventArgs(m_Addr, name));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_Storage != null)
			{
				m_Storage.Close();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Picks a file (or directory) on the PBX storages given by AddStorageRoot. Local files can be
	/// added too (DefaultPath is where the local browser starts); SelectedFullFileNames holds all
	/// picked names, SelectedFileName the first.
	/// </summary>
	public class CdriFileDialog : Form
	{
		/// <summary>One entry of the type filter: the text key and the pattern ("*.mp3").</summary>
		public class FileFilterItem
		{
			public string m_Text;
			public string m_Pattern;

			public FileFilterItem(string text, string pattern)
			{
				m_Text = text;
				m_Pattern = pattern;
			}

			public override string ToString()
			{
				return National.GetText(m_Text) + " (" + m_Pattern + ")";
			}
		}

		public bool AcceptDirs;
		public bool CheckSelection = true;
		public string DefaultPath = "";
		public bool ShowFilename = true;
		public bool ShowType = true;
		public List<FileFilterItem> FileFilter;

		/// <summary>
		/// Shown in the combo in the order they were added; a null address is ignored.
		/// </summary>
		private List<CdriAddr> m_Roots = new List<CdriAddr>();
		private ComboBox m_Roots_Combo, m_Type;
		private CdriFileView m_View;
		private TextBox m_Name;
		private LinkedList<string> m_Selected = new LinkedList<string>();

		public void AddStorageRoot(CdriAddr addr)
		{
			if (addr != null)
			{
				m_Roots.Add(addr);
			}
		}

		public string SelectedFileName
		{
			// Null when nothing was picked.
			get { return m_Selected.Count == 0 ? null : m_Selected.First.Value; }
		}

		public LinkedList<string> SelectedFullFileNames
		{
			get { return m_Selected; }
		}

		public DialogResult ShowOpenFileDialog()
		{
			// The dialog is rebuilt on every call, so roots and options set before the call take
			// effect.
			Build();
			return ShowDialog();
		}

		private void Build()
		{
			Controls.Clear();
			ClientSize = new Size(520, 380);
			StartPosition = FormStartPosition.CenterParent;
			Text = National.GetText("COMMON_OPEN");
			m_Roots_Combo = new ComboBox();
			m_Roots_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Roots_Combo.Dock = DockStyle.Top;
			foreach (CdriAddr addr in m_Roots)
			{
				m_Roots_Combo.Items.Add(addr);
			}
			m_View = new CdriFileView();
			m_View.Dock = DockStyle.Fill;
			m_View.EnableDirs = true;
			m_View.EnableFileSave = true;
			// Inside this dialog the view's Save item fills the name box with the full path
			// instead of downloading the file.
			m_View.FileSave += delegate (object s, CdriFileViewEventArgs a) { m_Name.Text = a.FullName; };
			m_Name = new TextBox();
			m_Name.Dock = DockStyle.Bottom;
			// Hidden only when directories are accepted and ShowFilename is false.
			m_Name.Visible = ShowFilename || !AcceptDirs;
			m_Type = new ComboBox();
			m_Type.Dock = DockStyle.Bottom;
			m_Type.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Type.Visible = ShowType && FileFilter != null;
			if (FileFilter != null)
			{
				m_Type.Items.AddRange(FileFilter.ToArray());
			}
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 30;
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.Dock = DockStyle.Right;
			ok.Click += new EventHandler(ok_Click);
			Button local = new Button();
			local.Text = National.GetText("COMMON_LOCAL_FILES");
			local.Dock = DockStyle.Left;
			local.Click += new EventHandler(local_Click);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.Dock = DockStyle.Right;
			cancel.DialogResult = DialogResult.Cancel;
			buttons.Controls.AddRange(new Control[] { local, cancel, ok });
			Controls.Add(m_View);
			Controls.Add(m_Roots_Combo);
			Controls.Add(m_Name);
			Controls.Add(m_Type);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			// The handler is attached before the first root is selected, so that root opens at
			// once.
			m_Roots_Combo.SelectedIndexChanged += delegate { m_View.SetStorage((CdriAddr)m_Roots_Combo.SelectedItem, ""); };
			if (m_Roots.Count != 0)
			{
				m_Roots_Combo.SelectedIndex = 0;
			}
		}

		/// <summary>A typed name is taken as is; with CheckSelection an empty or non-matching name is refused.</summary>
		private void ok_Click(object sender, EventArgs e)
		{
			// Example: with CheckSelection and filter "*.mp3", "x.MP3" is accepted, because the
			// comparison ignores case. Without CheckSelection, an empty name closes with OK and an
			// empty selection.
			string name = m_Name.Text.Trim();
			if (CheckSelection && (name == "" || !Matches(name)))
			{
				return;
			}
			m_Selected.Clear();
			if (name != "")
			{
				m_Selected.AddLast(name);
			}
			DialogResult = DialogResult.OK;
		}

		private bool Matches(string name)
		{
			// With no filter chosen, any name matches.
			FileFilterItem filter = m_Type.SelectedItem as FileFilterItem;
			if (filter == null)
			{
				return true;
			}
			// "*.mp3" gives ".mp3"; "*.*" gives ".*", which lets every name pass.
			string ext = Path.GetExtension(filter.m_Pattern);
			return ext == ".*" || string.Compare(Path.GetExtension(name), ext, true) == 0;
		}

		private void local_Click(object sender, EventArgs e)
		{
			OpenFileDialog open = new OpenFileDialog();
			open.Multiselect = true;
			open.InitialDirectory = DefaultPath;
			if (FileFilter != null)
			{
				List<string> parts = new List<string>();
				foreach (FileFilterItem item in FileFilter)
				{
					// Each entry becomes the pair "text (pattern)|pattern", and the pairs are
					// joined with '|'.
					parts.Add(item.ToString() + "|" + item.m_Pattern);
				}
				open.Filter = string.Join("|", parts.ToArray());
			}
			if (open.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// Local picks replace the selection and skip the CheckSelection test.
			m_Selected.Clear();
			foreach (string file in open.FileNames)
			{
				m_Selected.AddLast(file);
			}
			DialogResult = DialogResult.OK;
		}
	}

	/// <summary>
	/// Plays a voice file read from a storage stream: 8 kHz mono PCM (16 bit) or A-law (8 bit),
	/// wrapped in a WAV header and played by the system player. StreamOffset skips a header that
	/// the file already has.
	/// </summary>
	public class CdriPlayer : System.ComponentModel.Component
	{
		/// <summary>
		/// Cleared when playback finishes or fails, so each Play needs a stream assigned again.
		/// </summary>
		public CdriStream Stream;
		/// <summary>
		/// Only the choice between A-law and anything else matters; anything else is played as
		/// 16-bit PCM.
		/// </summary>
		public WaveCompression Compression = WaveCompression.tWAVE_FORMAT_PCM_A_LAW;
		public int StreamOffset;
		/// <summary>The player of the last sound played.</summary>
		public System.Media.SoundPlayer Sound;

		private MemoryStream m_Data;
		/// <summary>
		/// Bytes still to be dropped from the start of the stream.
		/// </summary>
		private long m_Skip;

		public CdriPlayer(System.ComponentModel.IContainer container)
		{
			// Registering with the container lets the container dispose this component.
			container.Add(this);
		}

		/// <summary>
		/// Opens the stream and reads it whole with its asynchronous reads (as CdriFile downloads
		/// a file); the sound is played when the last byte has come. A failed open or read plays
		/// nothing.
		/// </summary>
		public void Play()
		{
			if (Stream == null)
			{
				return;
			}
			m_Data = new MemoryStream();
			m_Skip = StreamOffset;
			// Subscribed before Open, so the Active state reaches the read loop.
			Stream.StateEvent += new CdriStream.CdriStreamStateDelegate(Stream_StateEvent);
			Stream.Open();
		}

		private void Stream_StateEvent(CdriStream stream)
		{
			if (stream != Stream)
			{
				return;
			}
			if (stream.State == CdriState.Active)
			{
				ReadNext();
			}
			else if (stream.State == CdriState.Error)
			{
				Finish(false);
			}
		}

		/// <summary>Asks for the next part of the file, or plays when all of it has been read.</summary>
		private void ReadNext()
		{
			// Example: Length 10000, Position 8192 and DataGrid 4096 give 1808. A size of 0 or
			// less means the whole file has been read.
			int size = (int)Math.Min(Stream.DataGrid, Stream.Length - Stream.Position);
			if (size <= 0)
			{
				Finish(true);
				return;
			}
			// A fresh buffer is used for each request; the callback reaches it through
			// result.Buffer.
			Stream.BeginRead(new byte[size], 0, size, new AsyncCallback(StreamRead), null);
		}

		private void StreamRead(IAsyncResult r)
		{
			CdriAsyncResult result = (CdriAsyncResult)r;
			int read = Stream.EndRead(result);
			// Example: with m_Skip 44 and 4096 bytes read, 44 bytes are dropped and 4052 stored.
			// With 30 bytes read, all 30 are dropped and m_Skip becomes 14.
			int from = (int)Math.Min(m_Skip, read);
			m_Skip -= from;
			m_Data.Write(result.Buffer, result.Offset + from, read - from);
			// The bytes of this read are stored first; an unsuccessful read then ends without
			// playing.
			if (result.IsSuccesful())
			{
				ReadNext();
			}
			else
			{
				Finish(false);
			}
		}

		private void Finish(bool play)
		{
			// Unhooks, closes and clears the stream in both cases, then plays only when asked to.
			CdriStream stream = Stream;
			Stream = null;
			stream.StateEvent -= new CdriStream.CdriStreamStateDelegate(Stream_StateEvent);
			stream.Close();
			if (play)
			{
				bool alaw = Compression == WaveCompression.tWAVE_FORMAT_PCM_A_LAW;
				Sound = new System.Media.SoundPlayer(BuildWave(m_Data.ToArray(), alaw));
				Sound.Play();
			}
		}

		/// <summary>
		/// Builds a 44-byte header followed by the samples. The format tag is 6 for A-law and 1 for
		/// PCM, with one channel at 8000 Hz. Block align is 1 or 2 bytes, so the byte rate is 8000
		/// or 16000. Example: 16000 PCM bytes make one second, and the RIFF size is 16036.
		/// </summary>
		public static MemoryStream BuildWave(byte[] samples, bool alaw)
		{
			short bits = (short)(alaw ? 8 : 16);
			int rate = 8000;
			short align = (short)(bits / 8);
			MemoryStream wave = new MemoryStream();
			BinaryWriter w = new BinaryWriter(wave);
			// BinaryWriter's default UTF-8 encoding writes these ASCII characters as one byte
			// each.
			w.Write(new char[] { 'R', 'I', 'F', 'F' });
			w.Write(36 + samples.Length);
			w.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
			w.Write(16);
			w.Write((short)(alaw ? 6 : 1));
			w.Write((short)1);
			w.Write(rate);
			w.Write(rate * align);
			w.Write(align);
			w.Write(bits);
			w.Write(new char[] { 'd', 'a', 't', 'a' });
			w.Write(samples.Length);
			w.Write(samples);
			w.Flush();
			// The stream is rewound so that SoundPlayer reads the header from the start.
			wave.Position = 0;
			return wave;
		}
	}
}
