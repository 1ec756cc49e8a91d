using System.Windows.Forms;
using CommonUtils;
using Wrapper.TracePrint;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// What AppMainForm.Init needs from its host.
    /// </summary>
    public class AppMainFormInitParams
    {
        public AppStorage appStorage;
        /// <summary>Top-level window; its placement is saved in App.xml.</summary>
        public Form mainForm;
        public TraceMain TraceMain;
        /// <summary>Start parameter passed on to WrapperMain.Init.</summary>
        public string startParam;
        /// <summary>Control that AppMainForm fills.</summary>
        public Control parent;
    }
}
