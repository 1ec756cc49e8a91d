/*
 * Binds a monthly backup schedule to one SCHED_TASKS row: a day of the month, or an ordinal plus a
 * weekday, with a radio pair choosing between them and a button for the months it runs in. Init
 * creates the bindings, and ObByOrdinalChanged enables only the controls of the chosen mode.
 * AssignMonthSelector holds the months as one Boolean column per SCHED_MONTHS bit-field item. On a
 * click it packs those columns into an int mask, lets a dialog edit the mask, and writes the
 * result back to the same columns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using AdminAPI.Misc.TimeConditions;

namespace AdminAPI.Misc.Scheduler
{
    public class DbBackupSchedMonthly : DbBasicView
    {
        /// <summary>
        /// Bound to DayOfMonth; only enabled in the "each" mode (rbEach).
        /// </summary>
        private DbAssignNumericUpDown m_DayOfMonth;

        /// <summary>
        /// Day-of-week and ordinal bindings; only enabled in the "every" mode (rbEvery).
        /// </summary>
        private DbAssignComboBox m_DayOfWeek;
        private DbAssignComboBox m_Ordinal;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gb;
        private System.Windows.Forms.Label lbDayOfMonth;
        private System.Windows.Forms.NumericUpDown numDayOfMonth;
        private System.Windows.Forms.RadioButton rbEvery;
        private System.Windows.Forms.RadioButton rbEach;
        private System.Windows.Forms.Label lbDayOfWeek;
        private System.Windows.Forms.ComboBox comboDayOfWeek;
        private System.Windows.Forms.ComboBox comboOrdinal;
        private System.Windows.Forms.Button btMonths;

        public DbBackupSchedMonthly()
            : base()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // Every assignment below binds to this table index, so they all edit the same task
            // row.
            int iTable = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "");

            DbEnum enumDays = Accessor.GetEnumByName("SCHED_DAY");

            m_DayOfMonth = Assign(numDayOfMonth, lbDayOfMonth, iTable, "DayOfMonth", Decimal.One);
            m_Ordinal = Assign(comboOrdinal, null, iTable, "Ordinal", "SCHED_");
            // With the SCHED_DAY enum the weekday list is built by hand so it can start on the
            // configured first day of the week; otherwise the plain SCHED_-prefixed assignment is
            // used.
            if (enumDays != null)
            {
                m_DayOfWeek = new DbAssignComboBox(this, comboDayOfWeek, lbDayOfWeek, iTable, "DayOfWeek");

                // The two loops rotate the seven names: with firstWeekDay 1 they add indices 1 to
                // 6, then 0.
                int firstWeekDay = TcIntervalHelper.GetFirstWeekDay();
                for (int i = firstWeekDay; i < 7; i++)
                {
                    string name = enumDays.GetName(i);
                    m_DayOfWeek.AddConstFiller(name, "SCHED_" + name, true);
                }
                for (int i = 0; i < firstWeekDay; i++)
                {
                    string name = enumDays.GetName(i);
                    m_DayOfWeek.AddConstFiller(name, "SCHED_" + name, true);
                }
            }
            else
            {
                m_DayOfWeek = Assign(comboDayOfWeek, lbDayOfWeek, iTable, "DayOfWeek", "SCHED_");
            }

            AddAssign(m_DayOfWeek);
            AddAssign(new DbAssignRadioButtonPair(this, rbEvery, rbEach, iTable, "Flags_MONTHLY_BY_ORDINAL"));
            AddAssign(new AssignMonthSelector(this, btMonths, iTable, "MaskOfMonths"));
        }

        /// <summary>
        /// Wired to CheckedChanged of both radios in InitializeComponent, which runs from the
        /// constructor; the assignment fields stay null until Init, hence the null checks.
        /// </summary>
        private void ObByOrdinalChanged(object sender, EventArgs e)
        {
            if (m_DayOfMonth != null) m_DayOfMonth.Enabled = rbEach.Checked;
            if (m_DayOfWeek != null) m_DayOfWeek.Enabled = rbEvery.Checked;
            if (m_Ordinal != null) m_Ordinal.Enabled = rbEvery.Checked;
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
            this.btMonths = new System.Windows.Forms.Button();
            this.lbDayOfWeek = new System.Windows.Forms.Label();
            this.comboDayOfWeek = new System.Windows.Forms.ComboBox();
            this.comboOrdinal = new System.Windows.Forms.ComboBox();
            this.lbDayOfMonth = new System.Windows.Forms.Label();
            this.numDayOfMonth = new System.Windows.Forms.NumericUpDown();
            this.rbEvery = new System.Windows.Forms.RadioButton();
            this.rbEach = new System.Windows.Forms.RadioButton();
            this.gb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDayOfMonth)).BeginInit();
            this.SuspendLayout();
            // 
            // gb
            // 
            this.gb.Controls.Add(this.btMonths);
            this.gb.Controls.Add(this.lbDayOfWeek);
            this.gb.Controls.Add(this.comboDayOfWeek);
            this.gb.Controls.Add(this.comboOrdinal);
            this.gb.Controls.Add(this.lbDayOfMonth);
            this.gb.Controls.Add(this.numDayOfMonth);
            this.gb.Controls.Add(this.rbEvery);
            this.gb.Controls.Add(this.rbEach);
            this.gb.Location = new System.Drawing.Point(4, 4);
            this.gb.Margin = new System.Windows.Forms.Padding(4);
            this.gb.Name = "gb";
            this.gb.Padding = new System.Windows.Forms.Padding(4);
            this.gb.Size = new System.Drawing.Size(508, 159);
            this.gb.TabIndex = 0;
            this.gb.TabStop = false;
            this.gb.Tag = "SCHED_MONTHLY_SCHEDULE";
            this.gb.Text = "Měsíční naplánování";
            // 
            // btMonths
            // 
            this.btMonths.Location = new System.Drawing.Point(16, 114);
            this.btMonths.Margin = new System.Windows.Forms.Padding(4);
            this.btMonths.Name = "btMonths";
            this.btMonths.Size = new System.Drawing.Size(123, 28);
            this.btMonths.TabIndex = 7;
            this.btMonths.Tag = "SCHED_MONTHLY_SELECT";
            this.btMonths.Text = "Vybrat měsíce";
            this.btMonths.UseVisualStyleBackColor = true;
            // 
            // lbDayOfWeek
            // 
            this.lbDayOfWeek.AutoSize = true;
            this.lbDayOfWeek.Location = new System.Drawing.Point(368, 71);
            this.lbDayOfWeek.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDayOfWeek.Name = "lbDayOfWeek";
            this.lbDayOfWeek.Size = new System.Drawing.Size(121, 17);
            this.lbDayOfWeek.TabIndex = 6;
            this.lbDayOfWeek.Tag = "SCHED_MONTHLY_EVERY_SUFF";
            this.lbDayOfWeek.Text = "vybraných měsíců";
            // 
            // comboDayOfWeek
            // 
            this.comboDayOfWeek.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDayOfWeek.FormattingEnabled = true;
            this.comboDayOfWeek.Location = new System.Drawing.Point(223, 68);
            this.comboDayOfWeek.Margin = new System.Windows.Forms.Padding(4);
            this.comboDayOfWeek.Name = "comboDayOfWeek";
            this.comboDayOfWeek.Size = new System.Drawing.Size(136, 24);
            this.comboDayOfWeek.TabIndex = 5;
            // 
            // comboOrdinal
            // 
            this.comboOrdinal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboOrdinal.FormattingEnabled = true;
            this.comboOrdinal.Location = new System.Drawing.Point(96, 68);
            this.comboOrdinal.Margin = new System.Windows.Forms.Padding(4);
            this.comboOrdinal.Name = "comboOrdinal";
            this.comboOrdinal.Size = new System.Drawing.Size(117, 24);
            this.comboOrdinal.TabIndex = 4;
            // 
            // lbDayOfMonth
            // 
            this.lbDayOfMonth.AutoSize = true;
            this.lbDayOfMonth.Location = new System.Drawing.Point(172, 36);
            this.lbDayOfMonth.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDayOfMonth.Name = "lbDayOfMonth";
            this.lbDayOfMonth.Size = new System.Drawing.Size(149, 17);
            this.lbDayOfMonth.TabIndex = 2;
            this.lbDayOfMonth.Tag = "SCHED_MONTHLY_EACH_SUFF";
            this.lbDayOfMonth.Text = "den vybraných měsíců";
            // 
            // numDayOfMonth
            // 
            this.numDayOfMonth.Location = new System.Drawing.Point(96, 33);
            this.numDayOfMonth.Margin = new System.Windows.Forms.Padding(4);
            this.numDayOfMonth.Maximum = new decimal(new int[] { 31, 0, 0, 0 });
            this.numDayOfMonth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numDayOfMonth.Name = "numDayOfMonth";
            this.numDayOfMonth.Size = new System.Drawing.Size(68, 22);
            this.numDayOfMonth.TabIndex = 1;
            this.numDayOfMonth.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // rbEvery
            // 
            this.rbEvery.AutoSize = true;
            this.rbEvery.Location = new System.Drawing.Point(16, 69);
            this.rbEvery.Margin = new System.Windows.Forms.Padding(4);
            this.rbEvery.Name = "rbEvery";
            this.rbEvery.Size = new System.Drawing.Size(60, 21);
            this.rbEvery.TabIndex = 3;
            this.rbEvery.TabStop = true;
            this.rbEvery.Tag = "SCHED_MONTHLY_EVERY";
            this.rbEvery.Text = "Vždy";
            this.rbEvery.UseVisualStyleBackColor = true;
            this.rbEvery.CheckedChanged += new System.EventHandler(this.ObByOrdinalChanged);
            // 
            // rbEach
            // 
            this.rbEach.AutoSize = true;
            this.rbEach.Location = new System.Drawing.Point(16, 33);
            this.rbEach.Margin = new System.Windows.Forms.Padding(4);
            this.rbEach.Name = "rbEach";
            this.rbEach.Size = new System.Drawing.Size(68, 21);
            this.rbEach.TabIndex = 0;
            this.rbEach.TabStop = true;
            this.rbEach.Tag = "SCHED_MONTHLY_EACH";
            this.rbEach.Text = "Každý";
            this.rbEach.UseVisualStyleBackColor = true;
            this.rbEach.CheckedChanged += new System.EventHandler(this.ObByOrdinalChanged);
            // 
            // DbBackupSchedMonthly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Controls.Add(this.gb);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "DbBackupSchedMonthly";
            this.Size = new System.Drawing.Size(516, 167);
            this.gb.ResumeLayout(false);
            this.gb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDayOfMonth)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Keeps one Boolean parameter column per month and edits them together through a
    /// month-selection dialog.
    /// </summary>
    public class AssignMonthSelector : DbAssignCommon
    {
        public AssignMonthSelector(DbBasicView view, System.Windows.Forms.Button button, int par, string column) :
            base(view)
        {
            m_Button = button;
            m_Par = par;
            m_Column = column;

            button.Click += new EventHandler(OnButtonClick);

            DbBitField bf = m_View.Accessor.GetBitFieldByName("SCHED_MONTHS");
            foreach (DbBitFieldItem item in bf.Items)
            {
                // Creates a column such as MaskOfMonths_<item name> for each bit-field item.
                AddPar(par, false, column + "_" + item.Name, typeof(Boolean));
            }

            AddControl(button);
        }

        public override void SetData(SetDataEvent e)
        {
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            System.Data.DataView dataView = GetPar(m_Par);
            DbBitField bf = m_View.Accessor.GetBitFieldByName("SCHED_MONTHS");

            // Does nothing if there is no task row or no SCHED_MONTHS bit field.
            if (dataView == null || dataView.Count < 1 || bf == null)
            {
                return;
            }

            System.Data.DataRowView rowView = dataView[0];

            int mask = 0;
            // Each checked month column sets the bit at its item's Lsb; for example, a checked
            // item with Lsb 3 adds 8 to the mask.
            foreach (DbBitFieldItem item in bf.Items)
            {
                if ((Boolean)rowView[m_Column + "_" + item.Name])
                {
                    mask |= (1 << item.Lsb);
                }
            }

            DbBackupMonthSelector form = new DbBackupMonthSelector(mask);

            if (form.ShowDialog() == DialogResult.OK)
            {
                mask = form.Mask;

                // Unpacks the mask from the dialog back into every month column, grouped inside
                // one BeginEdit/EndEdit pair; columns are not changed if the dialog is cancelled.
                rowView.BeginEdit();
                foreach (DbBitFieldItem item in bf.Items)
                {
                    rowView[m_Column + "_" + item.Name] = ((mask & (1 << item.Lsb)) != 0);
                }
                rowView.EndEdit();
            }
        }

        private Button m_Button;
        private int m_Par;
        private string m_Column;
    }
}
