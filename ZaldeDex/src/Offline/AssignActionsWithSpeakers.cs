/*
 * Keeps a WinForms ListView of speakers in step with the offline actions selected in a view. The
 * constructor registers three parameter views (actions, speakers, action-to-speaker links) and
 * wires the checkbox. SetData rebuilds the list whenever the actions change. With several actions
 * it shows read-only items grouped per UserId. With exactly one action it shows one checkable item
 * per speaker, ticked where a link row exists, and enables the label, checkbox and scheduler by
 * action type. Ticking or unticking an item runs an insert or remove command through
 * DbXmlExecutor. The ItemCheck handler is detached while the list is rebuilt or a command is
 * pending, and m_getLost makes stray events return early. The handler is attached again by the
 * command's callback or on the next Application.Idle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using AdminAPI.Misc.Scheduler;
using ZaldeDex.Common;
using ElleLix = ZaldeDex.Common.Ellelix;
using Wrapper;

namespace ZaldeDex.Offline
{
    public class AssignActionsWithSpeakers : DbAssignCommon
    {
        /// <summary>
        /// Indices returned by AddPar; every later read of the actions, speakers or link rows goes
        /// through GetPar with one of these.
        /// </summary>
        int m_ActionsPar,
            m_SpeakersPar,
            m_ActionsSpeakersPar;

        DbAssignFastDataGrid m_Grid;
        Label m_Label;
        CheckBox m_CheckBox;
        Sched m_Sched;
        /// <summary>
        /// True while SetData is rebuilding the list or an insert/remove command is running;
        /// m_List_ItemCheck returns at once while it is set.
        /// </summary>
        bool m_getLost;
        ListView m_List;


        /// <summary>
        /// The label and checkbox start disabled and are enabled by SetData only when a single
        /// ON_BUTTON action is shown; a null list is rejected.
        /// </summary>
        public AssignActionsWithSpeakers(DbBasicView view, int actions, int speakers, int actionsSpeakers,
            Label lbl, CheckBox checkbox, ListView list, DbAssignFastDataGrid grid, Sched sched)
            : base(view)
        {
            m_ActionsPar = AddPar(actions, true,
                new[] {
					new DbAssignColumn("pName", typeof(string)),
					new DbAssignColumn(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType, typeof(string)),
					new DbAssignColumn(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SCHEDULED, typeof(bool))});

            m_SpeakersPar = AddPar(speakers, true, new[] {
					new DbAssignColumn("pName", typeof(string))});

            m_ActionsSpeakersPar = AddPar(actionsSpeakers, true, new[] {
					new DbAssignColumn(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId, typeof(decimal)),
					new DbAssignColumn(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.RecordId, typeof(decimal)),
					new DbAssignColumn(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.SpeakerId, typeof(decimal))});

            m_List = list;
            m_Label = lbl;
            m_Label.Enabled = false;
            m_CheckBox = checkbox;
            m_CheckBox.Enabled = false;
            m_Sched = sched;
            m_Grid = grid;

            if (m_CheckBox != null)
                m_CheckBox.CheckedChanged += new System.EventHandler(m_CheckBox_CheckedChanged);
            if (m_List == null)
                throw new ArgumentNullException("Parameter 'list' cannot be set to null.");
        }
        /// <summary>
        /// Writes the checkbox state into the first row of the actions view. The checkbox is only
        /// enabled when that view holds exactly one action. Setting m_CheckBox.Checked in SetData
        /// also lands here and writes the same value back.
        /// </summary>
        void m_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            GetPar(m_ActionsPar)[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SCHEDULED] = m_CheckBox.Checked;
        }
        void HookCheckEvent()
        {
            CheckEventHooker(true);
        }
        void UnHookCheckEvent()
        {
            CheckEventHooker(false);
        }
        /// <summary>
        /// Adds or removes m_List_ItemCheck; removal with a new delegate instance works because
        /// delegates compare by target and method. Hooks and unhooks must stay paired, since adding
        /// twice makes the handler run twice per click.
        /// </summary>
        protected void CheckEventHooker(bool hook)
        {
            if (hook)
                m_List.ItemCheck += new ItemCheckEventHandler(m_List_ItemCheck);
            else
                m_List.ItemCheck -= new ItemCheckEventHandler(m_List_ItemCheck);
        }
        /// <summary>
        /// Only a real change outside a rebuild or pending command gets through. The handler is
        /// detached before anything else so further clicks send no second command. Only items built
        /// for a single action carry a (speakerId, actionId) Pair tag; grouped items have none, and
        /// the method returns on them.
        /// </summary>
        void m_List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (m_getLost || e.CurrentValue == e.NewValue)
                return;
            UnHookCheckEvent();

            Pair<decimal, decimal> tag = (m_List.Items[e.Index].Tag as Pair<decimal, decimal>);
            if (tag == null) return;

            decimal speakerId = tag.First;
            decimal actionId = tag.Second;

            // m_getLost stays true until ToggleItemCheckDone runs, so the link table is changed by
            // one command at a time.
            m_getLost = true;
            if (e.NewValue == CheckState.Checked)
                DbXmlExecutor.Execute("InsertOfflineActionSpeaker", ToggleItemCheckDone, speakerId, actionId);
            else
                DbXmlExecutor.Execute("RemoveOfflineActionSpeaker", ToggleItemCheckDone, speakerId, actionId);
        }
        /// <summary>
        /// Completion callback passed to DbXmlExecutor.Execute; it reattaches the handler and lets
        /// ItemCheck events through again.
        /// </summary>
        void ToggleItemCheckDone(DbXmlTask task)
        {
            HookCheckEvent();
            m_getLost = false;
        }
        /// <summary>
        /// A null event means a full refresh; a row event is handled only when it comes from the
        /// offline actions table.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {
            m_getLost = true;

            if (e != null && e.m_Row.Table.TableName != ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.TableName)
            {
                m_getLost = false;
                return;
            }

            // A missing TaskId or -1 means no task is open. The grid and controls are disabled,
            // the list keeps its items, and the handler is reattached at once.
            object taskIdPar = m_View.GetProvidedPar("TaskId");
            if (taskIdPar == null || (decimal)taskIdPar == -1)
            {
                m_getLost = false;
                HookCheckEvent();
                m_Grid.Enabled = false;
                m_Label.Enabled = false;
                m_CheckBox.Enabled = false;
                return;
            }
            m_Grid.Enabled = true;
            // Detached before clearing and refilling, because FillUserInputs sets Checked on items
            // already in the list. That raises ItemCheck and would otherwise send insert/remove
            // commands for every speaker.
            UnHookCheckEvent();

            m_List.Items.Clear();
            m_List.Groups.Clear();

            DataView view = GetPar(m_ActionsPar);
            if (view == null)
            {
                m_getLost = false;
                HookCheckEvent();
                return;
            }

            // Several actions: no checkboxes, and one ListViewGroup per distinct UserId, headed by
            // that row's pName. For example, actions with UserId 5, 5 and 7 give two groups, and
            // the second action with UserId 5 reuses the first group from the dictionary.
            if (view.Count > 1)
            {
                m_List.CheckBoxes = false;
                Dictionary<decimal, ListViewGroup> groups = new Dictionary<decimal, ListViewGroup>();
                foreach (DataRowView row in view)
                {
                    ListViewGroup grp = null;
                    groups.TryGetValue((decimal)row["UserId"], out grp);
                    if (grp == null)
                    {
                        grp = new ListViewGroup();
                        grp.Header = row["pName"].ToString();
                        grp.Name = row["UserId"].ToString();
                        grp.Tag = 0;
                        groups.Add((decimal)row["UserId"], grp);
                        m_List.Groups.Add(grp);
                    }
                    FillUserInputs(row, grp);
                }
            }
            else if (view.Count == 1)
            {
                m_List.CheckBoxes = true;
                // Setting Checked may raise CheckedChanged, which copies the same flag back into
                // this row.
                m_CheckBox.Checked = (bool)view[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SCHEDULED];
                m_Label.Enabled = (view[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType].ToString() == "ON_BUTTON");
                m_CheckBox.Enabled = (view[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType].ToString() == "ON_BUTTON");
                // && binds tighter than ||, so the scheduler is enabled for ON_TIME, or for
                // ON_BUTTON only when Flags_SCHEDULED is true. For example, ON_BUTTON with the
                // flag false leaves it disabled.
                m_Sched.Enabled = (view[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType].ToString() == "ON_TIME" ||
                    view[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionType].ToString() == "ON_BUTTON" &&
                    (bool)view[0][ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Flags_SCHEDULED]);

                FillUserInputs(view[0], null);
            }
            else if (view.Count == 0)
            {
                m_Label.Enabled = false;
                m_CheckBox.Enabled = false;
            }

            Utils.AutoResizeColumns(m_List, AdminMain.m_localSettings.m_detailedViewMinimumColumnHeaderWidth);
            // The handler is not reattached here but on the next Application.Idle, after the
            // messages queued by the rebuild have been handled.
            SetDelayedHook();
            m_getLost = false;
        }
        /// <summary>
        /// Guards against subscribing to Application.Idle more than once when SetData runs several
        /// times before the application goes idle.
        /// </summary>
        bool registeredIdleDelegate = false;
        private void SetDelayedHook()
        {
            if (registeredIdleDelegate)
                return;
            registeredIdleDelegate = true;
            Application.Idle += new EventHandler(Application_Idle);
        }
        /// <summary>
        /// One-shot: it unsubscribes itself and clears the guard, so the next SetDelayedHook can
        /// register again, then reattaches ItemCheck.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
            registeredIdleDelegate = false;
            HookCheckEvent();
        }
        /// <summary>
        /// Returns false when a needed parameter view is missing. With a group, it adds the link
        /// rows of this action to that group. Without one, it lists every speaker with a tick for
        /// those linked to the action.
        /// </summary>
        bool FillUserInputs(DataRowView actionRow, ListViewGroup grp)
        {
            DataView inputs = GetPar(m_ActionsSpeakersPar);
            if (inputs == null)
                return false;

            if (grp != null)
            {
                // DataTable.Select filters the whole link table, not the parameter view. For
                // ActionId 12 the filter reads "ActionId=12", with the left side taken from the
                // link-table column name.
                DataRow[] virtInpRows = inputs.Table.Select("" + ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId + "=" +
                    actionRow[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId].ToString());
                if (virtInpRows != null)
                    foreach (DataRow vi in virtInpRows)
                    {
                        ListViewItem item = NewVirtInput(vi);
                        if (item != null)
                        {
                            item.Group = grp;
                            grp.Items.Add(item);
                            m_List.Items.Add(item);
                        }
                    }
            }
            else
            {
                // Maps each linked speaker to its record id for this action only. For example, a
                // link row (action 12, speaker 3, record 40) gives {3: 40}, so speaker 3 is ticked
                // and all others are not. Both the stored key and the later lookup cast the
                // speaker id to int, so they match.
                decimal actionId = (decimal)actionRow[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId];
                int indActionId = inputs.Table.Columns.IndexOf(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId);
                int indSpeakerId = inputs.Table.Columns.IndexOf(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.SpeakerId);
                int indRecordId = inputs.Table.Columns.IndexOf(ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.RecordId);

                Dictionary<int, decimal> dicSpeakerId_RecordId =
                    new Dictionary<int, decimal>(inputs.Count);
                
                foreach (DataRowView virtualInput in inputs)
                {
                    if ((decimal)virtualInput[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.ActionId] != actionId)
                        continue;
                    dicSpeakerId_RecordId[(int)(decimal)virtualInput[indSpeakerId]] =
                        (decimal)virtualInput[indRecordId];
                }

                DataView view = GetPar(m_SpeakersPar);
                if (view == null)
                    return false;
                // Reused here as the SpeakerId column index of the speakers table, not the link
                // table.
                indSpeakerId = view.Table.Columns.IndexOf(ElleLix.ELLELIX_SRVT_SPEAKERS.SpeakerId);
                int indSpeakerName = view.Table.Columns.IndexOf(ElleLix.ELLELIX_SRVT_SPEAKERS.pName);

                foreach (DataRowView virtualInput in view)
                {
                    decimal speakerId = (decimal)virtualInput[indSpeakerId];

                    ListViewItem item = new ListViewItem(new[] { virtualInput[indSpeakerName].ToString() });
                    m_List.Items.Add(item);
                    // This Pair tag is what m_List_ItemCheck reads back to build the insert/remove
                    // command.
                    item.Tag = new Pair<decimal,decimal>(speakerId, actionId);

                    decimal recordId;
                    if (dicSpeakerId_RecordId.TryGetValue((int)speakerId, out recordId))
                    {
                        item.Checked = true;
                    }
                    else
                    {
                        item.Checked = false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Finds the speaker rows whose VirtualInputId matches the link row and uses the first
        /// one's pName. It returns null when there is no match, and the caller then adds nothing.
        /// </summary>
        ListViewItem NewVirtInput(DataRow virtRow)
        {
            DataView inputs = GetPar(m_SpeakersPar);
            if (inputs == null)
                return null;

            DataRow[] users = inputs.Table.Select("VirtualInputId=" + virtRow["VirtualInputId"].ToString());
            if (users == null || users.Length == 0)
                return null;

            return new ListViewItem(new[] {
                users[0]["pName"].ToString()});
        }
    }
}
