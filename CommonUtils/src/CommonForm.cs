/*
 * Wraps either a WinForms Form or a WPF Window, whichever the chosen constructor receives, and
 * passes each property and call to it. Every member tests m_Form first; when m_Form is null, it
 * hands over to a private Wpf* helper working on m_Window. Start position and window state are
 * translated between the two toolkits' enums, with WindowStateEnum as the shared state type.
 * Handle makes the wrapper an IWin32Window, so it can be passed as the owner of WinForms dialogs
 * for either kind of window.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace CommonUtils
{
    /// <summary>
    /// The application's main window, either a WinForms Form or a WPF Window, seen through one
    /// interface: placement, state, enabling, focus and use as a dialog owner.
    /// Every use of WPF is in its own Wpf* method, run only for a WPF window, and m_Window is an
    /// object: so the WinForms side also works where WPF is missing (Mono).
    /// </summary>
    public class CommonForm : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Toolkit-neutral window state, so callers need neither FormWindowState nor the WPF
        /// WindowState type.
        /// </summary>
        public enum WindowStateEnum
        {
            Normal,
            Minimized,
            Maximized
        }

        /// <summary>
        /// Each constructor sets only one of m_Form and m_Window; a non-null m_Form selects the
        /// WinForms path in every member.
        /// </summary>
        public Form m_Form;
        /// <summary>The WPF Window, when the main window is one.</summary>
        public object m_Window;

        public CommonForm(Form form)
        {
            m_Form = form;
        }

        public CommonForm(Window window)
        {
            m_Window = window;
        }

        /// <summary>
        /// For a WPF window the handle comes from WindowInteropHelper, which returns IntPtr.Zero
        /// until the window's native window exists, that is, before it is first shown.
        /// </summary>
        public IntPtr Handle
        {
            get { return m_Form != null ? m_Form.Handle : WpfHandle(); }
        }

        public System.Drawing.Point Location
        {
            get
            {
                if (m_Form != null)
                {
                    return m_Form.Location;
                }
                return WpfLocation();
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.Location = value;
                }
                else
                {
                    SetWpfLocation(value);
                }
            }
        }

        public System.Drawing.Size Size
        {
            get
            {
                if (m_Form != null)
                {
                    return m_Form.Size;
                }
                return WpfSize();
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.Size = value;
                }
                else
                {
                    SetWpfSize(value);
                }
            }
        }

        public FormStartPosition StartPosition
        {
            get
            {
                if (m_Form != null)
                {
                    return m_Form.StartPosition;
                }
                return WpfStartPosition();
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.StartPosition = value;
                    return;
                }
                SetWpfStartPosition(value);
            }
        }

        public WindowStateEnum WindowState
        {
            get
            {
                if (m_Form != null)
                {
                    // Any state other than maximized or minimized reads as Normal, and the setter
                    // maps back the same way, so a value read and written back is unchanged.
                    return m_Form.WindowState == FormWindowState.Maximized ? WindowStateEnum.Maximized :
                           m_Form.WindowState == FormWindowState.Minimized ? WindowStateEnum.Minimized : WindowStateEnum.Normal;
                }
                return WpfWindowState();
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.WindowState = value == WindowStateEnum.Maximized ? FormWindowState.Maximized :
                                         value == WindowStateEnum.Minimized ? FormWindowState.Minimized : FormWindowState.Normal;
                }
                else
                {
                    SetWpfWindowState(value);
                }
            }
        }

        public bool Enabled
        {
            get { return m_Form != null ? m_Form.Enabled : WpfEnabled(); }
            set
            {
                if (m_Form != null)
                {
                    m_Form.Enabled = value;
                }
                else
                {
                    SetWpfEnabled(value);
                }
            }
        }

        /// <summary>
        /// On WPF, Activate brings the window to the foreground and activates it, rather than
        /// focusing a control inside it.
        /// </summary>
        public void Focus()
        {
            if (m_Form != null)
            {
                m_Form.Focus();
            }
            else
            {
                WpfFocus();
            }
        }

        #region WPF window

        /// <summary>
        /// Every Wpf* helper goes through this cast and is reached only when m_Form is null, so the
        /// helpers rely on m_Window holding the Window passed to the second constructor.
        /// </summary>
        private Window Wpf
        {
            get { return (Window)m_Window; }
        }

        private IntPtr WpfHandle()
        {
            return new WindowInteropHelper(Wpf).Handle;
        }

        private System.Drawing.Point WpfLocation()
        {
            // WPF Left and Top are doubles in device-independent units, and the int cast
            // truncates: Left = 100.7 reads as X = 100. On a display scaled above 100 % these
            // units are also not the screen pixels that Form.Location uses.
            return new System.Drawing.Point((int)Wpf.Left, (int)Wpf.Top);
        }

        private void SetWpfLocation(System.Drawing.Point value)
        {
            Wpf.Left = value.X;
            Wpf.Top = value.Y;
        }

        private System.Drawing.Size WpfSize()
        {
            return new System.Drawing.Size((int)Wpf.Width, (int)Wpf.Height);
        }

        private void SetWpfSize(System.Drawing.Size value)
        {
            Wpf.Width = value.Width;
            Wpf.Height = value.Height;
        }

        private FormStartPosition WpfStartPosition()
        {
            switch (Wpf.WindowStartupLocation)
            {
                case WindowStartupLocation.CenterScreen: return FormStartPosition.CenterScreen;
                case WindowStartupLocation.CenterOwner: return FormStartPosition.CenterParent;
                // CenterOwner maps to CenterParent; any other startup location, including manual
                // placement, reads as Manual.
                default: return FormStartPosition.Manual;
            }
        }

        private void SetWpfStartPosition(FormStartPosition value)
        {
            switch (value)
            {
                case FormStartPosition.CenterScreen: Wpf.WindowStartupLocation = WindowStartupLocation.CenterScreen; break;
                case FormStartPosition.CenterParent: Wpf.WindowStartupLocation = WindowStartupLocation.CenterOwner; break;
                // WindowsDefaultLocation and WindowsDefaultBounds have no WPF counterpart, so they
                // are stored as Manual and read back as Manual.
                default: Wpf.WindowStartupLocation = WindowStartupLocation.Manual; break;
            }
        }

        private WindowStateEnum WpfWindowState()
        {
            return Wpf.WindowState == System.Windows.WindowState.Maximized ? WindowStateEnum.Maximized :
                   Wpf.WindowState == System.Windows.WindowState.Minimized ? WindowStateEnum.Minimized : WindowStateEnum.Normal;
        }

        private void SetWpfWindowState(WindowStateEnum value)
        {
            Wpf.WindowState = value == WindowStateEnum.Maximized ? System.Windows.WindowState.Maximized :
                              value == WindowStateEnum.Minimized ? System.Windows.WindowState.Minimized : System.Windows.WindowState.Normal;
        }

        private bool WpfEnabled()
        {
            return Wpf.IsEnabled;
        }

        private void SetWpfEnabled(bool value)
        {
            Wpf.IsEnabled = value;
        }

        private void WpfFocus()
        {
            Wpf.Activate();
        }

        #endregion
    }
}
