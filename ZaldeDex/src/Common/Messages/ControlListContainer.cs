using System.Windows.Forms;

namespace ZaldeDex.Common.Messages
{
    /// <summary>
    /// A scrolling panel that stacks its items top to bottom, each as wide as the panel.
    /// </summary>
    public class ControlListContainer : UserControl
    {
        private readonly FlowLayoutPanel m_Panel;

        public ControlListContainer()
        {
            m_Panel = new FlowLayoutPanel();
            m_Panel.Dock = DockStyle.Fill;
            m_Panel.FlowDirection = FlowDirection.TopDown;
            m_Panel.WrapContents = false;
            m_Panel.AutoScroll = true;
            m_Panel.ControlAdded += (s, e) => FitWidth(e.Control);
            m_Panel.SizeChanged += (s, e) =>
            {
                foreach (Control item in m_Panel.Controls)
                    FitWidth(item);
            };
            Controls.Add(m_Panel);
        }

        /// <summary>
        /// The items in display order.
        /// </summary>
        public Control.ControlCollection Items
        {
            get { return m_Panel.Controls; }
        }

        private void FitWidth(Control item)
        {
            int width = m_Panel.ClientSize.Width - item.Margin.Horizontal;
            if (width > 0)
                item.Width = width;
        }
    }
}
