namespace Wrapper
{
    /// <summary>
    /// The login page of the application. WrapperMain.Login takes the chosen device and
    /// connection from it and reports the outcome back.
    /// </summary>
    public interface ILogin
    {
        /// <summary>The login page is shown (again); fill it from the active device.</summary>
        void Init();
        /// <summary>Login succeeded.</summary>
        void Logged();
        /// <summary>The application exits.</summary>
        void Exit();
        /// <summary>The device refused the user or password.</summary>
        void AuthenticationFailed();
        void OnDevicesImported();
        void LoginInfoEvent(LoginState state, object value);

        DevicePref ChosenDevice { get; set; }
        DeviceConnection ChosenDeviceConnection { get; set; }
        /// <summary>True: connect to the device; false: work offline on the device's local database.</summary>
        bool ChosenIsOnline { get; set; }
        bool RememberPasswordFromAuth { get; set; }
    }
}
