namespace ZaldeDex.Scheduler
{
    partial class SchedulerMonthCalender
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.monthCalendar2 = new Pabo.Calendar.MonthCalendar();

            this.SuspendLayout();
            // 
            // monthCalendar2
            // 
            this.monthCalendar2.ActiveMonth.Month = 2;
            this.monthCalendar2.ActiveMonth.Year = 2012;
            this.monthCalendar2.Culture = new System.Globalization.CultureInfo("en-US");
            this.monthCalendar2.Footer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.monthCalendar2.Header.GradientMode = Pabo.Calendar.mcGradientMode.Horizontal;
            this.monthCalendar2.Header.BackColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(204)))), ((int)(((byte)(51)))));
            this.monthCalendar2.Header.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(180)))), ((int)(((byte)(0)))));
            this.monthCalendar2.Header.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.monthCalendar2.Header.GradientMode = Pabo.Calendar.mcGradientMode.Vertical;
            this.monthCalendar2.Header.TextColor = System.Drawing.Color.White; 
            this.monthCalendar2.ImageList = null;
            this.monthCalendar2.Location = new System.Drawing.Point(0, 0);
            this.monthCalendar2.MaxDate = new System.DateTime(2022, 2, 9, 14, 32, 52, 838);
            this.monthCalendar2.MinDate = new System.DateTime(2002, 2, 9, 14, 32, 52, 838);
            this.monthCalendar2.Month.BackgroundImage = null;
            this.monthCalendar2.Month.Colors.Days.Text = System.Drawing.Color.Red;
            this.monthCalendar2.Month.Colors.Weekend.Text = System.Drawing.Color.Red;
            this.monthCalendar2.Month.DateFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.monthCalendar2.Month.TextAlign = Pabo.Calendar.mcItemAlign.Center;
            this.monthCalendar2.Month.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.monthCalendar2.Name = "monthCalendar2";
            this.monthCalendar2.SelectionMode = Pabo.Calendar.mcSelectionMode.One;
            this.monthCalendar2.Size = new System.Drawing.Size(212, 279);
            this.monthCalendar2.TabIndex = 0;
            this.monthCalendar2.TodayColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.monthCalendar2.Weekdays.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.monthCalendar2.Weekdays.TextColor = System.Drawing.Color.Black;
            this.monthCalendar2.Weeknumbers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            
            // 
            // SchedulerMonthCalender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.monthCalendar2);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "SchedulerMonthCalender";
            this.Size = new System.Drawing.Size(215, 279);
            this.ResumeLayout(false);
        }

        #endregion

        private Pabo.Calendar.MonthCalendar monthCalendar2;
    }
}
