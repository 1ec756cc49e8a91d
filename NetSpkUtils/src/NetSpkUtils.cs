/*
 * Collects the helper classes for a WPF client that drives its database work by running named
 * scripts through Wrapper.DbXmlExecutor and receiving results in completion delegates. The
 * destination, playlist and session helpers start those scripts, and some of them keep the
 * caller's callback and arguments in static fields until the result returns. LoginHandler moves
 * connection details between the first stored device connection, its bindable LoginData and a set
 * of WPF input controls, and it saves them back on login, logout or exit. Main registers the
 * script resources at startup and formats millisecond times as mm:ss text. NetSpkProgram shows a
 * splash screen and, when asked, runs a local configuration form in place of the normal startup.
 */
using System;
using Wrapper;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;
using CommonUtils.Misc;
using NnlibVersionsNs;
using System.Windows.Input;
using System.Drawing;
using NetSpkUtils.Properties;
using SplashScreen = CommonUtils.Misc.SplashScreen;
using Image = System.Drawing.Image;

namespace NetSpkUtils {
	public class DestinationsUtils
	{
		/// <summary>
		/// Forwards the session id to the "PrepareLocDests" script, and done receives the finished
		/// task.
		/// </summary>
		public static void PrepareLocDestinations(decimal sessionId, DbXmlTaskDone done)
		{
			Wrapper.DbXmlExecutor.Execute("PrepareLocDests", done, sessionId);
		}
	}

	/// <summary>
	/// Mirrors the connection settings of the first device in DeviceStorage into Data and the login
	/// controls, then writes them back through SaveActDevice or SetActDevice.
	/// </summary>
	public class LoginHandler : DependencyObject, ILogin
	{
		public delegate void LoginInfoEventChangedDel(LoginState state);

		#region LoginData

		public class LoginData : DependencyObject
		{
			public static readonly DependencyProperty ServerAddressProperty =
				DependencyProperty.Register("ServerAddress", typeof(string), typeof(LoginData), new UIPropertyMetadata(""));

			public static readonly DependencyProperty PortProperty =
				DependencyProperty.Register("Port", typeof(int), typeof(LoginData), new UIPropertyMetadata(0));

			public static readonly DependencyProperty LoginProperty =
				DependencyProperty.Register("Login", typeof(string), typeof(LoginData), new UIPropertyMetadata(""));

			public static readonly DependencyProperty AutoStartProperty =
				DependencyProperty.Register("AutoStart", typeof(bool), typeof(LoginData), new UIPropertyMetadata(false));

			public static readonly DependencyProperty AppNameProperty =
				DependencyProperty.Register("AppName", typeof(string), typeof(LoginData), new UIPropertyMetadata(""));

			public string ServerAddress
			{
				get { return (string)GetValue(ServerAddressProperty); }
				set { SetValue(ServerAddressProperty, value); }
			}

			public int Port
			{
				get { return (int)GetValue(PortProperty); }
				set { SetValue(PortProperty, value); }
			}

			public string Login
			{
				get { return (string)GetValue(LoginProperty); }
				set { SetValue(LoginProperty, value); }
			}

			public bool AutoStart
			{
				get { return (bool)GetValue(AutoStartProperty); }
				set { SetValue(AutoStartProperty, value); }
			}

			public string AppName
			{
				get { return (string)GetValue(AppNameProperty); }
				set { SetValue(AppNameProperty, value); }
			}

			/// <summary>
			/// A plain CLR property, unlike the others, so it has no change notification or binding
			/// support; only SetActDevice reads it.
			/// </summary>
			public string Password { get; set; }
		}

		#endregion LoginData

		private const string DefaultName = "Connection";
		private const int DefaultPort = 6992;
		AppStorage m_AppStorage;
		bool m_AuthFailed;

		public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(LoginData),
			typeof(LoginHandler), new UIPropertyMetadata(null));

		public LoginData Data
		{
			get { return (LoginData)GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		public event LoginInfoEventChangedDel LoginInfoEventChanged;
		public event EventHandler LoginPerformed;

		/// <summary>
		/// Loads the stored device settings before Fill, because Fill reads
		/// DeviceStorage.m_MainDeviceGroup and picks its first device.
		/// </summary>
		public LoginHandler(AppStorage appStorage)
		{
			m_AppStorage = appStorage;

			Data = new LoginData();

			Wrapper.DeviceStorage.LoadSettings(appStorage);

			Fill();
		}

		/// <summary>
		/// The chained constructor has already run Fill, which put the decrypted password into the
		/// field-initialized PasswordBox; the box passed here gets it only when Init calls
		/// FillActDevice.
		/// </summary>
		public LoginHandler(AppStorage appStorage, Button loginButton, PasswordBox passwordBox,
			TextBox serverAddressBox, TextBox userTextBox, TextBox portTextBox, CheckBox autoCheckBox) : this(appStorage)
		{
			m_LoginButton = loginButton;
			m_PasswordBox = passwordBox;
			m_ServerAddressBox = serverAddressBox;
			m_UserTextBox = userTextBox;
			m_PortTextBox = portTextBox;
			m_AutoCheckBox = autoCheckBox;

			m_AuthFailed = false;

			SetEvents();
		}

		void SetEvents()
		{
			// Return in any of the five inputs runs the same path as a button click, through
			// m_PasswordBox_KeyDown.
			m_LoginButton.Click += m_LoginButton_Click;

			m_PasswordBox.KeyDown += m_PasswordBox_KeyDown;
			m_ServerAddressBox.KeyDown += m_PasswordBox_KeyDown;
			m_UserTextBox.KeyDown += m_PasswordBox_KeyDown;
			m_PortTextBox.KeyDown += m_PasswordBox_KeyDown;
			m_AutoCheckBox.KeyDown += m_PasswordBox_KeyDown;
		}

		/// <summary>
		/// Passes null sender and args, which m_LoginButton_Click does not read.
		/// </summary>
		private void m_PasswordBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Return)
				m_LoginButton_Click(null, null);
		}

		public void AuthenticationFailed()
		{
			m_AuthFailed = true;
		}

		public void OnDevicesImported()
		{
		}

		/// <summary>
		/// Reloads the controls from ChosenDeviceConnection, then focuses the password with its
		/// text selected if AuthenticationFailed was called, otherwise the server address; the flag
		/// is cleared so only the next Init reacts to it.
		/// </summary>
		public void Init()
		{
			FillActDevice();

			if(m_AuthFailed)
			{
				m_PasswordBox.SelectAll();
				m_PasswordBox.Focus();

				m_AuthFailed = false;
			}
			else
				m_ServerAddressBox.Focus();
		}

		/// <summary>
		/// Both Logged and Exit persist the current values with login false, so the password is
		/// stored only when AutoStart is set.
		/// </summary>
		public void Logged()
		{
			SaveActDevice(false);
		}

		public void Exit()
		{
			SaveActDevice(false);
		}

		public void LoginInfoEvent(LoginState state, object value)
		{
			// Nothing is raised if no handler is subscribed to LoginInfoEventChanged, because the
			// event is checked for null.
			if(LoginInfoEventChanged != null)
				LoginInfoEventChanged(state);
		}

		public DevicePref ChosenDevice { get; set; }

		public DeviceConnection ChosenDeviceConnection { get; set; }

		public bool ChosenIsOnline { get; set; }

		public bool RememberPasswordFromAuth { get; set; }

		public Button m_LoginButton = new Button();
		PasswordBox m_PasswordBox = new PasswordBox();
		TextBox m_ServerAddressBox = new TextBox();
		TextBox m_UserTextBox = new TextBox();
		TextBox m_PortTextBox = new TextBox();
		CheckBox m_AutoCheckBox = new CheckBox();

		/// <summary>
		/// The recursive call ends because CreateDefaultDevice adds a device, so the second pass
		/// takes the else branch and chooses device 0, connection 0.
		/// </summary>
		void Fill()
		{
			if(DeviceStorage.m_MainDeviceGroup.m_Devices.Count == 0)
			{
				CreateDefaultDevice();

				Fill();
			}
			else
			{
				ChosenDevice = DeviceStorage.m_MainDeviceGroup.m_Devices[0];
				ChosenDeviceConnection = ChosenDevice.m_Connections[0];
				ChosenIsOnline = true;

				FillActDevice();
			}
		}

		void FillActDevice()
		{
			Data.Login = ChosenDeviceConnection.m_Username;
			// Stored passwords are encrypted, so they are decrypted for display and encrypted
			// again in SaveActDevice and SetActDevice.
			m_PasswordBox.Password = DeviceStorage.DecryptString(ChosenDeviceConnection.m_Password);
			Data.AutoStart = ChosenDeviceConnection.m_AutoLogin == DbMode.True;
			Data.ServerAddress = ChosenDeviceConnection.m_Address;
			Data.Port = ChosenDeviceConnection.m_Port;
		}

		/// <summary>
		/// Builds a device with one connection to localhost on DefaultPort, an empty user name and
		/// an encrypted empty password, adds it to the main group and saves the settings.
		/// </summary>
		void CreateDefaultDevice()
		{
			DevicePref pref = DeviceStorage.GetDefaultDevice(DefaultName,
				DeviceStorage.GetFirstPossibleDeviceStorage(m_AppStorage.GetDataPath(), "Device"));
			DeviceConnection conn = DeviceStorage.GetDefaultConnection(DefaultName, DefaultPort, "");
			conn.m_Trace = DeviceTrace.Disabled;
			pref.m_Connections.Add(conn);
			conn.m_Trace = DeviceTrace.Disabled;
			conn.m_Username = "";
			conn.m_Password = DeviceStorage.EncryptString("");
			conn.m_UsePassw = true;
			conn.m_Address = "localhost";
			DeviceStorage.m_MainDeviceGroup.m_Devices.Add(pref);
			DeviceStorage.SaveSettings(m_AppStorage);
		}

		/// <summary>
		/// With login true, the typed password is kept encrypted in memory but nothing is written
		/// to storage. With login false, settings are saved and the password is kept only if
		/// AutoStart is on. For example, AutoStart off on Exit stores the encryption of "".
		/// </summary>
		void SaveActDevice(bool login)
		{
			// Always writes to device 0, connection 0, the same entry Fill chooses, so callers
			// rely on that entry existing.
			var conn = DeviceStorage.m_MainDeviceGroup.m_Devices[0].m_Connections[0];
			conn.m_Username = Data.Login;
			conn.m_AutoLogin = Data.AutoStart ? DbMode.True : DbMode.False;
			conn.m_Address = Data.ServerAddress;
			conn.m_Port = Data.Port;
			if(login || conn.m_AutoLogin == DbMode.True)
				conn.m_Password = DeviceStorage.EncryptString(m_PasswordBox.Password);
			else
				conn.m_Password = DeviceStorage.EncryptString("");
			ChosenDeviceConnection = conn;

			if(!login)
				DeviceStorage.SaveSettings(m_AppStorage);
		}

		/// <summary>
		/// Unlike SaveActDevice, forces auto login on, takes the password from Data.Password rather
		/// than the PasswordBox, and always saves the settings.
		/// </summary>
		public void SetActDevice()
		{
			var conn = DeviceStorage.m_MainDeviceGroup.m_Devices[0].m_Connections[0];
			conn.m_Username = Data.Login;
			conn.m_AutoLogin = DbMode.True;
			conn.m_Address = Data.ServerAddress;
			conn.m_Port = Data.Port;
			conn.m_Password = DeviceStorage.EncryptString(Data.Password);
			ChosenDeviceConnection = conn;

			DeviceStorage.SaveSettings(m_AppStorage);
		}

		/// <summary>
		/// LoginPerformed subscribers run before the settings are copied and WrapperMain.Login is
		/// called.
		/// </summary>
		void m_LoginButton_Click(object sender, RoutedEventArgs e)
		{
			OnLoginPerformed();
			Login(this);
		}

		/// <summary>
		/// Copies the control values into the stored connection without saving them, then starts
		/// the wrapper login.
		/// </summary>
		public static void Login(LoginHandler hnd)
		{
			hnd.SaveActDevice(true);
			Wrapper.WrapperMain.Login();
		}

		protected virtual void OnLoginPerformed()
		{
			if(LoginPerformed != null)
				LoginPerformed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Every operation stores its arguments and callbacks in static fields that the completion
	/// handlers read, so a new add or delete started before the previous one completes replaces
	/// that state.
	/// </summary>
	public class PlaylistUtils
	{
		static string m_NewEffectFileName = null;
		static decimal m_PlayListId = -1;
		static decimal m_SessionId = -1;
		static bool m_AddSessionSource;
		static WrapperBoolDel m_Done;
		static bool m_ShowErrorDialogs;
		static WrapperVoidDel m_DeleteDone;

		/// <summary>
		/// On a header parse failure with showErrors set, only the dialog is shown and done is not
		/// called; without showErrors done(false) is reported. A file that parses but has a null or
		/// empty name produces neither a script call nor a callback.
		/// </summary>
		public static void AddFileToPlayList(string fileName, decimal playListId, decimal sessionId, bool addSessionSource, WrapperBoolDel done, bool showErrors)
		{
			m_ShowErrorDialogs = showErrors;
			CommonUtils.Mp3Header hdr = null;
			m_PlayListId = playListId;
			m_AddSessionSource = addSessionSource;

			m_SessionId = sessionId;
			m_Done = done;

			if(CommonUtils.Mp3HeaderParser.Parse(fileName, ref hdr))
			{
				if(!string.IsNullOrEmpty(fileName))
				{
					m_NewEffectFileName = fileName;

					// The playlist's current files are fetched first so GetEffectsFromPlayListDone
					// can reject a file name already present.
					Wrapper.DbXmlExecutor.Execute("GetFilesFromPlayList", GetEffectsFromPlayListDone, playListId);
				}
			}
			else
			{
				if(m_ShowErrorDialogs)
				{
					string remarksHeader = CommonUtils.National.GetText("EFFECT_LIST_ADD_ITEM_ERROR_REMARKS_HEADER_PARSE");
					ErrorDialog.Show(false, CommonUtils.National.GetText("COMMON_APP_NAME") + " : " + CommonUtils.National.GetText("COMMON_ERROR"), CommonUtils.National.GetText("EFFECT_LIST_ADD_ITEM_ERROR_HEADER"), string.Format(remarksHeader, fileName), null, false);
				}
				else
				{
					Done(false);
				}
			}
		}

		/// <summary>
		/// A null task or a missing PlayListFiles result ends the chain without calling done.
		/// </summary>
		private static void GetEffectsFromPlayListDone(Wrapper.DbXmlTask task)
		{
			if (task == null)
				return;

			DbXmlDataRow dbPlaylistFiles = task.GetVar("PlayListFiles", true) as DbXmlDataRow;

			if (dbPlaylistFiles != null)
			{
				for (int i = 0; i < dbPlaylistFiles.Length; i++)
				{
					// The comparison is exact and case-sensitive on the pFileName column.
					if (dbPlaylistFiles.GetRow(i)["pFileName"].ToString() == m_NewEffectFileName)
					{
						if(m_ShowErrorDialogs)
						{
							string remarksHeader = CommonUtils.National.GetText("EFFECT_LIST_ADD_ITEM_ERROR_REMARKS");
							ErrorDialog.Show(false, CommonUtils.National.GetText("COMMON_APP_NAME") + " : " + CommonUtils.National.GetText("COMMON_ERROR"), CommonUtils.National.GetText("EFFECT_LIST_ADD_ITEM_ERROR_HEADER"), string.Format(remarksHeader, m_NewEffectFileName), null, true);
						}
						else
						{
							Done(false);
						}

						// Returns after the first match, so the add script is not run for a
						// duplicate.
						return;
					}
				}

				// The file name is not sent to the script; EffectAddedToPlayListDone writes it
				// into the returned row afterwards.
				Wrapper.DbXmlExecutor.Execute("AddFileSourceToPlayList", EffectAddedToPlayListDone, m_SessionId, m_PlayListId, m_AddSessionSource);
			}
		}

		private static void EffectAddedToPlayListDone(Wrapper.DbXmlTask task)
		{
			if (task == null)
				return;

			// Assigns the remembered file name into the first returned row, then reports true
			// whether or not a row came back; a null task ends the chain without calling done.
			DbXmlDataRow dbPlayListFileRow = task.GetVar("PlayListFileRow", true) as DbXmlDataRow;

			if (dbPlayListFileRow != null)
			{
				dbPlayListFileRow.GetRow(0)["pFileName"] = m_NewEffectFileName;
			}

			Done(true);
		}

		static void Done(bool val)
		{
			if(m_Done != null)
				m_Done(val);
		}

		/// <summary>
		/// select is passed to the script unchanged, and done is called whatever the task contains,
		/// including null.
		/// </summary>
		public static void DeleteFilesFromPlaylist(string select, WrapperVoidDel done)
		{
			m_DeleteDone = done;

			Wrapper.DbXmlExecutor.Execute("DeleteFilesFromPlayList", DeleteFilesFromPlaylistDone, select);
		}

		private static void DeleteFilesFromPlaylistDone(Wrapper.DbXmlTask task)
		{
			if(m_DeleteDone != null)
				m_DeleteDone();
		}

		/// <summary>
		/// RenamePlaylist and DeletePlaylist pass a null callback, so their callers get no
		/// completion notice.
		/// </summary>
		public static void RenamePlaylist(decimal playlistId, string newName)
		{
			Wrapper.DbXmlExecutor.Execute("RenamePlayList", null, playlistId, newName);
		}

		public static void DeletePlaylist(decimal playlistId, decimal sessionId)
		{
			Wrapper.DbXmlExecutor.Execute("DeletePlayList", null, playlistId, sessionId);
		}

		/// <summary>
		/// Null or empty input calls commandsDone with null and runs no script; otherwise the ids
		/// are copied into a DbXmlArray sized to their count.
		/// </summary>
		public static void InitPlaylistCommands(decimal[] playlistIds, decimal sessionId, decimal userId, DbXmlTaskDone commandsDone)
		{
			if ((playlistIds == null) || (playlistIds.Length == 0))
			{
				if(commandsDone != null)
					commandsDone(null);

				return;
			}

			DbXmlArray parameter = new DbXmlArray(playlistIds.Length);

			foreach(decimal playListId in playlistIds)
				parameter.Add(playListId);

			Wrapper.DbXmlExecutor.Execute("InitPlaylistCommands", commandsDone, parameter, sessionId, userId);
		}
	}

	public class SessionUtils
    {
		static DbXmlTaskDone m_PrepareDoneDel = null;

		public static void PrepareSessionsDbData(DbXmlTaskDone prepareDone, string mode, decimal userId,
			decimal virtualInputId, string selectedMicName, decimal selectedMicId,
			string selectedListeningName, decimal selectedListeningId, decimal selectedListeningVolume,
			decimal panelDelay, bool createSourcesForPlayListItems)
		{
			// Kept in a static field so PrepareDone can forward the task, and a later call
			// replaces it.
			m_PrepareDoneDel = prepareDone;

			// The script gets createSourcesForPlayListItems before panelDelay, an order that
			// differs from this method's parameter list.
			Wrapper.DbXmlExecutor.Execute("PrepareSession", PrepareDone, mode, userId, virtualInputId,
				selectedMicName, selectedMicId, selectedListeningName, selectedListeningId, selectedListeningVolume,
				createSourcesForPlayListItems, panelDelay);
		}

		public static void InitPlaylist(WrapperDecimalDel createDone, decimal sessionId, decimal userId, string name)
		{
			// The callback receives -1 when the task is null or has no PlaylistId. The name is
			// prefixed with the user id, so user 12 and name "Main" send "12Main".
			Wrapper.DbXmlExecutor.Execute("InitPlaylist",
				(DbXmlTaskDone)(task =>
				{
                	decimal id = -1;

                	if (task != null)
                	{
                		object obj = task.GetVar("PlaylistId", true);

                		if (obj != null)
                			id = (decimal) obj;
                	}

                	if (createDone != null)
                		createDone(id);
				}),
				sessionId, userId, userId.ToString() + name);
		}

		public static void DeactivateSessions(DbXmlTaskDone DeactivateDone)
		{
			Wrapper.DbXmlExecutor.Execute("DeactivateSessions", DeactivateDone);
		}

		private static void PrepareDone(Wrapper.DbXmlTask task)
		{
			if (m_PrepareDoneDel != null)
				m_PrepareDoneDel(task);
		}
	}
	
	public static class Main
	{
		public enum TimeFormat
		{
			Elapsed,
			Remaining
		}

		public const int CDRI_SND_MAX_VOLUME = 4096;

		static Main()
		{
		}

		public static void Init()
		{
			// Registers the four script resources under the names the executor knows them by,
			// which Init must do before any of the helpers above run a script.
			Wrapper.DbXmlExecutor.AddResource("MainDbUtils", Resources.MainDbUtils);
			Wrapper.DbXmlExecutor.AddResource("SessionsDbUtils", Resources.SessionsDbUtils);
			Wrapper.DbXmlExecutor.AddResource("PlaylistDbUtils", Resources.PlaylistDbUtils);
			Wrapper.DbXmlExecutor.AddResource("DestinationsDbUtils", Resources.DestinationsDbUtils);
			// Their scripts call the session and playlist functions of NetSpkSharedResources.
			NetSpkSharedResources.XmlFunctionsManager.Initialize();
		}

		public delegate void GetActualAuthorizedUserDoneDel(string userName, decimal userId);
		static GetActualAuthorizedUserDoneDel m_GetActualAuthorizedUserDone;

		public static void GetActualAuthorizedUser(string actualUser, GetActualAuthorizedUserDoneDel done)
		{
			m_GetActualAuthorizedUserDone = done;
			Wrapper.DbXmlExecutor.Execute("GetActualAuthorizedUser", AuthorizedDone, actualUser);
		}

		/// <summary>
		/// A null task gives a null name and id -1. Otherwise both variables are read and cast
		/// directly. The stored callback is invoked without a null check, so
		/// GetActualAuthorizedUser must have set it.
		/// </summary>
		private static void AuthorizedDone(Wrapper.DbXmlTask task)
		{
			string userName = task == null ? null : ((object)task.GetVar("pName", true)).ToString();
			decimal userId = task == null ? -1 : (decimal)task.GetVar("Id", true);

			m_GetActualAuthorizedUserDone(userName, userId);
		}

		public static void UserNotFound(string userName)
		{
			ErrorDialog.Show(false, CommonUtils.National.GetText("COMMON_APP_NAME") + " : " + CommonUtils.National.GetText("COMMON_ERROR"), CommonUtils.National.GetText("LOGIN_ERROR_NO_USER"),
				string.Format(CommonUtils.National.GetText("LOGIN_ERROR_NO_USER_CORRESPONDING_TO_LOGIN"), userName), null, false);
		}

		/// <summary>
		/// Durations below 1 ms give "". Elapsed shows position/total, so 65000 and 185000 give
		/// "01:05/03:05", while Remaining gives "02:00". Minutes are not wrapped into hours, and an
		/// unknown format returns "".
		/// </summary>
		public static string GetHeaderTime(decimal duration, decimal actFilePos, TimeFormat timeFormat)
		{
			if(duration < 1)
				return "";

			string ret = "";

			if(timeFormat == TimeFormat.Elapsed)
			{
				// Convert.ToInt32 rounds a decimal to the nearest integer with ties to even, so
				// 1500 ms shows as 00:02 and 2500 ms also as 00:02.
				int sec = Convert.ToInt32(actFilePos / 1000);
				int min = sec / 60;
				sec = sec % 60;

				ret = string.Format("{0:D2}:{1:D2}", min, sec);

				sec = Convert.ToInt32(duration / 1000);
				min = sec / 60;
				sec = sec % 60;

				ret = ret + string.Format("/{0:D2}:{1:D2}", min, sec);
			}
			else if(timeFormat == TimeFormat.Remaining)
			{
				int sec = Convert.ToInt32((duration - actFilePos) / 1000);
				int min = sec / 60;

				sec = sec % 60;

				ret = string.Format("{0:D2}:{1:D2}", min, sec);
			}

			return ret;
		}

		/// <summary>
		/// Negative input gives "", zero gives "00:00", and 3700000 ms gives "61:40", because
		/// minutes are not capped.
		/// </summary>
		public static string GetTime(decimal ms)
		{
			if(ms < 0)
				return "";

			int sec = Convert.ToInt32(ms / 1000);
			int min = sec / 60;
			sec = sec % 60;

			return string.Format("{0:D2}:{1:D2}", min, sec);
		}
	}

	public class NetSpkProgram
	{
		/// <summary>
		/// Uses the built-in splash image with dim gray for the application name.
		/// </summary>
		private static SplashScreen ShowSplash(string appName)
		{
			return ShowSplash(appName, Resources.splash_screen, Color.DimGray);
		}

		private static SplashScreen ShowSplash(string appName, Image splash, Color applicationNameColor)
		{
			// The title shows the application name followed by NnlibVersions.RelVersion.
			SplashScreen splashScreen = new SplashScreen(appName + " - Version: " + NnlibVersions.RelVersion, splash, applicationNameColor);

			splashScreen.Show();
			splashScreen.Activate();
			splashScreen.Focus();
			splashScreen.Invalidate();

			return splashScreen;
		}

		private static SplashScreen ShowSplash(string appName, Image splash, Color applicationNameColor, int x, int y)
		{
			SplashScreen splashScreen = new SplashScreen(appName + " - Version: " + NnlibVersions.RelVersion, splash, applicationNameColor, x, y);

			splashScreen.Show();
			splashScreen.Activate();
			splashScreen.Focus();
			splashScreen.Invalidate();

			return splashScreen;
		}

		/// <summary>
		/// The splash is always shown first; the local configuration form closes it when it shows.
		/// Callers get it through the ref parameter so they can close it.
		/// </summary>
		public static bool CheckRunLocal(string appName, ref SplashScreen splashScreen, Type mainFormType, ref bool localConfig)
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

			splashScreen = ShowSplash(appName);

			// Index 0 holds the program path, so a length above 1 means real arguments were given;
			// the scan still checks every entry.
			string[] args = Environment.GetCommandLineArgs();

			if (args.Length > 1)
			{
				foreach (string arg in args)
					if (arg == "-localConfig")
					{
						localConfig = true;
						break;
					}
			}

			// localConfig is a ref parameter, so a caller that passes true runs the local form
			// even without the switch.
			if (localConfig)
			{
				// mainFormType must have a public parameterless constructor and derive from
				// System.Windows.Forms.Form, or the cast below throws.
				System.Reflection.ConstructorInfo constructor = mainFormType.GetConstructor(new Type[] { });
				if (constructor == null)
				{
					throw new SystemException("Type '{0}' has not no parametric constructor.");
				}
				System.Windows.Forms.Form form = (System.Windows.Forms.Form)(constructor.Invoke(new object[] { }));
				// A ref parameter cannot be captured by an anonymous method, so the splash is
				// copied to a local before the Shown handler uses it.
				SplashScreen splash = splashScreen;
				form.Shown += delegate { splash.Close(); };
				// Application.Run blocks until the form closes, and only then does the method
				// return true.
				System.Windows.Forms.Application.Run(form);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shows the given image at x, y. Unlike the shorter overload, no handler closes the splash
		/// when the local form appears; it reaches the caller only through the ref parameter.
		/// </summary>
		public static bool CheckRunLocal(string appName, Image splash, Color applicationNameColor, ref SplashScreen splashScreen, Type mainFormType, ref bool localConfig, int x, int y)
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

			splashScreen = ShowSplash(appName, splash, applicationNameColor, x, y);

			string[] args = Environment.GetCommandLineArgs();

			if (args.Length > 1)
			{
				foreach (string arg in args)
					if (arg == "-localConfig")
					{
						localConfig = true;
						break;
					}
			}

			if (localConfig)
			{
				System.Reflection.ConstructorInfo constructor = mainFormType.GetConstructor(new Type[] { });
				if (constructor == null)
				{
					throw new SystemException("Type '{0}' has not no parametric constructor.");
				}
				// Blocks until the local configuration form closes, then returns true so the
				// caller can skip normal startup.
				System.Windows.Forms.Application.Run((System.Windows.Forms.Form)(constructor.Invoke(new object[] { })));
				return true;
			}

			return false;
		}
	}
}
