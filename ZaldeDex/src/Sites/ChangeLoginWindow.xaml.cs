/*
 * Modal dialog for entering a new password for the fixed root login. The view model supplies
 * localised labels and enables Change only once the password is non-empty. The password is copied
 * into the view model from the PasswordBox's PasswordChanged event, since PasswordBox.Password
 * cannot be data-bound. After the dialog returns true, the caller reads LoginPwd.
 */
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using CommonUtils;
using System.ComponentModel;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for ChangeLoginWindow.xaml
    /// </summary>
    public partial class ChangeLoginWindow : Window
    {
        public class ChangePasswordWindowData : INotifyPropertyChanged
        {
            public string LoginCaptionLabel { get { return National.GetText("SITES_DEVICE_CHANGE_PASSWORD_LABEL"); } }
            public string ChangeLabel { get { return National.GetText("COMMON_CHANGE"); } }
            public string CancelLabel { get { return National.GetText("COMMON_CANCEL"); } }
            public string HeaderLabel { get { return National.GetText("SITES_DEVICE_CHANGE_PASSWORD"); } }
            public string LoginUserLabel { get { return National.GetText("SITES_ADD_LOGIN"); } }
            public string LoginPwdLabel { get { return National.GetText("SITES_ADD_PASSWORD"); } }
            /// <summary>
            /// User name is fixed and cannot be edited in this dialog.
            /// </summary>
            public string LoginUser { get { return "root"; } }

            private string _LoginPwd;
            /// <summary>
            /// Notifies only on an actual change, and then also for IsChangeEnabled.
            /// </summary>
            public string LoginPwd
            {
                get { return _LoginPwd; }
                set
                {
                    if (value != _LoginPwd)
                    {
                        _LoginPwd = value;
                        OnPropertyChanged("LoginPwd");
                        OnPropertyChanged("IsChangeEnabled");
                    }
                }
            }

            /// <summary>
            /// Disables Change for a null or empty password.
            /// </summary>
            public bool IsChangeEnabled
            {
                get { return !string.IsNullOrEmpty(_LoginPwd); }
            }
            private void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        private ChangePasswordWindowData _data;
        /// <summary>
        /// Passes straight through to the view model, so setting it also updates IsChangeEnabled
        /// but not the password box text.
        /// </summary>
        public string LoginPwd
        {
            get { return _data.LoginPwd; }
            set { _data.LoginPwd = value; }
        }

        public ChangeLoginWindow()
        {
            InitializeComponent();
            this.DataContext = (_data = new ChangePasswordWindowData());
            textPwd.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DbModalForm.AddWindow(this);
        }

        /// <summary>
        /// Undoes the registration made on load and re-enables the main form.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            DbModalForm.RemoveWindow(this);
            WrapperMain.SetMainFormEnabled();
        }

        /// <summary>
        /// Returns true to the caller, which then reads LoginPwd.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void textPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _data.LoginPwd = textPwd.Password;
        }
    }
}
