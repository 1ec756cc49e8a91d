/*
 * Shows a scheduler list and its info panel, and adds a "do now" button for the selected scheduled
 * task when that task's Type is one of six known values. DbBackupDoNow follows the task selection
 * through a shared parameter id and decides whether the button is visible. A click reads the
 * SEC_LOGINS user and role columns into a temporary view, and the completion callback works out
 * whether the current user has the ADMIN role. It then dispatches on the task Type to a
 * confirmation dialog that sends a CTI request. The temporary view m_RoleDBV is shared between the
 * click handler and the callback, and is disposed after the callback or at the next click.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Wrapper;
using AdminAPI.Misc.Scheduler;
using CommonUtils;

namespace AdminAPI.Misc
{
    public partial class DbBackup : DbBasicView
    {
        public DbBackup()
        {
            // InitializeComponent must run first, because sched and schedInfo are only created
            // there and AddChildView would otherwise receive null fields.
            InitializeComponent();
            AddChildView(sched);
            AddChildView(schedInfo);

        }

        public override void Init()
        {
            // The id returned here is shared by the provided column and by DbBackupDoNow, so both
            // work from the same scheduled-task selection.
            int schedParId = AddNeededPar("SCHED_TASKS", "Par(SchedTaskId)", "");
            AddProvidedParFromColumn("TaskId", schedParId, "Id");
            AddAssign(new DbBackupDoNow(this, this.lbError, this.btDoNow, schedParId));

            DbBasicView.InitView(sched, null);
            DbBasicView.InitView(schedInfo, null);


        }

    }

    /// <summary>
    /// Drives the error label and the "do now" button from the selected task row, and runs the
    /// matching action after a role check made when the button is clicked.
    /// </summary>
    public class DbBackupDoNow : DbAssignCommon
    {
        private Label m_Label;
        private Button m_Button;
        private int m_Par;
        /// <summary>
        /// Temporary view used only to read SEC_LOGINS for the role check; a new one is created on
        /// each click.
        /// </summary>
        private DbBasicView m_RoleDBV;

        public DbBackupDoNow(DbBasicView view, Label label, Button button, int par) : base(view)
        {
            m_Par = par;
            m_Label = label;
            m_Button = button;
            button.Click += new EventHandler(OnButtonClick);

            // Requests the Id column of the same parameter the owning view created, typed as
            // decimal.
            AddPar(par, true, "Id", typeof(decimal));
        }

        /// <summary>
        /// Within this class the label is only ever hidden, here and in SetData, and never made
        /// visible.
        /// </summary>
        public override void ClearData()
        {
            m_Label.Visible = false;
            m_Button.Visible = false;
        }

        public override void SetData(SetDataEvent e)
        {
            DataView data = null;

            try
            {
                data = GetPar(m_Par);
            }
            catch 
            {
                return;
            }

            if (data == null)
            {
                m_Label.Visible = false;
                m_Button.Visible = false;
                return;
            }

            // The button is hidden before the switch, so an empty view or a Type outside the six
            // cases leaves it hidden, while each listed Type shows it.
            m_Button.Visible = false;

            if (data.Count > 0)
            {
                // Only the first row's Type is examined.
                switch ((string)data[0]["Type"])
                {
                    case "BACKUP_DB":
                        m_Button.Visible = true;
                        break;

                    case "RESET_PBX":
                        m_Button.Visible = true;
                        break;

                    case "RESET_UMTS":
                        m_Button.Visible = true;
                        break;

                    case "PBX_KEEPALIVE":
                        m_Button.Visible = true;
                        break;

                    case "LDAP_SYNC":
                        m_Button.Visible = true;
                        break;

                    case "EXPORT_PROV":
                        m_Button.Visible = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Any view left from an earlier click is disposed before a new one is made. When no user
        /// is logged in, the not-admin message appears and no query is issued.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            if (m_RoleDBV != null)
            {
                m_RoleDBV.Dispose();
                m_RoleDBV = null;
            }
            m_RoleDBV = new DbBasicView();

            if (Wrapper.WrapperMain.ActualUser != null && m_RoleDBV != null)
            {
                // OnButtonClickCacheDone is registered with Begin as the callback that handles the
                // UserName_Login and Role columns read between Begin and End.
                m_RoleDBV.Accessor.Begin(new WrapperVoidDel(OnButtonClickCacheDone));
                m_RoleDBV.Accessor.ReadColumns("SEC_LOGINS", "UserName_Login,Role");
                m_RoleDBV.Accessor.End();
            }
            else
            {
                MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// isAdmin is true only when exactly one row matches the current user and its Role equals
        /// "ADMIN" exactly. A missing table, no match or duplicate matches all give false. The
        /// temporary view is disposed afterwards.
        /// </summary>
        private void OnButtonClickCacheDone()
        {
            DbDataTable Cache = m_RoleDBV.Accessor.GetTable("SEC_LOGINS");
            if (Cache != null)
            {
                // Single quotes are doubled so the name can sit inside the quoted literal of the
                // Select filter; for example, O'Neil becomes O''Neil.
                string userName = string.Format("{0}", WrapperMain.ActualUser).Replace("'", "''");
                DataRow[] rows = Cache.Select(string.Format("UserName_Login='{0}'", userName));
                if (rows != null && rows.Length == 1)
                {
                    if (((string)rows[0]["Role"]) == "ADMIN")
                    {
                        OnButtonClickAction(true);
                    }
                    else
                    {
                        OnButtonClickAction(false);
                    }
                }
                else
                {
                    OnButtonClickAction(false);
                }
            }
            else
            {
                OnButtonClickAction(false);
            }
            if (m_RoleDBV != null)
            {
                m_RoleDBV.Dispose();
                m_RoleDBV = null;
            }

        }

        /// <summary>
        /// The parameter is read again at this point, so the action uses the task selected now
        /// rather than the one selected when the button appeared. A non-admin user gets the
        /// not-admin message for every Type except PBX_KEEPALIVE.
        /// </summary>
        private void OnButtonClickAction(bool isAdmin)
        {
            DataView data = GetPar(m_Par);
            if (data == null)
            {
                return;
            }
            switch ((string)data[0]["Type"])
            {
                case "BACKUP_DB":
                    if (isAdmin)
                    {
                        DbBackupDialog("SCHED_TASK_DB_BACKUP", "SCHED_TASK_DB_BACKUP_QUERY");
                    }
                    else
                    {
                        MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;

                case "RESET_PBX":
                    if (isAdmin)
                    {
                        AdminAPI.AdminMain.RestartPbxDialog("RESET_PBX_CAPTION_QUERY", "RESET_PBX_TEXT_QUERY");
                    }
                    else
                    {
                        MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;

                case "RESET_UMTS":
                    if (isAdmin)
                    {
                        ResetUmtsDialog("SCHED_TASK_RESET_UMTS", "SCHED_TASK_RESET_UMTS_QUERY");
                    }
                    else
                    {
                        MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;

                case "PBX_KEEPALIVE":
                    // PBX_KEEPALIVE is sent without checking isAdmin and without a confirmation
                    // dialog.
                    new CtiRequestGeneric(new CtiMessage("CTI_PBX_KEEPALIVE_REQ")).Send();
                    MessageBox.Show(National.GetText("SCHED_TASK_DONE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK);
                    break;

                case "LDAP_SYNC":
                    if (isAdmin)
                    {
                        // The row's Reference value is cast to decimal and passed on as the
                        // request's Ref attribute; the same happens for EXPORT_PROV.
                        LdapSyncDialog("SCHED_TASK_LDAP_SYNC", "SCHED_TASK_LDAP_SYNC_QUERY", (decimal)data[0]["Reference"]);
                    }
                    else
                    {
                        MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;

                case "EXPORT_PROV":
                    if (isAdmin)
                    {
                        ExportProvDialog("SCHED_TASK_EXPORT_PROV", "SCHED_TASK_EXPORT_PROV_QUERY", (decimal)data[0]["Reference"]);
                    }
                    else
                    {
                        MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;
            }
        }

        /// <summary>
        /// All four static dialogs follow one pattern: continue only if DbMain.CheckSaved returns
        /// true, show the yes/no form modally, and only on Yes send the CTI request and show the
        /// done message. Any other choice sends nothing.
        /// </summary>
        public static void DbBackupDialog(string CaptionTag, string TextTag)
        {
            if (DbMain.CheckSaved())
            {
                DbYesNoForm DlgQuery = new DbYesNoForm(CaptionTag, TextTag);
                DlgQuery.ShowDialog();
                if (DlgQuery.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes)
                {
                    new CtiRequestGeneric(new CtiMessage("CTI_DB_BACKUP_REQ")).Send();
                    MessageBox.Show(National.GetText("SCHED_TASK_DONE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK);
                }
            }
        }

        public static void ResetUmtsDialog(string CaptionTag, string TextTag)
        {
            if (DbMain.CheckSaved())
            {
                DbYesNoForm DlgQuery = new DbYesNoForm(CaptionTag, TextTag);
                DlgQuery.ShowDialog();
                if (DlgQuery.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes)
                {
                    new CtiRequestGeneric(new CtiMessage("CTI_RESET_UMTS_REQ")).Send();
                    MessageBox.Show(National.GetText("SCHED_TASK_DONE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK);
                }
            }
        }

        public static void LdapSyncDialog(string CaptionTag, string TextTag, decimal reference)
        {
            if (DbMain.CheckSaved())
            {
                DbYesNoForm DlgQuery = new DbYesNoForm(CaptionTag, TextTag);
                DlgQuery.ShowDialog();
                if (DlgQuery.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes)
                {
                    CtiMessage msg = new CtiMessage("CTI_LDAP_SYNC_REQ");
                    // The reference travels as a string through decimal.ToString inside an
                    // appended CTI_IE_REFERENCE element.
                    msg.AppendIE("CTI_IE_REFERENCE").SetAttribute("Ref", reference.ToString());
                    new CtiRequestGeneric(msg).Send();
                    MessageBox.Show(National.GetText("SCHED_TASK_DONE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK);
                }
            }
        }

        public static void ExportProvDialog(string CaptionTag, string TextTag, decimal reference)
        {
            if (DbMain.CheckSaved())
            {
                DbYesNoForm DlgQuery = new DbYesNoForm(CaptionTag, TextTag);
                DlgQuery.ShowDialog();
                if (DlgQuery.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes)
                {
                    CtiMessage msg = new CtiMessage("CTI_EXPORT_PROV_REQ");
                    msg.AppendIE("CTI_IE_REFERENCE").SetAttribute("Ref", reference.ToString());
                    new CtiRequestGeneric(msg).Send();
                    MessageBox.Show(National.GetText("SCHED_TASK_DONE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK);
                }
            }
        }
    }
}
