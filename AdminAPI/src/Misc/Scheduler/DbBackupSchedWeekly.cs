/*
 * Binds seven weekday checkboxes to the MaskOfDays_<DAY>_MASK columns of a SCHED_TASKS row. The
 * boxes are rotated so the first box is the configured first day of the week. Whenever exactly one
 * day is checked, its binding is disabled, so the last checked day cannot be cleared.
 * m_Initialized keeps the CheckedChanged handler idle until all seven bindings exist.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using AdminAPI.Misc.TimeConditions;

namespace AdminAPI.Misc.Scheduler
{
    public class DbBackupSchedWeekly : DbBasicView
    {
        /// <summary>
        /// Indexed from Sunday as 0; AssignDay uses the rotated day number to pick a name.
        /// </summary>
        private static string[] DayNames =
            { "SUNDAY", "MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY", "SATURDAY" };

        private CheckBox[] m_cbsWeekDay;
        private DbAssignCheckBox[] m_assWeekDay;

        /// <summary>
        /// False while Init fills the arrays, so cbDay_CheckedChanged does not read empty slots.
        /// </summary>
        private bool m_Initialized;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gb;
        private System.Windows.Forms.Label lbWeeks;
        private System.Windows.Forms.Label lbEach;
        private System.Windows.Forms.CheckBox cbDay6;
        private System.Windows.Forms.CheckBox cbDay5;
        private System.Windows.Forms.CheckBox cbDay4;
        private System.Windows.Forms.CheckBox cbDay3;
        private System.Windows.Forms.CheckBox cbDay2;
        private System.Windows.Forms.CheckBox cbDay1;
        private System.Windows.Forms.CheckBox cbDay0;

        public DbBackupSchedWeekly() : base()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            int iTable = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "");

            int weekBegins = TcIntervalHelper.GetFirstWeekDay();

            m_cbsWeekDay = new CheckBox[7];
            m_assWeekDay = new DbAssignCheckBox[7];

            m_Initialized = false;

            AssignDay(cbDay0, 0, weekBegins, iTable);
            AssignDay(cbDay1, 1, weekBegins, iTable);
            AssignDay(cbDay2, 2, weekBegins, iTable);
            AssignDay(cbDay3, 3, weekBegins, iTable);
            AssignDay(cbDay4, 4, weekBegins, iTable);
            AssignDay(cbDay5, 5, weekBegins, iTable);
            AssignDay(cbDay6, 6, weekBegins, iTable);

            m_Initialized = true;

            // Called once so the rule about the single checked day also holds for the loaded data.
            cbDay_CheckedChanged(null, null);
        }

        private void AssignDay(CheckBox cb, int index, int weekBegins, int par)
        {
            // Maps box position to a Sunday-based day number; with weekBegins 1, box 6 gives
            // (6+1)%7 = 0, which is SUNDAY.
            int realDay = (index + weekBegins) % 7;
            cb.Tag = "TC_WDAY_" + realDay;

            m_assWeekDay[index] = Assign(cb, null, par, "MaskOfDays_" + DayNames[realDay] + "_MASK");
            m_cbsWeekDay[index] = cb;
        }

        /// <summary>
        /// Keeps lbEach's enabled state in step with lbWeeks.
        /// </summary>
        private void lbWeeks_EnabledChanged(object sender, EventArgs e)
        {
            lbEach.Enabled = lbWeeks.Enabled;
        }

        private void cbDay_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_Initialized) return;

            int iTrueCount = 0;
            int iTrueIndex = -1;
            int iIndex;

            for (iIndex = 0; iIndex < 7; iIndex++)
            {
                if (m_cbsWeekDay[iIndex].Checked)
                {
                    if ((iTrueCount++) == 0)
                    {
                        iTrueIndex = iIndex;
                    }
                }
            }

            // Zero checked boxes, or two or more, leave iTrueIndex at -1, so every binding is
            // enabled; if only box 2 is checked, box 2 alone is disabled.
            if (iTrueCount != 1) iTrueIndex = -1;

            for (iIndex = 0; iIndex < 7; iIndex++)
            {
                m_assWeekDay[iIndex].Enabled = iIndex != iTrueIndex;
            }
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
            this.cbDay6 = new System.Windows.Forms.CheckBox();
            this.cbDay5 = new System.Windows.Forms.CheckBox();
            this.cbDay4 = new System.Windows.Forms.CheckBox();
            this.cbDay3 = new System.Windows.Forms.CheckBox();
            this.cbDay2 = new System.Windows.Forms.CheckBox();
            this.cbDay1 = new System.Windows.Forms.CheckBox();
            this.cbDay0 = new System.Windows.Forms.CheckBox();
            this.lbWeeks = new System.Windows.Forms.Label();
            this.lbEach = new System.Windows.Forms.Label();
            this.gb.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb
            // 
            this.gb.Controls.Add(this.cbDay6);
            this.gb.Controls.Add(this.cbDay5);
            this.gb.Controls.Add(this.cbDay4);
            this.gb.Controls.Add(this.cbDay3);
            this.gb.Controls.Add(this.cbDay2);
            this.gb.Controls.Add(this.cbDay1);
            this.gb.Controls.Add(this.cbDay0);
            this.gb.Controls.Add(this.lbWeeks);
            this.gb.Controls.Add(this.lbEach);
            this.gb.Location = new System.Drawing.Point(3, 3);
            this.gb.Name = "gb";
            this.gb.Size = new System.Drawing.Size(256, 129);
            this.gb.TabIndex = 0;
            this.gb.TabStop = false;
            this.gb.Tag = "SCHED_WEEKLY_SCHEDULE";
            this.gb.Text = "Týdenní plánování";
            // 
            // cbDay6
            // 
            this.cbDay6.AutoSize = true;
            this.cbDay6.Location = new System.Drawing.Point(201, 66);
            this.cbDay6.Name = "cbDay6";
            this.cbDay6.Size = new System.Drawing.Size(40, 17);
            this.cbDay6.TabIndex = 9;
            this.cbDay6.Text = "Ne";
            this.cbDay6.UseVisualStyleBackColor = true;
            this.cbDay6.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // cbDay5
            // 
            this.cbDay5.AutoSize = true;
            this.cbDay5.Location = new System.Drawing.Point(201, 47);
            this.cbDay5.Name = "cbDay5";
            this.cbDay5.Size = new System.Drawing.Size(39, 17);
            this.cbDay5.TabIndex = 8;
            this.cbDay5.Text = "So";
            this.cbDay5.UseVisualStyleBackColor = true;
            this.cbDay5.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // cbDay4
            // 
            this.cbDay4.AutoSize = true;
            this.cbDay4.Location = new System.Drawing.Point(201, 28);
            this.cbDay4.Name = "cbDay4";
            this.cbDay4.Size = new System.Drawing.Size(39, 17);
            this.cbDay4.TabIndex = 7;
            this.cbDay4.Text = "Pá";
            this.cbDay4.UseVisualStyleBackColor = true;
            this.cbDay4.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // cbDay3
            // 
            this.cbDay3.AutoSize = true;
            this.cbDay3.Location = new System.Drawing.Point(104, 85);
            this.cbDay3.Name = "cbDay3";
            this.cbDay3.Size = new System.Drawing.Size(36, 17);
            this.cbDay3.TabIndex = 6;
            this.cbDay3.Text = "Čt";
            this.cbDay3.UseVisualStyleBackColor = true;
            this.cbDay3.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // cbDay2
            // 
            this.cbDay2.AutoSize = true;
            this.cbDay2.Location = new System.Drawing.Point(104, 66);
            this.cbDay2.Name = "cbDay2";
            this.cbDay2.Size = new System.Drawing.Size(36, 17);
            this.cbDay2.TabIndex = 5;
            this.cbDay2.Text = "St";
            this.cbDay2.UseVisualStyleBackColor = true;
            this.cbDay2.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // cbDay1
            // 
            this.cbDay1.AutoSize = true;
            this.cbDay1.Location = new System.Drawing.Point(104, 47);
            this.cbDay1.Name = "cbDay1";
            this.cbDay1.Size = new System.Drawing.Size(37, 17);
            this.cbDay1.TabIndex = 4;
            this.cbDay1.Text = "Út";
            this.cbDay1.UseVisualStyleBackColor = true;
            this.cbDay1.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // cbDay0
            // 
            this.cbDay0.AutoSize = true;
            this.cbDay0.Location = new System.Drawing.Point(104, 28);
            this.cbDay0.Name = "cbDay0";
            this.cbDay0.Size = new System.Drawing.Size(39, 17);
            this.cbDay0.TabIndex = 3;
            this.cbDay0.Text = "Po";
            this.cbDay0.UseVisualStyleBackColor = true;
            this.cbDay0.CheckedChanged += new System.EventHandler(this.cbDay_CheckedChanged);
            // 
            // lbWeeks
            // 
            this.lbWeeks.AutoSize = true;
            this.lbWeeks.Location = new System.Drawing.Point(42, 29);
            this.lbWeeks.Name = "lbWeeks";
            this.lbWeeks.Size = new System.Drawing.Size(45, 13);
            this.lbWeeks.TabIndex = 2;
            this.lbWeeks.Tag = "SCHED_WEEKLY_IN";
            this.lbWeeks.Text = "týden v:";
            this.lbWeeks.EnabledChanged += new System.EventHandler(this.lbWeeks_EnabledChanged);
            // 
            // lbEach
            // 
            this.lbEach.AutoSize = true;
            this.lbEach.Location = new System.Drawing.Point(8, 29);
            this.lbEach.Name = "lbEach";
            this.lbEach.Size = new System.Drawing.Size(36, 13);
            this.lbEach.TabIndex = 0;
            this.lbEach.Tag = "SCHED_WEEKLY_EACH";
            this.lbEach.Text = "Každý";
            // 
            // DbBackupSchedWeekly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Controls.Add(this.gb);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DbBackupSchedWeekly";
            this.Size = new System.Drawing.Size(265, 136);
            this.gb.ResumeLayout(false);
            this.gb.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
