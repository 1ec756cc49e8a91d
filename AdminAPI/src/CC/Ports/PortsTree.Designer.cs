namespace AdminAPI.CC.Ports
{
    partial class PortsTree
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortsTree));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kopírovatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.přidatTypPortuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.regenNamesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.regenAllNamesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.rozbalitVšeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sbalitVšeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.nastavJakoDefaultIN = new System.Windows.Forms.ToolStripMenuItem();
            this.nastavJakoDefaultOut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.exportovatSeznamSIPTermin8luToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageLis = new System.Windows.Forms.ImageList(this.components);
            this.treeView1 = new CommonUtils.ExtendedTreeView();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.kopírovatToolStripMenuItem,
            this.toolStripSeparator1,
            this.přidatTypPortuToolStripMenuItem,
            this.toolStripMenuItem1,
            this.regenNamesToolStripMenuItem,
            this.regenAllNamesToolStripMenuItem,
            this.toolStripMenuItem2,
            this.rozbalitVšeToolStripMenuItem,
            this.sbalitVšeToolStripMenuItem,
            this.toolStripMenuItem3,
            this.nastavJakoDefaultIN,
            this.nastavJakoDefaultOut,
            this.toolStripMenuItem4,
            this.exportovatSeznamSIPTermin8luToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(234, 298);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.addToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.addToolStripMenuItem.Tag = "PORTS_ADD";
            this.addToolStripMenuItem.Text = "Přidat port";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.removeToolStripMenuItem.Tag = "COMMON_REMOVE";
            this.removeToolStripMenuItem.Text = "Odebrat";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.renameToolStripMenuItem.Tag = "COMMON_RENAME";
            this.renameToolStripMenuItem.Text = "Přejmenovat";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // kopírovatToolStripMenuItem
            // 
            this.kopírovatToolStripMenuItem.Name = "kopírovatToolStripMenuItem";
            this.kopírovatToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.kopírovatToolStripMenuItem.Tag = "COMMON_COPY";
            this.kopírovatToolStripMenuItem.Text = "Kopírovat";
            this.kopírovatToolStripMenuItem.Click += new System.EventHandler(this.kopírovatToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(230, 6);
            // 
            // přidatTypPortuToolStripMenuItem
            // 
            this.přidatTypPortuToolStripMenuItem.Name = "přidatTypPortuToolStripMenuItem";
            this.přidatTypPortuToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.přidatTypPortuToolStripMenuItem.Tag = "PORTS_ADD_TYPE";
            this.přidatTypPortuToolStripMenuItem.Text = "Přidat typ portu";
            this.přidatTypPortuToolStripMenuItem.Click += new System.EventHandler(this.přidatTypPortuToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(230, 6);
            // 
            // regenNamesToolStripMenuItem
            // 
            this.regenNamesToolStripMenuItem.Name = "regenNamesToolStripMenuItem";
            this.regenNamesToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.regenNamesToolStripMenuItem.Tag = "PORTS_SET_GEN_NAME";
            this.regenNamesToolStripMenuItem.Text = "regenNames";
            this.regenNamesToolStripMenuItem.Click += new System.EventHandler(this.regenNamesToolStripMenuItem_Click);
            // 
            // regenAllNamesToolStripMenuItem
            // 
            this.regenAllNamesToolStripMenuItem.Name = "regenAllNamesToolStripMenuItem";
            this.regenAllNamesToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.regenAllNamesToolStripMenuItem.Tag = "PORTS_SET_ALL_GEN_NAME";
            this.regenAllNamesToolStripMenuItem.Text = "regenAllNames";
            this.regenAllNamesToolStripMenuItem.Click += new System.EventHandler(this.regenAllNamesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(230, 6);
            // 
            // rozbalitVšeToolStripMenuItem
            // 
            this.rozbalitVšeToolStripMenuItem.Name = "rozbalitVšeToolStripMenuItem";
            this.rozbalitVšeToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.rozbalitVšeToolStripMenuItem.Tag = "COMMON_EXPAND_ALL";
            this.rozbalitVšeToolStripMenuItem.Text = "Rozbalit vše";
            this.rozbalitVšeToolStripMenuItem.Click += new System.EventHandler(this.rozbalitVšeToolStripMenuItem_Click);
            // 
            // sbalitVšeToolStripMenuItem
            // 
            this.sbalitVšeToolStripMenuItem.Name = "sbalitVšeToolStripMenuItem";
            this.sbalitVšeToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.sbalitVšeToolStripMenuItem.Tag = "COMMON_COLLAPSE_ALL";
            this.sbalitVšeToolStripMenuItem.Text = "Sbalit vše";
            this.sbalitVšeToolStripMenuItem.Click += new System.EventHandler(this.sbalitVšeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(230, 6);
            // 
            // nastavJakoDefaultIN
            // 
            this.nastavJakoDefaultIN.Name = "nastavJakoDefaultIN";
            this.nastavJakoDefaultIN.Size = new System.Drawing.Size(233, 22);
            this.nastavJakoDefaultIN.Tag = "PORT_TYPES_SET_AS_IN";
            this.nastavJakoDefaultIN.Text = "Nastav jako Default IN";
            this.nastavJakoDefaultIN.Click += new System.EventHandler(this.nastavJakoDefaultIN_Click);
            // 
            // nastavJakoDefaultOut
            // 
            this.nastavJakoDefaultOut.Name = "nastavJakoDefaultOut";
            this.nastavJakoDefaultOut.Size = new System.Drawing.Size(233, 22);
            this.nastavJakoDefaultOut.Tag = "PORT_TYPES_SET_AS_OUT";
            this.nastavJakoDefaultOut.Text = "Nastav jako Default Out";
            this.nastavJakoDefaultOut.Click += new System.EventHandler(this.nastavJakoDefaultOut_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(230, 6);
            // 
            // exportovatSeznamSIPTermin8luToolStripMenuItem
            // 
            this.exportovatSeznamSIPTermin8luToolStripMenuItem.Name = "exportovatSeznamSIPTermin8luToolStripMenuItem";
            this.exportovatSeznamSIPTermin8luToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.exportovatSeznamSIPTermin8luToolStripMenuItem.Tag = "PORT_TYPES_EXPORT_SIP_TERMS";
            this.exportovatSeznamSIPTermin8luToolStripMenuItem.Text = "Exportovat seznam SIP terminálů";
            this.exportovatSeznamSIPTermin8luToolStripMenuItem.Click += new System.EventHandler(this.exportovatSeznamSIPTermin8luToolStripMenuItem_Click);
            // 
            // imageLis
            // 
            this.imageLis.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageLis.ImageStream")));
            this.imageLis.TransparentColor = System.Drawing.Color.White;
            this.imageLis.Images.SetKeyName(0, "PortType.png");
            this.imageLis.Images.SetKeyName(1, "port_sip_p.PNG");
            this.imageLis.Images.SetKeyName(2, "port_asl_cz.png");
            this.imageLis.Images.SetKeyName(3, "port_asl_en.PNG");
            this.imageLis.Images.SetKeyName(4, "port_avl_cz.png");
            this.imageLis.Images.SetKeyName(5, "port_avl_en.PNG");
            this.imageLis.Images.SetKeyName(6, "port_cornet.png");
            this.imageLis.Images.SetKeyName(7, "port_gsm.png");
            this.imageLis.Images.SetKeyName(8, "port_isdn_bri.png");
            this.imageLis.Images.SetKeyName(9, "port_isdn_e1.png");
            this.imageLis.Images.SetKeyName(10, "port_sip_g.PNG");
            this.imageLis.Images.SetKeyName(11, "port_smtp.png");
            this.imageLis.Images.SetKeyName(12, "port_smtpd.png");
            // 
            // treeView1
            // 
            this.treeView1.AllowDragDrop = true;
            this.treeView1.AllowDrop = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.MoveRootEnabled = false;
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("treeView1.SelectedNodes")));
            this.treeView1.Size = new System.Drawing.Size(243, 469);
            this.treeView1.TabIndex = 1;
            this.treeView1.DragDropDone += new CommonUtils.ExtendedTreeView.DragDropDoneHandler(this.treeView1_DragDropDone);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "txt";
            this.saveFileDialog1.Filter = "Text file|*.txt|CSV file|*.csv";
            // 
            // PortsTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "PortsTree";
            this.Size = new System.Drawing.Size(243, 469);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.PortsTree_LoadCustomConfig);
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.PortsTree_SaveCustomConfig);
            this.BeforeDispose += new Wrapper.WrapperVoidDel(this.PortsTree_BeforeDispose);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageLis;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem regenNamesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem regenAllNamesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem přidatTypPortuToolStripMenuItem;
        private CommonUtils.ExtendedTreeView treeView1;
        private System.Windows.Forms.ToolStripMenuItem kopírovatToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem rozbalitVšeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sbalitVšeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem nastavJakoDefaultIN;
        private System.Windows.Forms.ToolStripMenuItem nastavJakoDefaultOut;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem exportovatSeznamSIPTermin8luToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
