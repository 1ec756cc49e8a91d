/*
 * WinForms row for a destination with a mute toggle, a trash button and a name label. Callers
 * attach click handlers through write-only properties and can set the mute state without firing
 * the mute handler.
 */
using System;
using System.Windows.Forms;
using System.Data;

using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.Sessions {
    public partial class DestinationControl : UserControl {
        private bool isGroup;
        private EventHandler muteClick;

        public DestinationControl(bool isGroup) {
            this.isGroup = isGroup;
            InitializeComponent();
            // Both buttons carry this control in Tag, so shared handlers can find it from sender.
            button1.Tag = this;            
            threeStateButton1.Tag = this;
        }

        [System.ComponentModel.Browsable(true)]
        public EventHandler CrossClick {
            set {
                // Each assignment adds another handler, and none is ever removed.
                button1.Click += value;
            }
        }

        
        [System.ComponentModel.Browsable(true)]
        public EventHandler MuteClick {
            set {
                muteClick = value;

                threeStateButton1.CheckedChanged += muteClick;                
            }            
        }
        
        public bool MuteChecked {
	        get { return threeStateButton1.Checked; }
	        set {
                // Detaching the most recently assigned mute handler around the change keeps
                // programmatic updates from firing it.
                threeStateButton1.CheckedChanged -= muteClick;
                threeStateButton1.Checked = value;
                threeStateButton1.CheckedChanged += muteClick;
            }
        }

        public bool IsGroup {
            get { return isGroup; }
        }

        public decimal Id {
            get {
                // Expects the control's own Tag to hold a destination DataRow.
                return (decimal)((DataRow)Tag)[SDIndices.Id];
            }
        }     

        public string Text {
            get {
                return label1.Text;
            }
            set {
                label1.Text = value;
                // Hides the inherited Text. The label is resized to its preferred size with the
                // width bound widened by 20, so a width of 100 becomes a bound of 120.
                label1.Size =
                    label1.GetPreferredSize(new System.Drawing.Size(
                        label1.Size.Width+20
                        , label1.Size.Height));
            }
        }

        private void button1_MouseEnter(object sender, EventArgs e) {
            button1.BackgroundImage = ZaldeDex.Properties.Resources.Trash_over_16;
        }

        private void button1_MouseLeave(object sender, EventArgs e) {
            button1.BackgroundImage = ZaldeDex.Properties.Resources.Trash_16;
        }
    }
}
