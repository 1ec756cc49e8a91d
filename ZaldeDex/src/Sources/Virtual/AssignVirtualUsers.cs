/*
 * Binds a checkable ListView to three parameters: the current virtual input, its user assignment
 * rows, and all users. SetData rebuilds one item per user, checked when an assignment row exists
 * for that user. Each item's Tag holds the assignment's RecId when checked, or a pair of (virtual
 * input id, user id) when not. Clicking a checkbox does not change it directly; it runs the
 * InsertVirtualUser or RemoveVirtualUser script instead. ItemCheck stays unhooked until that
 * script finishes. After a rebuild, the handler is re-attached on the next Application.Idle, once
 * columns have been resized.
 */
using System;
using Wrapper;
using System.Windows.Forms;
using ZaldeDex.Common;
using System.Data;
using ZaldeDex.Properties;

namespace ZaldeDex.Sources.Virtual
{
    /// <summary>
    /// Static column ordinals that IndicesFiller fills once. They stay -1 until FillIndices runs.
    /// </summary>
    public class VIIndices
    {
        public static int VirtualInputId = -1, pName = -1;
    }

    public class VIUIndices
    {
        public static int VirtualInputId = -1, RecId = -1, UserId = -1;
    }

    public class UIndices
    {
        public static int UserId = -1, pName = -1;
    }

    public class AssignVirtualUsers : DbAssignCommon
    {
        private int m_virtualInputPar, m_virtualInputUserPar, m_userPar;
        private ListView m_lv;
        private bool m_ignoreSetData;
        /// <summary>
        /// m_updateInProcess makes m_lv_ItemCheck ignore events raised during construction and
        /// rebuilds. idleRegistered keeps Application_Idle from being subscribed twice.
        /// </summary>
        private bool m_updateInProcess, idleRegistered = false;
        /// <summary>
        /// Static, so column ordinals come from the tables of the first instance that reaches
        /// SetData and are reused by all instances.
        /// </summary>
        private static bool indicesFilled = false;

        public bool IgnoreSetData
        {
            get { return m_ignoreSetData; }
            set { m_ignoreSetData = value; }
        }

        /// <summary>
        /// Throws when the control is not a ListView. m_updateInProcess is true while the
        /// parameters are added, so check events raised during setup are ignored.
        /// </summary>
        public AssignVirtualUsers(DbBasicView view, Control control, int vInputPar, int vInputUserPar, int userPar)
            : base(view)
        {
            m_ignoreSetData = false;
            m_updateInProcess = true;

            m_lv = control as ListView;
            if (m_lv == null)
                throw new NullReferenceException("control is not type of ListView");

            if (m_lv != null)
                m_lv.Disposed += new EventHandler(m_lv_Disposed);

            m_virtualInputPar = AddPar(vInputPar, false, new DbAssignColumn("VirtualInputId", typeof(decimal)),
                                                         new DbAssignColumn("pName", typeof(string)));
            m_virtualInputUserPar = AddPar(vInputUserPar, true, new DbAssignColumn("VirtualInputId", typeof(decimal)),
                                                                new DbAssignColumn("UserId", typeof(decimal)),
                                                                new DbAssignColumn("RecId", typeof(decimal)));
            m_userPar = AddPar(userPar, true, new DbAssignColumn("UserId", typeof(decimal)),
                                              new DbAssignColumn("pName", typeof(string)));
            m_updateInProcess = false;
        }

        void m_lv_Disposed(object sender, EventArgs e)
        {
            UnHook();
        }

        private void Hook(bool hook)
        {
            if (hook)
            {
                // Removing before adding keeps at most one subscription, because removing a
                // delegate that is not attached has no effect.
                m_lv.ItemCheck -= new ItemCheckEventHandler(m_lv_ItemCheck);
            
                m_lv.ItemCheck += new ItemCheckEventHandler(m_lv_ItemCheck);
            }
            else
            {
                m_lv.ItemCheck -= new ItemCheckEventHandler(m_lv_ItemCheck);
            }
        }

        private void UnHook()
        {
            Hook(false);
        }

        private void Hook()
        {
            Hook(true);
        }

        /// <summary>
        /// Resetting NewValue to CurrentValue keeps the box unchanged. The branch is then picked by
        /// the current state. An unchecked item with a pair Tag runs InsertVirtualUser with (input
        /// id, user id); a checked item with a decimal Tag runs RemoveVirtualUser with its RecId.
        /// The handler stays detached until OnScriptDone. An unchecked item without a pair re-hooks
        /// at once.
        /// </summary>
        private void m_lv_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (m_updateInProcess) return;
            UnHook();

            e.NewValue = e.CurrentValue;

            ListViewItem item = m_lv.Items[e.Index];
            if (e.NewValue != CheckState.Checked)
            {
                Pair<decimal, decimal> p = item.Tag as Pair<decimal, decimal>;
                if (p == null)
                {
                    Hook();
                    return;
                }
                DbXmlExecutor.Execute("InsertVirtualUser", new DbXmlTaskDone(OnScriptDone), new object[] { p.First, p.Second });
            }
            else
            {
                if (item.Tag is decimal)
                {
                    DbXmlExecutor.Execute("RemoveVirtualUser", new DbXmlTaskDone(OnScriptDone), new object[] { (decimal)item.Tag });
                }
            }
        }

        private void OnScriptDone(DbXmlTask task)
        {
            Hook();
        }

        /// <summary>
        /// Subscribes to Application.Idle at most once, no matter how many times SetData calls it.
        /// </summary>
        private void SetDelayedHook()
        {
            if (!idleRegistered)
            {
                Application.Idle += new EventHandler(Application_Idle);
                idleRegistered = true;
            }
        }

        /// <summary>
        /// One-shot handler: unsubscribes itself, resizes the columns, then re-attaches ItemCheck.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= new EventHandler(Application_Idle);
            idleRegistered = false;
            Utils.AutoResizeColumns(m_lv, AdminMain.m_localSettings.m_detailedViewMinimumColumnHeaderWidth);
            Hook();
        }


        public void Update()
        {
            // Routes through SetData, which never reads its argument, so passing null is fine.
            SetData(null);
        }

        private static void CheckLVI(ListViewItem lvi, bool check)
        {
            lvi.Checked = check;
        }

        /// <summary>
        /// Tints the row light green when check is true and light red otherwise. Checked is changed
        /// only when changeChecked is true.
        /// </summary>
        private static void CheckLVI(ListViewItem lvi, bool check, bool changeChecked)
        {
            if (changeChecked)
                lvi.Checked = check;

            int colorShade = 200;
            lvi.BackColor = (check ? System.Drawing.Color.FromArgb(colorShade, 255, colorShade) : System.Drawing.Color.FromArgb(255, colorShade, colorShade));
        }

        private void FillIndices(DataView vInputDv, DataView vInputUserDv, DataView userDv)
        {
            if (!indicesFilled)
            {
                IndicesFiller.Fill<VIIndices>(vInputDv.Table);
                IndicesFiller.Fill<VIUIndices>(vInputUserDv.Table);
                IndicesFiller.Fill<UIndices>(userDv.Table);
                indicesFilled = true;
            }
        }

        /// <summary>
        /// Skipped entirely while IgnoreSetData is true. If any of the three views is missing, the
        /// handler is re-hooked immediately and nothing is rebuilt.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            if (m_ignoreSetData)
                return;

            m_updateInProcess = true;
            UnHook();
            decimal viDecimal = decimal.MinusOne;


            DataView vInputDv = GetPar(m_virtualInputPar);
            DataView vInputUserDv = GetPar(m_virtualInputUserPar);
            DataView userDv = GetPar(m_userPar);

            if (vInputDv == null || vInputUserDv == null || userDv == null)
            {
                Hook();
                m_updateInProcess = false;
                return;
            }

            FillIndices(vInputDv, vInputUserDv, userDv);




            try
            {
                // The virtual input id is read from the first column of the first row, so an empty
                // view raises the wrapped exception before the list is cleared.
                viDecimal = (decimal)vInputDv[0][0];
            }
            catch (Exception exc)
            {
                throw new Exception("WTF??", exc);
            }

            m_lv.Items.Clear();

            // Assignments are keyed by UserId; a duplicate UserId keeps the last row.
            System.Collections.Generic.Dictionary<decimal, DataRowView> virtualUsersDictionary = new System.Collections.Generic.Dictionary<decimal, DataRowView>(vInputUserDv.Count);

            foreach (DataRowView currVirtualUserRow in vInputUserDv)
            {
                virtualUsersDictionary[(decimal)currVirtualUserRow[VIUIndices.UserId]] = currVirtualUserRow;
            }

            foreach (DataRowView currUserRow in userDv)
            {
                string pUserName = (string)currUserRow[UIndices.pName];
                decimal userId = (decimal)currUserRow[UIndices.UserId];

                DataRowView currVirtualUserRow = null;
                bool isCheckedCurrVirtualUserRow = virtualUsersDictionary.TryGetValue(userId, out currVirtualUserRow);

                // Subitems are user name, user id and virtual input id. For example, user 7 with
                // an assignment of RecId 42 becomes a checked item tagged 42. User 8 without an
                // assignment is unchecked and tagged (input id, 8), so checking it inserts that
                // pair.
                ListViewItem currLvi = new ListViewItem(new string[] { pUserName, userId.ToString(), viDecimal.ToString() });
                m_lv.Items.Add(currLvi);
                CheckLVI(currLvi, isCheckedCurrVirtualUserRow);
                currLvi.Tag = isCheckedCurrVirtualUserRow ? currVirtualUserRow[VIUIndices.RecId] : new Pair<decimal, decimal>(viDecimal, userId);
            }
            // ItemCheck is not re-attached here; it returns on the next idle. m_updateInProcess is
            // cleared below.
            SetDelayedHook();
            m_updateInProcess = false;
            return;
        }
    }
}
