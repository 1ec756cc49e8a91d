using System;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace ZaldeDex
{
    /// <summary>
    /// The administration page of the main menu (TREE_ADMIN): the settings pages on tabs, each
    /// tab's Tag is its text key. The general settings (AdminAPI.MainSettings) are saved when the
    /// page closes; the licence page is AdminAPI's licence view; the administration tab holds
    /// AdminAPI's host of all administration screens.
    /// </summary>
    public class NetSpkAppSettings : UserControl
    {
        public const string SettingsGeneral = "SETTINGS_COMMON_GENERAL";
        public const string SettingsLicence = "SETTINGS_COMMON_LICENCE";
        public const string SettingsAdmin = "SETTINGS_COMMON_ADMIN";

        private TabControl m_Tabs = new TabControl();
        private AdminAPI.MainSettings m_MainSettings;

        public NetSpkAppSettings()
        {
            m_Tabs.Dock = DockStyle.Fill;
            Controls.Add(m_Tabs);

            m_MainSettings = new AdminAPI.MainSettings();
            AddPage(SettingsGeneral, m_MainSettings);
            m_MainSettings.Init();

            // The licence view is found by name: it is AdminAPI's and opens only when it is built.
            Type licences = typeof(AdminAPI.MainSettings).Assembly.GetType("AdminAPI.Misc.Licenses.LicMain");
            if (licences != null)
            {
                DbBasicView view = (DbBasicView)Activator.CreateInstance(licences);
                AddPage(SettingsLicence, view);
                DbBasicView.InitView(view, null);
            }

            Form owner = AdminAPI.AdminMainForm.m_MainForm;
            AdminAPI.AdminMainForm admin = new AdminAPI.AdminMainForm();
            admin.TopLevel = false;
            admin.FormBorderStyle = FormBorderStyle.None;
            admin.Visible = true;
            AddPage(SettingsAdmin, admin);
            // The admin form made itself the owner of the admin dialogs; the main window stays it.
            AdminAPI.AdminMainForm.m_MainForm = owner;
            National.SetTexts(this);
        }

        private void AddPage(string textKey, Control page)
        {
            TabPage tab = new TabPage();
            tab.Tag = textKey;
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            m_Tabs.TabPages.Add(tab);
        }

        /// <summary>
        /// Shows the tab whose Tag is tag; an unknown tag leaves the selection as it is.
        /// </summary>
        public void SelectSettingsByTag(string tag)
        {
            foreach (TabPage tab in m_Tabs.TabPages)
            {
                if (tab.Tag as string == tag)
                {
                    m_Tabs.SelectedTab = tab;
                    return;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_MainSettings.SaveSettings();
                foreach (TabPage tab in m_Tabs.TabPages)
                {
                    foreach (Control page in tab.Controls)
                    {
                        if (page is DbBasicView)
                        {
                            ((DbBasicView)page).DisposeView();
                        }
                    }
                }
            }
            base.Dispose(disposing);
        }
    }
}
