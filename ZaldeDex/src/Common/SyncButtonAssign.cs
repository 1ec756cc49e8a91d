/*
 * Binds a button to a single database value. Clicking it sets Value to true, but first, when
 * DbMain reports unsaved changes, it asks for confirmation and saves.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Wrapper;

namespace ZaldeDex.Common
{
    public class SyncButtonAssign : Wrapper.DbAssignSingle
    {
        Button m_Btn;

        public SyncButtonAssign(DbBasicView view, Button btn, int par, string column, Type type):
            base (view, null, par, column, type)
        {
            m_Btn = btn;
            m_Btn.Click += m_Btn_Click;
            AddControl(m_Btn);
        }

        void m_Btn_Click(object sender, EventArgs e)
        {
            if (DbMain.HasChanges(true))
            {
                DbYesNoTaskDialog dlg = new DbYesNoTaskDialog("COMMON_APP_NAME",
                    @"SESSIONS_NEED_SAVE_DB_HEADER",
                    @"SESSIONS_NEED_SAVE_DB_TEXT1", true);
                // Cancel leaves Value unchanged and skips the save.
                if (dlg.ShowDialog() == DialogResult.Cancel)
                    return;
                DbMain.Save(false, true, null);
            }
            Value = true;
        }

        /// <summary>
        /// Both overrides are empty, so the button displays nothing from the bound value.
        /// </summary>
        protected override void FillControl() { }
        protected override void ClearControl() { }
    }
}
