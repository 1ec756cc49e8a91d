using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZaldeDex.Common;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Windows Forms panel of one session: its name (label1; DbControlMapperSession writes a
    /// changed name to the session row), priority and channel, and its pots in flowLayoutPanel1
    /// (the master pot first). It keeps the pots that are selected in SelectedPots and tells its
    /// selection through SelectChange.
    /// </summary>
    public class SessionProp : UserControl
    {
        public delegate void SelectChangeEventHandler(SessionProp sessionProp, bool newValue);

        /// <summary>
        /// Raised when Selected changes, before it takes the new value.
        /// </summary>
        public event SelectChangeEventHandler SelectChange;

        /// <summary>
        /// Raised when a pot of this session is selected or deselected.
        /// </summary>
        public event EventHandler SelectedPotsChanged;

        public Label label1;
        public NumericUpDown priority;
        public NumericUpDown channel;
        public FlowLayoutPanel flowLayoutPanel1;
        private Label priorityLabel;
        private Label channelLabel;
        private Panel header;

        private bool m_selected;
        private readonly LinkedList<SessionPot> m_selectedPots = new LinkedList<SessionPot>();

        public SessionProp()
        {
            InitializeComponent();
            Cfg = new SessionPropConfig();
        }

        public SessionPropConfig Cfg { get; set; }

        public bool Freeride { get; set; }

        public MasterPot MasterPot { get; set; }

        public LinkedList<SessionPot> SelectedPots
        {
            get { return m_selectedPots; }
        }

        public bool Selected
        {
            get { return m_selected; }
            set
            {
                if (m_selected == value)
                    return;
                if (SelectChange != null)
                    SelectChange(this, value);
                m_selected = value;
                BackColor = m_selected ? Color.FromArgb(9, 157, 220) : Color.FromArgb(160, 160, 160);
            }
        }

        /// <summary>
        /// Shows or hides the pots.
        /// </summary>
        public bool Expand
        {
            get { return flowLayoutPanel1.Visible; }
            set { flowLayoutPanel1.Visible = value; }
        }

        public void AddPot(SessionPot pot)
        {
            pot.SessionProp = this;
            pot.SelectionChanged += pot_SelectionChanged;
            flowLayoutPanel1.Controls.Add(pot);
        }

        void pot_SelectionChanged(SessionPot sessionPot, bool newValue)
        {
            if (newValue)
            {
                if (!m_selectedPots.Contains(sessionPot))
                    m_selectedPots.AddLast(sessionPot);
            }
            else
            {
                m_selectedPots.Remove(sessionPot);
            }
            if (SelectedPotsChanged != null)
                SelectedPotsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes the panel out of its parent and disposes it (the session row was deleted).
        /// </summary>
        public void RemoveControl()
        {
            if (Parent != null)
                Parent.Controls.Remove(this);
            Dispose();
        }

        /// <summary>
        /// Asks for a new name at the name label. An empty name, a cancel or a name another
        /// session already has keeps the old one.
        /// </summary>
        public void RenameSession()
        {
            string name = label1.Text;
            if (!TextEditDlg.GetTextFromUser(ref name, label1.PointToScreen(Point.Empty), label1.Size) || string.IsNullOrEmpty(name) || name == label1.Text)
                return;
            string filter = string.Format("{0} <> {1}", Constants.ELLELIX_SEST_SESSIONS.SessionId.ColumnName, Cfg.id);
            if (Utils.NameExists(name, "ELLELIX_SEST_SESSIONS", "pName", filter))
            {
                MessageBox.Show(string.Format(CommonUtils.National.GetText("DLG_NAME_ALREADY_EXISTS"), name));
                return;
            }
            Cfg.name = name;
            label1.Text = name;
        }

        /// <summary>
        /// Writes the current layout into Cfg: pots shown, pot order (master pot excluded) and the
        /// extended pots (bit j + 1 for the j-th pot).
        /// </summary>
        public void UpdateCfg()
        {
            Cfg.expanded = Expand;
            Cfg.potOrder.Clear();
            Cfg.expandedPotsFlag = 0;
            int j = 0;
            foreach (Control c in flowLayoutPanel1.Controls)
            {
                SessionPot pot = c as SessionPot;
                if (pot == null || pot == MasterPot || pot.Cfg == null)
                    continue;
                Cfg.potOrder.Add(pot.Cfg.sessionSourceId);
                Cfg.ExpandPot(++j, pot.ExpandState == SessionPot.ExpandType.Extended);
            }
        }

        /// <summary>
        /// Keyboard action: toggles the mute of the session's master pot (on key-up, so one press
        /// toggles once).
        /// </summary>
        public static void MuteSession(SessionProp target, UIActionDelegateArgs arg)
        {
            if ((arg as SessionKeyArgs).keyUp && target.MasterPot != null)
                target.MasterPot.mute.Checked = !target.MasterPot.mute.Checked;
        }

        private void InitializeComponent()
        {
            this.header = new Panel();
            this.label1 = new Label();
            this.priorityLabel = new Label();
            this.priority = new NumericUpDown();
            this.channelLabel = new Label();
            this.channel = new NumericUpDown();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.priority)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel)).BeginInit();
            this.header.SuspendLayout();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(4, 6);
            this.label1.Name = "label1";
            //
            // priorityLabel
            //
            this.priorityLabel.AutoSize = true;
            this.priorityLabel.Location = new Point(160, 6);
            this.priorityLabel.Tag = "SESS_PRIORITY";
            //
            // priority
            //
            this.priority.Location = new Point(220, 3);
            this.priority.Minimum = 1;
            this.priority.Maximum = 255;
            this.priority.Size = new Size(50, 20);
            this.priority.Name = "priority";
            //
            // channelLabel
            //
            this.channelLabel.AutoSize = true;
            this.channelLabel.Location = new Point(280, 6);
            this.channelLabel.Tag = "SESS_CHANNEL";
            //
            // channel
            //
            this.channel.Location = new Point(340, 3);
            this.channel.Minimum = 1;
            this.channel.Maximum = 255;
            this.channel.Size = new Size(50, 20);
            this.channel.Name = "channel";
            //
            // header
            //
            this.header.Controls.Add(this.label1);
            this.header.Controls.Add(this.priorityLabel);
            this.header.Controls.Add(this.priority);
            this.header.Controls.Add(this.channelLabel);
            this.header.Controls.Add(this.channel);
            this.header.Dock = DockStyle.Top;
            this.header.Height = 26;
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.WrapContents = false;
            //
            // SessionProp
            //
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.FromArgb(160, 160, 160);
            this.Padding = new Padding(2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.header);
            this.Name = "SessionProp";
            ((System.ComponentModel.ISupportInitialize)(this.priority)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel)).EndInit();
            this.header.ResumeLayout(false);
            this.header.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
