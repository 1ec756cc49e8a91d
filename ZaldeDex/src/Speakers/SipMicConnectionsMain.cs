/*
 * Builds a settings view for microphone connections. The top half binds three numeric fields to
 * columns of the global settings row and offers a password-change dialog. The bottom half holds a
 * connection list whose single selection pushes a "ConnId" value into the property panel, with -1
 * meaning no connection. Create, remove and rename actions are registered as context links and
 * shared with the list's right-click menu, and RefreshLinks re-checks their enabled state after
 * each change. DbAssignButtonMode maps one combo box to the Action column of a set of key rows, in
 * both directions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using ZaldeDex.ContextLinks;
using ZaldeDex.Entities;
using ZaldeDex.Properties;

using CommonAppAPI;
using CommonUtils;
using CommonUtils.ContextLinks;
using CommonUtils.Tasks;
using ZaldeDex.Constants;
using System.Data;
using TracePrintGenerated;
using Wrapper;

namespace ZaldeDex.Speakers
{
    /// <summary>
    /// SIP microphone connections display.
    /// </summary>
    public partial class SipMicConnectionsMain : NetSpkMainView
    {
        /// <summary>
        /// Index returned by AddNeededPar for the global settings row; the three Assign calls in
        /// Init bind their controls through it.
        /// </summary>
        int m_Par;

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public SipMicConnectionsMain()
            : base()
        {
            // Must run first: every child control used below is created inside
            // InitializeComponent.
            InitializeComponent();

            // Builds a chain of views: this view owns the list, and the list owns the property
            // panel.
            AddChildView(connectionList1);
            connectionList1.AddChildView(connectionProp1);

            connectionList1.listView1.SelectedIndexChanged += ConnectionList_SelectedIndexChanged;
            connectionList1.listView1.MouseDoubleClick += listView1_MouseDoubleClick;
            connectionList1.listView1.ContextMenuStrip = contextMenuStrip1;

            ContextLinks.SetContextLinks += ConnectionsMain_SetContextLinks;

            // The property panel starts with ConnId -1, the same value used whenever the selection
            // is not exactly one item. Begin/End bracket the update so the value is applied as one
            // change.
            connectionProp1.ProvidedUpdateBegin();
            connectionProp1.SetProvidedPar("ConnId", (decimal)-1);
            connectionProp1.ProvidedUpdateEnd();
        }
        #endregion

        #region Init
        public override void Init()
        {
            base.Init();

            ContextLinksViewExtension.UpdateLinks(this);
            ContextLinksViewExtension.UpdateLinkTexts(this);

            // The empty arguments leave the global row request unfiltered. Each Assign then ties a
            // numeric field and its label to one column; the designer caps all three fields at
            // 65535.
            m_Par = AddNeededPar("ELLELIX_SRVT_GLOBAL", "", "", "", "");
            Assign(numericUpDown1, label5, m_Par, "SipMicPort", 1);
            Assign(numericUpDown2, label1, m_Par, "SipMicUdpMin", 1);
            Assign(numericUpDown3, label2, m_Par, "SipMicUdpMax", 1);

            numericUpDown1.EnabledChanged += numericUpDown1_EnabledChanged;
            // Called once by hand so the link's enabled state matches the port field right after
            // Init. After that, the EnabledChanged event keeps the two in step.
            numericUpDown1_EnabledChanged(null, null);
        }
        #endregion

        private void linkLabel1_Click(object sender, EventArgs e)
        {
            // The masking follows the stored preference: when Flag is false the text is shown as
            // password characters.
            BasicTaskDialog dlg = new BasicTaskDialog( Resources.key, true, false, "RIGHTS_NEW_PASSWD", 
                "RIGHTS_CHANGE_PASS", "SPKS_CONN_PROP_DLG_PSW_CHANGE", null, "COMMON_SAVE", "COMMON_CANCEL", "SHOW_PASSWORD" );

            dlg.Flag = AppMain.m_AppPref.m_showPassword;
            dlg.UseSystemPasswordChar = (dlg.Flag == false);

            DialogResult result = DbModalForm.Show(dlg);
            if (result == DialogResult.OK)
            {
                string newPass = dlg.ReturnText;
                // The new password is wrapped in DbSecuredColumn before it goes to the
                // ChangeSipMicPassword command, which has no completion callback. The
                // show-password choice is saved back to the preferences and persisted only on OK,
                // so Cancel leaves it unchanged.
                DbXmlExecutor.Execute("ChangeSipMicPassword", null, new DbSecuredColumn(newPass));

                AppMain.m_AppPref.m_showPassword = dlg.Flag;
                AppMain.SaveAll(false);
            }
        }

        void numericUpDown1_EnabledChanged(Object sender, EventArgs e)
        {
            linkLabel1.Enabled = numericUpDown1.Enabled;
        }

        #region Event handlers
        private void ConnectionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView senderLV = sender as ListView;

            // Exactly one selected item sends its row's first column as ConnId. Zero or several
            // selected items send -1, which clears the property panel.
            if (senderLV.SelectedItems.Count == 1)
            {
                DataRow dr = senderLV.SelectedItems[0].Tag as DataRow;

                connectionProp1.ProvidedUpdateBegin();
                connectionProp1.SetProvidedPar("ConnId", (decimal)dr[0]);
                connectionProp1.ProvidedUpdateEnd();
            }
            else
            {
                connectionProp1.ProvidedUpdateBegin();
                connectionProp1.SetProvidedPar("ConnId", (decimal)-1);
                connectionProp1.ProvidedUpdateEnd();
            }
            // Runs after every selection change, so that Remove and Rename are enabled only while
            // IsConnectionSelected holds.
            RefreshLinks();
        }

        void RefreshLinks()
        {
            // Case 0 is the only case registered in ConnectionsMain_SetContextLinks. Switching to
            // it again and then updating re-evaluates every link condition and its text.
            this.SwitchLinks(0);
            this.UpdateLinks();
            this.UpdateLinkTexts();
        }

        private void RenameConnection()
        {
            // Uses the first selected item, so a double-click also works when several items are
            // selected.
            if (connectionList1.listView1.SelectedItems.Count > 0)
            {
                ListViewItem lvi = connectionList1.listView1.SelectedItems[0];
                DataRow dr = lvi.Tag as DataRow;

                Rename(lvi, dr, "pName");
            }
            RefreshLinks();
        }

        /// <summary>
        /// Loops until the user cancels or enters a name that is neither empty nor already used in
        /// the row's table and column. The edit box starts with the current value, with "NO NAME"
        /// as the fallback passed to GetValueFromDBObject.
        /// </summary>
        static void Rename(ListViewItem lvi, DataRow dr, String columnName)
        {
            if (lvi == null || dr == null)
                return;

            ListView ownerLV = lvi.ListView;
            string newName = Utils.GetValueFromDBObject<string>(dr[columnName], "NO NAME");
            
            // The label bounds are converted to screen coordinates so the edit box opens over the
            // item's text.
            Rectangle bounds = lvi.GetBounds(ItemBoundsPortion.Label);
            Point pos = ownerLV.PointToScreen(bounds.Location);

            // Excludes the row itself from the duplicate check. For a row whose id is 7, the
            // clause reads "<id column> <> 7", so keeping the current name does not count as a
            // clash.
            string rNameWhere = string.Format("{0} <> {1}", MSGBT_CHAN.Id.ColumnName, dr[MSGBT_CHAN.Id.ColumnName]);

            bool isDone = false;
            while (!isDone)
            {
                if (TextEditDlg.GetTextFromUser(ref newName, pos, bounds.Size) == false)
                {
                    isDone = true;
                    continue;
                }

                if (String.IsNullOrEmpty(newName))
                {
                    MessageBox.Show(National.GetText("DLG_NAME_EMPTY_NAME"));
                    continue;
                }

                if (Utils.NameExists(newName, 
                    dr.Table.TableName, columnName, rNameWhere))
                {
                    MessageBox.Show(String.Format(National.GetText("DLG_NAME_ALREADY_EXISTS"), newName)   //NOXLAT
                        );
                    continue;
                }
                // Only the DataRow is changed here.
                dr[columnName] = newName;
                isDone = true;
            }
        }

        void EnsureSelected(decimal id, bool isGroup, Object node)
        {
            // Any node that is not a ListViewItem is ignored.
            ListViewItem lvi = node as ListViewItem;
            if (lvi != null)
            {
                lvi.Selected = true;
            }
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            RenameConnection();
        }
        #endregion



        #region Rename channel
        delegate void RenameDelegate(decimal par, bool par2, object par3);
        #endregion

        #region Create new channel

        /// <summary>
        /// Reads the new id from the task variable InsertConnection_connId. If it is above -1, the
        /// matching item is selected by comparing each row's first column. Selecting it raises
        /// SelectedIndexChanged, which loads the connection into the property panel. A null task
        /// does nothing.
        /// </summary>
        void On_InsertConn_End(DbXmlTask task)
        {
            decimal connId = -1;
            if (task != null)
            {
                connId = (decimal)task.GetVar("InsertConnection_connId", true);
                if (connId > -1)
                {
                    connectionList1.listView1.SelectedItems.Clear();
                    foreach (ListViewItem item in connectionList1.listView1.Items)
                    {
                        DataRow dr = item.Tag as DataRow;
                        if ((decimal)dr[0] == connId)
                        {
                            item.Selected = true;
                            break;
                        }
                    }
                }
            }
        }

        delegate void ReturnDelegate(decimal id);
        /// <summary>
        /// Holds the callback between the read request and its completion. There is a single slot,
        /// so a second request made before the first completes replaces the first callback.
        /// </summary>
        ReturnDelegate carryDel;

        void Get1stPossibleConnectionId(ReturnDelegate del)
        {
            if (del == null)
                throw new NullReferenceException("Delegate shoud not be null!");

            carryDel = del;

            // Begin registers the completion handler, ReadColumns asks for the Id column of the
            // connections table, and End issues the request.
            Accessor.Begin(OnGet1stPossibleConnectionIdDone);
            Accessor.ReadColumns("ELLELIX_SRVT_SIP_MIC_CONS", "Id");
            Accessor.End();
        }

        /// <summary>
        /// Finds the smallest id, counting from 1, that comes before the first gap in the ascending
        /// list. Ids 1,2,4 give 1, then 2, then 3 stops at 4 and returns 3. Ids 1,2,3 give 4, and
        /// an empty table gives 1. If the table or the selection is null, the callback is never
        /// called.
        /// </summary>
        void OnGet1stPossibleConnectionIdDone()
        {
            DbDataTable table = Accessor.GetTable("ELLELIX_SRVT_SIP_MIC_CONS") as DbDataTable;
            if (table == null)
                return;

            int idPos = table.Columns.IndexOf("Id");
            DataRow[] drs = table.Select("", "Id ASC");
            if (drs == null)
                    return;

            decimal returnId =  1;
            if (drs.Length > 0)
            {
                foreach (DataRow dr in drs)
                {
                    if (returnId != (decimal)dr[idPos])
                        break;

                    ++returnId;
                }
            }
            carryDel(returnId);
            // The slot is cleared after use so the callback is called once.
            carryDel = null;
        }

        private void RemoveConnection()
        {
            // Acts only when exactly one item is selected, matching the enable condition of its
            // link. The completion callback refreshes the links once the delete command finishes.
            if (connectionList1.listView1.SelectedItems.Count == 1)
            {
                DataRow dr = connectionList1.listView1.SelectedItems[0].Tag as DataRow;

                DbXmlExecutor.Execute("SipMicDeleteConnection",
                    delegate(DbXmlTask task)
                    {
                        RefreshLinks();
                    }
                    , (decimal)dr[0], true);
            }
        }

        private void CreateNewConnection()
        {
            // Runs three asynchronous steps in order: find a free id, find an unused name based on
            // the localized NEW_SIP_MIC_CONNECTION text in the pName column, then insert the row.
            // On_InsertConn_End then selects the new row.
            Get1stPossibleConnectionId(
                delegate(decimal id)
                {
                    Utils.GetFirstUsableCounteredName(Accessor, National.GetText("NEW_SIP_MIC_CONNECTION"), "ELLELIX_SRVT_SIP_MIC_CONS", 
                        "pName", delegate(String newConnectionName)
                            {
                                DbXmlExecutor.Execute("SipMicInsertConnection",
                                 On_InsertConn_End, id, newConnectionName);
                            });
                });
        }
        #endregion

        bool IsConnectionSelected()
        {
            return connectionList1.listView1.SelectedIndices.Count == 1;
        }

        void ConnectionsMain_SetContextLinks()
        {
            // Remove and Rename carry IsConnectionSelected as their condition, while Create has
            // none and stays available.
            ContextLinksCollection connectionLinks = new ContextLinksCollection();
            connectionLinks.Add(new LinkDef("SPKS_CONN_REMOVE_CONNECTION", Resources.context_delete
                , RemoveConnection, IsConnectionSelected));
            connectionLinks.Add(new LinkDef("SPKS_CONN_CREATE_CONNECTION", Resources.context_create
                , CreateNewConnection));
            connectionLinks.Add(new LinkDef("SPKS_CONN_RENAME_CONNECTION", Resources.context_rename
                , RenameConnection, IsConnectionSelected));

            CaseDef[] cases = new CaseDef[1];
            cases[0] = new CaseDef(0, connectionLinks);

            // The same single case is registered both as view links and as items of the list's
            // context menu, so both places offer the same three actions.
            this.AddLinksSwitch(cases[0]);
            this.AddLinksSwitch(contextMenuStrip1.Items, cases);

            this.SwitchLinks(0);
        }
    }


    /// <summary>
    /// Enables assigning of a combobox to displayed buttons settings keys
    /// </summary>
    public class DbAssignButtonMode : DbAssignCommon
    {
        /// <summary>
        /// These index values follow the order in which InitializeComboboxMode adds the combo
        /// items.
        /// </summary>
        public const int InactiveModeIndex = 0;
        public const int ChannelModeIndex = 1;
        public const int VolumeModeIndex = 2;

        /// <summary>
        /// These are KeyId values of the key rows, not combo indexes.
        /// </summary>
        public const int ActionKey1 = 0;
        public const int ActionKey2 = 1;

        ComboBox m_cmbMode = null;
        int m_keysPar;
        /// <summary>
        /// Guard flags against feedback between the two directions. m_userChange stops SetData from
        /// overwriting the combo while the handler writes rows. m_dbChange stops the handler from
        /// writing rows while SetData sets the combo.
        /// </summary>
        bool m_userChange = false, m_dbChange = false;

        public DbAssignButtonMode(DbBasicView view, ComboBox cmbMode, int keysPar)
            : base(view)
        {
            m_cmbMode = cmbMode;
            // Registers the key rows with only the Action column bound.
            m_keysPar = base.AddPar(keysPar, true
                , new DbAssignColumn(ELLELIX_SRVT_KEYS.Action.ColumnName, ELLELIX_SRVT_KEYS.Action.ColumnType)
                );

            InitializeComboboxMode();
        }

        private void InitializeComboboxMode()
        {
            m_cmbMode.Items.Clear();
            m_cmbMode.Items.Add(National.GetText("SPKS_PROP_BTNMODE_ENUM_INACTIVE"));    //NOXLAT
            m_cmbMode.Items.Add(National.GetText("SPKS_PROP_BTNMODE_ENUM_CHANNEL"));    //NOXLAT
            m_cmbMode.Items.Add(National.GetText("SPKS_PROP_BTNMODE_ENUM_VOLUME"));    //NOXLAT

            m_cmbMode.SelectedIndexChanged += m_cmbMode_SelectedIndexChanged;
        }

        void m_cmbMode_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (m_dbChange)
                return;

            m_userChange = true;
            DataView drView =  base.GetPar(m_keysPar);
            foreach (DataRowView drv in drView)
            {
                ELLELIX_SRVT_KEYS_Entity btnKeys = new ELLELIX_SRVT_KEYS_Entity(drv.Row);

                // Inactive sets every row to UNASSIGNED. Channel and Volume change only the rows
                // with KeyId 0 or 1, giving previous/down for key 0 and next/up for key 1. Rows
                // with other keys are left as they are.
                switch (m_cmbMode.SelectedIndex)
                {
                    case InactiveModeIndex:
                        btnKeys.Action = ELLELIX_SRV_E_KEY_ACTION.UNASSIGNED;
                        break;
                    case ChannelModeIndex:      // Channel
                        if (btnKeys.KeyId == ActionKey1)       // Key 1
                            btnKeys.Action = ELLELIX_SRV_E_KEY_ACTION.CHANNEL_PREV;
                        else if (btnKeys.KeyId == ActionKey2)  // Key 2
                            btnKeys.Action = ELLELIX_SRV_E_KEY_ACTION.CHANNEL_NEXT;
                        break;
                    case VolumeModeIndex:      // Volume
                        if (btnKeys.KeyId == ActionKey1)       // Key 1
                            btnKeys.Action = ELLELIX_SRV_E_KEY_ACTION.VOLUME_DOWN;
                        else if (btnKeys.KeyId == ActionKey2)  // Key 2
                            btnKeys.Action = ELLELIX_SRV_E_KEY_ACTION.VOLUME_UP;
                        break;
                    default:
                        break;
                }
            }
            m_userChange = false;
        }

        public override void SetData(SetDataEvent e)
        {
            // Skipped while the user's combo change is writing the rows.
            if (m_userChange)
                return;

            m_dbChange = true;

            DataView drView = base.GetPar(m_keysPar);
            if (drView != null)
            {
                foreach (DataRowView drv in drView)
                {
                    ELLELIX_SRVT_KEYS_Entity btnKeys = new ELLELIX_SRVT_KEYS_Entity(drv.Row);

                    // Every row is visited in turn, so the last row with a listed action sets the
                    // index. For example, key 0 CHANNEL_PREV with key 1 VOLUME_UP ends on the
                    // volume mode. Actions not listed leave the combo unchanged, and a null view
                    // leaves it as is.
                    switch (btnKeys.Action)
                    {
                        case ELLELIX_SRV_E_KEY_ACTION.CHANNEL_PREV:
                            m_cmbMode.SelectedIndex = ChannelModeIndex;
                            break;
                        case ELLELIX_SRV_E_KEY_ACTION.CHANNEL_NEXT:
                            m_cmbMode.SelectedIndex = ChannelModeIndex;
                            break;
                        case ELLELIX_SRV_E_KEY_ACTION.VOLUME_DOWN:
                            m_cmbMode.SelectedIndex = VolumeModeIndex;
                            break;
                        case ELLELIX_SRV_E_KEY_ACTION.VOLUME_UP:
                            m_cmbMode.SelectedIndex = VolumeModeIndex;
                            break;
                        case ELLELIX_SRV_E_KEY_ACTION.UNASSIGNED:
                            m_cmbMode.SelectedIndex = InactiveModeIndex;
                            break;
                    }
                }
            }
            m_dbChange = false;
        }

    }

}
