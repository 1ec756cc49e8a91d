/*
 * Shows a schedule editor that swaps between four sub-views (daily, weekly, monthly, once), chosen
 * by the Sched column of the SCHED_TASKS record for the TaskId that the parent view supplies. The
 * daily sub-view binds a day interval from 1 to 365 to the Days column of that same record. Both
 * controls set up their layout in InitializeComponent and register data bindings in Init.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
namespace AdminAPI.Misc.Scheduler
{
	/// <summary>
	/// Backup Scheduler specification view
	/// </summary>
	public class SchedSpec : DbVariableView
	{
		private System.ComponentModel.IContainer components;

		public SchedSpec()
		{
			// This call is required by the Windows Forms Designer.
			InitializeComponent();
		}


		/// <summary>
		/// Registers the named sub-views and the parameter that chooses between them. The ONCE view
		/// gets a configuration object: the incoming m_Parameter when it is a
		/// DbBackupSchedOnce.Cfg, otherwise a new default one.
		/// </summary>
		public override void Init()
		{
			// Modify default constructor
            DbBackupSchedOnce.Cfg onceCfg = m_Parameter as DbBackupSchedOnce.Cfg;
            // The 'as' cast gives null both when m_Parameter is null and when it is some other
            // type, so both cases fall back to a fresh Cfg.
            if (onceCfg == null)
				onceCfg = new DbBackupSchedOnce.Cfg();

			// Add named views (Order of variables must match the order of XML options as defined in scheduler.xsd file)
			AddView("DAILY", typeof(DbBackupSchedDaily));
			AddView("WEEKLY", typeof(DbBackupSchedWeekly));
			AddView("MONTHLY", typeof(DbBackupSchedMonthly));
			// ONCE is the only sub-view registered with a configuration argument.
			AddView("ONCE", typeof(DbBackupSchedOnce), onceCfg);

			// No default view
			SetDefaultView(null);

			// needed parameters
                        AddProvidedParFromParent("TaskId");
                        // The record is looked up by the TaskId from the parent, and its Sched
                        // column selects the sub-view by name; with no default view set, a Sched
                        // value that matches none of the four names has no view to fall back on.
                        int par = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "Sched");
                        SetVariablePar(par, "Sched");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
            this.SuspendLayout();
            // 
            // SchedSpec
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "SchedSpec";
            this.Size = new System.Drawing.Size(516, 167);
            this.ResumeLayout(false);

		}
		#endregion
	}





    /// <summary>
    /// Daily schedule view
    /// </summary>
    public class DbBackupSchedDaily : DbBasicView
    {
        private System.ComponentModel.IContainer components;

        // Controls
        private GroupBox gb;
        /// <summary>
        /// The designer limits this to 1..365 and starts it at 1, which matches the default of 1m
        /// passed to Assign in Init.
        /// </summary>
        private NumericUpDown nbDays;
        private Label lbDays;
        private Label lbEach;

        public DbBackupSchedDaily()
        {
            // This call is required by the Windows Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.gb = new System.Windows.Forms.GroupBox();
            this.lbDays = new System.Windows.Forms.Label();
            this.lbEach = new System.Windows.Forms.Label();
            this.nbDays = new System.Windows.Forms.NumericUpDown();
            this.gb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbDays)).BeginInit();
            this.SuspendLayout();
            // 
            // gb
            // 
            this.gb.Controls.Add(this.lbDays);
            this.gb.Controls.Add(this.lbEach);
            this.gb.Controls.Add(this.nbDays);
            this.gb.Location = new System.Drawing.Point(4, 4);
            this.gb.Margin = new System.Windows.Forms.Padding(4);
            this.gb.Name = "gb";
            this.gb.Padding = new System.Windows.Forms.Padding(4);
            this.gb.Size = new System.Drawing.Size(508, 159);
            this.gb.TabIndex = 0;
            this.gb.TabStop = false;
            this.gb.Tag = "SCHED_DAILY_SCHEDULE";
            this.gb.Text = "Denní plánování";
            // 
            // lbDays
            // 
            this.lbDays.AutoSize = true;
            this.lbDays.Location = new System.Drawing.Point(181, 36);
            this.lbDays.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDays.Name = "lbDays";
            this.lbDays.Size = new System.Drawing.Size(27, 17);
            this.lbDays.TabIndex = 2;
            this.lbDays.Tag = "SCHED_DAILY_DAYS";
            this.lbDays.Text = "dní";
            this.lbDays.EnabledChanged += new System.EventHandler(this.lbDays_EnabledChanged);
            // 
            // lbEach
            // 
            this.lbEach.AutoSize = true;
            this.lbEach.Location = new System.Drawing.Point(11, 36);
            this.lbEach.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbEach.Name = "lbEach";
            this.lbEach.Size = new System.Drawing.Size(62, 17);
            this.lbEach.TabIndex = 0;
            this.lbEach.Tag = "SCHED_DAILY_EACH";
            this.lbEach.Text = "Každých";
            // 
            // nbDays
            // 
            this.nbDays.Location = new System.Drawing.Point(83, 33);
            this.nbDays.Margin = new System.Windows.Forms.Padding(4);
            this.nbDays.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.nbDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nbDays.Name = "nbDays";
            this.nbDays.Size = new System.Drawing.Size(91, 22);
            this.nbDays.TabIndex = 1;
            this.nbDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // DbBackupSchedDaily
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Controls.Add(this.gb);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "DbBackupSchedDaily";
            this.Size = new System.Drawing.Size(516, 167);
            this.gb.ResumeLayout(false);
            this.gb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbDays)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        // Init method
        public override void Init()
        {
            // needed parameters
            int par = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "");

            // assign NumericUpDown to data source parameter
            Assign(nbDays, lbDays, par, "Days", 1m);
        }

        // Disable "each" label
        private void lbDays_EnabledChanged(object sender, EventArgs e)
        {
            // Copies the enabled state of the days label onto the "each" label, so both labels
            // around nbDays grey out together.
            lbEach.Enabled = lbDays.Enabled;
        }
    }


}
