/*
 * Shows a small login dialog that asks for a device user name and password. DevicePasswordData
 * holds the entries and the localized labels. The window copies the password box into it on each
 * change, and the button closes with DialogResult true, after which LoginUser and LoginPwd expose
 * the entries.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;

namespace ZaldeDex.Sites
{
    public class DevicePasswordData : VMBAse
    {
        private string _LoginUser;
        private string _LoginPwd;

        public string LoginUser
        {
            get { return _LoginUser; }
            // Only the user name affects IsAddEnabled, so only this setter raises it again; an
            // empty password is accepted.
            set { if (value != _LoginUser) { _LoginUser = value; this.OnPropertyChanged("LoginUser"); this.OnPropertyChanged("IsAddEnabled"); } }
        }
        public string LoginPwd { get { return _LoginPwd; } set { if (value != _LoginPwd) { _LoginPwd = value; this.OnPropertyChanged("LoginPwd"); } } }
        /// <summary>
        /// The button's enabled state depends only on a non-empty user name.
        /// </summary>
        public bool IsAddEnabled { get { return !String.IsNullOrEmpty(LoginUser); } }
        #region Language Strings
        [NationalProperty]
        public string HeaderLabel { get { return National.GetText("SITES_DISCOVERED_SET_LOGIN_HEADER"); } }
        [NationalProperty]
        public string CaptionLabel { get { return National.GetText("SITES_DISCOVERED_SET_LOGIN_CAPTION"); } }
        [NationalProperty]
        public string AddLabel { get { return National.GetText("COMMON_ADD"); } }
        [NationalProperty]
        public string CancelLabel { get { return National.GetText("COMMON_CANCEL"); } }
        [NationalProperty]
        public string LoginUserLabel { get { return National.GetText("SITES_ADD_LOGIN"); } }
        [NationalProperty]
        public string LoginPwdLabel { get { return National.GetText("SITES_ADD_PASSWORD"); } }
        #endregion

    }

    /// <summary>
    /// Interaction logic for DevicePasswordWindow.xaml
    /// </summary>
    public partial class DevicePasswordWindow : Window
    {
        private DevicePasswordData _data;
        public DevicePasswordWindow()
        {
            InitializeComponent();
            // DataContext and _data are one instance, so the accessors below return what the
            // bindings wrote.
            DataContext = _data = new DevicePasswordData();
        }
        public string LoginUser { get { return _data.LoginUser; } }
        public string LoginPwd { get { return _data.LoginPwd; } }
        private void textPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so its text is copied into the view model on
            // every change.
            _data.LoginPwd = this.textPwd.Password;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with DbModalForm while loaded and removed on unload; focus starts in the
            // user name box.
            Wrapper.DbModalForm.AddWindow(this);
            this.textRoot.Focus();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Wrapper.DbModalForm.RemoveWindow(this);
        }
    }
}
