namespace ZaldeDex.Scheduler
{
	partial class SchedulerActions
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ZaldeDex.Common.Ruler ruler1;
		private ZaldeDex.Common.SchedulerContainer schedulerContainer1;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.schedulerContainer1 = new ZaldeDex.Common.SchedulerContainer();
			this.ruler1 = new ZaldeDex.Common.Ruler();
			this.SuspendLayout();
			// 
			// schedulerContainer1
			// 
			this.schedulerContainer1.ActiveControl = null;
			this.schedulerContainer1.AllowControlResize = false;
			this.schedulerContainer1.AllowDrop = true;
			this.schedulerContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right));
			this.schedulerContainer1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(218)))), ((int)(((byte)(221)))));
			this.schedulerContainer1.ChangeEndImage = null;
			this.schedulerContainer1.ChangeStartImage = null;
			this.schedulerContainer1.FixedRuler = true;
			this.schedulerContainer1.HighliteInterval = false;
			this.schedulerContainer1.Horizontal = true;
			this.schedulerContainer1.Location = new System.Drawing.Point(3, 32);
			this.schedulerContainer1.Name = "schedulerContainer1";
			this.schedulerContainer1.Ruler = this.ruler1;
			this.schedulerContainer1.Size = new System.Drawing.Size(947, 547);
			this.schedulerContainer1.Snap = false;
			this.schedulerContainer1.TabIndex = 1;
			this.schedulerContainer1.Text = "schedulerContainer1";
			this.schedulerContainer1.PreferedMinimumHeightChanged += new System.EventHandler<ZaldeDex.Common.SchedulerContainer.PreferedMinimumHeightEventArgs>(this.schedulerContainer1_PreferedMinimumHeightChanged);
			// 
			// ruler1
			// 
			this.ruler1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right));
			this.ruler1.End = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.ruler1.FixedRuler = true;
			this.ruler1.Format = ZaldeDex.Common.ViewFormat.DateTime;
			this.ruler1.Guideline = -1;
			this.ruler1.Location = new System.Drawing.Point(3, 3);
			this.ruler1.Maximum = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.ruler1.MaximumTime = new System.DateTime(1899, 12, 30, 0, 0, 0, 0);
			this.ruler1.Minimum = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.ruler1.MinimumTime = new System.DateTime(1899, 12, 30, 0, 0, 0, 0);
			this.ruler1.Name = "ruler1";
			this.ruler1.Period = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.ruler1.Size = new System.Drawing.Size(947, 23);
			this.ruler1.Start = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.ruler1.TabIndex = 0;
			this.ruler1.Text = "ruler1";
			this.ruler1.TicksOffset = new decimal(new int[] {
			100,
			0,
			0,
			0});
			this.ruler1.TimeEnd = new System.DateTime(1899, 12, 30, 0, 0, 0, 0);
			this.ruler1.TimePeriod = System.TimeSpan.Parse("00:00:00");
			this.ruler1.TimeStart = new System.DateTime(1899, 12, 30, 0, 0, 0, 0);
			this.ruler1.DoubleClick += new System.EventHandler(this.ruler1_DoubleClick);
			// 
			// SchedulerActions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.schedulerContainer1);
			this.Controls.Add(this.ruler1);
			this.Name = "SchedulerActions";
			this.Size = new System.Drawing.Size(953, 582);
			this.ResumeLayout(false);

		}
	}
}
