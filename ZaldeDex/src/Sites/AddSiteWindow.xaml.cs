/*
 * Runs a two-step WPF dialog that collects a new site's name, its leader device and the login
 * credentials. The leader device is either picked from a list of discovered local devices or typed
 * as a remote IP address. AddSiteWindowData holds all the state and gives the bindings their
 * localized labels, validation and column widths. PasswordBox contents reach it through
 * PasswordChanged handlers. The first button click moves the state from 0 to 1, which swaps the
 * visible column and changes the validation rule. The second click closes with DialogResult true,
 * and the window's public properties then expose what was entered.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using Wrapper.Scanner;
using System.Data;
using CommonUtils;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for AddSiteWindow.xaml
    /// </summary>
    public partial class AddSiteWindow : Window
    {
        /// <summary>
        /// The same instance is the DataContext; the window's public properties read their values
        /// back from it.
        /// </summary>
        private AddSiteWindowData _data;

        public AddSiteWindow()
        {
            InitializeComponent();
            // Assigning both in one statement keeps the bindings and the code-behind accessors on
            // one view model object.
            DataContext = _data = new AddSiteWindowData();
            // Selecting before focusing lets the user type straight over any existing text in the
            // name box.
            this.textName.SelectAll();
            this.textName.Focus();
        }

        public class AddSiteWindowData : INotifyPropertyChanged
        {
            /// <summary>
            /// Step index: 0 is the site and device page and any higher value is the credentials
            /// page; only Next changes it.
            /// </summary>
            private int _state;
            private bool _isLocal;
            private string _name;
            private bool _isRemote;
            private object _selectedLocalDevice;
            private string _remoteIpAddress;
            private string _LoginUser;
            private string _LoginPwd;
            private string _NewPwd;
            private string _ConfirmPwd;
            /// <summary>
            /// Star widths toggled by SetWidths between 100 and 0, so only the current step's
            /// column takes up space.
            /// </summary>
            private GridLength _column0;
            private GridLength _column1;

            public int State { get { return _state; } }
            public string LoginCaptionLabel
            {
                get
                {
                    if (_selectedLocalDevice != null && (_selectedLocalDevice as DeviceItem).IsInFactoryReset == true)
                    {
                        return National.GetText("SITES_ADD_SITE_LOGIN_CAPTION");
                    }
                    return National.GetText("SITES_ADD_SITE_LOGIN_CAPTION");
                }
            }
            public string SerialLabel { get { return National.GetText("SPKS_PROP_PUNIKEY_SERIAL"); } }
            public string FactoryResetLabel { get { return National.GetText("SITES_DISCOVERED_FACTORY_RES"); } }
            public string HwRevisionLabel { get { return National.GetText("SPKS_SCAN_HWTYPE"); } }
            public string IpAddrLabel { get { return National.GetText("SPKS_SCAN_STATIPADDR"); } }
            public string DomainLabel { get { return National.GetText("SPKS_SCAN_DOMAIN"); } }
            public string DescriptionLabel { get { return National.GetText("SPKS_SCAN_DESCR"); } }
            public string SwVerLabel { get { return National.GetText("SPKS_SCAN_SWVER"); } }
            public string HwVerLabel { get { return National.GetText("SPKS_SCAN_HWVER"); } }

            public string ButtonLabel
            {
                get
                {
                    // Example: in state 0 this is the "next" text; after Next, a factory-reset
                    // device gives the confirm text and any other case gives the add text.
                    if (_state == 0)
                    {
                        return National.GetText("SITES_ADD_SITE_NEXT");
                    }
                    else if (IsInFactoryReset)
                    {
                        return National.GetText("SITES_ADD_CONFIRM");
                    }
                    else
                    {
                        return National.GetText("COMMON_ADD");
                    }
                }
            }
            public string CancelLabel { get { return National.GetText("COMMON_CANCEL"); } }
            public string LeaderDeviceIpLabel { get { return National.GetText("SITES_ADD_LEADER_DEVICE_ADDRESS"); } }
            public string HeaderLabel { get { return National.GetText("SITES_ADD_SITE"); } }
            public string ListOfDevicesLabel { get { return National.GetText("SITES_ADD_LIST_OF_DEVICES"); } }
            public string NameLabel { get { return National.GetText("SITES_ADD_NAME"); } }
            public string LoginUserLabel
            {
                get
                {
                    // A selected device that reports factory reset switches the user caption to
                    // the root-login text.
                    if (_selectedLocalDevice != null && (_selectedLocalDevice as DeviceItem).IsInFactoryReset == true)
                    {
                        return National.GetText("SITES_ADD_ROOT_LOGIN");
                    }

                    return National.GetText("SITES_ADD_LOGIN");
                }
            }
            public string LoginPwdLabel { get { return National.GetText("SITES_ADD_PASSWORD"); } }
            public string NewPwdLabel { get { return National.GetText("SITES_ADD_ROOT_PASSWORD_NEW"); } }
            public string ConfirmPwdLabel { get { return National.GetText("SITES_ADD_ROOT_PASSWORD_CONFIFM"); } }
            public string LocalLabel { get { return National.GetText("SITES_LOCAL"); } }
            public string RemoteLabel { get { return National.GetText("SITES_REMOTE"); } }

            public bool IsInFactoryReset
            {
                get
                {
                    // Local mode is also required, so a device left selected in the list does not
                    // count once remote mode is chosen; the `is` check makes a non-DeviceItem
                    // selection yield false.
                    return IsLocal && _selectedLocalDevice is DeviceItem && (_selectedLocalDevice as DeviceItem).IsInFactoryReset == true;
                }
            }
            public bool IsNotFactoryReset
            {
                get
                {
                    // The inverse is exposed separately so bindings can show the normal login
                    // fields without a converter.
                    return !IsInFactoryReset;
                }
            }


            public AddSiteWindowData()
            {
                // Defaults are local mode and user "root", so a local device can be added without
                // typing a user.
                this.IsLocal = true;
                this.LoginUser = "root";

                this.OnPropertyChanged("IsLocal");
                // With _state still 0 this gives the first column all the width.
                this.SetWidths();
            }
            public bool IsLocal
            {
                get
                {
                    return this._isLocal;
                }
                set
                {
                    this._isLocal = value;
                    this.OnPropertyChanged("IsLocal");
                    // Every input setter also raises IsAddEnabled because that getter is computed
                    // from these fields; without it the button's binding would not re-evaluate.
                    this.OnPropertyChanged("IsAddEnabled");
                }
            }
            public string Name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                    this.OnPropertyChanged("Name");
                    this.OnPropertyChanged("IsAddEnabled");
                }
            }
            public bool IsRemote
            {
                get
                {
                    return this._isRemote;
                }
                set
                {
                    this._isRemote = value;
                    this.OnPropertyChanged("IsRemote");
                    this.OnPropertyChanged("IsAddEnabled");
                }
            }
            public object SelectedLocalDevice
            {
                get
                {
                    return this._selectedLocalDevice;
                }
                set
                {
                    this._selectedLocalDevice = value;
                    this.OnPropertyChanged("SelectedLocalDevice");
                    this.OnPropertyChanged("IsAddEnabled");
                }
            }
            public string RemoteIpAddress
            {
                get
                {
                    return this._remoteIpAddress;
                }
                set
                {
                    this._remoteIpAddress = value;
                    this.OnPropertyChanged("RemoteIpAddress");
                    this.OnPropertyChanged("IsAddEnabled");
                }
            }

            /// <summary>
            /// Checks whether a row in ELLELIX_AXIS_SITES already has this exact Name.
            /// </summary>
            private bool UsedSiteName(string name)
            {
                // Single quotes are doubled so DataTable.Select reads the name as one string
                // literal, e.g. O'Hare becomes Name='O''Hare'; a null name formats as Name=''.
                string where = string.Format("Name='{0}'", name == null ? null : name.Replace("'", "''"));
                DbAccessor dba = new DbAccessor();
                // The whole table is fetched on every call, and IsAddEnabled calls this each time
                // it is evaluated in state 0 with a non-empty name.
                DataTable dt = (DataTable)dba.GetTable("ELLELIX_AXIS_SITES");
                DataRow[] rows = dt.Select(where);
                return rows.Length > 0;
            }

            public bool IsAddEnabled
            {
                get
                {
                    // Step 0 needs a non-empty name not already in the site table, plus a selected
                    // device in local mode or a non-empty address otherwise. Example: name "North"
                    // with remote mode and an empty IP gives false.
                    if (_state == 0)
                    {
                        if (!String.IsNullOrEmpty(this.Name) && !UsedSiteName(Name))
                        {
                            if (this.IsLocal == true)
                            {
                                return (this.SelectedLocalDevice != null);
                            }

                            return !String.IsNullOrEmpty(this.RemoteIpAddress);
                        }
                        return false;
                    }
                    else if (this.IsInFactoryReset)
                    {
                        // The factory-reset step needs the new password typed twice, identically
                        // and non-empty; the login password field is not consulted.
                        return !String.IsNullOrEmpty(_NewPwd) && !String.IsNullOrEmpty(_ConfirmPwd) && _NewPwd == _ConfirmPwd;
                    }

                    // The normal credentials step needs both user and password to be non-empty.
                    return !String.IsNullOrEmpty(_LoginUser) && !String.IsNullOrEmpty(_LoginPwd);
                }
            }
            public string LoginUser
            {
                get { return _LoginUser; }
                // The equality guard skips change notifications when a binding writes back an
                // unchanged value.
                set { if (value != _LoginUser) { _LoginUser = value; this.OnPropertyChanged("LoginUser"); this.OnPropertyChanged("IsAddEnabled"); } }
            }
            public string LoginPwd
            {
                get { return _LoginPwd; }
                set { if (value != _LoginPwd) { _LoginPwd = value; this.OnPropertyChanged("LoginPwd"); this.OnPropertyChanged("IsAddEnabled"); } }
            }
            public string NewPwd
            {
                get { return _NewPwd; }
                set { if (value != _NewPwd) { _NewPwd = value; this.OnPropertyChanged("NewPwd"); this.OnPropertyChanged("IsAddEnabled"); } }
            }
            public string ConfirmPwd
            {
                get { return _ConfirmPwd; }
                set { if (value != _ConfirmPwd) { _ConfirmPwd = value; this.OnPropertyChanged("ConfirmPwd"); this.OnPropertyChanged("IsAddEnabled"); } }
            }
            public GridLength Column0 { get { return _column0; } set { _column0 = value; OnPropertyChanged("Column0"); } }
            public GridLength Column1 { get { return _column1; } set { _column1 = value; OnPropertyChanged("Column1"); } }


            /// <summary>
            /// The labels and flags derived from _state have no setters, so after the increment
            /// they are announced by name for their bindings to refresh.
            /// </summary>
            public void Next()
            {
                this._state++;
                SetWidths();
                OnPropertyChanged("ButtonLabel");
                OnPropertyChanged("IsAddEnabled");
                OnPropertyChanged("IsInFactoryReset");
                OnPropertyChanged("IsNotFactoryReset");

            }

            /// <summary>
            /// Shows the column that matches the current step by giving it all the star width.
            /// </summary>
            private void SetWidths()
            {
                if (_state == 0)
                {
                    // Star sizes are relative, so 100 beside 0 gives this column the full width.
                    Column0 = new GridLength(100, GridUnitType.Star);
                    Column1 = new GridLength(0, GridUnitType.Star);
                }
                else
                {
                    Column1 = new GridLength(100, GridUnitType.Star);
                    Column0 = new GridLength(0, GridUnitType.Star);
                }
                OnPropertyChanged("Column0");
                OnPropertyChanged("Column1");
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        public string SiteName { get { return _data.Name; } set { _data.Name = value; } }
        public string LeaderIpAddress
        {
            get
            {
                // In local mode the address comes from the selected DeviceItem's IpAddr; otherwise
                // it is the typed remote address.
                if (_data.IsLocal)
                {
                    return (_data.SelectedLocalDevice as DeviceItem).IpAddr;
                }
                else
                {
                    return _data.RemoteIpAddress;
                }
            }
        }
        public string LoginUser { get { return _data.LoginUser; } }
        public string LoginPwd
        {
            get
            {
                // For a factory-reset device the new password is returned instead, so callers get
                // one password whichever credentials page was shown.
                if (_data.IsInFactoryReset == true)
                {
                    return _data.NewPwd;
                }
                return _data.LoginPwd;
            }
        }
        public bool IsInFactoryReset { get { return _data.IsInFactoryReset; } }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Discovery enumerators are started with this window as the owner and stopped again in
            // Window_Unloaded.
            ScannerExternal.EnableEnumerator(this);
            ScannerExternal.EnableBonjourEnumerator(this);
            // The device list shares the window's view model before DbWpfView initializes it.
            deviceList.DataContext = this.DataContext;
            Wrapper.DbWpfView.InitView(deviceList);
            // Registered with DbModalForm while loaded; Window_Unloaded removes it and re-enables
            // the main form.
            DbModalForm.AddWindow(this);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            ScannerExternal.DisableEnumerator(this);
            ScannerExternal.DisableBonjourEnumerator(this);
            this.deviceList.ExitView();
            DbModalForm.RemoveWindow(this);
            WrapperMain.SetMainFormEnabled();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The first click advances to the credentials step and focuses the field that step
            // needs; any later click accepts and closes.
            if (_data.State == 0)
            {
                _data.Next();
                if (_data.IsInFactoryReset == true)
                {
                    // A factory-reset device goes straight to the new-password box; otherwise the
                    // user box gets focus.
                    this.textNewPwd.Focus();
                }
                else
                {
                    this.textRoot.Focus();
                }
            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void textPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property, so each change is copied into the
            // view model by hand, which also re-runs validation.
            _data.LoginPwd = this.textPwd.Password;
        }

        private void textNewPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _data.NewPwd = this.textNewPwd.Password;
        }

        private void textConfirmPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _data.ConfirmPwd = this.textConfirmPwd.Password;
        }
    }
}
