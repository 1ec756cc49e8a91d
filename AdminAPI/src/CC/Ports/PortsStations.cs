/*
 * Splits the area into a fixed-width terminal list on the left and station properties on the
 * right. Construction links them as a chain: this view, then the list, then the properties.
 */
namespace AdminAPI.CC.Ports
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;

    public class PortsStations : DbBasicView
    {
        private IContainer components;
        private SplitContainer splitContainer1;
        private PortsTerminalList portsTerminalList1;
        private PortsStationsProp portsStationsProp1;

        public PortsStations()
        {
            this.InitializeComponent();
            base.AddChildView(this.portsTerminalList1);
            // The properties view is a child of the list, not of this view.
            this.portsTerminalList1.AddChildView(this.portsStationsProp1);
        }

        public override void Init()
        {
            // PortId is declared as coming from the parent before base.Init runs.
            this.AddProvidedParFromParent(new string[] { "PortId" });
            base.Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.portsTerminalList1 = new PortsTerminalList();
            this.portsStationsProp1 = new PortsStationsProp();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            base.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.portsTerminalList1);
            this.splitContainer1.Panel2.Controls.Add(this.portsStationsProp1);
            this.splitContainer1.Size = new Size(0x25c, 0x1da);
            this.splitContainer1.SplitterDistance = 0xc9;
            this.splitContainer1.TabIndex = 0;
            this.portsTerminalList1.AutoScroll = true;
            this.portsTerminalList1.Dock = DockStyle.Fill;
            this.portsTerminalList1.Location = new Point(0, 0);
            this.portsTerminalList1.Name = "portsTerminalList1";
            this.portsTerminalList1.Size = new Size(0xc9, 0x1da);
            this.portsTerminalList1.TabIndex = 0;
            this.portsStationsProp1.AutoScroll = true;
            this.portsStationsProp1.Dock = DockStyle.Fill;
            this.portsStationsProp1.Location = new Point(0, 0);
            this.portsStationsProp1.Name = "portsStationsProp1";
            this.portsStationsProp1.Size = new Size(0x18f, 0x1da);
            this.portsStationsProp1.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.splitContainer1);
            base.Name = "PortsStations";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
