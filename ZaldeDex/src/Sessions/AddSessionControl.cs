/*
 * Placeholder tile that creates a session. Clicking the label asks SessionsMain to insert one, and
 * the completion callback reads the new id, runs the save check, and then selects that session in
 * the enclosing SessionsMain.
 */
using System;
using System.Windows.Forms;
using CommonUtils;

using Wrapper;
using ZaldeDex.Constants;

using ZaldeDex.Sessions.EventArg;

namespace ZaldeDex.Sessions {
    [GrabAttribute(false)]
    public partial class AddSessionControl : UserControl {

        public AddSessionControl() {
            InitializeComponent();
		}

        private void label1_Click(object sender, EventArgs e) {
            SessionsMain.InsertSession(OnInsertSessionDone);
        }

        public void OnInsertSessionDone(DbXmlTask task) {
            decimal sessionId = (decimal)task.GetVar("InsertSessionRetID", true);
            SessionsMain sm = Common.Utils.FindParent<SessionsMain>(this);
            DbMain.CheckSaved(false, false, null);
            // Outside a SessionsMain the session is still created, but nothing gets selected.
            if(sm != null) {
                sm.SelectSessionById(sessionId, true);
            }
        }
                                
    }
}
