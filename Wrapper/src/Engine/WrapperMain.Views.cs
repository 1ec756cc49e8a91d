namespace Wrapper
{
    /// <summary>The windows and panes of the wrapper that WrapperMain holds.</summary>
    public static partial class WrapperMain
    {
        private static System.Windows.Forms.Form s_DbSaveForm;

        /// <summary>Log of an offline save to the device (made on first use).</summary>
        public static DbSaveForm m_DbSaveForm
        {
            get
            {
                if (s_DbSaveForm == null || s_DbSaveForm.IsDisposed)
                    s_DbSaveForm = new DbSaveForm();
                return (DbSaveForm)s_DbSaveForm;
            }
        }

        /// <summary>Table viewer of the database tab; refilled when a database is opened.</summary>
        public static DbViewer DbViewer;

        public static StatViewer StatViewer;

        /// <summary>Pane that shows the debug output.</summary>
        public static DebugOutput DebugOutput;

        static partial void OnDebugOutput(int pos, WrapperOutputType type, string text)
        {
            if (DebugOutput != null)
                DebugOutput.Add(type, text);
        }
    }
}
