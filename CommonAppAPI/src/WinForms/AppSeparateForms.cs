using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Separate windows of the main form. Application views (navigator controls) are opened anew
    /// from their logic-structure definition, keyed by its text; the fixed viewers (database,
    /// statistics, trace) are moved out and return to their place when their window closes.
    /// The keys of the application views open at exit are saved and opened again by Load.
    /// </summary>
    public class AppSeparateForms : CommonUtils.SeparateForms.SeparateForms
    {
        private const string c_FileName = "SeparateForms.xml";

        private AppMainForm m_AppMainForm;
        private Form m_MainForm;
        private AppStorage m_Storage;
        private CommonNavigator m_Navigator;
        /// <summary>Keys of application views to open again at the next Load.</summary>
        private List<string> m_Reopen = new List<string>();
        private Dictionary<Control, Control> m_OriginalParents = new Dictionary<Control, Control>();

        public AppSeparateForms(AppMainForm appMainForm, Form mainForm, AppStorage storage, CommonNavigator navigator)
        {
            m_AppMainForm = appMainForm;
            m_MainForm = mainForm;
            m_Storage = storage;
            m_Navigator = navigator;
            Serializer.Deserialize<List<string>>(m_Storage.GetConfigFilePath(c_FileName), ref m_Reopen);
            if (m_Reopen == null)
            {
                m_Reopen = new List<string>();
            }
        }

        public bool IsSeparated(string key)
        {
            return Find(key) != null;
        }

        public bool IsSeparated(CommonControlDef def)
        {
            return def != null && IsSeparated(def.m_Text);
        }

        /// <summary>
        /// Moves the navigator's open view into a separate window; the main window shows the
        /// default control again.
        /// </summary>
        public void MoveToForm()
        {
            UserControl act = m_Navigator.ActUserControl;
            if (act == null)
            {
                return;
            }
            CommonControlDef def = FindDef(act.GetType());
            if (def == null || IsSeparated(def))
            {
                return;
            }
            m_Navigator.CloseActControl();
            OpenView(def);
        }

        /// <summary>
        /// Moves a fixed control (viewer) into a separate window under key; closing the window
        /// puts it back where it was.
        /// </summary>
        public void MoveToForm(string key, Control control)
        {
            if (control == null || IsSeparated(key))
            {
                return;
            }
            m_OriginalParents[control] = control.Parent;
            Show(key, control);
        }

        /// <summary>
        /// Opens the application views saved at exit, or left open when the database was
        /// closed, once a database is open again.
        /// </summary>
        public void Load()
        {
            CommonControlDef[] defs = m_Navigator.GetLogicStructure();
            List<string> keys = m_Reopen;
            m_Reopen = new List<string>();
            if (defs == null)
            {
                return;
            }
            foreach (string key in keys)
            {
                CommonControlDef def = System.Array.Find(defs, d => d.m_Text == key && d.m_Type != null);
                if (def != null && !IsSeparated(key))
                {
                    OpenView(def);
                }
            }
        }

        /// <summary>
        /// Closes every separate window. With reopen, the application views among them are
        /// opened again at the next Load.
        /// </summary>
        public void CloseAll(bool reopen)
        {
            List<string> views = GetViewKeys();
            foreach (FormItem item in Items)
            {
                item.m_Form.Close();
            }
            m_Reopen = reopen ? views : new List<string>();
        }

        /// <summary>
        /// Closes every separate window; with save, the application views among them are
        /// written to the config folder and opened again after the next start.
        /// </summary>
        public void Exit(bool save)
        {
            List<string> views = GetViewKeys();
            if (save)
            {
                Serializer.Serialize<List<string>>(m_Storage.GetConfigFilePath(c_FileName), views);
            }
            CloseAll(false);
        }

        private List<string> GetViewKeys()
        {
            List<string> keys = new List<string>();
            foreach (FormItem item in Items)
            {
                if (!m_OriginalParents.ContainsKey(item.m_Control))
                {
                    keys.Add(item.m_Key);
                }
            }
            return keys;
        }

        private CommonControlDef FindDef(System.Type type)
        {
            CommonControlDef[] defs = m_Navigator.GetLogicStructure();
            return defs == null ? null : System.Array.Find(defs, d => d.m_Type == type);
        }

        private void OpenView(CommonControlDef def)
        {
            UserControl view = (UserControl)System.Activator.CreateInstance(def.m_Type);
            Show(def.m_Text, view);
        }

        private void Show(string key, Control control)
        {
            Form form = new Form();
            form.Text = National.GetText(key);
            form.Size = m_MainForm.Size;
            form.StartPosition = FormStartPosition.CenterParent;
            control.Parent = form;
            control.Dock = DockStyle.Fill;
            control.Visible = true;
            form.FormClosing += delegate
            {
                Control parent;
                if (m_OriginalParents.TryGetValue(control, out parent))
                {
                    m_OriginalParents.Remove(control);
                    control.Parent = parent;
                }
            };
            Add(new FormItem(key, form, control));
            form.Show(m_MainForm);
        }
    }
}
