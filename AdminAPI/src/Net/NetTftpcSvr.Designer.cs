namespace AdminAPI.Net {
	partial class NetTftpcSvr {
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
			this.lbPort = new System.Windows.Forms.Label();
			this.lbAddress = new System.Windows.Forms.Label();
			this.tbAddress = new System.Windows.Forms.TextBox();
			this.numPort = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
			this.SuspendLayout();
						// 
						// lbPort
						// 
			this.lbPort.AutoSize = true;
			this.lbPort.Location = new System.Drawing.Point(12, 39);
			this.lbPort.Name = "lbPort";
			this.lbPort.Size = new System.Drawing.Size(29, 13);
			this.lbPort.TabIndex = 2;
			this.lbPort.Tag = "TFTP_PORT";
			this.lbPort.Text = "Port:";
						// 
						// lbAddress
						// 
			this.lbAddress.AutoSize = true;
			this.lbAddress.Location = new System.Drawing.Point(12, 13);
			this.lbAddress.Name = "lbAddress";
			this.lbAddress.Size = new System.Drawing.Size(43, 13);
			this.lbAddress.TabIndex = 8;
			this.lbAddress.Tag = "TFTP_ADDR";
			this.lbAddress.Text = "Adresa:";
						// 
						// tbAddress
						// 
			this.tbAddress.Location = new System.Drawing.Point(96, 11);
			this.tbAddress.Name = "tbAddress";
			this.tbAddress.Size = new System.Drawing.Size(353, 20);
			this.tbAddress.TabIndex = 3;
						// 
						// numPort
						// 
			this.numPort.Location = new System.Drawing.Point(96, 37);
			this.numPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numPort.Name = "numPort";
			this.numPort.Size = new System.Drawing.Size(100, 20);
			this.numPort.TabIndex = 5;
			this.numPort.Value = new decimal(new int[] {
            69,
            0,
            0,
            0});
						// 
						// NetTftpcSvr
						// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tbAddress);
			this.Controls.Add(this.lbAddress);
			this.Controls.Add(this.numPort);
			this.Controls.Add(this.lbPort);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "NetTftpcSvr";
			this.Size = new System.Drawing.Size(458, 92);
			((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lbPort;
		private System.Windows.Forms.Label lbAddress;
		private System.Windows.Forms.TextBox tbAddress;
		private System.Windows.Forms.NumericUpDown numPort;
	}
}
