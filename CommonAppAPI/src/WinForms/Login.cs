using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Login page of AppMainForm (AppLoginType.Advance): server address, port, user, password
    /// and auto-login of the first connection of the first device in DeviceStorage. "Log in"
    /// connects to the server, "Work offline" opens the device's local database.
    /// </summary>
    public class Login : UserControl, ILogin
    {
        private const string c_DefaultName = "Connection";
        private const int c_DefaultPort = 6992;

        private TextBox m_Address = new TextBox();
        private NumericUpDown m_Port = new NumericUpDown();
        private TextBox m_User = new TextBox();
        private TextBox m_Password = new TextBox();
        private CheckBox m_AutoLogin = new CheckBox();
        private Button m_LoginButton = new Button();
        private Button m_OfflineButton = new Button();
        private Label m_State = new Label();
        private bool m_AuthFailed = false;

        public Login()
        {
            Panel box = new Panel();
            box.Size = new Size(360, 250);
            box.Anchor = AnchorStyles.None;
            Controls.Add(box);
            Resize += delegate { box.Location = new Point(Math.Max(0, (Width - box.Width) / 2), Math.Max(0, (Height - box.Height) / 2)); };

            int y = 0;
            AddRow(box, "LOGIN_SERVER_ADDRESS", m_Address, ref y);
            AddRow(box, "LOGIN_SERVER_PORT", m_Port, ref y);
            AddRow(box, "LOGIN_USER", m_User, ref y);
            AddRow(box, "LOGIN_PASSWORD", m_Password, ref y);
            m_Port.Maximum = 65535;
            m_Password.UseSystemPasswordChar = true;
            m_AutoLogin.Tag = "LOGIN_AUTO";
            m_AutoLogin.SetBounds(130, y, 230, 24);
            box.Controls.Add(m_AutoLogin);
            y += 34;
            m_LoginButton.Tag = "LOGIN_LOGIN";
            m_LoginButton.SetBounds(130, y, 110, 28);
            m_LoginButton.Click += delegate { LogIn(true); };
            m_OfflineButton.Tag = "LOGIN_OFFLINE";
            m_OfflineButton.SetBounds(250, y, 110, 28);
            m_OfflineButton.Click += delegate { LogIn(false); };
            box.Controls.Add(m_LoginButton);
            box.Controls.Add(m_OfflineButton);
            y += 36;
            m_State.SetBounds(0, y, 360, 40);
            m_State.ForeColor = Color.DarkRed;
            box.Controls.Add(m_State);
        }

        private static void AddRow(Control box, string textKey, Control edit, ref int y)
        {
            Label label = new Label();
            label.Tag = textKey;
            label.SetBounds(0, y + 3, 125, 20);
            edit.SetBounds(130, y, 230, 24);
            box.Controls.Add(label);
            box.Controls.Add(edit);
            y += 30;
        }

        public DevicePref ChosenDevice { get; set; }

        public DeviceConnection ChosenDeviceConnection { get; set; }

        public bool ChosenIsOnline { get; set; }

        public bool RememberPasswordFromAuth { get; set; }

        /// <summary>
        /// The wrapper asks for Init only when it returns to the login page; the first time the
        /// page fills itself when it is created.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (ChosenDeviceConnection == null)
            {
                Init();
            }
        }

        /// <summary>
        /// Called when the login page is shown again: reads the stored connection (creating the
        /// default one on first run) into the fields.
        /// </summary>
        public void Init()
        {
            if (DeviceStorage.m_MainDeviceGroup == null || DeviceStorage.m_MainDeviceGroup.m_Devices.Count == 0)
            {
                DeviceStorage.LoadSettings(WrapperMain.m_AppStorage);
            }
            if (DeviceStorage.m_MainDeviceGroup.m_Devices.Count == 0)
            {
                CreateDefaultDevice();
            }
            ChosenDevice = DeviceStorage.m_MainDeviceGroup.m_Devices[0];
            ChosenDeviceConnection = ChosenDevice.m_Connections[0];

            m_Address.Text = ChosenDeviceConnection.m_Address;
            m_Port.Value = Math.Min(m_Port.Maximum, Math.Max(0, ChosenDeviceConnection.m_Port));
            m_User.Text = ChosenDeviceConnection.m_Username;
            m_Password.Text = DeviceStorage.DecryptString(ChosenDeviceConnection.m_Password);
            m_AutoLogin.Checked = ChosenDeviceConnection.m_AutoLogin == DbMode.True;
            m_LoginButton.Enabled = m_OfflineButton.Enabled = true;

            if (m_AuthFailed)
            {
                m_Password.SelectAll();
                m_Password.Focus();
                m_AuthFailed = false;
            }
            else
            {
                m_Address.Focus();
            }
        }

        public void Logged()
        {
            m_State.Text = "";
            Store(false);
            // File › Connect of an offline login authenticates with the password typed for it (not written).
            ChosenDeviceConnection.m_Password = DeviceStorage.EncryptString(m_Password.Text);
        }

        public void Exit()
        {
            if (ChosenDeviceConnection != null)
            {
                Store(false);
            }
        }

        public void AuthenticationFailed()
        {
            m_AuthFailed = true;
        }

        /// <summary>
        /// The device list was replaced by an import: the first connection is shown again.
        /// </summary>
        public void OnDevicesImported()
        {
            Init();
        }

        /// <summary>
        /// Shows the result of a login try below the buttons and enables them again.
        /// </summary>
        public void LoginInfoEvent(LoginState state, object value)
        {
            m_State.Text = National.GetText("LOGIN_STATE_" + state.ToString().ToUpperInvariant());
            if (value != null)
            {
                m_State.Text += " " + value;
            }
            m_LoginButton.Enabled = m_OfflineButton.Enabled = true;
        }

        private void LogIn(bool online)
        {
            Store(true);
            ChosenIsOnline = online;
            m_LoginButton.Enabled = m_OfflineButton.Enabled = false;
            WrapperMain.Login();
        }

        /// <summary>
        /// Copies the fields into the chosen connection. The password is kept only for a login or
        /// with auto-login; the device file is written except during a login.
        /// </summary>
        private void Store(bool login)
        {
            DeviceConnection conn = ChosenDeviceConnection;
            conn.m_Address = m_Address.Text;
            conn.m_Port = (int)m_Port.Value;
            conn.m_Username = m_User.Text;
            conn.m_AutoLogin = m_AutoLogin.Checked ? DbMode.True : DbMode.False;
            conn.m_Password = DeviceStorage.EncryptString(login || m_AutoLogin.Checked ? m_Password.Text : "");
            if (!login)
            {
                DeviceStorage.SaveSettings(WrapperMain.m_AppStorage);
            }
        }

        private void CreateDefaultDevice()
        {
            AppStorage storage = WrapperMain.m_AppStorage;
            DevicePref pref = DeviceStorage.GetDefaultDevice(c_DefaultName,
                DeviceStorage.GetFirstPossibleDeviceStorage(storage.GetDataPath(), "Device"));
            DeviceConnection conn = DeviceStorage.GetDefaultConnection(c_DefaultName, c_DefaultPort, "");
            conn.m_Trace = DeviceTrace.Disabled;
            conn.m_Username = "";
            conn.m_Password = DeviceStorage.EncryptString("");
            conn.m_UsePassw = true;
            conn.m_Address = "localhost";
            pref.m_Connections.Add(conn);
            DeviceStorage.m_MainDeviceGroup.m_Devices.Add(pref);
            DeviceStorage.SaveSettings(storage);
        }
    }
}
