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
        /// <summary>AdminAPI.MainSettings (Init, SaveSettings), or null when it is not built.</summary>
        private dynamic m_MainSettings;

        public NetSpkAppSettings()
        {
            m_Tabs.Dock = DockStyle.Fill;
            Controls.Add(m_Tabs);

            // The general settings are found by name: they are AdminAPI's and
            // are shown only when they are built.
            Type general = typeof(AdminAPI.AdminMainForm).Assembly.GetType("AdminAPI.MainSettings");
            if (general != null)
            {
                m_MainSettings = Activator.CreateInstance(general);
                AddPage(SettingsGeneral, (Control)m_MainSettings);
                m_MainSettings.Init();
            }

            // The licence view shows the device's licence files (LIC_FILES: Name, LicenseId, Status)
            // and sends the files to load or delete in CTI requests; the host names both.
            AdminAPI.Misc.Licenses.LicMain licences = new AdminAPI.Misc.Licenses.LicMain();
            licences.StatusTableName = "LIC_FILES";
            licences.CtiInsertLicenceReq = "CTI_INSERT_LICENCE_REQ";
            licences.CtiDeleteLicenceReq = "CTI_DELETE_LICENCE_REQ";
            licences.CtiIeLicence = "CTI_IE_LICENCE";
            licences.CtiIeResult = "CTI_IE_RESULT";
            AddPage(SettingsLicence, licences);
            DbBasicView.InitView(licences, null);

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
                if (m_MainSettings != null)
                {
                    m_MainSettings.SaveSettings();
                }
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
