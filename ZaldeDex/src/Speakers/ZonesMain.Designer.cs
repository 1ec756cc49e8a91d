namespace ZaldeDex.Speakers
{
    partial class ZonesMain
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZonesMain));
            CommonUtils.Components.SlaveControl slaveControl1 = new CommonUtils.Components.SlaveControl();
            CommonUtils.Components.SlaveControl slaveControl2 = new CommonUtils.Components.SlaveControl();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.speakersList1 = new SpeakersList();
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this.EllelixSplitContainer1 = new ZaldeDex.Common.EllelixSplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground();
            this.focusDetector1 = new CommonUtils.Components.FocusDetector(this.components);
            this.ddSpeakerList = new CommonUtils.DragDropHelper(this.components);
            this.ddTreeView = new CommonUtils.DragDropHelper(this.components);
            this.mainPanel.SuspendLayout();
            this.EllelixSplitContainer1.Panel1.SuspendLayout();
            this.EllelixSplitContainer1.Panel2.SuspendLayout();
            this.EllelixSplitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.EllelixSplitContainer1);
            this.mainPanel.Size = new System.Drawing.Size(600, 600);
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(3, 32);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(204, 565);
            this.treeView1.TabIndex = 0;
            this.treeView1.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeExpandOrCollapse);
            this.treeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeExpandOrCollapse);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.groupBoxes_SelectionChanged);
            this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeView1_MouseClick);
            this.treeView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeView1_MouseDoubleClick);
            this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // speakersList1
            // 
            this.speakersList1.AutoScroll = true;
            this.speakersList1.BackColor = System.Drawing.Color.White;
            this.speakersList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.speakersList1.LargeImageList = null;
            this.speakersList1.Location = new System.Drawing.Point(0, 0);
            this.speakersList1.Name = "speakersList1";
            this.speakersList1.Size = new System.Drawing.Size(386, 600);
            this.speakersList1.SmallImageList = null;
            this.speakersList1.TabIndex = 0;
            this.speakersList1.TitleTag = "SPKS_LIST_TITLE";
            // 
            // speakersList1.View
            // 
            this.speakersList1.View.AllowColumnReorder = true;
            this.speakersList1.View.AllowDrop = true;
            this.speakersList1.View.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.speakersList1.View.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.speakersList1.View.ContextMenuStrip = this.contextMenuStrip1;
            this.speakersList1.View.FullRowSelect = true;
            this.speakersList1.View.HideSelection = false;
            this.speakersList1.View.Location = new System.Drawing.Point(3, 32);
            this.speakersList1.View.MinimumSize = new System.Drawing.Size(20, 20);
            this.speakersList1.View.Name = "listView1";
            this.speakersList1.View.Size = new System.Drawing.Size(380, 565);
            this.speakersList1.View.TabIndex = 0;
            this.speakersList1.View.UseCompatibleStateImageBehavior = false;
            this.speakersList1.View.View = System.Windows.Forms.View.List;
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, "ViewType_Tiles.png");
            this.imageList3.Images.SetKeyName(1, "ViewType_LargeIcons.png");
            this.imageList3.Images.SetKeyName(2, "ViewType_SmallIcons.png");
            this.imageList3.Images.SetKeyName(3, "ViewType_List.png");
            // 
            // EllelixSplitContainer1
            // 
            this.EllelixSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EllelixSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.EllelixSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.EllelixSplitContainer1.Name = "EllelixSplitContainer1";
            // 
            // EllelixSplitContainer1.Panel1
            // 
            this.EllelixSplitContainer1.Panel1.Controls.Add(this.panel1);
            this.EllelixSplitContainer1.Panel1MinSize = 210;
            // 
            // EllelixSplitContainer1.Panel2
            // 
            this.EllelixSplitContainer1.Panel2.Controls.Add(this.speakersList1);
            this.EllelixSplitContainer1.Size = new System.Drawing.Size(600, 600);
            this.EllelixSplitContainer1.SplitterDistance = 210;
            this.EllelixSplitContainer1.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.treeView1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(210, 600);
            this.panel1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 13);
            this.label1.TabIndex = 1;
            this.label1.Tag = "SPKS_ZONE_TITLE";
            this.label1.Text = "SPKS_ZONE_TITLE";
            this.label1.UseMnemonic = false;
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 4;
            this.skinnedBackground1.DoomedControl = this.panel1;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground1.Left = 4;
            this.skinnedBackground1.Right = 4;
            this.skinnedBackground1.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground1.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground1.Top = 30;
            // 
            // focusDetector1
            // 
            this.focusDetector1.Focused = null;
            this.focusDetector1.FocusedBackColor = System.Drawing.Color.Empty;
            slaveControl1.Slave = this.treeView1;
            slaveControl2.Slave = this.speakersList1.View;
            this.focusDetector1.Slaves.Add(slaveControl1);
            this.focusDetector1.Slaves.Add(slaveControl2);
            this.focusDetector1.UnfocusedBackColor = System.Drawing.Color.Empty;
            this.focusDetector1.FocusChanged += new CommonUtils.Components.FocusDetector.FocusDetectorEventHandler(this.focusDetector1_FocusChanged);
            // 
            // ddSpeakerList
            // 
            this.ddSpeakerList.Control = this.speakersList1.View;
            this.ddSpeakerList.DragTreshold = 5;
            this.ddSpeakerList.Drag += new CommonUtils.DragDropHelper.DragHandler(this.ddSpeakerList_Drag);
            this.ddSpeakerList.Drop += new CommonUtils.DragDropHelper.DragDropHandler(this.ddSpeakerList_Drop);
            // 
            // ddTreeView
            // 
            this.ddTreeView.Control = this.treeView1;
            this.ddTreeView.DragTreshold = 5;
            this.ddTreeView.Drag += new CommonUtils.DragDropHelper.DragHandler(this.ddTreeView_Drag);
            this.ddTreeView.Drop += new CommonUtils.DragDropHelper.DragDropHandler(this.ddTreeView_Drop);
            // 
            // ZonesMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ZonesMain";
            this.ContextLinks.ShowDefaultLinks = true;
            this.Size = new System.Drawing.Size(600, 600);
            this.Tag = "TREE_SPEAKERS";
            this.ContextLinks.SetContextLinks += new Wrapper.WrapperVoidDel(this.ZonesMain_SetContextLinks);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.ZonesMain_LoadCustomConfig);
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.ZonesMain_SaveCustomConfig);
            this.Load += new System.EventHandler(this.ZonesMain_Load);
            this.ParentChanged += new System.EventHandler(this.ZonesMain_ParentChanged);
            this.Controls.SetChildIndex(this.mainPanel, 0);
            this.mainPanel.ResumeLayout(false);
            this.EllelixSplitContainer1.Panel1.ResumeLayout(false);
            this.EllelixSplitContainer1.Panel2.ResumeLayout(false);
            this.EllelixSplitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ImageList imageList3;
        private System.Windows.Forms.TreeView treeView1;
        private ZaldeDex.Common.EllelixSplitContainer EllelixSplitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private CommonUtils.SkinnedBackground skinnedBackground1;
        private System.Windows.Forms.Label label1;
        private CommonUtils.Components.FocusDetector focusDetector1;
        private CommonUtils.DragDropHelper ddSpeakerList;
        private CommonUtils.DragDropHelper ddTreeView;
        private SpeakersList speakersList1;
    }
}
