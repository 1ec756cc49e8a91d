using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Object whose displayed text depends on the UI language; National calls ChangeLanguage on it
    /// when the texts of its owner control are refreshed.
    /// </summary>
    public interface INational
    {
        void ChangeLanguage();
    }

    /// <summary>
    /// Language texts of the application. Lang.ini (plain INI, UTF-8) holds one section per
    /// language, named by the language id the application stores ("En", "Cz", ...):
    ///     [En]
    ///     LANG_NAME=English           (shown in the language menu)
    ///     LANG_CULTURE=en-GB          (optional, culture for dates and numbers)
    ///     MAIN_INITIALIZING=Initializing...
    /// The first section is the default language: a text missing in the current language is
    /// taken from it, and a text missing there too is returned as "err(KEY)". "\n" and "\t" in
    /// values stand for a new line and a tab. Lines starting with ';' or '#' are comments.
    /// Controls are translated through their Tag, which holds the text key; the key + "_HINT"
    /// is the tool tip text.
    /// </summary>
    public static class National
    {
        public delegate void LanguageChanged(string lang_id);

        public static event LanguageChanged OnLanguageChanged;

        /// <summary>True while combo box and list box items are re-read after a language change.</summary>
        public static bool m_ChangingList;

        public const string LangNameKey = "LANG_NAME";
        public const string LangCultureKey = "LANG_CULTURE";
        public const string HintSuffix = "_HINT";
        public const string PostInstallationFileName = "PostInstallLanguage.txt";

        private static List<string> m_LangIds = new List<string>();
        private static Dictionary<string, Dictionary<string, string>> m_Texts =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private static string m_ActLang;
        private static CultureInfo m_Culture = CultureInfo.CurrentCulture;
        private static ToolTip m_ToolTip;
        private static List<ToolStripMenuItem> m_MenuItems = new List<ToolStripMenuItem>();
        private static List<ToolStripButton> m_StripButtons = new List<ToolStripButton>();

        /// <summary>True once a language file with at least one language has been read.</summary>
        public static bool Inited
        {
            get { return m_ActLang != null; }
        }

        public static CultureInfo Culture
        {
            get { return m_Culture; }
        }

        /// <summary>The current language id in lower case ("en", "cz").</summary>
        public static string TwoLetterISOLanguageName
        {
            get { return m_ActLang == null ? "" : m_ActLang.ToLowerInvariant(); }
        }

        public static CultureInfo GetCultureByCurrentLang()
        {
            return m_Culture;
        }

        /// <summary>
        /// Reads the language file; the first language becomes the current one. A missing file
        /// leaves no texts, so every GetText returns "err(KEY)".
        /// </summary>
        public static void LoadLanguages(string fileName)
        {
            m_LangIds.Clear();
            m_Texts.Clear();
            m_ActLang = null;

            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(fileName))
            {
                return;
            }

            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(fileName, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string id = line.Substring(1, line.Length - 2).Trim();
                    if (!m_Texts.TryGetValue(id, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.Ordinal);
                        m_Texts.Add(id, section);
                        m_LangIds.Add(id);
                    }
                    continue;
                }
                int eq = line.IndexOf('=');
                if (section == null || eq <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim();
                string value = raw.Substring(raw.IndexOf('=') + 1).TrimStart();
                section[key] = value.Replace("\\n", "\n").Replace("\\t", "\t");
            }

            if (m_LangIds.Count > 0)
            {
                SelectLanguage(m_LangIds[0]);
            }
        }

        /// <summary>The ids of the loaded languages in file order.</summary>
        public static string[] GetLanguages()
        {
            return m_LangIds.ToArray();
        }

        public static bool TextExists(string key)
        {
            return FindText(key) != null;
        }

        public static string GetText(string key)
        {
            string text = FindText(key);
            return text ?? "err(" + key + ")";
        }

        private static string FindText(string key)
        {
            if (key == null || m_ActLang == null)
            {
                return null;
            }
            string text;
            if (m_Texts[m_ActLang].TryGetValue(key, out text))
            {
                return text;
            }
            if (m_Texts[m_LangIds[0]].TryGetValue(key, out text))
            {
                return text;
            }
            return null;
        }

        /// <summary>
        /// "1st", "2nd" in English, "1." elsewhere; a language may give its own word as ORDINAL_n.
        /// </summary>
        public static string GetOrdinal(int number)
        {
            string key = "ORDINAL_" + number;
            if (TextExists(key))
            {
                return GetText(key);
            }
            if (m_Culture.TwoLetterISOLanguageName != "en")
            {
                return number + ".";
            }
            int last2 = Math.Abs(number) % 100;
            int last = Math.Abs(number) % 10;
            string suffix = "th";
            if (last2 < 11 || last2 > 13)
            {
                if (last == 1) suffix = "st";
                else if (last == 2) suffix = "nd";
                else if (last == 3) suffix = "rd";
            }
            return number + suffix;
        }

        /// <summary>
        /// Makes lang_id current (an unknown id selects the default language) and raises
        /// OnLanguageChanged with the language now in use.
        /// </summary>
        public static void SwitchLanguage(string lang_id)
        {
            if (m_LangIds.Count == 0)
            {
                return;
            }
            string id = m_LangIds.Find(l => string.Equals(l, lang_id, StringComparison.OrdinalIgnoreCase));
            SelectLanguage(id ?? m_LangIds[0]);

            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(m_ActLang);
            }
        }

        private static void SelectLanguage(string id)
        {
            m_ActLang = id;
            m_Culture = CultureInfo.CurrentCulture;
            string culture;
            if (!m_Texts[id].TryGetValue(LangCultureKey, out culture))
            {
                culture = id;
            }
            try
            {
                m_Culture = CultureInfo.GetCultureInfo(culture);
            }
            catch (ArgumentException)
            {
            }
            foreach (ToolStripMenuItem item in m_MenuItems)
            {
                item.Checked = string.Equals((string)item.Tag, m_ActLang, StringComparison.OrdinalIgnoreCase);
            }
            foreach (ToolStripButton button in m_StripButtons)
            {
                button.Checked = string.Equals((string)button.Tag, m_ActLang, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// A language chosen by the installer is left as the first line of
        /// PostInstallLanguage.txt in the config folder. It is taken once: the file is deleted.
        /// </summary>
        public static bool GetPostInstallationLanguage(AppStorage storage, out string lang_id)
        {
            lang_id = null;
            string file = storage.GetConfigFilePath(PostInstallationFileName);
            if (!File.Exists(file))
            {
                return false;
            }
            try
            {
                string[] lines = File.ReadAllLines(file);
                File.Delete(file);
                if (lines.Length > 0)
                {
                    string id = lines[0].Trim();
                    lang_id = m_LangIds.Find(l => string.Equals(l, id, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return lang_id != null;
        }

        /// <summary>Adds one item per language; clicking it switches to that language.</summary>
        public static void FeedSubMenu(ToolStripItemCollection items)
        {
            foreach (string id in m_LangIds)
            {
                string name;
                if (!m_Texts[id].TryGetValue(LangNameKey, out name))
                {
                    name = id;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(name);
                item.Tag = id;
                item.Checked = id == m_ActLang;
                item.Click += delegate { SwitchLanguage(id); };
                items.Add(item);
                m_MenuItems.Add(item);
            }
        }

        /// <summary>The button switches to lang_id and shows checked while it is current.</summary>
        public static void AssignStripButton(ToolStripButton button, string lang_id)
        {
            button.Tag = lang_id;
            button.Checked = string.Equals(lang_id, m_ActLang, StringComparison.OrdinalIgnoreCase);
            button.Click += delegate { SwitchLanguage(lang_id); };
            m_StripButtons.Add(button);
        }

        /// <summary>The tool tip that receives the "_HINT" texts of translated controls.</summary>
        public static void SetToolTip(ToolTip toolTip)
        {
            m_ToolTip = toolTip;
        }

        public static ToolTip GetToolTip()
        {
            return m_ToolTip;
        }

        /// <summary>Translates the control and all controls, strip items, menus and list column headers inside it.</summary>
        public static void SetTexts(Control control)
        {
            TranslateTree(control, false);
        }

        public static void SetTexts(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                TranslateTree(control, false);
            }
        }

        /// <summary>
        /// Like SetTexts, and also refreshes language dependent items: INational tree nodes, list
        /// view items and combo/list box items re-read through their ToString.
        /// </summary>
        public static void SetText(Control control)
        {
            TranslateTree(control, true);
        }

        private static void TranslateTree(Control control, bool items)
        {
            string key = control.Tag as string;
            if (TextExists(key))
            {
                control.Text = GetText(key);
            }
            if (m_ToolTip != null && TextExists(key + HintSuffix))
            {
                m_ToolTip.SetToolTip(control, GetText(key + HintSuffix));
            }

            ToolStrip strip = control as ToolStrip;
            if (strip != null)
            {
                TranslateItems(strip.Items);
            }
            if (control.ContextMenuStrip != null)
            {
                TranslateItems(control.ContextMenuStrip.Items);
            }
            ListView list = control as ListView;
            if (list != null)
            {
                foreach (ColumnHeader column in list.Columns)
                {
                    if (TextExists(column.Tag as string))
                    {
                        column.Text = GetText((string)column.Tag);
                    }
                }
            }
            if (items)
            {
                ChangeItemsLanguage(control);
            }
            foreach (Control child in control.Controls)
            {
                TranslateTree(child, items);
            }
        }

        private static void TranslateItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                string key = item.Tag as string;
                if (TextExists(key))
                {
                    item.Text = GetText(key);
                }
                if (TextExists(key + HintSuffix))
                {
                    item.ToolTipText = GetText(key + HintSuffix);
                }
                ToolStripDropDownItem drop = item as ToolStripDropDownItem;
                if (drop != null && drop.HasDropDownItems)
                {
                    TranslateItems(drop.DropDownItems);
                }
            }
        }

        private static void ChangeItemsLanguage(Control control)
        {
            TreeView tree = control as TreeView;
            if (tree != null)
            {
                ChangeNodesLanguage(tree.Nodes);
                return;
            }
            ListView list = control as ListView;
            if (list != null && !list.VirtualMode)
            {
                foreach (ListViewItem item in list.Items)
                {
                    if (item is INational)
                    {
                        ((INational)item).ChangeLanguage();
                    }
                    foreach (ListViewItem.ListViewSubItem sub in item.SubItems)
                    {
                        if (sub is INational)
                        {
                            ((INational)sub).ChangeLanguage();
                        }
                    }
                }
                return;
            }
            ComboBox combo = control as ComboBox;
            if (combo != null && combo.DataSource == null)
            {
                RefreshList(combo.Items, () => combo.SelectedIndex, i => combo.SelectedIndex = i);
                return;
            }
            ListBox box = control as ListBox;
            if (box != null && box.DataSource == null && box.SelectionMode == SelectionMode.One)
            {
                RefreshList(box.Items, () => box.SelectedIndex, i => box.SelectedIndex = i);
            }
        }

        private static void ChangeNodesLanguage(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node is INational)
                {
                    ((INational)node).ChangeLanguage();
                }
                ChangeNodesLanguage(node.Nodes);
            }
        }

        /// <summary>Re-adds object items so the list shows their ToString in the new language.</summary>
        private static void RefreshList(System.Collections.IList list, Func<int> getIndex, Action<int> setIndex)
        {
            object[] objects = new object[list.Count];
            list.CopyTo(objects, 0);
            if (Array.TrueForAll(objects, o => o is string))
            {
                return;
            }
            m_ChangingList = true;
            try
            {
                int index = getIndex();
                foreach (object o in objects)
                {
                    INational national = o as INational;
                    if (national != null)
                    {
                        national.ChangeLanguage();
                    }
                }
                list.Clear();
                foreach (object o in objects)
                {
                    list.Add(o);
                }
                setIndex(index);
            }
            finally
            {
                m_ChangingList = false;
            }
        }
    }
}
