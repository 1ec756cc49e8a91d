/*
 * Static helpers for Windows Forms code: file-dialog filter building, date and DataRow
 * conversions, drag-and-drop hit tests on list and tree views, parent-control lookup, enum and
 * Win32 parameter bit handling, and duplicate-name checks against DataTables. The largest part
 * finds unused numbered names made of a prefix and a count. One path reads a table asynchronously
 * through a DbAccessor and the private DbHelper; the other scans given DataRows synchronously.
 * ChangeBg swaps a skinned background between focused and normal images.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows;
using System.Drawing;
using System.Data;
using System.IO;
using ZaldeDex.NSPObjects;
using CommonUtils;
using Wrapper;
using System.Text;
using ZaldeDex.Properties;

namespace ZaldeDex.Common
{
    public class Utils
    {
        #region public utility methods

        public static string GetFileNameWithoutExtension(string path)
        {
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Formats each extension with format and concatenates the results; with trimLastChar, the
        /// final character is cut only when there are two or more extensions. Example: txt and csv
        /// with the format *.{0}; give *.txt;*.csv; which is trimmed to *.txt;*.csv.
        /// </summary>
        public static string BuildFileFilter(ICollection<string> extensionMask, string format, bool trimLastChar = false)
        {
            string result = "";
            if (extensionMask != null)
            {
                StringBuilder builder = new StringBuilder(extensionMask.Count);
                foreach (string str in extensionMask)
                {
                    builder.Append(string.Format(format, str));
                }
                result = builder.ToString();
            }
            trimLastChar = trimLastChar && extensionMask != null && extensionMask.Count > 1;
            return trimLastChar ? result.Substring(0, result.Length - 1) : result;
        }

        public static bool IsDateTimeValid(DateTime time)
        {
            // Only times strictly later than the cutoff built here count as valid, so
            // DateTime.MinValue and other default values are invalid.
            return time > new DateTime(1900, 1, 1);
        }

        public static DateTime DateTimeFromDbTimestamp(DataRow dr, string columnName)
        {
            DateTime dt = (DateTime)dr[columnName];
            // Keeps the tick count but relabels it as UTC, so ToLocalTime shifts it by the local
            // offset.
            dt = new DateTime(dt.Ticks, DateTimeKind.Utc);
            return dt.ToLocalTime();
        }

        public static DateTime DateTimeFromDbTimestamp(DataRow dr, int columnIndex)
        {
            DateTime dt = (DateTime)dr[columnIndex];
            dt = new DateTime(dt.Ticks, DateTimeKind.Utc);
            return dt.ToLocalTime();
        }

        /// <summary>
        /// Clamps value into the range from min to max: Crop(15, 0, 10) is 10 and Crop(-3, 0, 10)
        /// is 0; if min exceeds max, the result is max.
        /// </summary>
        public static int Crop(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Sizes the columns to their content first, then widens any column narrower than width up
        /// to that minimum.
        /// </summary>
        public static void AutoResizeColumns(System.Windows.Forms.ListView listView, int width)
        {
            if (listView.IsDisposed) return;

            listView.AutoResizeColumns(System.Windows.Forms.ColumnHeaderAutoResizeStyle.ColumnContent);
            foreach (System.Windows.Forms.ColumnHeader header in listView.Columns)
            {
                header.Width = Math.Max(header.Width, width);
            }
        }

        /// <summary>
        /// If the item under the mouse isn't in the selection, it is selected as well and the whole
        /// selection is returned; null comes back when that check fails and no item was hit.
        /// </summary>
        public static System.Windows.Forms.ListView.SelectedListViewItemCollection GetDragDropItems(System.Drawing.Point mousePosition, System.Windows.Forms.ListView listView)
        {
            System.Windows.Forms.ListViewItem draggedItem = listView.HitTest(mousePosition).Item;
            if (listView.SelectedItems.IndexOf(draggedItem) == -1)
            {
                if (draggedItem != null)
                {
                    draggedItem.Selected = true;
                }
                else
                {
                    return null;
                }
            }

            return listView.SelectedItems;
        }

        public static TreeNode GetDragDropItem(System.Drawing.Point mousePosition, TreeView treeView)
        {
            return GetDragDropItem(mousePosition, treeView, false);
        }

        /// <summary>
        /// Falls back to the current selection when nothing is under the mouse; with
        /// ignoreRootNodes, a top-level node gives null. A returned node also becomes the selected
        /// node.
        /// </summary>
        public static TreeNode GetDragDropItem(System.Drawing.Point mousePosition, TreeView treeView, bool ignoreRootNodes)
        {
            TreeNode draggedItem = treeView.HitTest(mousePosition).Node ?? treeView.SelectedNode;
            if (draggedItem != null && !(ignoreRootNodes && draggedItem.Parent == null))
            {
                return treeView.SelectedNode = draggedItem;
            }

            return null;
        }

        /// <summary>
        /// Dragging an already selected node keeps the whole multi-selection; dragging any other
        /// node replaces the selection with that node alone; a miss returns an empty list and
        /// leaves the selection unchanged.
        /// </summary>
        public static List<TreeNode> GetDragDropItems(System.Drawing.Point mousePosition, MultiselectTreeView treeView)
        {
            List<TreeNode> selNodes = new List<TreeNode>(1);
            TreeNode draggedItem = treeView.HitTest(mousePosition).Node;

            foreach (TreeNode node in treeView.SelectedNodes)
            {
                if (node == draggedItem && draggedItem != null)
                {
                    return treeView.SelectedNodes;
                }
            }
            if (draggedItem == null)
            {
                return new List<TreeNode>(0);
            }
            selNodes.Add(draggedItem);
            treeView.SelectedNodes = selNodes;

            return treeView.SelectedNodes;
        }

        /// <summary>
        /// DBNull becomes substituteNull; any other value is cast straight to T.
        /// </summary>
        public static T GetValueFromDBObject<T>(object obj, T substituteNull)
        {
            return (obj is DBNull) ? substituteNull : (T)obj;
        }

        /// <summary>
        /// Starts with control itself and climbs Parent links; returns null when no control on that
        /// chain is a T.
        /// </summary>
        public static T FindParent<T>(Control control) where T : Control
        {
            T result = null;
            while (control != null && (result = control as T) == null)
            {
                control = control.Parent;
            }
            return result;
        }

        /// <summary>
        /// Returns control itself when it has no parent.
        /// </summary>
        public static Control FindTopmostParent(Control control)
        {
            while (control.Parent != null)
            {
                control = control.Parent;
            }
            return control;
        }

        /// <summary>
        /// Enum.Parse with its default case-sensitive matching, so an unknown name throws.
        /// </summary>
        public static T String2Enum<T>(string enumName)
        {
            return (T)Enum.Parse(typeof(T), enumName);
        }

        /// <summary>
        /// Enum.GetName returns null when the value has no named member.
        /// </summary>
        public static string Enum2String<T>(T enumValue)
        {
            return Enum.GetName(typeof(T), enumValue);
        }

        /// <summary>
        /// Shift binds tighter than XOR, so this is major ^ (minor &lt;&lt; 16): major 5 and minor
        /// 2 give 5 ^ 131072 = 131077. minor must be a boxed int.
        /// </summary>
        public static int MakeHash(decimal major, object minor)
        {
            return ((Int32)major) ^ (int)minor << 16;
        }

        /// <summary>
        /// Same combination for boxed int inputs; minor's bits above bit 15 are shifted out.
        /// </summary>
        public static int MakeHash(object major, object minor)
        {
            return (int)major ^ ((int)minor << 16);
        }

        /// <summary>
        /// Low 16 bits read as a signed value, so coordinates left of or above the origin come out
        /// negative: 0x0005FFFD gives -3.
        /// </summary>
        public static int GET_X_LPARAM(int LParam)
        {
            return ((short)LParam);
        }

        /// <summary>
        /// High 16 bits read as a signed value: 0x0005FFFD gives 5.
        /// </summary>
        public static int GET_Y_LPARAM(int LParam)
        {
            return ((short)(LParam >> 16));
        }

        /// <summary>
        /// Signed high word, computed the same way as GET_Y_LPARAM.
        /// </summary>
        public static int HIWORD(int param)
        {
            return (short)(param >> 16);
        }

        /// <summary>
        /// Signed low word, computed the same way as GET_X_LPARAM.
        /// </summary>
        public static int LOWORD(int param)
        {
            return (short)(param);
        }

        /// <summary>
        /// Returns true when no row's column value equals name, meaning the name is free; string
        /// equality here is ordinal and case-sensitive.
        /// </summary>
        public static bool CheckName(string name, DataRow[] rows, string columnName)
        {
            CommonUtils.Utils.CheckNullParameters(
                new CommonUtils.Utils.ParamDef("name", name),
                new CommonUtils.Utils.ParamDef("columnName", columnName));

            foreach (DataRow dr in rows)
            {
                if (((string)dr[columnName]) == name)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks the table up by name through DbMain and checks it with the DataTable overload.
        /// </summary>
        public static bool NameExists(string name, string tableName, string columnName, string filter = null)
        {
            DbDataTable table = DbMain.GetTable(tableName);
            return NameExists(name, table, columnName, filter);
        }

        /// <summary>
        /// Quotes are doubled for the filter literal. Example: "O'Neil" with column Name and filter
        /// "Id&lt;&gt;5" gives "Name='O''Neil' AND (Id&lt;&gt;5)".
        /// </summary>
        public static bool NameExists(string name, DataTable table, string columnName, string filter)
        {
            name = name.Replace("'", "''");

            CommonUtils.Utils.CheckNullParameters(
                new CommonUtils.Utils.ParamDef("name", name),
                new CommonUtils.Utils.ParamDef("columnName", columnName),
                new CommonUtils.Utils.ParamDef("table", table));

            string filter2 = filter == null ? "" : (" AND (" + filter + ")");
            // Any row matching both the equality and the optional extra filter means the name is
            // taken.
            return table.Select(columnName += "='" + name + "'" + filter2).Length > 0;
        }

        /// <summary>
        /// Rows that are Detached or Deleted count as invalid; every other row state counts as
        /// valid.
        /// </summary>
        public static bool IsDataRowValid(System.Data.DataRow row)
        {
            return row.RowState != System.Data.DataRowState.Detached && row.RowState != System.Data.DataRowState.Deleted;
        }

        #region GetFirstUsableCounteredName()

        public delegate void ReturnStringDelegate(string result);
        public delegate void ReturnStringsDelegate(string[] result);
        public delegate void VoidDelegate();

        /// <summary>
        /// Starts an accessor batch that reads one column of a table; once the accessor calls
        /// OnDone, it fetches the table, sets Done and hands the table to the callback.
        /// </summary>
        private class DbHelper
        {
            public delegate void DbHelperResult(DbDataTable result);

            private DbHelperResult OnDoneDel;
            public bool Done
            {
                get { return done; }
            }
            private bool done;

            public DbDataTable Result { get; private set; }

            private DbAccessor m_dbAccessor;
            private string m_prefix;
            private string m_tableName;
            private string m_columnName;
            private void OnDone()
            {
                Result = m_dbAccessor.GetTable(m_tableName);
                done = true;
                if (OnDoneDel != null)
                {
                    OnDoneDel(Result);
                }
            }

            public DbHelper(DbAccessor dbAccessor, string prefix, string tableName, string columnName, DbHelperResult onDone)
            {
                m_dbAccessor = dbAccessor;
                m_prefix = prefix;
                m_tableName = tableName;
                m_columnName = columnName;
                OnDoneDel = onDone;
                m_dbAccessor.Begin(OnDone);
                m_dbAccessor.ReadColumns(m_tableName, m_columnName);
                m_dbAccessor.End();
            }
        }

        /// <summary>
        /// Asks for one name and passes its first entry to resultDel, or an empty string when the
        /// lookup produced none.
        /// </summary>
        public static void GetFirstUsableCounteredName(DbAccessor dbAccessor, string prefix, string tableName, string columnName, ReturnStringDelegate resultDel)
        {
            GetFirstUsableCounteredNames(dbAccessor, prefix, tableName, columnName, 1, (names) =>
             {
                 if (resultDel != null)
                 {
                     resultDel(names != null && names.Length > 0 ? names[0] : "");
                 }
             });
        }

        /// <summary>
        /// Reads the column asynchronously, then builds count names of the form prefix (n) from the
        /// smallest numbers not already present. Example: prefix Group with rows Group (1) and
        /// Group (3) and count 2 gives Group (2) and Group (4). A null table passes null to
        /// resultDel.
        /// </summary>
        public static void GetFirstUsableCounteredNames(DbAccessor dbAccessor, string prefix, string tableName, string columnName, int count, ReturnStringsDelegate resultDel)
        {
            new DbHelper(dbAccessor, prefix, tableName, columnName, (table) =>
            {
                string[] result = null;
                if (table != null)
                {
                    int columnIndex = table.Columns.IndexOf(columnName);
                    StringBuilder likePattern = new StringBuilder();
                    // Escapes the prefix for a DataTable LIKE pattern: wildcard and bracket
                    // characters are wrapped in brackets and quotes are doubled, so the prefix
                    // matches literally.
                    foreach (char ch in prefix)
                    {
                        if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                            likePattern.Append('[').Append(ch).Append(']');
                        else if (ch == '\'')
                            likePattern.Append("''");
                        else
                            likePattern.Append(ch);
                    }
                    DataRow[] rows = table.Select(columnName + " LIKE '" + likePattern.ToString() + "%'", columnName + " ASC");
                    // Used as a set of numbers that are already taken.
                    Dictionary<int, int> mask = new Dictionary<int, int>();
                    
                    result = new string[count];
                    
                    if (rows != null)
                    {
                        mask = new Dictionary<int, int>(rows.Length);
                        foreach (DataRow dr in rows)
                        {
                            // Strips the prefix, trims, and drops the first and last characters to
                            // remove the parentheses, so " (3)" becomes "3"; a suffix that doesn't
                            // parse as an int is ignored.
                            string sub = ((string)dr[columnIndex]).Substring(prefix.Length);
                            if (!string.IsNullOrEmpty(sub))
                            {
                                sub = sub.Trim();
                                if (sub.Length > 1)
                                {
                                    sub = sub.Substring(1, sub.Length - 2);
                                    int value = -1;
                                    if (int.TryParse(sub, out value))
                                    {
                                        mask[value] = value;
                                    }
                                }
                            }
                        }
                    }

                    // Counts up from 1, skipping taken numbers, until count names exist; the set
                    // of taken numbers is finite, so the loop ends.
                    int current = 1;
                    int index = 0;
                    while (index < count)
                    {
                        int temp;
                        if (!mask.TryGetValue(current, out temp))
                        {
                            result[index++] = (prefix + " (" + (current).ToString() + ")");
                        }
                        current++;
                    }
                }

                if (resultDel != null)
                {
                    resultDel(result);
                }
            });
        }

        /// <summary>
        /// Synchronous variant over the given rows that returns the smallest free number, or null
        /// when no candidate was gathered, for example when no row starts with prefix. The text
        /// after the prefix must parse as a plain number (prefix Item, row Item 3); rows that don't
        /// parse are skipped.
        /// </summary>
        public static int? GetFirstUsableCounteredName(string prefix, DataRow[] rows, string columnName)
        {
            CommonUtils.Utils.CheckNullParameters(new CommonUtils.Utils.ParamDef("prefix", prefix), new CommonUtils.Utils.ParamDef("columnName", columnName));

            // temp holds the candidate free numbers, and used holds the numbers seen so far.
            List<int> temp = new List<int>();
            List<int> used = new List<int>();
            foreach (DataRow dr in rows)
            {
                string s = (string)dr[columnName];
                if (s.StartsWith(prefix))
                {
                    string[] results = s.Split(new string[] { prefix }, StringSplitOptions.RemoveEmptyEntries);
                    if (results.Length > 0)
                    {
                        string justnumber = results[0].Trim();
                        try
                        {
                            // For each number n, n stops being a candidate, while every unused
                            // number below n, and n+1, become candidates. Example: rows Item, Item
                            // 1 and Item 3 give candidates {1}, then {2}, then {2, 4}, so 2 is
                            // returned.
                            int number = Convert.ToInt32(justnumber);
                            if (temp.IndexOf(number) > -1) temp.Remove(number);
                            if (used.IndexOf(number) == -1) used.Add(number);
                            for (int index = 1; index < number; index++)
                            {
                                if (used.IndexOf(index) == -1 && temp.IndexOf(index) == -1)
                                {
                                    temp.Add(index);
                                }
                            }
                            if (used.IndexOf(number + 1) == -1 && temp.IndexOf(number + 1) == -1)
                            {
                                temp.Add(number + 1);
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        // A row equal to the bare prefix leaves no entries after Split and offers
                        // 1, unless 1 has already been seen.
                        if (used.IndexOf(1) == -1) temp.Add(1);
                    }
                }
            }
            // The smallest candidate is returned.
            temp.Sort();
            if (temp.Count == 0)
                return null;
            return temp[0];
        }

        #endregion

        /// <summary>
        /// Shows the focused or normal group box image; a null background is ignored.
        /// </summary>
        public static void ChangeBg(bool focuse, SkinnedBackground sb)
        {
            if (sb == null) return;
            sb.SourceImage = focuse ? Resources.groupbox1_focused : Resources.groupbox1;
        }

        #endregion
    }
}
