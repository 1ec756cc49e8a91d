/*
 * Shows per-table row counts in a details ListView, with a top bar that holds a Refresh button and
 * a summary label. RefreshStat fills the list from the two sets that DbMain.GetDataSet returns for
 * false and for true, prefixing the second set's table names with "[loc] ". It sums the four
 * counts across both sets into the summary, together with the count of DbCommonView.m_AllViews. It
 * runs on each Refresh click and each time the control becomes visible.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Wrapper
{
    /// <summary>
    /// Statistics of the databases: per table its rows and the rows added, modified and deleted
    /// since the last save, with the totals and the number of open views. Refreshed whenever it
    /// is shown and by its Refresh button.
    /// </summary>
    public class StatViewer : UserControl
    {
        ListView m_List;
        Label m_Summary;

        public StatViewer()
        {
            m_List = new ListView();
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.Columns.Add("Table", 220);
            m_List.Columns.Add("Rows", 70, HorizontalAlignment.Right);
            m_List.Columns.Add("Added", 70, HorizontalAlignment.Right);
            m_List.Columns.Add("Modified", 70, HorizontalAlignment.Right);
            m_List.Columns.Add("Deleted", 70, HorizontalAlignment.Right);

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 28;
            Button refresh = new Button();
            refresh.Text = "Refresh";
            refresh.Dock = DockStyle.Left;
            refresh.Click += delegate { RefreshStat(); };
            m_Summary = new Label();
            m_Summary.Dock = DockStyle.Fill;
            m_Summary.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // WinForms docks controls in the reverse order they were added, so the button added
            // last takes the left edge first and the label fills what remains.
            top.Controls.Add(m_Summary);
            top.Controls.Add(refresh);

            // For the same reason the top bar is docked first and the list fills the space below
            // it.
            Controls.Add(m_List);
            Controls.Add(top);
            // The handler also runs when the control is hidden, but only becoming visible triggers
            // a refresh.
            VisibleChanged += delegate { if (Visible) RefreshStat(); };
        }

        void RefreshStat()
        {
            // BeginUpdate and EndUpdate keep the list from repainting once per added item.
            m_List.BeginUpdate();
            m_List.Items.Clear();
            // Slots hold rows, added, modified and deleted, in that order; both sets add into the
            // same totals.
            int[] total = new int[4];
            AddSet(DbMain.GetDataSet(false), "", total);
            AddSet(DbMain.GetDataSet(true), "[loc] ", total);
            m_List.EndUpdate();
            m_Summary.Text = string.Format("  Tables: {0}   Rows: {1}   Added: {2}   Modified: {3}   Deleted: {4}   Views: {5}",
                m_List.Items.Count, total[0], total[1], total[2], total[3], DbCommonView.m_AllViews.Count);
        }

        void AddSet(DataSet set, string prefix, int[] total)
        {
            // A null set adds no tables and leaves the totals as they are.
            if (set == null)
                return;
            foreach (DataTable table in set.Tables)
            {
                int[] counts = new int[4];
                foreach (DataRow row in table.Rows)
                {
                    // A deleted row stays in Rows until its change is accepted. It counts only
                    // under Deleted, while Rows counts every other state, added and modified
                    // included. Example: 3 unchanged rows, 1 added and 1 deleted give Rows 4,
                    // Added 1, Modified 0 and Deleted 1.
                    if (row.RowState != DataRowState.Deleted)
                        counts[0]++;
                    if (row.RowState == DataRowState.Added)
                        counts[1]++;
                    else if (row.RowState == DataRowState.Modified)
                        counts[2]++;
                    else if (row.RowState == DataRowState.Deleted)
                        counts[3]++;
                }
                ListViewItem item = new ListViewItem(prefix + table.TableName);
                for (int i = 0; i < 4; i++)
                {
                    item.SubItems.Add(counts[i].ToString());
                    total[i] += counts[i];
                }
                m_List.Items.Add(item);
            }
        }
    }
}
