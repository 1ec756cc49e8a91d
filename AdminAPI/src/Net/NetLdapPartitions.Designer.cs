namespace AdminAPI.Net
{
	partial class NetLdapPartitions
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
			this.dgPartitions = new CommonUtils.FastDataGrid();
			this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.miRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.label4 = new System.Windows.Forms.Label();
			this.ctxMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgPartitions
			// 
			this.dgPartitions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dgPartitions.BackColor = System.Drawing.SystemColors.Window;
			this.dgPartitions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dgPartitions.ContextMenuStrip = this.ctxMenu;
			this.dgPartitions.DataView = null;
			this.dgPartitions.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.dgPartitions.Location = new System.Drawing.Point(16, 16);
			this.dgPartitions.Margin = new System.Windows.Forms.Padding(5);
			this.dgPartitions.Name = "dgPartitions";
			this.dgPartitions.RowSelectType = CommonUtils.RowSelectType.ExcelLike;
			this.dgPartitions.SectionsVisible = false;
			this.dgPartitions.SelectedColumn = -1;
			this.dgPartitions.SelectedRow = -1;
			this.dgPartitions.SelectedRowColor = System.Drawing.Color.Gainsboro;
			this.dgPartitions.Size = new System.Drawing.Size(558, 306);
			this.dgPartitions.TabIndex = 0;
			this.dgPartitions.RowsChanged += new System.EventHandler(this.dgPartitions_RowsChanged);
			// 
			// ctxMenu
			// 
			this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAdd,
            this.miRemove});
			this.ctxMenu.Name = "ctxMenu";
			this.ctxMenu.Size = new System.Drawing.Size(134, 52);
			this.ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenu_Opening);
			// 
			// miAdd
			// 
			this.miAdd.Name = "miAdd";
			this.miAdd.Size = new System.Drawing.Size(133, 24);
			this.miAdd.Tag = "LDAP_PARTITION_ADD";
			this.miAdd.Text = "Přidat";
			this.miAdd.Click += new System.EventHandler(this.miAdd_Click);
			// 
			// miRemove
			// 
			this.miRemove.Name = "miRemove";
			this.miRemove.Size = new System.Drawing.Size(133, 24);
			this.miRemove.Tag = "LDAP_PARTITION_DEL";
			this.miRemove.Text = "Odebrat";
			this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.label4.ForeColor = System.Drawing.Color.Red;
			this.label4.Location = new System.Drawing.Point(12, 334);
			this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(360, 17);
			this.label4.TabIndex = 63;
			this.label4.Tag = "ROUTERS_28";
			this.label4.Text = "Hodnoty v označených polích se nesmí shodovat";
			this.label4.Visible = false;
			// 
			// NetLdapPartitions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.dgPartitions);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "NetLdapPartitions";
			this.Size = new System.Drawing.Size(596, 354);
			this.ctxMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private CommonUtils.FastDataGrid dgPartitions;
		private System.Windows.Forms.ContextMenuStrip ctxMenu;
		private System.Windows.Forms.ToolStripMenuItem miAdd;
		private System.Windows.Forms.ToolStripMenuItem miRemove;
		private System.Windows.Forms.Label label4;
	}
}
