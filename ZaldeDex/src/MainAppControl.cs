using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;

namespace ZaldeDex
{
    /// <summary>
    /// Application page of the main window: the main-menu buttons on the left; on the right the
    /// path of the open view (LogicStructure) above the container the navigator opens views in.
    /// The events list is below the buttons.
    /// </summary>
    public class MainAppControl : UserControl
    {
        private MainMenuButton[] m_Buttons;
        private LogicStructure m_LogicStructure = new LogicStructure();
        private Panel m_Container = new Panel();
        private Panel m_Menu = new Panel();
        private Panel m_Events = new Panel();

        public MainAppControl(string[] tags)
        {
            m_Container.Dock = DockStyle.Fill;
            m_LogicStructure.Dock = DockStyle.Top;
            m_LogicStructure.Height = 24;
            m_LogicStructure.Font = new Font(Font.FontFamily, 10, FontStyle.Bold);
            m_LogicStructure.TextAlign = ContentAlignment.MiddleLeft;
            m_Menu.Dock = DockStyle.Left;
            m_Menu.Width = 180;
            Controls.Add(m_Container);
            Controls.Add(m_LogicStructure);
            Controls.Add(m_Menu);

            m_Events.Dock = DockStyle.Fill;
            m_Events.Visible = false;
            m_Menu.Controls.Add(m_Events);
            m_Buttons = Array.ConvertAll(tags, tag => new MainMenuButton(tag));
            // Dock Top stacks the last added control on top, so the buttons are added in reverse.
            for (int i = m_Buttons.Length - 1; i >= 0; i--)
            {
                m_Menu.Controls.Add(m_Buttons[i]);
            }
        }

        public ThreeStateButton[] Buttons
        {
            get { return m_Buttons; }
        }

        public LogicStructure LogicStructure
        {
            get { return m_LogicStructure; }
        }

        /// <summary>Place of the events list below the buttons; shown only while it has events for an administrator.</summary>
        public Panel EventsPanel
        {
            get { return m_Events; }
        }

        public Control ViewContainer
        {
            get { return m_Container; }
        }
    }
}
