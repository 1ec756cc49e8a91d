/*
 * A never-shown form owns a notification icon whose context menu starts three companion programs
 * and drives a service wrapper. The constructor builds the wrapper from the style's server folder,
 * then the menu items in display order, then the icon. Each time the menu opens, UpdateItems asks
 * the service again and checks the program files, so the enabled and checked states are current.
 * Style is fetched from the factory on every access and is used from the constructor onward, so
 * the factory must already hold a tray-icon style.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ApplicationStyle;
using CommonUtils;

namespace NetSpkTrayIcon
{
    /// <summary>
    /// Hidden main window of the tray icon program. It shows the icon in the notification area
    /// with a menu that starts the panel, console and player and controls the server's Windows
    /// service through NetSpkSrvService.
    /// </summary>
    public class MainForm : Form
    {
        private NotifyIcon m_NotifyIcon;
        private ContextMenuStrip m_Menu;
        private ToolStripMenuItem m_Panel, m_Console, m_Player;
        private ToolStripMenuItem m_Start, m_Stop, m_Install, m_Uninstall, m_AutoStart;
        private ToolStripMenuItem m_About, m_Exit;
        private NetSpkSrvService m_Service;

        /// <summary>
        /// The style loaded from the *Style.dll beside ApplicationStyle.dll.
        /// </summary>
        public static ITrayIconApplicationStyle Style
        {
            // The as cast gives null instead of an exception when the loaded style is of another
            // kind, and callers then fail at their first member access.
            get { return ApplicationStyleFactoryManager.Instance.Style as ITrayIconApplicationStyle; }
        }

        public static void LoadLanguages()
        {
            // Call this before creating MainForm: menu captions are read once in the constructor
            // and are not refreshed later.
            National.LoadLanguages(Path.Combine(Application.StartupPath, "Lang.ini"));
        }

        public MainForm()
        {
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
            Text = Style.ApplicationName;

            // The wrapper receives the server folder with a directory separator appended.
            m_Service = new NetSpkSrvService(Style.ServerDirectory + Path.DirectorySeparatorChar);

            m_Menu = new ContextMenuStrip();
            // All three programs, and the icon's double click, are looked up in PanelDirectory.
            m_Panel = AddItem("TRAY_OPEN_PANEL", delegate { RunProgram(Style.PanelDirectory, Style.PanelName); });
            m_Console = AddItem("TRAY_OPEN_CONSOLE", delegate { RunProgram(Style.PanelDirectory, Style.ConsoleName); });
            m_Player = AddItem("TRAY_OPEN_PLAYER", delegate { RunProgram(Style.PanelDirectory, Style.PlayerName); });
            m_Menu.Items.Add(new ToolStripSeparator());
            m_Start = AddItem("TRAY_SERVICE_START", delegate { m_Service.Start(); });
            m_Stop = AddItem("TRAY_SERVICE_STOP", delegate { m_Service.Stop(); });
            m_Install = AddItem("TRAY_SERVICE_INSTALL", delegate { m_Service.Install(); });
            m_Uninstall = AddItem("TRAY_SERVICE_UNINSTALL", delegate { m_Service.Uninstall(); });
            // The click asks for the opposite of the current check mark; UpdateItems sets the mark
            // itself when the menu next opens.
            m_AutoStart = AddItem("TRAY_SERVICE_AUTOSTART", delegate { m_Service.SetAutoStartThroughTrayIconActions(!m_AutoStart.Checked); });
            m_Menu.Items.Add(new ToolStripSeparator());
            m_About = AddItem("TRAY_ABOUT", delegate { ShowAbout(); });
            // The icon is hidden before exit so it leaves the notification area at once instead of
            // lingering until the mouse passes over it.
            m_Exit = AddItem("TRAY_EXIT", delegate { m_NotifyIcon.Visible = false; Application.Exit(); });
            // Refreshing on Opening keeps the states right even when the service is changed
            // outside this program; the call below sets the first states.
            m_Menu.Opening += delegate { UpdateItems(); };
            UpdateItems();

            m_NotifyIcon = new NotifyIcon();
            m_NotifyIcon.Icon = SystemIcons.Application;
            m_NotifyIcon.Text = Style.ServerFullName;
            m_NotifyIcon.ContextMenuStrip = m_Menu;
            m_NotifyIcon.DoubleClick += delegate { RunProgram(Style.PanelDirectory, Style.PanelName); };
            m_NotifyIcon.Visible = true;
        }

        /// <summary>
        /// The window itself is never shown; only the notification icon is.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            // Passing false on every call keeps Application.Run from showing the form while it
            // still runs the message loop the icon needs.
            base.SetVisibleCore(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The icon and menu are in no components container, so they are disposed here;
                // disposing the icon also removes it from the notification area.
                m_NotifyIcon.Dispose();
                m_Menu.Dispose();
            }
            base.Dispose(disposing);
        }

        private ToolStripMenuItem AddItem(string textKey, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(National.GetText(textKey));
            item.Click += click;
            m_Menu.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Enables each service command by the service's state, and each program by its file.
        /// </summary>
        private void UpdateItems()
        {
            try
            {
                // Install and Uninstall depend both on whether the service is installed and on
                // whether installing is possible at all. Auto start is offered only for an
                // installed service, and the && keeps GetAutoStartFromWmi from being called
                // otherwise.
                bool installed = m_Service.IsInstalled();
                bool canInstall = m_Service.CanInstall();
                m_Start.Enabled = m_Service.CanStart();
                m_Stop.Enabled = m_Service.CanStop();
                m_Install.Enabled = !installed && canInstall;
                m_Uninstall.Enabled = installed && canInstall;
                m_AutoStart.Enabled = installed;
                m_AutoStart.Checked = installed && m_Service.GetAutoStartFromWmi();
            }
            catch (Exception ex) when (ex is NotImplementedException || ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception)
            {
                // No service manager to ask (Mono on Linux): no service command is offered.
                m_Start.Enabled = m_Stop.Enabled = m_Install.Enabled = m_Uninstall.Enabled = m_AutoStart.Enabled = false;
                m_AutoStart.Checked = false;
            }
            // Program items are enabled by whether their files exist, whatever the service query
            // gave.
            m_Panel.Enabled = File.Exists(Path.Combine(Style.PanelDirectory, Style.PanelName));
            m_Console.Enabled = File.Exists(Path.Combine(Style.PanelDirectory, Style.ConsoleName));
            m_Player.Enabled = File.Exists(Path.Combine(Style.PanelDirectory, Style.PlayerName));
        }

        private static void RunProgram(string directory, string name)
        {
            string path = Path.Combine(directory, name);
            // A missing file is ignored without a message. The working directory is the program's
            // folder, so relative paths in the started program resolve there.
            if (File.Exists(path))
            {
                ProcessStartInfo info = new ProcessStartInfo(path);
                info.WorkingDirectory = directory;
                Process.Start(info);
            }
        }

        private void ShowAbout()
        {
            // The image is disposed here, so the style must hand out an image the caller owns.
            using (Form about = new Form())
            using (Bitmap image = Style.AboutDialogImage)
            {
                about.Text = National.GetText("TRAY_ABOUT");
                about.FormBorderStyle = FormBorderStyle.FixedDialog;
                about.StartPosition = FormStartPosition.CenterScreen;
                about.MinimizeBox = about.MaximizeBox = false;
                // The height is the image plus 12-pixel margins above and below. For a 64 by 64
                // image the client area is 360 by 88, and the label starts at x 88 with width 360
                // - 64 - 36 = 260, leaving a 12-pixel right margin.
                about.ClientSize = new Size(360, image.Height + 24);
                PictureBox picture = new PictureBox();
                picture.Image = image;
                picture.SetBounds(12, 12, image.Width, image.Height);
                Label label = new Label();
                label.SetBounds(image.Width + 24, 12, 360 - image.Width - 36, image.Height);
                label.Text = Style.ServerFullName + Environment.NewLine + Style.Copyright;
                about.Controls.Add(picture);
                about.Controls.Add(label);
                about.ShowDialog();
            }
        }
    }
}
