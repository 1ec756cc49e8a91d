/*
 * Lays out a 22-pixel row: a 16×16 system icon at the left, a label that shortens long text with
 * an ellipsis and stretches with the row, and a flat "x" button docked to the right. The Icon
 * property turns the chosen IconType into a system icon bitmap, and Text reads and writes the
 * label. Clicking the label raises Action. Clicking the button sets Show to false on the
 * configuration item, if one was given, and then raises EventClosed. The row doesn't remove
 * itself; that is left to the event's handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeDex.Common.Messages
{
    /// <summary>
    /// One line of the events panel: an icon, a text the user can click (Action) and a close
    /// button (EventClosed). Closing hides the event until it occurs again.
    /// </summary>
    public class EventItem : UserControl
    {
        public enum IconType
        {
            Exclamation,
            Warning,
            Information
        }

        public readonly EventItemType m_EventType;
        public Label label1;

        /// <summary>
        /// This may be null, in which case closing only raises EventClosed.
        /// </summary>
        private readonly EventsConfigurationItem m_Configuration;
        private readonly PictureBox m_Icon;
        private readonly Button m_Close;
        private IconType m_IconType;

        /// <summary>
        /// Raised when the user clicks the text.
        /// </summary>
        public event EventHandler Action;
        /// <summary>
        /// Raised after the user closed the item.
        /// </summary>
        public event EventHandler EventClosed;

        public EventItem(EventItemType eventType, EventsConfigurationItem configuration)
        {
            m_EventType = eventType;
            m_Configuration = configuration;

            Height = 22;
            m_Icon = new PictureBox();
            m_Icon.Size = new Size(16, 16);
            m_Icon.Location = new Point(3, 3);
            m_Icon.SizeMode = PictureBoxSizeMode.StretchImage;

            m_Close = new Button();
            m_Close.Text = "x";
            m_Close.FlatStyle = FlatStyle.Flat;
            m_Close.FlatAppearance.BorderSize = 0;
            m_Close.Size = new Size(18, 18);
            m_Close.Dock = DockStyle.Right;
            m_Close.Click += Close_Click;

            label1 = new Label();
            label1.AutoEllipsis = true;
            label1.Cursor = Cursors.Hand;
            label1.Location = new Point(22, 4);
            label1.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            // The 44 pixels leave room for the icon (the label starts at 22) and the close button,
            // and the right anchor keeps that gap when the row is resized. At the default width of
            // 150, the label starts 106 pixels wide.
            label1.Width = Width - 44;
            label1.Click += Label_Click;

            Controls.Add(label1);
            Controls.Add(m_Icon);
            Controls.Add(m_Close);
            // The field already holds Information by default, but only the setter loads a bitmap,
            // so it is set here to show an icon from the start.
            Icon = IconType.Information;
        }

        /// <summary>
        /// The label that shows the text (for tool tips).
        /// </summary>
        public Control TextLabel
        {
            get { return label1; }
        }

        public override string Text
        {
            get { return label1.Text; }
            set { label1.Text = value; }
        }

        public IconType Icon
        {
            get { return m_IconType; }
            set
            {
                m_IconType = value;
                // Any value other than Exclamation or Warning shows the Information icon.
                Icon icon = value == IconType.Exclamation ? SystemIcons.Exclamation
                    : value == IconType.Warning ? SystemIcons.Warning : SystemIcons.Information;
                m_Icon.Image = icon.ToBitmap();
            }
        }

        private void Label_Click(object sender, EventArgs e)
        {
            // The event is raised with the item itself as sender, not the label, so handlers can
            // read m_EventType from it.
            if (Action != null)
                Action(this, EventArgs.Empty);
        }

        private void Close_Click(object sender, EventArgs e)
        {
            // The configuration is changed before the handlers run, so they already see Show as
            // false.
            if (m_Configuration != null)
                m_Configuration.Show = false;
            if (EventClosed != null)
                EventClosed(this, EventArgs.Empty);
        }
    }
}
