/*
 * Shows the tables of two data sets in a list box and the rows of the selected table in a
 * read-only grid. InitListBox fills the list from DbMain, and choosing an entry gives the grid a
 * fresh DataView of that table. ApplyFilter then applies the combo box text as that view's row
 * filter and writes the row counts below the grid. Filters confirmed with Enter go to the front of
 * the history in m_Pref, which LoadPref and SavePref read from and write to the file named by
 * IniFileName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// Database viewer: the tables of the active and the local database (as the preferences
    /// filter them) with their row counts, and the rows of the selected table, optionally
    /// filtered by a row filter expression. The preferences are kept in IniFileName.
    /// </summary>
    public class DbViewer : UserControl
    {
        ListBox m_Tables;
        DataGridView m_Grid;
        ComboBox m_Filter;
        Label m_Status;
        DbViewerPref m_Pref = new DbViewerPref();
        string m_IniFileName;

        class TableItem
        {
            public DataTable m_Table;
            public bool m_Local;

            public override string ToString()
            {
                // The list text is an optional local marker, the name and the current row count,
                // e.g. a local table Orders with 12 rows shows as "[loc] Orders (12)".
                return string.Format("{0}{1} ({2})", m_Local ? "[loc] " : "", m_Table.TableName, m_Table.Rows.Count);
            }
        }

        public DbViewer()
        {
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.SplitterDistance = 220;

            m_Tables = new ListBox();
            m_Tables.Dock = DockStyle.Fill;
            m_Tables.IntegralHeight = false;
            m_Tables.SelectedIndexChanged += Tables_SelectedIndexChanged;
            split.Panel1.Controls.Add(m_Tables);

            m_Grid = new DataGridView();
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.ReadOnly = true;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToDeleteRows = false;
            // Cell values the grid cannot display are swallowed here instead of raising an
            // exception.
            m_Grid.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };

            m_Filter = new ComboBox();
            m_Filter.Dock = DockStyle.Top;
            m_Filter.KeyDown += Filter_KeyDown;
            // Picking an earlier filter from the history applies it at once, without Enter.
            m_Filter.SelectedIndexChanged += delegate { ApplyFilter(); };

            m_Status = new Label();
            m_Status.Dock = DockStyle.Bottom;
            m_Status.Height = 18;

            // The grid is added before the two docked bars, so it fills only the space the filter
            // box and status line leave.
            split.Panel2.Controls.Add(m_Grid);
            split.Panel2.Controls.Add(m_Filter);
            split.Panel2.Controls.Add(m_Status);
            Controls.Add(split);
        }

        /// <summary>
        /// File (in the configuration folder when not rooted) of the viewer's preferences.
        /// </summary>
        public string IniFileName
        {
            get { return m_IniFileName; }
            set
            {
                m_IniFileName = value;
                LoadPref();
            }
        }

        string PrefPath()
        {
            if (string.IsNullOrEmpty(m_IniFileName))
                return null;
            // A rooted path, or no application storage, uses the name as given; otherwise it is
            // resolved in the configuration folder.
            if (Path.IsPathRooted(m_IniFileName) || WrapperMain.m_AppStorage == null)
                return m_IniFileName;
            return WrapperMain.m_AppStorage.GetConfigFilePath(m_IniFileName);
        }

        void LoadPref()
        {
            string path = PrefPath();
            // Without a file the preferences in memory stay as they are, and so does the filter
            // history.
            if (path == null || !File.Exists(path))
                return;
            try
            {
                using (StreamReader sr = new StreamReader(path))
                    m_Pref = (DbViewerPref)new XmlSerializer(typeof(DbViewerPref)).Deserialize(sr) ?? new DbViewerPref();
            }
            catch (Exception)
            {
                // An unreadable file falls back to default preferences rather than stopping the
                // viewer.
                m_Pref = new DbViewerPref();
            }
            m_Filter.Items.Clear();
            foreach (string f in m_Pref.m_RowsHistory)
                m_Filter.Items.Add(f);
        }

        void SavePref()
        {
            string path = PrefPath();
            if (path == null)
                return;
            try
            {
                using (StreamWriter sw = new StreamWriter(path))
                    new XmlSerializer(typeof(DbViewerPref)).Serialize(sw, m_Pref);
            }
            catch (Exception)
            {
                // The viewer keeps working with its preferences in memory.
            }
        }

        /// <summary>
        /// Lists the tables of the databases again, keeping the selected table if it is still there.
        /// </summary>
        public void InitListBox()
        {
            // The selection is remembered by table name, because clearing the list drops the items
            // that held the tables.
            string selected = m_Tables.SelectedItem == null ? null : ((TableItem)m_Tables.SelectedItem).m_Table.TableName;
            m_Tables.BeginUpdate();
            m_Tables.Items.Clear();
            AddTables(DbMain.GetDataSet(false), false);
            AddTables(DbMain.GetDataSet(true), true);
            m_Tables.EndUpdate();
            // The loop does not stop at the first match, so when both sets hold a table of that
            // name, the local one (added later) ends up selected.
            for (int i = 0; i < m_Tables.Items.Count; i++)
                if (((TableItem)m_Tables.Items[i]).m_Table.TableName == selected)
                    m_Tables.SelectedIndex = i;
            // No remaining match empties the grid and the status line.
            if (m_Tables.SelectedIndex < 0)
                ShowTable(null);
        }

        void AddTables(DataSet set, bool local)
        {
            if (set == null)
                return;
            List<DataTable> tables = new List<DataTable>();
            foreach (DataTable table in set.Tables)
                if (m_Pref.GetTableVisibility(table.TableName))
                    tables.Add(table);
            // Each set is sorted on its own, case-insensitively, so all active tables come before
            // all local ones.
            tables.Sort((a, b) => string.Compare(a.TableName, b.TableName, StringComparison.OrdinalIgnoreCase));
            foreach (DataTable table in tables)
            {
                TableItem item = new TableItem();
                item.m_Table = table;
                item.m_Local = local;
                m_Tables.Items.Add(item);
            }
        }

        void Tables_SelectedIndexChanged(object sender, EventArgs e)
        {
            TableItem item = m_Tables.SelectedItem as TableItem;
            ShowTable(item == null ? null : item.m_Table);
        }

        void ShowTable(DataTable table)
        {
            // Each table gets a new DataView, so a row filter set for one table never changes the
            // table's own default view.
            m_Grid.DataSource = table == null ? null : new DataView(table);
            ApplyFilter();
        }

        void Filter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            string filter = m_Filter.Text.Trim();
            // Only new, non-empty filters enter the history; an exact repeat is applied but not
            // stored again.
            if (filter.Length != 0 && !m_Pref.m_RowsHistory.Contains(filter))
            {
                m_Pref.m_RowsHistory.Insert(0, filter);
                m_Filter.Items.Insert(0, filter);
                SavePref();
            }
            ApplyFilter();
        }

        void ApplyFilter()
        {
            DataView view = m_Grid.DataSource as DataView;
            if (view == null)
            {
                m_Status.Text = "";
                return;
            }
            try
            {
                // The status shows shown rows against all rows, e.g. a filter keeping 3 of 40 rows
                // of Customers gives "Customers: 3 / 40".
                view.RowFilter = m_Filter.Text.Trim();
                m_Status.ForeColor = SystemColors.ControlText;
                m_Status.Text = string.Format("{0}: {1} / {2}", view.Table.TableName, view.Count, view.Table.Rows.Count);
            }
            catch (Exception ex)
            {
                // An expression that cannot be parsed or evaluated clears the filter, so every row
                // shows again, and the error message is shown in red.
                view.RowFilter = "";
                m_Status.ForeColor = Color.Red;
                m_Status.Text = ex.Message;
            }
        }
    }
}
