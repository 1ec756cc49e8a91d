/*
 * Binds a one-time backup run date from a DateTimePicker to the Year, Month and Day columns of the
 * SCHED_TASKS row. A Cfg object passed as the view parameter decides whether dates before today
 * can be picked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Misc.Scheduler
{
    public class DbBackupSchedOnce : DbBasicView
    {
        public class Cfg
        {
            public bool setMinDate = true;

            public Cfg()
            {
            }

            public Cfg(bool setMinDate)
            {
                this.setMinDate = setMinDate;
            }
        }

        private Cfg m_cfg;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gb;
        private System.Windows.Forms.Label lbRunAt;
        private System.Windows.Forms.DateTimePicker dtRunAt;

        public DbBackupSchedOnce()
            : base()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // A missing parameter, or one of another type, gives the default Cfg, which sets
            // setMinDate to true.
            m_cfg = m_Parameter as Cfg ?? new Cfg();

            int iTable = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "");

            // With setMinDate, dates before today cannot be chosen in the picker; with false, any
            // past date is allowed.
            if(m_cfg.setMinDate)
            {
                dtRunAt.MinDate = DateTime.Today;
            }

            AddAssign(new AssignDateTime(this, dtRunAt, lbRunAt, iTable, "Year,Month,Day"));
        }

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
            this.gb = new System.Windows.Forms.GroupBox();
            this.dtRunAt = new System.Windows.Forms.DateTimePicker();
            this.lbRunAt = new System.Windows.Forms.Label();
            this.gb.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb
            // 
            this.gb.Controls.Add(this.dtRunAt);
            this.gb.Controls.Add(this.lbRunAt);
            this.gb.Location = new System.Drawing.Point(4, 4);
            this.gb.Margin = new System.Windows.Forms.Padding(4);
            this.gb.Name = "gb";
            this.gb.Padding = new System.Windows.Forms.Padding(4);
            this.gb.Size = new System.Drawing.Size(508, 159);
            this.gb.TabIndex = 0;
            this.gb.TabStop = false;
            this.gb.Tag = "SCHED_ONCE_SCHEDULE";
            this.gb.Text = "Jednorázové naplánování";
            // 
            // dtRunAt
            // 
            this.dtRunAt.Location = new System.Drawing.Point(117, 31);
            this.dtRunAt.Margin = new System.Windows.Forms.Padding(4);
            this.dtRunAt.Name = "dtRunAt";
            this.dtRunAt.Size = new System.Drawing.Size(205, 22);
            this.dtRunAt.TabIndex = 1;
            // 
            // lbRunAt
            // 
            this.lbRunAt.AutoSize = true;
            this.lbRunAt.Location = new System.Drawing.Point(11, 36);
            this.lbRunAt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbRunAt.Name = "lbRunAt";
            this.lbRunAt.Size = new System.Drawing.Size(66, 17);
            this.lbRunAt.TabIndex = 0;
            this.lbRunAt.Tag = "SCHED_ONCE_RUN_AT";
            this.lbRunAt.Text = "Spustit v:";
            // 
            // DbBackupSchedOnce
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Controls.Add(this.gb);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "DbBackupSchedOnce";
            this.Size = new System.Drawing.Size(516, 167);
            this.gb.ResumeLayout(false);
            this.gb.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
