namespace AdminAPI.Net {
	partial class NetTftpc {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.tftpcSvrList = new AdminAPI.Net.NetTftpcSvrList();
			this.lbDs = new CommonUtils.ExtendedListBox(this.components);
			this.groupBoxStatus = new System.Windows.Forms.GroupBox();
			this.netTftpcSvrStatus1 = new AdminAPI.Net.NetTftpcSvrStatus();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.tftpcSvr = new AdminAPI.Net.NetTftpcSvr();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.tftpcSvrList.SuspendLayout();
			this.groupBoxStatus.SuspendLayout();
			this.gbSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.tftpcSvrList);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.groupBoxStatus);
			this.splitContainer.Panel2.Controls.Add(this.gbSettings);
			this.splitContainer.Size = new System.Drawing.Size(884, 637);
			this.splitContainer.SplitterDistance = 100;
			this.splitContainer.TabIndex = 1;
			// 
			// tftpcSvrList
			// 
			this.tftpcSvrList.AlwaysReload = false;
			this.tftpcSvrList.AutoScroll = true;
			this.tftpcSvrList.Controls.Add(this.lbDs);
			this.tftpcSvrList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tftpcSvrList.Initializing = false;
			this.tftpcSvrList.Location = new System.Drawing.Point(0, 0);
			this.tftpcSvrList.m_GotoParameter = null;
			this.tftpcSvrList.m_Parameter = null;
			this.tftpcSvrList.Margin = new System.Windows.Forms.Padding(5);
			this.tftpcSvrList.Name = "tftpcSvrList";
			this.tftpcSvrList.Size = new System.Drawing.Size(100, 637);
			this.tftpcSvrList.TabIndex = 0;
			// 
			// lbDs
			// 
			this.lbDs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbDs.FormattingEnabled = true;
			this.lbDs.Location = new System.Drawing.Point(0, 0);
			this.lbDs.Margin = new System.Windows.Forms.Padding(4);
			this.lbDs.Name = "lbDs";
			this.lbDs.Size = new System.Drawing.Size(100, 637);
			this.lbDs.TabIndex = 0;
			// 
			// groupBoxStatus
			// 
			this.groupBoxStatus.Controls.Add(this.netTftpcSvrStatus1);
			this.groupBoxStatus.Location = new System.Drawing.Point(18, 94);
			this.groupBoxStatus.Name = "groupBoxStatus";
			this.groupBoxStatus.Size = new System.Drawing.Size(470, 107);
			this.groupBoxStatus.TabIndex = 5;
			this.groupBoxStatus.TabStop = false;
			this.groupBoxStatus.Tag = "LDAP_STATUS";
			this.groupBoxStatus.Text = "Výsledek synchronizace";
			// 
			// netTftpcSvrStatus1
			// 
			this.netTftpcSvrStatus1.AlwaysReload = false;
			this.netTftpcSvrStatus1.AutoScroll = true;
			this.netTftpcSvrStatus1.Initializing = false;
			this.netTftpcSvrStatus1.Location = new System.Drawing.Point(3, 25);
			this.netTftpcSvrStatus1.m_GotoParameter = null;
			this.netTftpcSvrStatus1.m_Parameter = null;
			this.netTftpcSvrStatus1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.netTftpcSvrStatus1.Name = "netTftpcSvrStatus1";
			this.netTftpcSvrStatus1.Size = new System.Drawing.Size(467, 67);
			this.netTftpcSvrStatus1.TabIndex = 2;
			// 
			// gbSettings
			// 
			this.gbSettings.Controls.Add(this.tftpcSvr);
			this.gbSettings.Location = new System.Drawing.Point(18, 4);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(470, 84);
			this.gbSettings.TabIndex = 1;
			this.gbSettings.TabStop = false;
			this.gbSettings.Tag = "LDAP_SETTINGS";
			this.gbSettings.Text = "Nastavení";
			// 
			// tftpcSvr
			// 
			this.tftpcSvr.AlwaysReload = false;
			this.tftpcSvr.AutoScroll = true;
			this.tftpcSvr.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tftpcSvr.Initializing = false;
			this.tftpcSvr.Location = new System.Drawing.Point(3, 16);
			this.tftpcSvr.m_GotoParameter = null;
			this.tftpcSvr.m_Parameter = null;
			this.tftpcSvr.Margin = new System.Windows.Forms.Padding(5);
			this.tftpcSvr.Name = "tftpcSvr";
			this.tftpcSvr.Size = new System.Drawing.Size(464, 65);
			this.tftpcSvr.TabIndex = 0;
			// 
			// NetTftpc
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "NetTftpc";
			this.Size = new System.Drawing.Size(884, 637);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.tftpcSvrList.ResumeLayout(false);
			this.groupBoxStatus.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.SplitContainer splitContainer;
		private NetTftpcSvrList tftpcSvrList;
		private CommonUtils.ExtendedListBox lbDs;
		private System.Windows.Forms.GroupBox gbSettings;
		private NetTftpcSvr tftpcSvr;
      private System.Windows.Forms.GroupBox groupBoxStatus;
      private NetTftpcSvrStatus netTftpcSvrStatus1;

	}
}
