namespace ZaldeDex.Users
{
	partial class SummaryTree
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SummaryTree));
			this.extendedTreeView1 = new CommonUtils.ExtendedTreeView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.skinnedBackground1 = new CommonUtils.SkinnedBackground(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// extendedTreeView1
			// 
			this.extendedTreeView1.AllowDragDrop = true;
			this.extendedTreeView1.AllowDrop = true;
			this.extendedTreeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.extendedTreeView1.BackColor = System.Drawing.Color.White;
			this.extendedTreeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.extendedTreeView1.ContextMenuStrip = this.contextMenuStrip1;
			this.extendedTreeView1.HideSelection = false;
			this.extendedTreeView1.ImageIndex = 0;
			this.extendedTreeView1.ImageList = this.imageList1;
			this.extendedTreeView1.ItemHeight = 16;
			this.extendedTreeView1.Location = new System.Drawing.Point(3, 32);
			this.extendedTreeView1.MoveRootEnabled = false;
			this.extendedTreeView1.Name = "extendedTreeView1";
			this.extendedTreeView1.SelectedImageIndex = 0;
			this.extendedTreeView1.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("extendedTreeView1.SelectedNodes")));
			this.extendedTreeView1.Size = new System.Drawing.Size(193, 653);
			this.extendedTreeView1.TabIndex = 0;
			this.extendedTreeView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.extendedTreeView1_MouseDoubleClick);
			this.extendedTreeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.extendedTreeView1_BeforeExpandOrCollapse);
			this.extendedTreeView1.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.extendedTreeView1_BeforeExpandOrCollapse);
			this.extendedTreeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.extendedTreeView1_AfterExpand);
			this.extendedTreeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.extendedTreeView1_AfterCollapse);
			this.extendedTreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.extendedTreeView1_AfterSelect);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "user_group_16.png");
			this.imageList1.Images.SetKeyName(1, "GroupOpened.png");
			this.imageList1.Images.SetKeyName(2, "user_16.png");
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.extendedTreeView1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(199, 690);
			this.panel1.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.label1.Location = new System.Drawing.Point(7, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 1;
			this.label1.Tag = "USERS_USER_AND_GROUPS";
			this.label1.Text = "label1";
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
			// SummaryTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "SummaryTree";
			this.ContextLinks.ShowDefaultLinks = true;
			this.Size = new System.Drawing.Size(199, 690);
			this.ContextLinks.SetContextLinks += new Wrapper.WrapperVoidDel(this.SummaryTree_SetContextLinks);
			this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SummaryTree_SaveCustomConfig);
			this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SummaryTree_LoadCustomConfig);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		private CommonUtils.ExtendedTreeView extendedTreeView1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private CommonUtils.SkinnedBackground skinnedBackground1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
	}
}
