/*
 * Keeps the administration program's user preferences and its top-level admin commands in one
 * static class. Init must run first: it stores the firmware-upgrade callback and the config
 * storage, points the preference file into the config directory, and loads AdminPref from XML. If
 * that fails it tries an older UserPref layout, and then falls back to defaults. It then copies
 * the port colors into StackTypeDef. The other static methods are menu actions that open wizards
 * and dialogs, import or export the database, or send CTI reboot requests, and the admin-only ones
 * check an isAdmin flag from the caller. AdminPref and its color classes define the XML that
 * SaveSettings writes and LoadSettings reads.
 */
using System;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using AdminAPI.CC.Common;
using AdminAPI.CC.Wizards;
using AdminAPI.Cdri;
using AdminAPI.Misc.Reboot;

namespace AdminAPI
{
    public class AdminMain
    {
        /// <summary>
        /// This is a bare file name; Init passes it to GetConfigFilePath to build the full path.
        /// </summary>
        public static string m_IniFileName = AdminConsts.UserPref;
        /// <summary>
        /// Until Init replaces it with the full path it holds only the bare name, so LoadSettings
        /// or SaveSettings called before Init would resolve it against the process's current
        /// directory.
        /// </summary>
        private static string m_AdminPrefFileName = AdminConsts.UserPref;
        /// <summary>
        /// Settings shared by the whole program; LoadSettings always leaves this non-null, because
        /// every failure path ends with a new AdminPref.
        /// </summary>
        public static AdminPref m_UserPref;
        
        /// <summary>
        /// The order matters: the directory must exist and the full path must be set before
        /// LoadSettings reads from it, and m_UserPref must be loaded before its port colors are
        /// copied.
        /// </summary>
        public static void Init(AppStorage configStorage, FWUpgrade fwUpgrade)
        {
            m_FirmwareUpgrade = fwUpgrade;
            // CreateDirectory also builds any missing parent folders, so a first run with no
            // config tree still gets a place to save.
            if (!Directory.Exists(configStorage.GetConfigPath()))
            {
                Directory.CreateDirectory(configStorage.GetConfigPath());
            }
            m_ConfigStorage = configStorage;
            m_AdminPrefFileName = configStorage.GetConfigFilePath(m_IniFileName);
            // Reading from the path built on the line above requires this call to come after it.
            LoadSettings();
            // This relies on LoadSettings never leaving m_UserPref null.
            StackTypeDef.m_PortColors = m_UserPref.m_PortColors;
            DbSerializableCustomItems.AddAssembly(typeof(AdminMainForm).Assembly);
        }

        /// <summary>
        /// Three outcomes: a file in the current layout is deserialized directly; a file that
        /// exists but cannot be deserialized goes through UpgradeSettings; a missing file, or a
        /// failed upgrade, gives a default AdminPref.
        /// </summary>
        public static void LoadSettings()
        {
            XmlSerializer deserialize = new XmlSerializer(typeof(AdminPref));

            try
            {
                // FileMode.Open throws when the file is missing, which lands in the catch below.
                using (Stream readStream = new FileStream(m_AdminPrefFileName, FileMode.Open, FileAccess.Read))
                {
                    m_UserPref = (AdminPref)deserialize.Deserialize(readStream);
                }
            }
            catch
            {
                // A file that exists but failed above is not in the current layout, since
                // XmlSerializer expects a root element named AdminPref, so the older reader is
                // tried; it returns null when it cannot parse the file.
                if (File.Exists(m_AdminPrefFileName))
                {
                    m_UserPref = UpgradeSettings(m_AdminPrefFileName);
                }
            }
            // Only null is replaced here, so a repeated call whose read fails while no file exists
            // keeps the object from the earlier call.
            if (m_UserPref == null)
            {
                m_UserPref = new AdminPref();
            }
        }


        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one, so it holds only the
        /// latest serialization; its root is AdminPref, so the next LoadSettings reads it directly
        /// rather than through UpgradeSettings.
        /// </summary>
        public static void SaveSettings()
        {
            XmlSerializer serialize = new XmlSerializer(typeof(AdminPref));
            Stream writeStream = new FileStream(m_AdminPrefFileName, FileMode.Create);
            serialize.Serialize(writeStream, m_UserPref);
            writeStream.Close();
        }

        /// <summary>
        /// Registers embedded XML resources with DbXmlExecutor under the key in the first argument,
        /// then adds an Xml directory for both the APPLICATION and GUI types. Some keys differ from
        /// the resource property names, as RingTones maps to CCRingTones, Security to XmlSecurity
        /// and PropertiesAdd to CCPropertiesAdd, so callers must use the key.
        /// </summary>
        public static void SetAdminApiResources()
        {
            DbXmlExecutor.AddResource("CcAddPort", Properties.Resources.CcAddPort);
            DbXmlExecutor.AddResource("CcAddDb", Properties.Resources.CcAddDb);
            DbXmlExecutor.AddResource("CcLocations", Properties.Resources.CcLocations);
            DbXmlExecutor.AddResource("SwProgress", Properties.Resources.SwProgress);
            DbXmlExecutor.AddResource("GsmScripts", Properties.Resources.GsmScripts);
            DbXmlExecutor.AddResource("CCDefault", Properties.Resources.CCDefault);
            DbXmlExecutor.AddResource("CCDeleteDb", Properties.Resources.CCDeleteDb);
            DbXmlExecutor.AddResource("CCInitRouters", Properties.Resources.CCInitRouters);
            DbXmlExecutor.AddResource("CompanyProfile", Properties.Resources.CompanyProfile);
            DbXmlExecutor.AddResource("PBImportExport", Properties.Resources.PBImportExport);
            DbXmlExecutor.AddResource("InitHolidays", Properties.Resources.InitHolidays);
            DbXmlExecutor.AddResource("ServicesDefault", Properties.Resources.ServicesDefault);
            DbXmlExecutor.AddResource("RingTones", Properties.Resources.CCRingTones);
            DbXmlExecutor.AddResource("NetSnmpDefaults", Properties.Resources.NetSnmpDefaults);
            DbXmlExecutor.AddResource("Security", Properties.Resources.XmlSecurity);
            DbXmlExecutor.AddResource("SpAddDb", Properties.Resources.SpAddDb);
            DbXmlExecutor.AddResource("SipGw", Properties.Resources.SipGw);
            DbXmlExecutor.AddResource("FsStorageDefaults", Properties.Resources.FsStorageDefaults);
            DbXmlExecutor.AddResource("PropertiesAdd", Properties.Resources.CCPropertiesAdd);
            DbXmlExecutor.AddResource("Credits", Properties.Resources.Credits);
            DbXmlExecutor.AddResource("Tarifs", Properties.Resources.Tarifs);
            DbXmlExecutor.AddResource("DbCopyRules", Properties.Resources.DbCopyRules);
            DbXmlExecutor.AddResource("CollParam", Properties.Resources.CollParam);
            DbXmlExecutor.AddResource("DSS1DbUtils", Properties.Resources.DSS1DbUtils);
            DbXmlExecutor.AddResource("CdriDefaults", Properties.Resources.CdriDefaults);
            DbXmlExecutor.AddResource("GetDests", Properties.Resources.GetDests);
            DbXmlExecutor.AddResource("ShedUtils", Properties.Resources.ShedUtils);
            DbXmlExecutor.AddResource("SoftphoneFindTerminal", Properties.Resources.SoftphoneFindTerminal);
            DbXmlExecutor.AddResource("CcCopy", Properties.Resources.CcCopy);
            DbXmlExecutor.AddResource("SsCopy", Properties.Resources.SsCopy);
            DbXmlExecutor.AddResource("NetIp4RoutesUtils", Properties.Resources.NetIp4RoutesUtils);
            DbXmlExecutor.AddResource("NetSvcMsgbUtils", Properties.Resources.NetSvcMsgbUtils);
            DbXmlExecutor.AddDir(DbDirType.APPLICATION, "Xml");
            DbXmlExecutor.AddDir(DbDirType.GUI, "Xml");
        }

        /// <summary>
        /// Reads the older layout, whose root element is UserPref, by hand with an XPath navigator.
        /// It starts from a default AdminPref, so any section absent from the file keeps its
        /// default, and fields it never reads, such as m_CalledTestFromatString or
        /// m_CdriFileViewPref, always do. If the root is not UserPref, the defaults come back
        /// unchanged.
        /// </summary>
        private static AdminPref UpgradeSettings(string file)
        {
            AdminPref userPref = new AdminPref();
            FileStream readStream = null;
            XmlReader reader = null;
            try
            {
                readStream = new FileStream(m_AdminPrefFileName, FileMode.Open, FileAccess.Read);
                reader = XmlReader.Create(readStream);
                XPathDocument doc = new XPathDocument(reader);
                XPathNavigator navig = doc.CreateNavigator();
                // The navigator starts at the document root, so this step moves onto the top-level
                // element.
                if (navig.MoveToChild("UserPref", ""))
                {
                    if (navig.MoveToChild("m_PortColors", ""))
                    {
                        // GetAttribute returns an empty string for an absent attribute and
                        // Convert.ToInt32 rejects it, so a section with any attribute missing
                        // throws and the whole result becomes null.
                        userPref.m_PortColors.m_Bri = Convert.ToInt32(navig.GetAttribute("m_Bri", ""));
                        userPref.m_PortColors.m_Pri = Convert.ToInt32(navig.GetAttribute("m_Pri", ""));
                        userPref.m_PortColors.m_Avl = Convert.ToInt32(navig.GetAttribute("m_Avl", ""));
                        userPref.m_PortColors.m_Asl = Convert.ToInt32(navig.GetAttribute("m_Asl", ""));
                        userPref.m_PortColors.m_Gsm = Convert.ToInt32(navig.GetAttribute("m_Gsm", ""));
                        userPref.m_PortColors.m_Cornet = Convert.ToInt32(navig.GetAttribute("m_Cornet", ""));
                        userPref.m_PortColors.m_Bio = Convert.ToInt32(navig.GetAttribute("m_Bio", ""));
                        userPref.m_PortColors.m_Aux = Convert.ToInt32(navig.GetAttribute("m_Aux", ""));
                        userPref.m_PortColors.m_SipProxy = Convert.ToInt32(navig.GetAttribute("m_SipProxy", ""));
                        userPref.m_PortColors.m_SipGateway = Convert.ToInt32(navig.GetAttribute("m_SipGateway", ""));
                        userPref.m_PortColors.m_Smtp = Convert.ToInt32(navig.GetAttribute("m_Smtp", ""));
                        userPref.m_PortColors.m_Smtpd = Convert.ToInt32(navig.GetAttribute("m_Smtpd", ""));
                        // Moving back to UserPref is required so the next MoveToChild searches its
                        // children rather than this element's.
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_LoginLocors", ""))
                    {
                        userPref.m_LoginLocors.m_Admin = Convert.ToInt32(navig.GetAttribute("m_Admin", ""));
                        userPref.m_LoginLocors.m_Manager = Convert.ToInt32(navig.GetAttribute("m_Manager", ""));
                        userPref.m_LoginLocors.m_Super = Convert.ToInt32(navig.GetAttribute("m_Super", ""));
                        userPref.m_LoginLocors.m_User = Convert.ToInt32(navig.GetAttribute("m_User", ""));
                        userPref.m_LoginLocors.m_ViceAdmin = Convert.ToInt32(navig.GetAttribute("m_ViceAdmin", ""));
                        userPref.m_LoginLocors.m_ViceManager = Convert.ToInt32(navig.GetAttribute("m_ViceManager", ""));
                        userPref.m_LoginLocors.m_ViceSuper = Convert.ToInt32(navig.GetAttribute("m_ViceSuper", ""));
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_StationColors", ""))
                    {
                        userPref.m_StationColors.m_Default = Convert.ToInt32(navig.GetAttribute("m_Default", ""));
                        userPref.m_StationColors.m_Email = Convert.ToInt32(navig.GetAttribute("m_Email", ""));
                        userPref.m_StationColors.m_External = Convert.ToInt32(navig.GetAttribute("m_External", ""));
                        userPref.m_StationColors.m_SIP = Convert.ToInt32(navig.GetAttribute("m_SIP", ""));
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_FastDataGridBackColor", ""))
                    {
                        // Simple fields are stored as element text rather than attributes, so the
                        // value comes from the element itself.
                        userPref.m_FastDataGridBackColor = Convert.ToInt32(navig.Value);
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_AdvancedBackColor", ""))
                    {
                        userPref.m_AdvancedBackColor = Convert.ToInt32(navig.Value);
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_UsePortColors", ""))
                    {
                        // Convert.ToBoolean ignores case, so the lowercase true and false written
                        // in XML are accepted.
                        userPref.m_UsePortColors = Convert.ToBoolean(navig.Value);
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_UseLoginColors", ""))
                    {
                        userPref.m_UseLoginColors = Convert.ToBoolean(navig.Value);
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_UseStationsColors", ""))
                    {
                        userPref.m_UseStationsColors = Convert.ToBoolean(navig.Value);
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_CallingTestFromatString", ""))
                    {
                        userPref.m_CallingTestFromatString = navig.Value;
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_TextTestFromatString", ""))
                    {
                        userPref.m_TextTestFromatString = navig.Value;
                        navig.MoveToParent();
                    }
                    if (navig.MoveToChild("m_ComplexRoutersHideSections", ""))
                    {
                        userPref.m_ComplexRoutersHideSections = Convert.ToBoolean(navig.Value);
                        navig.MoveToParent();
                    }
                }
            }
            catch
            {
                // Discarding the partial result makes LoadSettings fall back to a fresh AdminPref.
                userPref = null;
            }
            finally
            {
                // Either object can still be null here if the FileStream constructor or
                // XmlReader.Create threw.
                if (reader != null)
                {
                    reader.Close();
                }
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return userPref;
        }

        /// <summary>
        /// Set by Init and called by UpgradeFw; it stays null if Init was never called or was given
        /// null.
        /// </summary>
        private static FWUpgrade m_FirmwareUpgrade;

        /// <summary>
        /// Callback with no arguments and no result, supplied through Init to carry out the
        /// firmware upgrade.
        /// </summary>
        public delegate void FWUpgrade();

        /// <summary>
        /// Set by Init to the storage that supplied the config paths.
        /// </summary>
        public static AppStorage m_ConfigStorage;

        public static WrapperBoolDel SaveRequest;

        /// <summary>
        /// Passes savePrompt unchanged to every subscriber of SaveRequest; with no subscriber the
        /// request is dropped.
        /// </summary>
        public static void OnSaveRequest(bool savePrompt)
        {
            if (SaveRequest != null)
            {
                SaveRequest(savePrompt);
            }
        }

        /// <summary>
        /// Three outcomes: without authentication (WrapperMain.m_AuthRequested false) a
        /// DbMessageBox reports it by text keys; an authenticated non-admin gets an error box; an
        /// authenticated admin runs the callback stored by Init, and nothing happens if none was
        /// stored.
        /// </summary>
        public static void UpgradeFw(bool isAdmin)
        {
            if (WrapperMain.m_AuthRequested)
            {
                if (isAdmin)
                {
                        if (m_FirmwareUpgrade != null)
                        {
                            m_FirmwareUpgrade();
                        }
                }
                else
                {
                    MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                DbMessageBox.Show("WRAPPER_NOT_AUTH", "COMMON_APP_NAME", true);
            }
        }

        /// <summary>
        /// Both import methods build a new CdriLogImporter and differ only in the flag passed to
        /// Import: false here and true in ImportSelectiveLogs.
        /// </summary>
        public static void ImportAllLogs()
        {
            CdriLogImporter cdr = new CdriLogImporter();
            cdr.Import(false);
        }

        public static void ImportSelectiveLogs()
        {
            CdriLogImporter cdr = new CdriLogImporter();
            cdr.Import(true);
        }

        /// <summary>
        /// Shows the wizard modally with Next and Cancel buttons; ShowOnvifWizard follows the same
        /// steps with its own class and Tag string.
        /// </summary>
        public static void ShowCcWizard()
        {
            TWizard wiz = new TWizard();
            wiz.Tag = "MAIN_MENU_CC_WIZARD";
            wiz.SetButtons(WizardButtons.NextCancel);
            wiz.ShowDialog();
        }

        public static void ShowOnvifWizard()
        {
            CCOnvifScannerWizard onvif = new CCOnvifScannerWizard();
            onvif.Tag = "MAIN_MENU_ONVIF_WIZARD";
            onvif.SetButtons(WizardButtons.NextCancel);
            onvif.ShowDialog();
        }

        public static void ImpExpCompanyStructure()
        {
            ImpExpCompanyProfile ipc = new ImpExpCompanyProfile();
            ipc.ShowDialog();
        }

        /// <summary>
        /// Unlike the other wizards, this one opens with Save and Finish buttons and is given no
        /// Tag.
        /// </summary>
        public static void ShowVoicemailRoutersRecords()
        {
            CCRoutersVoicemailWizard cvr = new CCRoutersVoicemailWizard();
            cvr.SetButtons(WizardButtons.SaveFinish);
            cvr.ShowDialog();
        }

        /// <summary>
        /// Nothing happens unless the dialog closes with OK and the chosen file exists.
        /// </summary>
        public static void ImportDb()
        {
            DbCopyDialog dg = new DbCopyDialog();
            if (dg.ShowDialog() == DialogResult.OK)
            {
                string copyFile = dg.FileName;
                if (File.Exists(copyFile))
                {
                    // The tables are replaced whole, so all their rows are read first (online a
                    // table holds only the rows read so far).
                    DbAccessor accessor = new DbAccessor();
                    // The copy runs inside the delegate passed to Begin. A negative CopyDb result
                    // signals failure, and the error text is formatted with the file name and the
                    // message CopyDb returns.
                    accessor.Begin(delegate
                    {
                        string message;
                        if (DbCopy.CopyDb(copyFile, DbMain.m_ActDb, DbMain.m_ActScheme, dg.Rules, out message) < 0)
                        {
                            MessageBox.Show(String.Format(National.GetText("WRAPPER_CANNOT_READ_DB"), copyFile, message), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    });
                    // Every table named in dg.Rules is read in full before End, as the note above
                    // requires.
                    foreach (string table in dg.Rules)
                    {
                        accessor.ReadRows(table);
                    }
                    accessor.End();
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, saves the current database, then writes a copy to a chosen file.
        /// It points DbMain.m_StoredFilename at that file for the SaveDb call and puts the old name
        /// back afterwards, so later saves go to the original file. Cancelling the file dialog
        /// still leaves the Save(true) done, and a failed SaveDb shows no message.
        /// </summary>
        public static void ExportDb(SaveFileDialog saveFileDialog)
        {
            if (DbYesNoForm.Question("COMMON_APP_NAME", "DB_COPY_EXPORT"))
            {
                DbMain.Save(true);
                string exportFile = DbMain.m_StoredFilename;
                saveFileDialog.Filter = National.GetText("WRAPPER_LOGIN_IMPORT_FILTER_DB");
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    DbMain.m_StoredFilename = saveFileDialog.FileName;
                    if (DbMain.SaveDb(true))
                    {
                        MessageBox.Show(National.GetText("WRAPPER_LOGIN_EXPORT_OK"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    // The original name is put back whether or not SaveDb succeeded.
                    DbMain.m_StoredFilename = exportFile;
                }
            }
        }



        /// <summary>
        /// Non-admins get an error box; admins go through RestartPbxDialog with the restart query
        /// texts.
        /// </summary>
        public static void RestartPbx(bool isAdmin)
        {
            if (isAdmin)
            {
                AdminMain.RestartPbxDialog("RESET_PBX_CAPTION_QUERY", "RESET_PBX_TEXT_QUERY");
            }
            else
            {
                MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends CTI_REBOOT_REQ with a CTI_IE_REBOOT_MASK element whose Mask attribute is the text
        /// form of the type picked in FactoryReset. Unlike RestartPbxDialog, it does not call
        /// DbMain.CheckSaved, registers no reply handler, starts no timer and does not log out.
        /// </summary>
        public static void FactoryResetPbx(bool isAdmin)
        {
            if (isAdmin)
            {
                FactoryReset fr = new FactoryReset();
                if (fr.ShowDialog() == DialogResult.OK)
                {
                    CtiMessage message = new CtiMessage("CTI_REBOOT_REQ");
                    message.AppendIE("CTI_IE_REBOOT_MASK").SetAttribute("Mask", fr.Type.ToString());
                    CtiRequestGeneric request = new CtiRequestGeneric(message);
                    request.Send();
                }
            }
            else
            {
                MessageBox.Show(National.GetText("WRAPPER_LOGIN_NOT_ADMIN_ROLE"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends CTI_REBOOT_REQ only when DbMain.CheckSaved returns true and the user answers Yes.
        /// Logout then goes through RestartPbxDialogDone, reached by the reply callback or by the
        /// timer tick after 1500 ms, whichever comes first.
        /// </summary>
        public static void RestartPbxDialog(string CaptionTag, string TextTag)
        {
            if (DbMain.CheckSaved())
            {
                DbYesNoForm dg = new DbYesNoForm(CaptionTag, TextTag);
                dg.ShowDialog();
                if (dg.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.YES)
                {
                    // The flag and the timer are set up before Send, so a reply arriving at any
                    // point finds both in place; RestartPbxDialogDone calls Stop on this timer.
                    m_RestartPbxTimer = new System.Windows.Forms.Timer();
                    m_RestartPbxLogout = true;
                    m_RestartPbxTimer.Interval = 1500;
                    m_RestartPbxTimer.Tick += new EventHandler(m_RestartPbxTimer_Tick);
                    CtiMessage message = new CtiMessage("CTI_REBOOT_REQ");
                    CtiRequestGeneric request = new CtiRequestGeneric(message, RestartPbxDialogDone);
                    request.Send();
                    m_RestartPbxTimer.Start();
                }
            }
        }

        private static void m_RestartPbxTimer_Tick(object sender, EventArgs e)
        {
            RestartPbxDialogDone(null);
        }

        /// <summary>
        /// Replaced by a new Timer on each confirmed restart.
        /// </summary>
        private static System.Windows.Forms.Timer m_RestartPbxTimer;

        private static bool m_RestartPbxLogout = false;

        /// <summary>
        /// The flag lets the body run once per restart: the first of reply or tick clears it, stops
        /// the timer and forces logout, and the later caller finds it false and returns.
        /// </summary>
        private static void RestartPbxDialogDone(CtiMessage msg)
        {
            if (m_RestartPbxLogout)
            {
                m_RestartPbxLogout = false;
                m_RestartPbxTimer.Stop();
                WrapperMain.LogoutForced();
            }
        }      



    }

    public static class AdminConsts
    {
        /// <summary>
        /// Used both as the bare preference name and as AdminMain's path until Init builds the full
        /// one.
        /// </summary>
        public static string UserPref = "Admin.xml";
    }

    /// <summary>
    /// Settings stored through XmlSerializer: public fields become child elements of an AdminPref
    /// root, nested color objects included. XmlSerializer runs this parameterless constructor
    /// before filling fields from the file, so a field missing from an older saved file keeps the
    /// default set here.
    /// </summary>
    [Serializable]
    public class AdminPref
    {
        public AdminPref()
        {
            m_UsePortColors = true;
            m_UseLoginColors = true;
            m_UseStationsColors = true;
            m_PortColors = new CCPortColors();
            m_LoginLocors = new LoginColors();
            m_StationColors = new StationColors();

            m_UsePortColors = true;
            m_UseLoginColors = true;
            m_UseStationsColors = true;

            // Sample values for the test format strings; UpgradeSettings reads back only the
            // calling and text ones from the older layout.
            m_CallingTestFromatString = "+420555010101";
            m_CalledTestFromatString = "555010102";
            m_TextTestFromatString = "Text";
            m_FacilityTestFromatString = "111";
            m_RedirectingTestFromatString = "2369";
            m_NameTestFromatString = "Test Person";
            m_ComplexRoutersHideSections = false;
            m_GetDestBeforeDelete = true;
            m_SpDialerFullArrangement = true;
            m_CdriFileViewPref = new CdriFileViewPref();
        }

        public CCPortColors m_PortColors;
        public LoginColors m_LoginLocors;
        public StationColors m_StationColors;
        public bool m_UsePortColors;
        public bool m_UseLoginColors;
        public bool m_UseStationsColors;
        /// <summary>
        /// Colors are held as ARGB integers so they serialize as plain numbers; Color.FromArgb
        /// turns them back into colors.
        /// </summary>
        public int m_FastDataGridBackColor = Color.OldLace.ToArgb();
        public int m_AdvancedBackColor = Color.OldLace.ToArgb();

        /// <summary>
        /// Resets both grid colors to the same OldLace value the field initializers use.
        /// </summary>
        public void SetGridDefaultColors()
        {
            m_FastDataGridBackColor = Color.OldLace.ToArgb();
            m_AdvancedBackColor = Color.OldLace.ToArgb();
        }

        public bool m_SpDialerFullArrangement;

        public string m_CallingTestFromatString;
        public string m_CalledTestFromatString;
        public string m_TextTestFromatString;
        public string m_FacilityTestFromatString;
        public string m_RedirectingTestFromatString;
        public string m_NameTestFromatString;

        public bool m_ComplexRoutersHideSections;

        public bool m_GetDestBeforeDelete;
        public CdriFileViewPref m_CdriFileViewPref;
    }

    /// <summary>
    /// Role colors as ARGB integers; XmlAttribute writes each field as an attribute of the
    /// enclosing m_LoginLocors element, the shape UpgradeSettings reads with GetAttribute.
    /// </summary>
    [Serializable]
    public class LoginColors
    {
        public LoginColors()
        {
            SetToDefault();
        }

        /// <summary>
        /// Public as well as used by the constructor, so a reset gives exactly the colors of a new
        /// object.
        /// </summary>
        public void SetToDefault()
        {
            m_Admin = Color.Red.ToArgb();
            m_ViceAdmin = Color.Purple.ToArgb();
            m_Manager = Color.Green.ToArgb();
            m_ViceManager = Color.Olive.ToArgb();
            m_Super = Color.Navy.ToArgb();
            m_ViceSuper = Color.Blue.ToArgb();
            m_User = Color.Fuchsia.ToArgb();
        }

        [XmlAttribute]
        public int m_Admin;

        [XmlAttribute]
        public int m_ViceAdmin;

        [XmlAttribute]
        public int m_Manager;

        [XmlAttribute]
        public int m_ViceManager;

        [XmlAttribute]
        public int m_Super;

        [XmlAttribute]
        public int m_ViceSuper;

        [XmlAttribute]
        public int m_User;
    }

    /// <summary>
    /// Follows the LoginColors pattern for four station kinds, written as attributes of
    /// m_StationColors.
    /// </summary>
    [Serializable]
    public class StationColors
    {
        public StationColors()
        {
            SetToDefault();
        }

        public void SetToDefault()
        {
            m_Default = Color.Black.ToArgb();
            m_SIP = Color.Green.ToArgb();
            m_External = Color.Purple.ToArgb();
            m_Email = Color.Blue.ToArgb();
        }

        [XmlAttribute]
        public int m_Default;

        [XmlAttribute]
        public int m_External;

        [XmlAttribute]
        public int m_SIP;

        [XmlAttribute]
        public int m_Email;
    }

    /// <summary>
    /// Bit-flag mode values: Offline 1, Online 2, OfflineConnected 4 and None 8.
    /// </summary>
    public class AdminMode
    {
        public AdminMode()
        {
        }

        public static int Offline = 1;
        public static int Online = 2;
        public static int OfflineConnected = 4;
        public static int None = 8;
        /// <summary>
        /// 2 | 4 = 6, so (mode &amp; Connected) != 0 holds for Online or OfflineConnected.
        /// </summary>
        public static int Connected = (Online | OfflineConnected);
        /// <summary>
        /// 1 | 2 | 4 = 7, which leaves out None (8), so a None mode never matches All.
        /// </summary>
        public static int All = (Online | Offline | OfflineConnected);
    }
}
