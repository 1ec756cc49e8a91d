/*
 * Shows TraceMain's records as a virtual list (time, trace id, first printed line) above the full
 * printed text of the selected record, and loads, appends and saves trace files through TraceMain.
 * TraceMain calls Init when the viewer is added as a child, then AddRecords, ClearRecords and
 * InfoEvent as the records change. The list asks for each row it draws through
 * RetrieveVirtualItem, which prints the record into TraceMain's shared Lines buffer. The file
 * actions go through AskFile and Run, and Run shows any failure in a message box. TraceTab puts
 * the viewer and the analyzer manager viewer on two tab pages.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Wrapper.TracePrint;

namespace Wrapper.Trace
{
    /// <summary>
    /// The trace page: the records of TraceMain (time, trace id, first line) and the printed lines
    /// of the selected one; loads, appends and saves trace files.
    /// </summary>
    public class TraceViewer : UserControl, ITraceChild
    {
        /// <summary>
        /// Used by both the open and the save dialogs; the first entry is the one offered by
        /// default.
        /// </summary>
        internal const string FileFilter = "Trace files (*.trc)|*.trc|All files (*.*)|*.*";

        /// <summary>
        /// Set by ITraceChild.Init. Until then VirtualListSize stays 0, so the list never asks a
        /// handler for a row that would read it.
        /// </summary>
        private TraceMain m_Main;
        private ListView m_List;
        private TextBox m_Text;
        private Label m_Status;

        public TraceViewer()
        {
            m_List = new ListView();
            m_List.View = View.Details;
            // In virtual mode the list holds no items: VirtualListSize, taken from Records.Count,
            // gives the row count, and each row it draws is built by RetrieveVirtualItem.
            m_List.VirtualMode = true;
            m_List.FullRowSelect = true;
            m_List.HideSelection = false;
            m_List.MultiSelect = false;
            m_List.Dock = DockStyle.Fill;
            m_List.Columns.Add("Time", 95);
            m_List.Columns.Add("Trace id", 110);
            m_List.Columns.Add("Record", 500);
            m_List.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(m_List_RetrieveVirtualItem);
            m_List.SelectedIndexChanged += new EventHandler(m_List_SelectedIndexChanged);
            m_Text = new TextBox();
            m_Text.Multiline = true;
            m_Text.ReadOnly = true;
            m_Text.ScrollBars = ScrollBars.Both;
            m_Text.WordWrap = false;
            m_Text.Dock = DockStyle.Fill;
            m_Text.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9);
            SplitContainer Split = new SplitContainer();
            Split.Dock = DockStyle.Fill;
            Split.Orientation = Orientation.Horizontal;
            Split.Panel1.Controls.Add(m_List);
            Split.Panel2.Controls.Add(m_Text);
            m_Status = new Label();
            m_Status.Dock = DockStyle.Bottom;
            m_Status.Height = 18;
            Controls.Add(Split);
            Controls.Add(m_Status);
        }

        void m_List_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            TraceRecordBase R = m_Main.Records[e.ItemIndex];
            // PrintRecord overwrites TraceMain's shared Lines and LinesCount, so the first line
            // must be read right after this call. A record that is not a TraceRecord leaves
            // LinesCount at 0 and gets an empty column.
            m_Main.PrintRecord(R, true, false);
            // The time column always uses the Relative format: 12345 ms prints as "12.345".
            ListViewItem Item = new ListViewItem(TraceTimePrint.FormatTraceTime(R.Time, m_Main.GetStartTime(), TracePrintTimeFormat.Relative));
            Item.SubItems.Add(m_Main.GetTraceIdName(R.Id));
            Item.SubItems.Add(m_Main.LinesCount > 0 ? m_Main.Lines[0] : "");
            e.Item = Item;
        }

        void m_List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_List.SelectedIndices.Count == 0)
            {
                m_Text.Text = "";
                return;
            }
            // GetRecordText prints the record again and joins all its lines with newlines.
            m_Text.Text = m_Main.GetRecordText(m_Main.Records[m_List.SelectedIndices[0]]);
        }

        private string AskFile(FileDialog Dialog)
        {
            // The using block disposes the dialog that was passed in, so each caller hands over a
            // new one.
            using (Dialog)
            {
                Dialog.Filter = FileFilter;
                string Last = m_Main.LastFile;
                if (!string.IsNullOrEmpty(Last))
                {
                    Dialog.InitialDirectory = Path.GetDirectoryName(Last);
                }
                // A cancelled dialog gives null, which Run treats as nothing to do.
                return Dialog.ShowDialog(this) == DialogResult.OK ? Dialog.FileName : null;
            }
        }

        private void Run(Action<string> Action, string FileName)
        {
            if (FileName == null)
            {
                return;
            }
            // Any exception from the action is shown with this control's Text as the caption, and
            // the finally block restores the cursor even then.
            try
            {
                Cursor = Cursors.WaitCursor;
                Action(FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Replaces the records by those of a trace file the user picks.
        /// </summary>
        public void OfflineLogFromFileClick()
        {
            // LoadTraceFile reads the file once with a separate reader before clearing, so a file
            // that fails to read leaves the shown records in place.
            Run(m_Main.LoadTraceFile, AskFile(new OpenFileDialog()));
        }

        public void AppendLogfromFileClick()
        {
            Run(m_Main.AppendTraceFile, AskFile(new OpenFileDialog()));
        }

        public void SaveLogToFileClick()
        {
            SaveFileDialog D = new SaveFileDialog();
            // Appends .trc when the user types a name with no extension.
            D.DefaultExt = "trc";
            Run(m_Main.SaveTraceFile, AskFile(D));
        }

        void ITraceChild.AddRecords()
        {
            // The list only grows to the new count; Invalidate redraws the rows already on screen
            // so they are built again.
            m_List.VirtualListSize = m_Main.Records.Count;
            m_List.Invalidate();
        }

        /// <summary>
        /// The records are gone already: the list is emptied first, so that nothing asks for them
        /// (clearing a selection first would fetch the selected item).
        /// </summary>
        void ITraceChild.ClearRecords()
        {
            m_List.VirtualListSize = 0;
            m_Text.Text = "";
            m_Status.Text = "";
        }

        void ITraceChild.Init(TraceMain trace_main)
        {
            m_Main = trace_main;
            m_List.VirtualListSize = m_Main.Records.Count;
        }

        /// <summary>
        /// The records stay whatever the database mode.
        /// </summary>
        void ITraceChild.ModeChanged(DbMode Mode)
        {
        }

        void ITraceChild.InfoEvent(ITraceMainInfoEventType infoEventType, params object[] pars)
        {
            // TraceMain passes the file name as the only parameter. The count is read after the
            // change, giving for example "Loaded a.trc: 120 records".
            string File = pars.Length > 0 ? pars[0] as string : null;
            m_Status.Text = string.Format("{0} {1}: {2} records", infoEventType == ITraceMainInfoEventType.FileLoaded ? "Loaded" : "Saved", File, m_Main.Records.Count);
            if (infoEventType == ITraceMainInfoEventType.FileLoaded)
            {
                // Only a load brings the page to the front; a save just updates the status.
                ShowPage();
            }
        }

        /// <summary>
        /// Brings the viewer to the front: selects the tab page holding it in each tab control above it.
        /// </summary>
        private void ShowPage()
        {
            // Walks up through every parent, so nested tab controls all select the path down to
            // this viewer, not just the nearest one.
            for (Control C = this; C.Parent != null; C = C.Parent)
            {
                TabControl Tabs = C.Parent as TabControl;
                if (Tabs != null && C is TabPage)
                {
                    Tabs.SelectedTab = (TabPage)C;
                }
            }
        }
    }

    /// <summary>
    /// The trace tab of the main window: the viewer and the analyzer in two pages.
    /// </summary>
    public class TraceTab : UserControl
    {
        public TabControl tabTrace;
        public TraceViewer traceViewer1;
        public TraceAnalyzerManagerViewer traceAnalyzerManagerViewer1;
        private TabPage tabPageViewer;
        private TabPage tabPageAnalyzer;

        public TraceTab()
        {
            tabTrace = new TabControl();
            tabPageViewer = new TabPage();
            tabPageAnalyzer = new TabPage();
            traceViewer1 = new TraceViewer();
            traceAnalyzerManagerViewer1 = new TraceAnalyzerManagerViewer();
            tabPageViewer.Text = "Trace";
            tabPageViewer.Tag = "TREE_TRACE";
            tabPageViewer.Controls.Add(traceViewer1);
            tabPageAnalyzer.Text = "Trace analyzer";
            tabPageAnalyzer.Tag = "TREE_TRACE_ANALYZER";
            tabPageAnalyzer.Controls.Add(traceAnalyzerManagerViewer1);
            traceViewer1.Dock = DockStyle.Fill;
            traceAnalyzerManagerViewer1.Dock = DockStyle.Fill;
            // The viewer page is added first, so it is the page selected when the tab control
            // first shows.
            tabTrace.TabPages.Add(tabPageViewer);
            tabTrace.TabPages.Add(tabPageAnalyzer);
            tabTrace.Dock = DockStyle.Fill;
            Controls.Add(tabTrace);
        }
    }
}
