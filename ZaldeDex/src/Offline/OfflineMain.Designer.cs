namespace ZaldeDex.Offline
{
    partial class OfflineMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfflineMain));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.offlineList1 = new ZaldeDex.Offline.OfflineList();
            this.offlineProp1 = new ZaldeDex.Offline.OfflineProp();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.offlineList1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.offlineProp1);
            this.splitContainer1.Size = new System.Drawing.Size(1376, 1043);
            this.splitContainer1.SplitterDistance = 457;
            this.splitContainer1.TabIndex = 0;
            // 
            // offlineList1
            // 
            this.offlineList1.AlwaysReload = false;
            this.offlineList1.AutoScroll = true;
            this.offlineList1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("offlineList1.BackgroundImage")));
            this.offlineList1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.offlineList1.BackColor = System.Drawing.Color.White;
            this.offlineList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.offlineList1.Initializing = false;
            this.offlineList1.LargeImageList = null;
            this.offlineList1.Location = new System.Drawing.Point(0, 0);
            this.offlineList1.m_GotoParameter = null;
            this.offlineList1.m_Parameter = null;
            this.offlineList1.Name = "offlineList1";
            this.offlineList1.ShowContextMenu = false;
            this.offlineList1.Size = new System.Drawing.Size(457, 1043);
            this.offlineList1.SmallImageList = null;
            this.offlineList1.TabIndex = 0;
            this.offlineList1.View.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.offlineList1.View.BackColor = System.Drawing.Color.White;
            this.offlineList1.View.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.offlineList1.View.HideSelection = false;
            this.offlineList1.View.Location = new System.Drawing.Point(3, 32);
            this.offlineList1.View.Name = "listView1";
            this.offlineList1.View.Size = new System.Drawing.Size(451, 1008);
            this.offlineList1.View.TabIndex = 0;
            this.offlineList1.View.TileSize = new System.Drawing.Size(200, 34);
            this.offlineList1.View.UseCompatibleStateImageBehavior = false;
            this.offlineList1.View.View = System.Windows.Forms.View.Tile;
            // 
            // offlineProp1
            // 
            this.offlineProp1.AlwaysReload = false;
            this.offlineProp1.AutoScroll = true;
            this.offlineProp1.BackColor = System.Drawing.Color.White;
            this.offlineProp1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.offlineProp1.Initializing = false;
            this.offlineProp1.Location = new System.Drawing.Point(0, 0);
            this.offlineProp1.m_GotoParameter = null;
            this.offlineProp1.m_Parameter = null;
            this.offlineProp1.Name = "offlineProp1";
            this.offlineProp1.Size = new System.Drawing.Size(915, 1043);
            this.offlineProp1.TabIndex = 0;
            // 
            // OfflineMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.splitContainer1);
            this.Name = "OfflineMain";
            this.Size = new System.Drawing.Size(1376, 1043);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private OfflineList offlineList1;
        private OfflineProp offlineProp1; 
    }
}
