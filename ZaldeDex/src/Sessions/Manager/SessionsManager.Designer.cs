namespace ZaldeDex.Sessions.Manager
{
    partial class SessionsManager
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionsManager));
            CommonUtils.Components.SlaveControl slaveControl1 = new CommonUtils.Components.SlaveControl();
            CommonUtils.Components.SlaveControl slaveControl2 = new CommonUtils.Components.SlaveControl();
            CommonUtils.Components.SlaveControl slaveControl3 = new CommonUtils.Components.SlaveControl();
            this.sourcesList1 = new ZaldeDex.Sources.SourcesList();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.speakersTree1 = new ZaldeDex.Speakers.SpeakersTree();
            this.sessionsMain1 = new ZaldeDex.Sessions.SessionsMain();
            this.splitContainer1 = new ZaldeDex.Common.EllelixSplitContainer();
            this.splitContainer2 = new ZaldeDex.Common.EllelixSplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toggleDestinations = new System.Windows.Forms.Button();
            this.toggleSources = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground();
            this.skinnedBackground2 = new CommonUtils.SkinnedBackground();
            this.ddSources = new CommonUtils.DragDropHelper(this.components);
            this.ddDestinations = new CommonUtils.DragDropHelper(this.components);
            this.ddSessions = new CommonUtils.DragDropHelper(this.components);
            this.focusDetector1 = new CommonUtils.Components.FocusDetector(this.components);
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.splitContainer1);
            this.mainPanel.Size = new System.Drawing.Size(881, 736);
            // 
            // sourcesList1
            // 
            this.sourcesList1.AutoScroll = true;
            this.sourcesList1.BackColor = System.Drawing.Color.White;
            this.sourcesList1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sourcesList1.BackgroundImage")));
            this.sourcesList1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.sourcesList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourcesList1.Initializing = false;
            this.sourcesList1.LargeImageList = null;
            this.sourcesList1.Location = new System.Drawing.Point(0, 0);
            this.sourcesList1.m_GotoParameter = null;
            this.sourcesList1.m_Parameter = null;
            this.sourcesList1.Name = "sourcesList1";
            this.sourcesList1.ShowContextMenu = false;
            this.sourcesList1.Size = new System.Drawing.Size(206, 736);
            this.sourcesList1.SmallImageList = null;
            this.sourcesList1.TabIndex = 0;
            // 
            // sourcesList1.View
            // 
            this.sourcesList1.View.AllowDrop = true;
            this.sourcesList1.View.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sourcesList1.View.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sourcesList1.View.ContextMenuStrip = this.contextMenuStrip1;
            this.sourcesList1.View.HideSelection = false;
            this.sourcesList1.View.Location = new System.Drawing.Point(3, 32);
            this.sourcesList1.View.Name = "listView1";
            this.sourcesList1.View.Size = new System.Drawing.Size(200, 701);
            this.sourcesList1.View.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.sourcesList1.View.TabIndex = 0;
            this.sourcesList1.View.TileSize = new System.Drawing.Size(200, 34);
            this.sourcesList1.View.UseCompatibleStateImageBehavior = false;
            this.sourcesList1.View.View = System.Windows.Forms.View.Tile;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 26);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // speakersTree1
            // 
            this.speakersTree1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.speakersTree1.AutoScroll = true;
            this.speakersTree1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.speakersTree1.Initializing = false;
            this.speakersTree1.Location = new System.Drawing.Point(3, 32);
            this.speakersTree1.m_GotoParameter = null;
            this.speakersTree1.m_Parameter = null;
            this.speakersTree1.Name = "speakersTree1";
            this.speakersTree1.Size = new System.Drawing.Size(251, 704);
            this.speakersTree1.TabIndex = 0;
            // 
            // speakersTree1.TreeView
            // 
            this.speakersTree1.TreeView.AllowDrop = true;
            this.speakersTree1.TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.speakersTree1.TreeView.FullRowSelect = true;
            this.speakersTree1.TreeView.HideSelection = false;
            this.speakersTree1.TreeView.Location = new System.Drawing.Point(0, 0);
            this.speakersTree1.TreeView.MultiSelect = true;
            this.speakersTree1.TreeView.Name = "MultiselectTreeView1";
            this.speakersTree1.TreeView.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("speakersTree1.TreeView.SelectedNodes")));
            this.speakersTree1.TreeView.ShowLines = false;
            this.speakersTree1.TreeView.Size = new System.Drawing.Size(251, 704);
            this.speakersTree1.TreeView.TabIndex = 1;
            // 
            // sessionsMain1
            // 
            this.sessionsMain1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sessionsMain1.AutoScroll = true;
            this.sessionsMain1.ContextMenuStrip = this.contextMenuStrip1;
            this.sessionsMain1.Initializing = false;
            this.sessionsMain1.Location = new System.Drawing.Point(3, 32);
            this.sessionsMain1.m_GotoParameter = null;
            this.sessionsMain1.m_Parameter = null;
            this.sessionsMain1.Name = "sessionsMain1";
            this.sessionsMain1.Size = new System.Drawing.Size(404, 704);
            this.sessionsMain1.TabIndex = 3;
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
            this.splitContainer1.Panel1.Controls.Add(this.sourcesList1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(881, 736);
            this.splitContainer1.SplitterDistance = 206;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.panel2);
            this.splitContainer2.Size = new System.Drawing.Size(671, 736);
            this.splitContainer2.SplitterDistance = 410;
            this.splitContainer2.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.sessionsMain1);
            this.panel1.Controls.Add(this.toggleDestinations);
            this.panel1.Controls.Add(this.toggleSources);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(410, 736);
            this.panel1.TabIndex = 1;
            // 
            // toggleDestinations
            // 
            this.toggleDestinations.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toggleDestinations.BackColor = System.Drawing.Color.Transparent;
            this.toggleDestinations.BackgroundImage = global::ZaldeDex.Properties.Resources.main_menu_speakers;
            this.toggleDestinations.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toggleDestinations.FlatAppearance.BorderSize = 0;
            this.toggleDestinations.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toggleDestinations.Location = new System.Drawing.Point(383, 4);
            this.toggleDestinations.Name = "toggleDestinations";
            this.toggleDestinations.Size = new System.Drawing.Size(22, 20);
            this.toggleDestinations.TabIndex = 2;
            this.toggleDestinations.UseVisualStyleBackColor = false;
            this.toggleDestinations.Click += new System.EventHandler(this.toggleDestinations_Click);
            // 
            // toggleSources
            // 
            this.toggleSources.BackColor = System.Drawing.Color.Transparent;
            this.toggleSources.BackgroundImage = global::ZaldeDex.Properties.Resources.main_menu_sources;
            this.toggleSources.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toggleSources.FlatAppearance.BorderSize = 0;
            this.toggleSources.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toggleSources.Location = new System.Drawing.Point(5, 4);
            this.toggleSources.Name = "toggleSources";
            this.toggleSources.Size = new System.Drawing.Size(22, 20);
            this.toggleSources.TabIndex = 1;
            this.toggleSources.UseVisualStyleBackColor = false;
            this.toggleSources.Click += new System.EventHandler(this.toggleSources_Click);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.speakersTree1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(257, 736);
            this.panel2.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(8, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(171, 13);
            this.label1.TabIndex = 1;
            this.label1.Tag = "SPKS_DEST_AND_GRPS_TITLE";
            this.label1.Text = "SPKS_DEST_AND_GRPS_TITLE";
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 4;
            this.skinnedBackground1.DoomedControl = this.panel1;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.StretchImage;
            this.skinnedBackground1.Left = 4;
            this.skinnedBackground1.Right = 4;
            this.skinnedBackground1.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground1.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground1.Top = 30;
            // 
            // skinnedBackground2
            // 
            this.skinnedBackground2.Bottom = 4;
            this.skinnedBackground2.DoomedControl = this.panel2;
            this.skinnedBackground2.FillLayout = CommonUtils.SkinnedBackground.FillType.StretchImage;
            this.skinnedBackground2.Left = 4;
            this.skinnedBackground2.Right = 4;
            this.skinnedBackground2.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground2.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground2.Top = 30;
            // 
            // ddSources
            // 
            this.ddSources.Control = this.sourcesList1.View;
            this.ddSources.DragTreshold = 5;
            this.ddSources.Drag += new CommonUtils.DragDropHelper.DragHandler(this.ddSources_Drag);
            // 
            // ddDestinations
            // 
            this.ddDestinations.Control = this.speakersTree1.TreeView;
            this.ddDestinations.DragTreshold = 5;
            this.ddDestinations.Drag += new CommonUtils.DragDropHelper.DragHandler(this.ddDestinations_Drag);
            // 
            // ddSessions
            // 
            this.ddSessions.Control = this.sessionsMain1;
            this.ddSessions.DragTreshold = 5;
            this.ddSessions.Drop += new CommonUtils.DragDropHelper.DragDropHandler(this.ddSessions_Drop);
            // 
            // focusDetector1
            // 
            this.focusDetector1.Focused = null;
            this.focusDetector1.FocusedBackColor = System.Drawing.Color.Empty;
            slaveControl1.Slave = this.sourcesList1.View;
            slaveControl2.Slave = this.speakersTree1.TreeView;
            slaveControl3.Slave = this.sessionsMain1;
            this.focusDetector1.Slaves.Add(slaveControl1);
            this.focusDetector1.Slaves.Add(slaveControl2);
            this.focusDetector1.Slaves.Add(slaveControl3);
            this.focusDetector1.UnfocusedBackColor = System.Drawing.Color.Empty;
            this.focusDetector1.FocusChanged += new CommonUtils.Components.FocusDetector.FocusDetectorEventHandler(this.focusDetector1_FocusChanged);
            // 
            // SessionsManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SessionsManager";
            this.Size = new System.Drawing.Size(881, 736);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SessionsManager_LoadCustomConfig);
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SessionsManager_SaveCustomConfig);
            this.Controls.SetChildIndex(this.mainPanel, 0);
            this.mainPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ZaldeDex.Common.EllelixSplitContainer splitContainer1;
        private ZaldeDex.Common.EllelixSplitContainer splitContainer2;
        private ZaldeDex.Sources.SourcesList sourcesList1;
        private ZaldeDex.Speakers.SpeakersTree speakersTree1;
        private System.Windows.Forms.Panel panel1;
        private CommonUtils.SkinnedBackground skinnedBackground1;
        private System.Windows.Forms.Panel panel2;
        private CommonUtils.SkinnedBackground skinnedBackground2;
        private System.Windows.Forms.Button toggleDestinations;
        private System.Windows.Forms.Button toggleSources;
        public SessionsMain sessionsMain1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Label label1;
        private CommonUtils.DragDropHelper ddSources;
        private CommonUtils.DragDropHelper ddDestinations;
        private CommonUtils.DragDropHelper ddSessions;
        private CommonUtils.Components.FocusDetector focusDetector1;
    }
}
