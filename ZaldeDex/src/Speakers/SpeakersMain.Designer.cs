namespace ZaldeDex.Speakers
{
    using ZaldeDex.Common;
    using MapEditor;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class SpeakersMain
    {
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
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeakersMain));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this.EllelixSplitContainer1 = new ZaldeDex.Common.EllelixSplitContainer();
            this.ellelixSplitContainer2 = new ZaldeDex.Common.EllelixSplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.connectionList1 = new ZaldeDex.Speakers.ConnectionList();
            this.speakersList1 = new ZaldeDex.Speakers.SpeakersList();
            this.panel1 = new System.Windows.Forms.Panel();
            this.speakersVarProps1 = new ZaldeDex.Speakers.SpeakersVarProps();
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground();
            this.focusDetector1 = new CommonUtils.Components.FocusDetector(this.components);
            this.skinnedBackground2 = new CommonUtils.SkinnedBackground();
            this.skinnedBackground3 = new CommonUtils.SkinnedBackground();
            this.skinnedBackground4 = new CommonUtils.SkinnedBackground();
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllelixSplitContainer1)).BeginInit();
            this.EllelixSplitContainer1.Panel1.SuspendLayout();
            this.EllelixSplitContainer1.Panel2.SuspendLayout();
            this.EllelixSplitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ellelixSplitContainer2)).BeginInit();
            this.ellelixSplitContainer2.Panel1.SuspendLayout();
            this.ellelixSplitContainer2.Panel2.SuspendLayout();
            this.ellelixSplitContainer2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.EllelixSplitContainer1);
            this.mainPanel.Size = new System.Drawing.Size(808, 683);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            this.contextMenuStrip1.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(this.contextMenuStrip1_ItemRemoved);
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
            this.EllelixSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.EllelixSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.EllelixSplitContainer1.Name = "EllelixSplitContainer1";
            // 
            // EllelixSplitContainer1.Panel1
            // 
            this.EllelixSplitContainer1.Panel1.Controls.Add(this.ellelixSplitContainer2);
            this.EllelixSplitContainer1.Panel1MinSize = 200;
            // 
            // EllelixSplitContainer1.Panel2
            // 
            this.EllelixSplitContainer1.Panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("EllelixSplitContainer1.Panel2.BackgroundImage")));
            this.EllelixSplitContainer1.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.EllelixSplitContainer1.Panel2.Controls.Add(this.panel1);
            this.EllelixSplitContainer1.Size = new System.Drawing.Size(808, 683);
            this.EllelixSplitContainer1.SplitterDistance = 200;
            this.EllelixSplitContainer1.TabIndex = 2;
            // 
            // ellelixSplitContainer2
            // 
            this.ellelixSplitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ellelixSplitContainer2.Location = new System.Drawing.Point(0, 0);
            this.ellelixSplitContainer2.Name = "ellelixSplitContainer2";
            this.ellelixSplitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // ellelixSplitContainer2.Panel1
            // 
            this.ellelixSplitContainer2.Panel1.Controls.Add(this.panel2);
            this.ellelixSplitContainer2.Panel1Collapsed = true;
            // 
            // ellelixSplitContainer2.Panel2
            // 
            this.ellelixSplitContainer2.Panel2.Controls.Add(this.speakersList1);
            this.ellelixSplitContainer2.Size = new System.Drawing.Size(200, 683);
            this.ellelixSplitContainer2.SplitterDistance = 340;
            this.ellelixSplitContainer2.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.connectionList1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(150, 340);
            this.panel2.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label2.Location = new System.Drawing.Point(7, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 1;
            this.label2.Tag = "SPKS_CONN_LIST_TITLE";
            this.label2.Text = "label2";
            // 
            // connectionList1
            // 
            this.connectionList1.AlwaysReload = false;
            this.connectionList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.connectionList1.AutoScroll = true;
            this.connectionList1.Initializing = false;
            this.connectionList1.Location = new System.Drawing.Point(3, 32);
            this.connectionList1.m_GotoParameter = null;
            this.connectionList1.m_Parameter = null;
            this.connectionList1.Name = "connectionList1";
            this.connectionList1.Size = new System.Drawing.Size(144, 305);
            this.connectionList1.TabIndex = 0;
            // 
            // speakersList1
            // 
            this.speakersList1.AlwaysReload = false;
            this.speakersList1.AutoScroll = true;
            this.speakersList1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(251)))));
            this.speakersList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.speakersList1.Initializing = false;
            this.speakersList1.LargeImageList = null;
            this.speakersList1.Location = new System.Drawing.Point(0, 0);
            this.speakersList1.m_GotoParameter = null;
            this.speakersList1.Name = "speakersList1";
            this.speakersList1.Size = new System.Drawing.Size(200, 683);
            this.speakersList1.SmallImageList = null;
            this.speakersList1.TabIndex = 0;
            this.speakersList1.TitleTag = "TREE_SPEAKERS";
            // 
            // 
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
            this.speakersList1.View.Size = new System.Drawing.Size(194, 648);
            this.speakersList1.View.TabIndex = 0;
            this.speakersList1.View.UseCompatibleStateImageBehavior = false;
            this.speakersList1.View.View = System.Windows.Forms.View.List;
            this.speakersList1.View.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.speakersList1_View_MouseDoubleClick);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.speakersVarProps1);
            this.panel1.Location = new System.Drawing.Point(3, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(598, 650);
            this.panel1.TabIndex = 1;
            // 
            // speakersVarProps1
            // 
            this.speakersVarProps1.AlwaysReload = false;
            this.speakersVarProps1.AutoScroll = true;
            this.speakersVarProps1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.speakersVarProps1.Initializing = false;
            this.speakersVarProps1.Location = new System.Drawing.Point(0, 0);
            this.speakersVarProps1.m_GotoParameter = null;
            this.speakersVarProps1.m_Parameter = null;
            this.speakersVarProps1.Name = "speakersVarProps1";
            this.speakersVarProps1.Size = new System.Drawing.Size(598, 650);
            this.speakersVarProps1.TabIndex = 0;
            this.speakersVarProps1.SpeakerLinkClicked += new System.EventHandler<ZaldeDex.Speakers.SpeakersVarProps.LinkClickArgs>(this.speakersVarProps1_SpeakerLinkClicked);
            this.speakersVarProps1.ConnectionLinkClicked += new System.EventHandler<ZaldeDex.Speakers.SpeakersVarProps.LinkClickArgs>(this.speakersVarProps1_ConnectionLinkClicked);
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 4;
            this.skinnedBackground1.DoomedControl = null;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.StretchInterpolative;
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
            this.focusDetector1.UnfocusedBackColor = System.Drawing.Color.Empty;
            this.focusDetector1.FocusChanged += new CommonUtils.Components.FocusDetector.FocusDetectorEventHandler(this.focusDetector1_FocusChanged);
            // 
            // skinnedBackground2
            // 
            this.skinnedBackground2.Bottom = 4;
            this.skinnedBackground2.DoomedControl = this.panel2;
            this.skinnedBackground2.FillLayout = CommonUtils.SkinnedBackground.FillType.StretchInterpolative;
            this.skinnedBackground2.Left = 4;
            this.skinnedBackground2.Right = 4;
            this.skinnedBackground2.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground2.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground2.Top = 30;
            // 
            // skinnedBackground3
            // 
            this.skinnedBackground3.Bottom = 4;
            this.skinnedBackground3.DoomedControl = null;
            this.skinnedBackground3.FillLayout = CommonUtils.SkinnedBackground.FillType.StretchInterpolative;
            this.skinnedBackground3.Left = 4;
            this.skinnedBackground3.Right = 4;
            this.skinnedBackground3.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground3.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground3.Top = 30;
            // 
            // skinnedBackground4
            // 
            this.skinnedBackground4.Bottom = 4;
            this.skinnedBackground4.DoomedControl = this.EllelixSplitContainer1.Panel2;
            this.skinnedBackground4.FillLayout = CommonUtils.SkinnedBackground.FillType.StretchInterpolative;
            this.skinnedBackground4.Left = 4;
            this.skinnedBackground4.Right = 4;
            this.skinnedBackground4.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground4.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground4.Top = 30;
            // 
            // SpeakersMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SpeakersMain";
            this.ContextLinks.ShowDefaultLinks = true;
            this.Size = new System.Drawing.Size(808, 683);
            this.Tag = "TREE_SPEAKERS";
            this.ContextLinks.SetContextLinks += new Wrapper.WrapperVoidDel(this.SpeakersMain_SetContextLinks);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SpeakersMain_LoadCustomConfig);
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SpeakersMain_SaveCustomConfig);
            this.ParentChanged += new System.EventHandler(this.SpeakersMain_ParentChanged);
            this.Controls.SetChildIndex(this.mainPanel, 0);
            this.mainPanel.ResumeLayout(false);
            this.EllelixSplitContainer1.Panel1.ResumeLayout(false);
            this.EllelixSplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EllelixSplitContainer1)).EndInit();
            this.EllelixSplitContainer1.ResumeLayout(false);
            this.ellelixSplitContainer2.Panel1.ResumeLayout(false);
            this.ellelixSplitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ellelixSplitContainer2)).EndInit();
            this.ellelixSplitContainer2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
     }
}
