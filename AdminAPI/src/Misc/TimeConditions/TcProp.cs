/*
 * Properties view for a time condition: a split with TcIntervals in the fixed left panel and
 * TcCond on the right. The constructor chains them as child views, TcProp to TcIntervals to
 * TcCond. Init takes CondId from the parent view, and this happens before the base initialization
 * runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Misc.TimeConditions
{
    public class TcProp : DbBasicView
    {
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private TcCond tcCond1;
        private TcIntervals tcIntervals1;

        /// <summary>
        /// Creates a time condition properties with its subviews.
        /// </summary>
        public TcProp()
        {
            InitializeComponent();

            this.AddChildView(this.tcIntervals1);
            tcIntervals1.AddChildView(tcCond1);
        } // constructor

        public override void Init()
        {
            AddProvidedParFromParent(new string[] { "CondId" });
            base.Init ();
        } // TcProp.Init

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.tcIntervals1 = new TcIntervals();
            this.tcCond1 = new TcCond();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tcIntervals1);
            this.splitContainer1.Panel2.Controls.Add(this.tcCond1);
            this.splitContainer1.Size = new Size(604, 474);
            this.splitContainer1.SplitterDistance = 201;
            this.splitContainer1.TabIndex = 0;
            // 
            // tcIntervals1
            // 
            this.tcIntervals1.AutoScroll = true;
            this.tcIntervals1.Dock = DockStyle.Fill;
            this.tcIntervals1.Location = new Point(0, 0);
            this.tcIntervals1.Name = "tcIntervals1";
            this.tcIntervals1.Size = new Size(201, 474);
            this.tcIntervals1.TabIndex = 0;
            // 
            // tcCond1
            // 
            this.tcCond1.AutoScroll = true;
            this.tcCond1.Dock = DockStyle.Fill;
            this.tcCond1.Location = new Point(0, 0);
            this.tcCond1.Name = "tcCond1";
            this.tcCond1.Size = new Size(399, 474);
            this.tcCond1.TabIndex = 0;
            // 
            // TcProp
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TcProp";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        } // InitializeComponent
    } // TcProp
} // namespace
