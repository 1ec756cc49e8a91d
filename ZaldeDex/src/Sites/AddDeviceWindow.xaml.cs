/*
 * Runs a three-step dialog that adds discovered devices to a site. At step 0 the user picks
 * devices in deviceList. At step 1 the user enters login credentials, or a new root password when
 * the devices are in factory reset. At step 2 resultView shows what the database reports.
 * Button_Click moves through the steps by calling AddDeviceWindowData.Next, which also switches
 * three star-sized column widths so one panel fills the window. The caller sets SiteId before the
 * window loads and afterwards reads LoginUser, LoginPwd and SelectedDevices. Unloading exits both
 * views and enables the main form again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using CommonUtils;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for AddDeviceWindow.xaml
    /// </summary>
    public partial class AddDeviceWindow : Window
    {
        private AddDeviceWindowData _data = null;
        public decimal SiteId
        {
            get
            {
                return this.deviceList.SiteId;
            }
            set
            {
                this.deviceList.SiteId = value;
                // Looks up the site row with the filter "Id=<value>", so 7 gives "Id=7". SiteName
                // is set to the Name of the first match, or to an empty string when no row
                // matches. deviceList.SiteId is assigned first, so this setter must run before
                // Window_Loaded initialises deviceList.
                var sites = new DbAccessor().GetTable("ELLELIX_AXIS_SITES").Select(string.Format("Id={0}", value));
                if (sites.Length > 0)
                {
                    SiteName = sites[0]["Name"].ToString();
                }
                else
                {
                    SiteName = "";
                }
            }
        }
        /// <summary>
        /// Raised once, when the dialog moves from credentials to results, after resultView has
        /// been initialised.
        /// </summary>
        public event Action Added;
        public List<DiscoveredItem> SelectedDevices
        {
            get;
            set;
        }
        public string LoginUser
        {
            get
            {
                return this._data.LoginUser;
            }
        }
        public string LoginPwd
        {
            get
            {
                // In factory-reset mode the new password is returned in place of the login
                // password.
                return this._data.IsInFactoryReset ? this._data.NewPwd : this._data.LoginPwd;
            }
        }
        public string SiteName
        {
            get
            {
                return this._data.SiteName;
            }
            set
            {
                this._data.SiteName = value;
            }
        }
        public AddDeviceWindow()
        {
            // The data object is in place before InitializeComponent, so bindings resolve against
            // it as soon as the XAML loads.
            this.DataContext = this._data = new AddDeviceWindowData();
            InitializeComponent();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // deviceList shares this window's data object, replacing the one it set in its own
            // constructor, so its bindings read these labels and its selection lands in
            // SelectedDevices.
            this.deviceList.DataContext = this.DataContext;
            // The selection handler is attached before deviceList is initialised.
            this.deviceList.SelectedChanged +=new Action<List<DiscoveredItem>>(DeviceList_SelectedChanged);
            DbWpfView.InitView(deviceList);
            DbModalForm.AddWindow(this);
        }

        private void DeviceList_SelectedChanged(List<DiscoveredItem> list)
        {
           _data.SelectedDevices = list;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both views are exited on unload, whichever step the dialog reached.
            this.deviceList.ExitView();
            this.resultView.ExitView();

            DbModalForm.RemoveWindow(this);

            WrapperMain.SetMainFormEnabled();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Step 0 to step 1. IsAddEnabled only enables this button when at least one device is
            // selected and all share the same IsFactoryReset value, so the first device decides
            // the mode for the whole selection.
            if (this._data.State == 0)
            {
                this._data.Next();
                // Keeps the selection the user confirmed at step 0 for the copy made at step 1.
                this.SelectedDevices = this._data.SelectedDevices;

                if (this._data.SelectedDevices[0].IsFactoryReset)
                {
                    this._data.IsInFactoryReset = true;
                    this._data.LoginCaptionLabel = National.GetText("SITES_ADD_SITE_LOGIN_ROOT_CAPTION");
                    // Focus moves to the password box that the chosen mode makes visible.
                    this.textNewPwd.Focus();
                }
                else
                {
                    this._data.LoginCaptionLabel = National.GetText("SITES_ADD_SITE_LOGIN_CAPTION");
                    this.textRoot.Focus();
                    this._data.IsInFactoryReset = false;
                }
            }
            else if (this._data.State == 1)
            {
                // Step 1 to step 2. The selection is copied so that resultView keeps a fixed set
                // of devices.
                this._data.Next();
                this.resultView.ItemsToAdd = new List<DiscoveredItem>(this.SelectedDevices);
                // deviceList is exited before resultView is initialised.
                this.deviceList.ExitView();
                DbWpfView.InitView(this.resultView);
                if (this.Added != null)
                {
                    this.Added();
                }
            }
            else
            {
                // At step 2 the button closes the dialog with a positive result instead of calling
                // Next, so State never goes past 2 through this handler.
                this.DialogResult = true;
                this.Close();
            }

        }

        #region data

        /// <summary>
        /// The view model for the whole dialog. It tracks the step, the selected devices, the
        /// credentials and the widths of the three panels. Properties that depend on other
        /// properties are re-announced from the setters of those properties.
        /// </summary>
        public class AddDeviceWindowData : INotifyPropertyChanged
        {
            /// <summary>
            /// Starts at 0 and is changed only by Next, which increments it; nothing decreases it.
            /// </summary>
            private int _state;
            public int State
            {
                get
                {
                    return this._state;
                }
            }

            public AddDeviceWindowData()
            {
                // The login user defaults to "root", so the step-1 check needs only a password in
                // normal mode.
                this.LoginUser = "root";
                // Sets the column widths for step 0 before any binding reads them.
                this.SetWidths();
            }
            #region labels
            private string _LoginCaptionLabel;
            public string LoginCaptionLabel
            {
                get
                {
                    return this._LoginCaptionLabel;
                }
                set
                {
                    this._LoginCaptionLabel = value;
                    OnPropertyChanged("LoginCaptionLabel");
                }
            }
            [NationalProperty]
            public string IpAddrLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_IPADDR");
                }
            }


            [NationalProperty]
            public string MacAddrLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_MACADDR");
                }
            }

            [NationalProperty]
            public string TypeLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_TYPE");
                }
            }

            [NationalProperty]
            public string StringIdLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_STRINGID");
                }
            }

            [NationalProperty]
            public string FactoryResetLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_FACTORY_RES");
                }
            }

            [NationalProperty]
            public string NameLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_NAME");
                }
            }
            /// <summary>
            /// Shows the next-step text at step 0. At later steps it shows the confirm text in
            /// factory-reset mode and the add text otherwise.
            /// </summary>
            public string ButtonLabel
            {
                get
                {
                    switch (this._state)
                    {
                        case 0:
                            return CommonUtils.National.GetText("SITES_ADD_SITE_NEXT");
                        default:
                            return this.IsInFactoryReset ? CommonUtils.National.GetText("SITES_ADD_CONFIRM") : CommonUtils.National.GetText("COMMON_ADD");
                    }
                }
            }

            public string LoginUserLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_ADD_LOGIN");
                }
            }
            /// <summary>
            /// Only the results step offers close instead of cancel.
            /// </summary>
            public string CancelLabel
            {
                get
                {
                    if (this._state == 2)
                    {
                        return CommonUtils.National.GetText("COMMON_CLOSE");
                    }
                    return CommonUtils.National.GetText("COMMON_CANCEL");
                }
            }

            public string LeaderDeviceIpLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_ADD_LEADER_DEVICE_ADDRESS");

                }
            }

            private string _SiteName;
            public string SiteName
            {
                get
                {
                    return this._SiteName;
                }
                set
                {
                    this._SiteName = value;
                    OnPropertyChanged("SiteName");
                    // CaptionLabel is announced as well, so bindings on it refresh whenever the
                    // site changes.
                    OnPropertyChanged("CaptionLabel");
                }
            }

            public string HeaderLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_ADD_TO_SITE");

                }
            }

            public string CaptionLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_ADD_TO_SITE_HEADER");
                }
            }

            public string ListOfDevicesLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_HEADER");
                }
            }

            #region labels

            public string LoginPwdLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_ADD_PASSWORD");

                }
            }

            public string NewPwdLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_ADD_ROOT_PASSWORD_NEW");
                }
            }

            public string ConfirmPwdLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_ADD_ROOT_PASSWORD_CONFIFM");
                }
            }

            public string SummaryLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DEVICE_DEVICE_SUMMARY_HEADER");
                }
            }
            #endregion

            #endregion labels

            #region props

            private List<DiscoveredItem> _selectedDevices;
            public List<DiscoveredItem> SelectedDevices
            {
                get
                {
                    return this._selectedDevices;
                }
                set
                {
                    // Also announces IsAddEnabled and DevicesCount, which both depend on the
                    // selection.
                    this._selectedDevices = value;
                    OnPropertyChanged("SelectedDevicse");
                    OnPropertyChanged("IsAddEnabled");
                    OnPropertyChanged("DevicesCount");

                }
            }


            public int DevicesCount
            {
                get
                {
                    // No selection yet counts as zero devices.
                    if (this._selectedDevices == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return this._selectedDevices.Count;
                    }
                }
            }

            public int DevicesAdded
            {
                get
                {
                    return 1;
                }
            }

            /// <summary>
            /// Decides whether the main button is enabled at each step. At step 0, [reset, reset]
            /// gives true, [reset, normal] gives false, and an empty or null selection gives false.
            /// At step 1 in factory-reset mode, New "a" with Confirm "a" gives true and with
            /// Confirm "b" gives false. In normal mode the user name and password must both be
            /// non-empty. Step 2 is always enabled.
            /// </summary>
            public bool IsAddEnabled
            {
                get
                {
                    switch (this._state)
                    {
                        case 0:
                            if (this._selectedDevices != null && this._selectedDevices.Count > 0)
                            {
                                bool isReset = this._selectedDevices[0].IsFactoryReset;
                                return this._selectedDevices.All(x => x.IsFactoryReset == isReset);
                            }
                            return false;
                        case 1:
                            if (this.IsInFactoryReset)
                            {
                                return !string.IsNullOrEmpty(this.NewPwd) && !string.IsNullOrEmpty(this.ConfirmPwd) && this.ConfirmPwd == this.NewPwd;
                            }
                            return !string.IsNullOrEmpty(this.LoginUser) && !string.IsNullOrEmpty(this.LoginPwd);
                    }
                    return true;
                }
            }

            /// <summary>
            /// The main button is hidden on the results step.
            /// </summary>
            public bool IsAddVisible
            {
                get
                {
                    return this._state != 2;
                }
            }

            private string _LoginUser;
            public string LoginUser
            {
                get
                {
                    return this._LoginUser;
                }
                set
                {
                    // Unchanged values are ignored, so typing that leaves the text the same raises
                    // no notifications. Each real change re-evaluates IsAddEnabled.
                    if (value != this._LoginUser)
                    {
                        this._LoginUser = value;
                        OnPropertyChanged("LoginUser");
                        OnPropertyChanged("IsAddEnabled");
                    }
                }
            }

            private string _LoginPwd;
            public string LoginPwd
            {
                get
                {
                    return this._LoginPwd;
                }
                set
                {
                    if (value != this._LoginPwd)
                    {
                        this._LoginPwd = value;
                        OnPropertyChanged("LoginPwd");
                        OnPropertyChanged("IsAddEnabled");
                    }
                }
            }

            private string _NewPwd;
            public string NewPwd
            {
                get
                {
                    return this._NewPwd;
                }
                set
                {
                    if (value != this._NewPwd)
                    {
                        this._NewPwd = value;
                        OnPropertyChanged("NewPwd");
                        OnPropertyChanged("IsAddEnabled");
                    }
                }
            }

            private string _ConfirmPwd;
            public string ConfirmPwd
            {
                get
                {
                    return this._ConfirmPwd;
                }
                set
                {
                    if (value != this._ConfirmPwd)
                    {
                        this._ConfirmPwd = value;
                        OnPropertyChanged("ConfirmPwd");
                        OnPropertyChanged("IsAddEnabled");
                    }
                }
            }

            /// <summary>
            /// Column widths are star-sized. SetWidths gives one column 100* and the others 0*, so
            /// only the panel for the current step takes up space.
            /// </summary>
            private GridLength _column0;
            public GridLength Column0
            {
                get
                {
                    return this._column0;
                }
                set
                {
                    this._column0 = value;
                    OnPropertyChanged("Column0");
                }
            }
            private GridLength _column1;
            public GridLength Column1
            {
                get
                {
                    return this._column1;
                }
                set
                {
                    this._column1 = value;
                    OnPropertyChanged("Column1");
                }
            }
            private GridLength _column2;
            public GridLength Column2
            {
                get
                {
                    return this._column2;
                }
                set
                {
                    this._column2 = value;
                    OnPropertyChanged("Column2");
                }
            }


            private bool _IsInFactoryReset;
            public bool IsInFactoryReset
            {
                get
                {
                    return this._IsInFactoryReset;
                }
                set
                {
                    this._IsInFactoryReset = value;
                    OnPropertyChanged("IsInFactoryReset");
                    OnPropertyChanged("IsNotInFactoryReset");
                    // ButtonLabel depends on this flag after step 0, so it is announced here too.
                    OnPropertyChanged("ButtonLabel");
                }
            }

            public bool IsNotInFactoryReset
            {
                get
                {
                    return !this.IsInFactoryReset;
                }
            }
            #endregion props

            /// <summary>
            /// Advances one step and applies the matching layout. It then announces every
            /// state-dependent property, because none of them has a setter that would raise the
            /// notification.
            /// </summary>
            public void Next()
            {
                this._state++;
                this.SetWidths();
                OnPropertyChanged("ButtonLabel");
                OnPropertyChanged("IsAddEnabled");
                OnPropertyChanged("CancelLabel");
                OnPropertyChanged("IsAddVisible");
            }

            private void SetWidths()
            {
                // Step 0 shows column 0, step 1 shows column 1, and step 2 or any later value
                // shows column 2.
                if (this._state == 0)
                {
                    this.Column0 = new GridLength(100, GridUnitType.Star);
                    this.Column1 = new GridLength(0, GridUnitType.Star);
                    this.Column2 = new GridLength(0, GridUnitType.Star);
                }
                else if (this._state == 1)
                {
                    this.Column1 = new GridLength(100, GridUnitType.Star);
                    this.Column0 = new GridLength(0, GridUnitType.Star);
                    this.Column2 = new GridLength(0, GridUnitType.Star);
                }
                else
                {
                    this.Column1 = new GridLength(0, GridUnitType.Star);
                    this.Column0 = new GridLength(0, GridUnitType.Star);
                    this.Column2 = new GridLength(100, GridUnitType.Star);
                }
                OnPropertyChanged("Column0");
                OnPropertyChanged("Column1");
                OnPropertyChanged("Column2");
            }


            /// <summary>
            /// Raises PropertyChanged only when a handler is attached.
            /// </summary>
            private void OnPropertyChanged(string name)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
        #endregion data

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so each change is
        /// copied into the data object. That copy is what makes IsAddEnabled re-evaluate.
        /// </summary>
        private void textPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this._data.LoginPwd = this.textPwd.Password;
        }

        private void textNewPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this._data.NewPwd = this.textNewPwd.Password;
        }

        private void textConfirmPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this._data.ConfirmPwd = this.textConfirmPwd.Password;
        }
    }
}
