namespace AdminAPI.Net {
	partial class NetTftpMain {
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
			this.cdriFileView1 = new AdminAPI.Cdri.CdriFileView();
			this.SuspendLayout();
			// 
			// cdriFileView1
			// 
			this.cdriFileView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cdriFileView1.Location = new System.Drawing.Point(0, 0);
			this.cdriFileView1.Name = "cdriFileView1";
			this.cdriFileView1.Size = new System.Drawing.Size(587, 443);
			this.cdriFileView1.TabIndex = 0;
			this.cdriFileView1.Text = "cdriFileView1";
			// 
			// NetTftpMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.cdriFileView1);
			this.Name = "NetTftpMain";
			this.Size = new System.Drawing.Size(587, 443);
			this.ResumeLayout(false);

		}

		#endregion

		private AdminAPI.Cdri.CdriFileView cdriFileView1;
	}
}
