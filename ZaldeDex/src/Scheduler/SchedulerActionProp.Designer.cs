namespace ZaldeDex.Scheduler
{
    partial class SchedulerActionProp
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
            this.cSecondDelta = new System.Windows.Forms.NumericUpDown();
            this.cMinuteDelta = new System.Windows.Forms.NumericUpDown();
            this.cHourDelta = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cAbsoluteTime = new System.Windows.Forms.DateTimePicker();
            this.cCommand = new System.Windows.Forms.Label();
            this.schedulerActionsVarProp1 = new ZaldeDex.Scheduler.SchedulerActionsVarProp();
            ((System.ComponentModel.ISupportInitialize)(this.cSecondDelta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cMinuteDelta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cHourDelta)).BeginInit();
            this.SuspendLayout();
            // 
            // cSecondDelta
            // 
            this.cSecondDelta.Location = new System.Drawing.Point(321, 110);
            this.cSecondDelta.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.cSecondDelta.Name = "cSecondDelta";
            this.cSecondDelta.Size = new System.Drawing.Size(60, 20);
            this.cSecondDelta.TabIndex = 3;
            this.cSecondDelta.Enter += new System.EventHandler(this.numericUpDown_Enter);
            // 
            // cMinuteDelta
            // 
            this.cMinuteDelta.Location = new System.Drawing.Point(251, 110);
            this.cMinuteDelta.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.cMinuteDelta.Name = "cMinuteDelta";
            this.cMinuteDelta.Size = new System.Drawing.Size(60, 20);
            this.cMinuteDelta.TabIndex = 2;
            this.cMinuteDelta.Enter += new System.EventHandler(this.numericUpDown_Enter);
            // 
            // cHourDelta
            // 
            this.cHourDelta.Location = new System.Drawing.Point(181, 110);
            this.cHourDelta.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.cHourDelta.Name = "cHourDelta";
            this.cHourDelta.Size = new System.Drawing.Size(60, 20);
            this.cHourDelta.TabIndex = 1;
            this.cHourDelta.Enter += new System.EventHandler(this.numericUpDown_Enter);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(3, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(152, 13);
            this.label3.TabIndex = 9;
            this.label3.Tag = "SCHED_ACTION_COMMAND";
            this.label3.Text = "SCHED_ACTION_COMMAND";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 112);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(157, 13);
            this.label2.TabIndex = 8;
            this.label2.Tag = "SCHED_ACTION_TIMEDELTA";
            this.label2.Text = "SCHED_ACTION_TIMEDELTA";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(172, 13);
            this.label1.TabIndex = 7;
            this.label1.Tag = "SCHED_ACTION_ABSOLUTTIME";
            this.label1.Text = "SCHED_ACTION_ABSOLUTTIME";
            // 
            // cAbsoluteTime
            // 
            this.cAbsoluteTime.CustomFormat = "HH:mm:ss";
            this.cAbsoluteTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.cAbsoluteTime.Location = new System.Drawing.Point(181, 79);
            this.cAbsoluteTime.MinDate = new System.DateTime(1899, 1, 1, 0, 0, 0, 0);
            this.cAbsoluteTime.Name = "cAbsoluteTime";
            this.cAbsoluteTime.ShowUpDown = true;
            this.cAbsoluteTime.Size = new System.Drawing.Size(200, 20);
            this.cAbsoluteTime.TabIndex = 0;
            // 
            // cCommand
            // 
            this.cCommand.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cCommand.Location = new System.Drawing.Point(178, 9);
            this.cCommand.Name = "cCommand";
            this.cCommand.Size = new System.Drawing.Size(289, 67);
            this.cCommand.TabIndex = 12;
            // 
            // schedulerActionsVarProp1
            // 
            this.schedulerActionsVarProp1.AlwaysReload = false;
            this.schedulerActionsVarProp1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulerActionsVarProp1.AutoScroll = true;
            this.schedulerActionsVarProp1.Initializing = false;
            this.schedulerActionsVarProp1.Location = new System.Drawing.Point(3, 136);
            this.schedulerActionsVarProp1.m_GotoParameter = null;
            this.schedulerActionsVarProp1.m_Parameter = null;
            this.schedulerActionsVarProp1.Name = "schedulerActionsVarProp1";
            this.schedulerActionsVarProp1.Size = new System.Drawing.Size(480, 245);
            this.schedulerActionsVarProp1.TabIndex = 13;
            // 
            // SchedulerActionProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.schedulerActionsVarProp1);
            this.Controls.Add(this.cCommand);
            this.Controls.Add(this.cSecondDelta);
            this.Controls.Add(this.cMinuteDelta);
            this.Controls.Add(this.cHourDelta);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cAbsoluteTime);
            this.Name = "SchedulerActionProp";
            this.Size = new System.Drawing.Size(483, 381);
            this.EnabledChanged += new System.EventHandler(this.SchedulerActionProp_EnabledChanged);
            ((System.ComponentModel.ISupportInitialize)(this.cSecondDelta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cMinuteDelta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cHourDelta)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DateTimePicker cAbsoluteTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown cHourDelta;
        private System.Windows.Forms.NumericUpDown cMinuteDelta;
        private System.Windows.Forms.NumericUpDown cSecondDelta;
        private System.Windows.Forms.Label cCommand;
        private SchedulerActionsVarProp schedulerActionsVarProp1;
    }
}
