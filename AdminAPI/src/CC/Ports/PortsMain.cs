/*
 * Hosts the ports screen: a split container with a tree view in the fixed-width left panel and a
 * property view filling the right. The constructor registers the property view as a child of the
 * tree. Init hands this view's parameters to the tree and only then runs the base initialization.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;

using CommonUtils;

namespace AdminAPI.CC.Ports
{
    /// <summary>
    /// tabulka portu
    /// </summary>
    public class PortsMain : DbBasicView
    {
        SplitContainer splitContainer1;
        IContainer components;
        private PortsTree portsTree1;
        private PortsProp portsProp1;

        /// <summary>
        /// konstruktor
        /// </summary>
        public PortsMain()
        {
            InitializeComponent();
            portsTree1.AddChildView(portsProp1);
        }

        public override void Init()
        {
            // The tree receives the parameters before base.Init, so it already holds them while
            // base initialization runs.
            portsTree1.SetParameter(m_Parameter);
            portsTree1.SetGotoParameter(m_GotoParameter);
            base.Init();
        }

        private void portsTab1_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.portsTree1 = new AdminAPI.CC.Ports.PortsTree();
            this.portsProp1 = new AdminAPI.CC.Ports.PortsProp();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.portsTree1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.portsProp1);
            this.splitContainer1.Size = new System.Drawing.Size(606, 477);
            this.splitContainer1.SplitterDistance = 201;
            this.splitContainer1.TabIndex = 0;
            // 
            // portsTree1
            // 
            this.portsTree1.AutoScroll = true;
            this.portsTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portsTree1.Location = new System.Drawing.Point(0, 0);
            this.portsTree1.Name = "portsTree1";
            this.portsTree1.ShowContextMenu = true;
            this.portsTree1.Size = new System.Drawing.Size(201, 477);
            this.portsTree1.TabIndex = 0;
            // 
            // portsProp1
            // 
            this.portsProp1.AutoScroll = true;
            this.portsProp1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portsProp1.Location = new System.Drawing.Point(0, 0);
            this.portsProp1.Name = "portsProp1";
            this.portsProp1.Size = new System.Drawing.Size(401, 477);
            this.portsProp1.TabIndex = 0;
            // 
            // PortsMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.splitContainer1);
            this.Name = "PortsMain";
            this.Size = new System.Drawing.Size(606, 477);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }

}
