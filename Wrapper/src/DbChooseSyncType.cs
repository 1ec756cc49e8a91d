/*
 * A modal dialog that asks the user how to synchronise. The caller sets m_Changes, m_IsRestore,
 * m_Text and m_Error before showing it, and the Shown handler uses them to configure the buttons
 * and the heading. Each of the three option buttons stores a DbSyncType in m_SyncType and closes
 * the dialog with OK. button4 is the Cancel button and leaves m_SyncType untouched, so the caller
 * should read m_SyncType only after an OK result.
 */
using System;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    public partial class DbChooseSyncType : DbModalForm
    {

        /// <summary>
        /// Decides how button1 is set up on Shown: None disables it, Changes enables it, and
        /// DiscardChanges also swaps the text keys on button1 and label1.
        /// </summary>
        public DbChooseSyncTypeChanges m_Changes;
        /// <summary>
        /// Enables the Restore option (button3) when true.
        /// </summary>
        public bool m_IsRestore;
        /// <summary>
        /// Key passed to National.GetText to build the heading shown in label4.
        /// </summary>
        public string m_Text;
        /// <summary>
        /// Optional detail; when not null it is appended to the heading in parentheses.
        /// </summary>
        public string m_Error;

        /// <summary>
        /// Written only by the option button handlers.
        /// </summary>
        public DbSyncType m_SyncType;

        // *******************************************************************

        public DbChooseSyncType()
        {
            InitializeComponent();
        }

        // *******************************************************************

        private void DbChooseSyncType_Shown(object sender, EventArgs e)
        {
            // Runs on Shown rather than in the constructor, so field values assigned after
            // construction are the ones used. Any value not listed here leaves button1 as the
            // designer set it.
            switch (m_Changes)
            {
                case DbChooseSyncTypeChanges.None:
                    button1.Enabled = false;
                    button1.Tag = "WRAPPER_CHOOSE_SYNC_CHANGES";
                    label1.Tag = "WRAPPER_CHOOSE_SYNC_HELP_CHANGES";
                    break;
                case DbChooseSyncTypeChanges.Changes:
                    button1.Enabled = true;
                    button1.Tag = "WRAPPER_CHOOSE_SYNC_CHANGES";
                    label1.Tag = "WRAPPER_CHOOSE_SYNC_HELP_CHANGES";
                    break;
                case DbChooseSyncTypeChanges.DiscardChanges:
                    button1.Enabled = true;
                    button1.Tag = "WRAPPER_CHOOSE_SYNC_DISCARD_CHANGES";
                    label1.Tag = "WRAPPER_CHOOSE_SYNC_DISCARD_CHANGES_HELP";
                    break;
            }

            button3.Enabled = m_IsRestore;
            label4.Text = National.GetText(m_Text);
            if (m_Error != null)
            {
                label4.Text += " (" + m_Error + ")";
            }
            // Called last, after the tags of button1 and label1 have been chosen above.
            National.SetTexts(this);
        }

        // *******************************************************************

        private void button1_Click(object sender, EventArgs e)
        {
            // button1 reports Changes even when it is labelled as discarding changes.
            m_SyncType = DbSyncType.Changes;
            this.DialogResult = DialogResult.OK;
        }

        // *******************************************************************

        private void button2_Click(object sender, EventArgs e)
        {
            m_SyncType = DbSyncType.Backup;
            this.DialogResult = DialogResult.OK;
        }

        // *******************************************************************

        private void button3_Click(object sender, EventArgs e)
        {
            m_SyncType = DbSyncType.Restore;
            this.DialogResult = DialogResult.OK;
        }


    }
}
