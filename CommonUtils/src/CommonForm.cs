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
    /// </summary>
    public class CommonForm : System.Windows.Forms.IWin32Window
    {
        public enum WindowStateEnum
        {
            Normal,
            Minimized,
            Maximized
        }

        public Form m_Form;
        public Window m_Window;

        public CommonForm(Form form)
        {
            m_Form = form;
        }

        public CommonForm(Window window)
        {
            m_Window = window;
        }

        public IntPtr Handle
        {
            get { return m_Form != null ? m_Form.Handle : new WindowInteropHelper(m_Window).Handle; }
        }

        public System.Drawing.Point Location
        {
            get
            {
                if (m_Form != null)
                {
                    return m_Form.Location;
                }
                return new System.Drawing.Point((int)m_Window.Left, (int)m_Window.Top);
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.Location = value;
                }
                else
                {
                    m_Window.Left = value.X;
                    m_Window.Top = value.Y;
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
                return new System.Drawing.Size((int)m_Window.Width, (int)m_Window.Height);
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.Size = value;
                }
                else
                {
                    m_Window.Width = value.Width;
                    m_Window.Height = value.Height;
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
                switch (m_Window.WindowStartupLocation)
                {
                    case WindowStartupLocation.CenterScreen: return FormStartPosition.CenterScreen;
                    case WindowStartupLocation.CenterOwner: return FormStartPosition.CenterParent;
                    default: return FormStartPosition.Manual;
                }
            }
            set
            {
                if (m_Form != null)
                {
                    m_Form.StartPosition = value;
                    return;
                }
                switch (value)
                {
                    case FormStartPosition.CenterScreen: m_Window.WindowStartupLocation = WindowStartupLocation.CenterScreen; break;
                    case FormStartPosition.CenterParent: m_Window.WindowStartupLocation = WindowStartupLocation.CenterOwner; break;
                    default: m_Window.WindowStartupLocation = WindowStartupLocation.Manual; break;
                }
            }
        }

        public WindowStateEnum WindowState
        {
            get
            {
                if (m_Form != null)
                {
                    return m_Form.WindowState == FormWindowState.Maximized ? WindowStateEnum.Maximized :
                           m_Form.WindowState == FormWindowState.Minimized ? WindowStateEnum.Minimized : WindowStateEnum.Normal;
                }
                return m_Window.WindowState == System.Windows.WindowState.Maximized ? WindowStateEnum.Maximized :
                       m_Window.WindowState == System.Windows.WindowState.Minimized ? WindowStateEnum.Minimized : WindowStateEnum.Normal;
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
                    m_Window.WindowState = value == WindowStateEnum.Maximized ? System.Windows.WindowState.Maximized :
                                           value == WindowStateEnum.Minimized ? System.Windows.WindowState.Minimized : System.Windows.WindowState.Normal;
                }
            }
        }

        public bool Enabled
        {
            get { return m_Form != null ? m_Form.Enabled : m_Window.IsEnabled; }
            set
            {
                if (m_Form != null)
                {
                    m_Form.Enabled = value;
                }
                else
                {
                    m_Window.IsEnabled = value;
                }
            }
        }

        public void Focus()
        {
            if (m_Form != null)
            {
                m_Form.Focus();
            }
            else
            {
                m_Window.Activate();
            }
        }
    }
}
