namespace AdminAPI.CC.Stations
{
	partial class StationProfilesList
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public CommonUtils.ExtendedListBox listBox1;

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

	
		private void InitializeComponent()
		{
			this.listBox1 = new CommonUtils.ExtendedListBox();
			this.SuspendLayout();
			// 
			// listBox1
			// 
            ((System.Windows.Forms.Control)(this.listBox1)).Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
			this.listBox1.Location = new System.Drawing.Point(0, 0);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(604, 474);
			this.listBox1.TabIndex = 2;
			// 
			// StationProfilesList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox1);
            this.Name = "StationProfilesList";
			this.ResumeLayout(false);
		}
	}
}
