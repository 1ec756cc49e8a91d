/*
 * Edits one scheduled task. The schedule-type combo and the start-time picker both write to the
 * SCHED_TASKS data filtered by the parent's TaskId, and a labels-only assign shows next-run
 * details from the task info and sequence parameters. When the combo selection changes, the
 * handler shows or hides the start-time controls and publishes the chosen schedule type as the
 * provided "Sched" parameter. The nested picker assign loads hour and minute from the first task
 * row in SetData. It writes them back only when the picker loses focus or Enter is pressed, and
 * only if the value differs from the last one loaded or written.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using ZaldeDex.Common;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Property pane for one scheduled task: schedule type combo, start time picker and next-run
    /// information, with the task variables pane as a child view.
    /// </summary>
    public class SchedulerProp : NetSpkBasicView
    {
        DbAssignComboBox m_comboAssign;
        private System.ComponentModel.IContainer components;
        private SchedulerVarProp schedulerVarProp1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;

        public SchedulerProp()
            : base()
        {
            InitializeComponent();
            // Registered as a child view so the task variables pane takes part in this view's
            // parameter handling.
            AddChildView(schedulerVarProp1);
        }

        /// <summary>
        /// Parameters from the parent are declared first because the needed-parameter filters below
        /// refer to them through Par(TaskId) and Par(SchedulerId).
        /// </summary>
        public override void Init()
        {
            base.Init();
            AddProvidedParFromParent("TaskId");
            AddProvidedParFromParent("Sched");
            AddProvidedParFromParent("SchedulerId");

            // The combo assign and the picker assign both receive this index, so they edit the
            // same SCHED_TASKS data selected by Id=Par(TaskId).
            int cTaskPar = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "", "Id=Par(TaskId)", "");
            // Only the schedule-info assign uses this sequence parameter, filtered by the parent's
            // SchedulerId, together with the task info index.
            int cSequencePar = AddNeededPar("ELLELIX_SRVT_SEQUENCES", "Par(SequenceId)", "", "SchedulerId=Par(SchedulerId)", "");
            int cTaskInfoPar = AddNeededPar("SCHED_TASKS_INFO", "Par(TaskId)", "", "Id=Par(TaskId)", "");

            // Binds comboBox1 and label1 to the "Sched" column of the task parameter. It is built
            // here but registered last, after the picker and info assigns.
            m_comboAssign = new DbAssignComboBox(this, comboBox1, label1, cTaskPar, "Sched");

            // Every SCHED_HOW value with the SCHED_ prefix is listed; SCHED_ONCE is explicitly
            // enabled.
            m_comboAssign.AddEnumFiller("SCHED_HOW", "SCHED_", new DbAssignEnumFillerEnum.ProvType[0]).EnableItem("SCHED_ONCE", true);

            // Column slots are year, month, day, hour, minute, second; ",,,Hour,Min" binds only
            // hour and minute, so the date part of the picker is never written.
            AddAssign(new SchedulerPropAssignDateTime(this, dateTimePicker1, label2, cTaskPar, ",,,Hour,Min"));

            // Receives three labels, the task info index and the sequence index; "NextRun" and
            // "pName" are passed to it as column names.
            AddAssign(new DbAssignSchedInfos(this, label4, label3, label5, cTaskInfoPar, cSequencePar, "NextRun", "pName"));

            AddAssign(m_comboAssign);
        }

        /// <summary>
        /// WinForms raises this event when the index changes from code as well as from the user, so
        /// it also runs when the assign fills or sets the combo.
        /// </summary>
        void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            DbAssignEnumItem item = comboBox1.SelectedItem as DbAssignEnumItem;
            // The item is null when nothing is selected or when the item is not a
            // DbAssignEnumItem. In that case the start-time controls are hidden and no parameter
            // is published.
            if (item != null)
            {
                SchedHow schedItem;
                // A value that does not parse leaves the time controls and the provided parameter
                // untouched.
                if (Enum.TryParse<SchedHow>((string)item.m_Value, out schedItem))
                {
                    // A one-off run has no start time to edit, so the picker and its label are
                    // hidden.
                    bool enabled = schedItem != SchedHow.ONCE;
                    SetTimeControls(enabled);

                    // Keep these three calls together and in this order, so the Sched update is
                    // bracketed by the begin and end calls.
                    ProvidedUpdateBegin();
                    SetProvidedPar("Sched", schedItem);
                    ProvidedUpdateEnd();

                }
            }
            else
                SetTimeControls(false);
        }

        /// <summary>
        /// Toggles only the start-time picker and its label. The end-time label3 and
        /// dateTimePicker2 are not affected.
        /// </summary>
        private void SetTimeControls(bool visible)
        {
            dateTimePicker1.Visible = visible;
            label2.Visible = visible;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.schedulerVarProp1 = new SchedulerVarProp();
            this.label5 = new System.Windows.Forms.Label();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(189, 56);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 13);
            this.label4.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(148, 13);
            this.label3.TabIndex = 5;
            this.label3.Tag = "SCHED_SCHED_END_TIME";
            this.label3.Text = "SCHED_SCHED_END_TIME";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.CustomFormat = "HH:mm";
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new System.Drawing.Point(192, 28);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ShowUpDown = true;
            this.dateTimePicker1.Size = new System.Drawing.Size(156, 20);
            this.dateTimePicker1.TabIndex = 4;
            this.dateTimePicker1.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(161, 13);
            this.label2.TabIndex = 3;
            this.label2.Tag = "SCHED_SCHED_START_TIME";
            this.label2.Text = "SCHED_SCHED_START_TIME";
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 13);
            this.label1.TabIndex = 2;
            this.label1.Tag = "SCHED_SCHED_TYPE";
            this.label1.Text = "SCHED_SCHED_TYPE";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(192, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(156, 21);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // schedulerVarProp1
            // 
            this.schedulerVarProp1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulerVarProp1.AutoScroll = true;
            this.schedulerVarProp1.Initializing = false;
            this.schedulerVarProp1.Location = new System.Drawing.Point(3, 109);
            this.schedulerVarProp1.m_GotoParameter = null;
            this.schedulerVarProp1.m_Parameter = null;
            this.schedulerVarProp1.Name = "schedulerVarProp1";
            this.schedulerVarProp1.Size = new System.Drawing.Size(863, 468);
            this.schedulerVarProp1.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 82);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(118, 13);
            this.label5.TabIndex = 7;
            this.label5.Tag = "SCHED_SCHED_INFO";
            this.label5.Text = "SCHED_SCHED_INFO";
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.CustomFormat = "HH:mm";
            this.dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker2.Location = new System.Drawing.Point(192, 53);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.ShowUpDown = true;
            this.dateTimePicker2.Size = new System.Drawing.Size(156, 20);
            this.dateTimePicker2.TabIndex = 8;
            this.dateTimePicker2.Visible = false;
            // 
            // SchedulerProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dateTimePicker2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.schedulerVarProp1);
            this.Name = "SchedulerProp";
            this.Size = new System.Drawing.Size(869, 592);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Binds a DateTimePicker to up to six decimal columns of the first row of a parameter.
        /// Only the slots named in the column list are read or written.
        /// </summary>
        public class SchedulerPropAssignDateTime : DbAssignCommon
        {
            /// <summary>
            /// True while SetData assigns the picker, so the Leave and Enter handlers do not write
            /// back a value that was just loaded.
            /// </summary>
            bool m_Change;
            /// <summary>
            /// Six slots in the order year, month, day, hour, minute, second; a slot is null when
            /// it is not mapped.
            /// </summary>
            string[] m_Cols;
            /// <summary>
            /// The last value loaded into or written from the picker. ChangeValue compares against
            /// it.
            /// </summary>
            DateTime m_oldValue = DateTime.Now;
            /// <summary>
            /// Assigned only when at least one column is mapped.
            /// </summary>
            int m_Par;
            DateTimePicker m_Picker;
            /// <summary>
            /// The first row of the parameter view, or null when the view is missing or empty.
            /// </summary>
            DataRowView m_Row;

            public SchedulerPropAssignDateTime
                (DbBasicView view, DateTimePicker picker, Label label, int par, string cols)
                : base(view)
            {
                int i, n;

                string[] splitCols = cols.Split(',');

                n = 0;
                m_Change = false;
                // Exactly six slots. Blank entries leave a slot null and entries past the sixth
                // are ignored; ",,,Hour,Min" gives slots 3 and 4 and n = 2.
                m_Cols = new string[6];
                for (i = 0; i < 6; i++)
                {
                    if (i < splitCols.Length)
                    {
                        string colName = splitCols[i].Trim();
                        if (!String.IsNullOrEmpty(colName))
                        {
                            m_Cols[i] = colName;
                            ++n;
                        }
                    }
                }

                if (n > 0)
                {
                    // Column order follows the slot order; for ",,,Hour,Min" this array is [Hour,
                    // Min], both typed decimal.
                    DbAssignColumn[] cols1 = new DbAssignColumn[n];
                    int b = 0;
                    foreach (string col in m_Cols)
                        if (col != null)
                        cols1[b++] = new DbAssignColumn(col, typeof(decimal));
                    m_Par = AddPar(par, false, cols1);
                }

                m_Picker = picker;
                // Commits happen only on focus loss and on the Enter key, not on every
                // ValueChanged.
                m_Picker.Leave += Leave;
                m_Picker.PreviewKeyDown += PreviewKeyDown;

                if (picker != null)
                    AddControl(picker);
                if (label != null)
                    AddControl(label);
            }

            /// <summary>
            /// Enter commits the value. Nothing is written while SetData is loading or when there
            /// is no row.
            /// </summary>
            void PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
            {
                if (!m_Change && m_Row != null)
                {
                    if (e.KeyCode == Keys.Return)
                        ChangeValue(m_Picker.Value);
                }
            }

            void Leave(object sender, EventArgs e)
            {
                if (m_Change || m_Row == null)
                    return;
                ChangeValue(m_Picker.Value);
            }

            /// <summary>
            /// Only the mapped components are written, inside one BeginEdit/EndEdit. Updating
            /// m_oldValue keeps repeated Leave or Enter from editing the row again.
            /// </summary>
            void ChangeValue(DateTime value)
            {
                // This compares the picker's current value, so leaving the picker without changing
                // it writes nothing.
                if (m_Picker.Value != m_oldValue)
                {
                    // Integer components are stored into the row's columns, and SetData reads them
                    // back with an (int)(decimal) unbox.
                    m_Row.BeginEdit();
                    if (m_Cols[0] != null)
                        m_Row[m_Cols[0]] = value.Year;
                    if (m_Cols[1] != null)
                        m_Row[m_Cols[1]] = value.Month;
                    if (m_Cols[2] != null)
                        m_Row[m_Cols[2]] = value.Day;
                    if (m_Cols[3] != null)
                        m_Row[m_Cols[3]] = value.Hour;
                    if (m_Cols[4] != null)
                        m_Row[m_Cols[4]] = value.Minute;
                    if (m_Cols[5] != null)
                        m_Row[m_Cols[5]] = value.Second;

                    m_Row.EndEdit();
                    m_oldValue = m_Picker.Value;
                }
            }

            public override void SetData(SetDataEvent e)
            {
                // Guards against re-entry while the picker is being loaded.
                if (m_Change)
                    return;
                DataView dw = GetPar(m_Par);
                if (dw == null || dw.Count < 1)
                {
                    // Without a row, Leave and Enter stop writing.
                    m_Row = null;    
                    return;
                }
                // Only the first row of the view is used; any other rows are ignored.
                m_Row = dw[0];
                // Unmapped components keep the picker's current value.
                DateTime date = m_Picker.Value;
                // For example, with ",,,Hour,Min" and a row holding Hour 14 and Min 30, the picker
                // keeps its own year, month, day and second and shows 14:30.
                try
                {
                    m_Change = true;
                    // Throws when a mapped column is not a boxed decimal or holds an out-of-range
                    // value such as hour 25.
                    m_Picker.Value = new DateTime
                                         (
                                         (m_Cols[0] != null) ? (int)(decimal)m_Row[m_Cols[0]] : date.Year,
                                         (m_Cols[1] != null) ? (int)(decimal)m_Row[m_Cols[1]] : date.Month,
                                         (m_Cols[2] != null) ? (int)(decimal)m_Row[m_Cols[2]] : date.Day,
                                         (m_Cols[3] != null) ? (int)(decimal)m_Row[m_Cols[3]] : date.Hour,
                                         (m_Cols[4] != null) ? (int)(decimal)m_Row[m_Cols[4]] : date.Minute,
                                         (m_Cols[5] != null) ? (int)(decimal)m_Row[m_Cols[5]] : date.Second
                                         );
                }
                catch
                {
                    // Falls back to today at midnight and writes that back to the row.
                    m_Picker.Value = DateTime.Today;
                    // ChangeValue runs while m_Change is still true, because its only guard is the
                    // m_oldValue comparison. Today's date is therefore written to the mapped
                    // columns unless it equals m_oldValue.
                    ChangeValue(m_Picker.Value);
                }
                // Baseline for the next commit, so that only a real change is written.
                m_oldValue = m_Picker.Value;
                m_Change = false;
            }
        }
    }
}
