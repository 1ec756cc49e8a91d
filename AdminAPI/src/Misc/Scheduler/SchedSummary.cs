/*
 * Builds a one-line, localized description of a scheduled task from a SCHED_TASKS row and shows it
 * in a label. The label is refreshed whenever new data arrives or the language changes. The static
 * FormatSummary dispatches on the Sched column to one formatter per schedule kind. Each formatter
 * reads Hour, Min and its own columns, then fills positional placeholders in a localized template.
 * The weekday and month flag columns are listed in two static arrays, which the constructor uses
 * to register them and the formatters use to read them. DbBackupMonthSelector is a modal dialog
 * that maps a 12-bit month mask to checkboxes and keeps at least one month selected.
 */
using System;
using System.Data;
using CommonUtils;
using Wrapper;
using System.Windows.Forms;
using System.Text;

namespace AdminAPI.Misc.Scheduler
{
    /// <summary>
    /// Implements Task Schedule Summary
    /// </summary>
    class SchedSummary : DbAssignCommon
    {
        /// <summary>
        /// Label that receives the summary text and is disabled when there is no row.
        /// </summary>
        private Label m_Label;
        /// <summary>
        /// First row of the bound data, or null when the dataset is missing or empty.
        /// </summary>
        private DataRowView m_Row;
        /// <summary>
        /// Static scratch string shared by every instance and every static formatter; each call
        /// overwrites it before returning it.
        /// </summary>
        private static string buffer = null;

        // Constructor   
        public SchedSummary(DbBasicView view, Label label, int par)
            : base(view)
        {
            m_Label = label;

            // Registers every column the formatters read, with the type each is later cast to
            // (decimal for numbers, then truncated to int).
            AddPar(par, true,
                new DbAssignColumn("Type", typeof(string)),
                new DbAssignColumn("Name", typeof(string)),
                new DbAssignColumn("Sched", typeof(string)),
                new DbAssignColumn("Flags_MONTHLY_BY_ORDINAL", typeof(bool)),
                new DbAssignColumn("Hour", typeof(decimal)),
                new DbAssignColumn("Min", typeof(decimal)),
                new DbAssignColumn("Days", typeof(decimal)),
                new DbAssignColumn("Weeks", typeof(decimal)),
                new DbAssignColumn("DayOfMonth", typeof(decimal)),
                new DbAssignColumn("DayOfWeek", typeof(string)),
                new DbAssignColumn("Ordinal", typeof(string)),
                new DbAssignColumn("Year", typeof(decimal)),
                new DbAssignColumn("Month", typeof(decimal)),
                new DbAssignColumn("Day", typeof(decimal)));

            // Add months masks
            foreach (string par_name in MaskOfMonthsFlags)
                AddPar(par, false, par_name, typeof(bool));

            // Add days of week masks
            foreach (string par_name in MaskOfDaysFlags)
                AddPar(par, false, par_name, typeof(bool));

            // Adds the label to this object's controls.
            AddControl(label);

            // A static event keeps this object reachable for as long as the handler stays
            // subscribed.
            National.OnLanguageChanged += new National.LanguageChanged(National_OnLanguageChanged);
        }

        void National_OnLanguageChanged(string lang_id)
        {
            // fill labels with actual data
            FormatSummary();
        }

        public override void SetData(SetDataEvent e)
        {
            // Only the first row is summarised. A missing or empty dataset disables the label, and
            // FormatSummary(null) then yields the unknown type label followed by the
            // SCHED_SUMMARY_NONE text.
            DataView dataset = GetPar(0);
            if (dataset == null || dataset.Count < 1)
            {
                m_Row = null;
                m_Label.Enabled = false;
            }
            else
            {
                m_Row = dataset[0];
                m_Label.Enabled = true;
            }
            // fill labels with actual data
            FormatSummary();
        }


        /// <summary>
        /// Maps the Type column to a localized task name followed by ": ". For example, "BACKUP_DB"
        /// becomes the SCHED_TASK_DB_BACKUP text plus ": ". Unknown types and a null row both give
        /// SCHED_TASK_UNKNOWN. A DBNull Type would fail the string cast.
        /// </summary>
        public static string FormatTaskTypeLabel(DataRow m_Row)
        {
            
            if(m_Row!=null){
                
                switch((string)m_Row["Type"])
                {
                    case "BACKUP_DB":
                        buffer = National.GetText("SCHED_TASK_DB_BACKUP");
                        break;

                    case "RESET_PBX":
                        buffer = National.GetText("SCHED_TASK_RESET_PBX");
                        break;

                    case "RESET_UMTS":
                        buffer = National.GetText("SCHED_TASK_RESET_UMTS");
                        break;

                    case "PBX_KEEPALIVE":
                        buffer = National.GetText("SCHED_TASK_PBX_KEEPALIVE");
                        break;

                    case "LDAP_SYNC":
                        buffer = National.GetText("SCHED_TASK_LDAP_SYNC");
                        break;

                    case "EXPORT_PROV":
                        buffer = National.GetText("SCHED_TASK_EXPORT_PROV");
                        break;

                    default:
                        buffer = National.GetText("SCHED_TASK_UNKNOWN");
                        break;
                }
            }else{
                
                buffer = National.GetText("SCHED_TASK_UNKNOWN");
            }

            buffer += ": ";
            return buffer;
        }


        public void FormatSummary()
        {
            // Passes the underlying DataRow, or null, to the static formatter.
            m_Label.Text = FormatSummary(m_Row != null ? m_Row.Row : null);
        }


        /// <summary>
        /// Index 0 is Sunday and index 6 is Saturday; the weekly formatter indexes this array and
        /// builds TC_IN_WDAY_ keys with the same numbers.
        /// </summary>
        static private string[] MaskOfDaysFlags = new string[] {
            "MaskOfDays_SUNDAY_MASK",
            "MaskOfDays_MONDAY_MASK",
            "MaskOfDays_TUESDAY_MASK",
            "MaskOfDays_WEDNESDAY_MASK",
            "MaskOfDays_THURSDAY_MASK",
            "MaskOfDays_FRIDAY_MASK",
            "MaskOfDays_SATURDAY_MASK"};


        /// <summary>
        /// Index 0 is January and index 11 is December, matching the SCHED_MONTH_IN_ and
        /// SCHED_MONTH_OF_ key suffixes.
        /// </summary>
        static private string[] MaskOfMonthsFlags = new string[] {
            "MaskOfMonths_JANUARY_OFFSET",
            "MaskOfMonths_FEBRUARY_OFFSET",
            "MaskOfMonths_MARCH_OFFSET",
            "MaskOfMonths_APRIL_OFFSET",
            "MaskOfMonths_MAY_OFFSET",
            "MaskOfMonths_JUNE_OFFSET",
            "MaskOfMonths_JULY_OFFSET",
            "MaskOfMonths_AUGUST_OFFSET",
            "MaskOfMonths_SEPTEMBER_OFFSET",
            "MaskOfMonths_OCTOBER_OFFSET",
            "MaskOfMonths_NOVEMBER_OFFSET",
            "MaskOfMonths_DECEMBER_OFFSET"
        };





        /// <summary>
        /// Returns the kind-specific text for DAILY, WEEKLY, MONTHLY or ONCE. Any other Sched
        /// value, or a null row, falls through to the type label plus SCHED_SUMMARY_NONE.
        /// </summary>
        public static string FormatSummary(DataRow m_Row)
        {
            if (m_Row != null)
            {
                switch (m_Row["Sched"].ToString())
                {
                    case "DAILY":
                        buffer = FormatSummaryDaily(m_Row);
                        return buffer;

                    case "WEEKLY":
                        buffer = FormatSummaryWeekly(m_Row);
                        return buffer;

                    case "MONTHLY":
                        buffer = FormatSummaryMonthly(m_Row);
                        return buffer;

                    case "ONCE":
                        buffer = FormatSummaryOnce(m_Row);
                        return buffer;
                }
            }

            buffer = FormatTaskTypeLabel(m_Row) + National.GetText("SCHED_SUMMARY_NONE");
            return buffer;
        }

        private static string FormatSummaryDaily(DataRow m_Row)
        {
            // Unboxes the decimal column and then truncates it. Days 1 selects the singular
            // template; for example, Days 3 selects DAILY_N with the ordinal of 3.
            int DayCount = (int)(decimal)m_Row["Days"];

            string text = DayCount == 1 ? "SCHED_SUMMARY_DAILY_1" : "SCHED_SUMMARY_DAILY_N";
            string rt = FormatTaskTypeLabel(m_Row);

            // The placeholders are {0} hour, {1} minute and {2} day ordinal; the localized
            // template decides which ones appear.
            return string.Format(National.GetText(text),
                (int)(decimal)m_Row["Hour"],
                (int)(decimal)m_Row["Min"],
                National.GetOrdinal(DayCount));
        }

        private static string FormatSummaryWeekly(DataRow m_Row)
        {
            int WeeksCount = (int)(decimal)m_Row["Weeks"];

            string text = WeeksCount == 1 ? "SCHED_SUMMARY_WEEKLY_1" : "SCHED_SUMMARY_WEEKLY_N";
            StringBuilder sb = new StringBuilder(50);

            bool first = true;
            // The localized week start must parse as an integer from 0 to 6. Otherwise int.Parse
            // throws, or the array index goes out of range. The loop visits all seven days
            // starting from that value and wraps from 6 to 0; for example, a start of 1 visits
            // 1,2,3,4,5,6,0, which is Monday through Sunday.
            int day_week = int.Parse(National.GetText("TC_WEEK_BEGINS"));
            for (int i = 0; i < 7; i++)
            {
                // Each flagged day is appended in week order, with ", " before every day but the
                // first.
                if ((bool)m_Row[MaskOfDaysFlags[day_week]])
                {
                    if (first)
                        first = false;
                    else
                        sb.Append(", ");
                    // this offset is from en.xml comment: Offset of week day (0 == Sunday).

                    string buff = National.GetText("TC_IN_WDAY_" + (day_week ).ToString());
                    sb.Append(buff);
                }
                if (day_week == 6)
                    day_week = 0;
                else
                    day_week++;
            }

            string rt = FormatTaskTypeLabel(m_Row);

            // {3} is the comma-separated day list; it is empty if no day flag is set.
            return string.Format(National.GetText(text),
                (int)(decimal)m_Row["Hour"],
                (int)(decimal)m_Row["Min"],
                National.GetOrdinal(WeeksCount),
                sb);
        }

        private static string FormatSummaryMonthly(DataRow m_Row)
        {
            StringBuilder sb = new StringBuilder(100);
            bool first = true;
            if (m_Row != null)
            {
                // In ordinal mode the text names an ordinal weekday using the SCHED_MONTH_IN_
                // month forms. Otherwise it names a day of the month using the SCHED_MONTH_OF_
                // forms. The Ordinal and DayOfWeek values get "SCHED_" prepended to form their
                // text keys.
                if ((bool)m_Row["Flags_MONTHLY_BY_ORDINAL"])
                {
                    // Order of XML date field is 01 02 03 04 05 06 07 08 09 10 11 12"
                    for (int i = 0; i < 12; i++)
                    {
                        if ((bool)m_Row[MaskOfMonthsFlags[i]])
                        {
                            if (first)
                                first = false;
                            else
                                sb.Append(", ");
                            sb.Append(National.GetText("SCHED_MONTH_IN_" + (i).ToString()));
                        }
                    }

                    string rt = FormatTaskTypeLabel(m_Row);

                    return string.Format(
                        National.GetText("SCHED_SUMMARY_MONTHLY_ORD"),
                        (int)(decimal)m_Row["Hour"],
                        (int)(decimal)m_Row["Min"],
                        National.GetText("SCHED_" + m_Row["Ordinal"].ToString()),
                        National.GetText("SCHED_" + m_Row["DayOfWeek"].ToString()),
                        sb);
                }
                else
                {
                    // Order of XML date field is 01 02 03 04 05 06 07 08 09 10 11 12"
                    for (int i = 0; i < 12; i++)
                    {
                        if ((bool)m_Row[MaskOfMonthsFlags[i]])
                        {
                            if (first)
                                first = false;
                            else
                                sb.Append(", ");
                            sb.Append(National.GetText("SCHED_MONTH_OF_" + (i).ToString()));
                        }
                    }

                    string rt = FormatTaskTypeLabel(m_Row);

                    return string.Format(
                        National.GetText("SCHED_SUMMARY_MONTHLY"),
                        (int)(decimal)m_Row["Hour"],
                        (int)(decimal)m_Row["Min"],
                        National.GetOrdinal((int)(decimal)m_Row["DayOfMonth"]),
                        sb);
                }

            }
            // Reached only for a null row, which FormatSummary never passes here.
            return null;
        }

        private static string FormatSummaryOnce(DataRow m_Row)
        {
            // Throws ArgumentOutOfRangeException for an impossible date, for example Month 2 with
            // Day 30.
            DateTime date = new DateTime(
                (int)(decimal)m_Row["Year"],
                (int)(decimal)m_Row["Month"],
                (int)(decimal)m_Row["Day"]);
            // The date pattern itself comes from the localization text and is applied with the
            // current National culture.
            string date_str = date.ToString(National.GetText("SCHED_SUMMARY_ONCE_DATE"), National.Culture);

            string rt = FormatTaskTypeLabel(m_Row);

            return string.Format(
                National.GetText("SCHED_SUMMARY_ONCE"),
                (int)(decimal)m_Row["Hour"],
                (int)(decimal)m_Row["Min"],
                date_str);
        }
    }


    /// <summary>
    /// Month selector for monthly schedule
    /// </summary>
    public class DbBackupMonthSelector : DbModalForm
    {
        // Members
        private CheckBox[] m_Months;


        // Controls
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbJan;
        private System.Windows.Forms.CheckBox cbFeb;
        private System.Windows.Forms.CheckBox cbMar;
        private System.Windows.Forms.CheckBox cbApr;
        private System.Windows.Forms.CheckBox cbMay;
        private System.Windows.Forms.CheckBox cbJun;
        private System.Windows.Forms.CheckBox cbJul;
        private System.Windows.Forms.CheckBox cbAug;
        private System.Windows.Forms.CheckBox cbSep;
        private System.Windows.Forms.CheckBox cbOct;
        private System.Windows.Forms.CheckBox cbNov;
        private System.Windows.Forms.CheckBox cbDec;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Month selector
        /// </summary>
        /// <param name="mask">Bit mask to preset checkboxes</param>
        public DbBackupMonthSelector(int mask)
        {
            // Must run first, because the checkbox fields stay null until it does. The array must
            // also be built before the preset loop, because setting Checked raises
            // cbMonth_CheckedChanged, which reads m_Months.
            InitializeComponent();

            // Init members
            m_Months = new CheckBox[] {
                cbJan, cbFeb, cbMar, cbApr, cbMay, cbJun,
                cbJul, cbAug, cbSep, cbOct, cbNov, cbDec
            };

            // Set checkbox states
            for (int i = 0; i < 12; i++)
                m_Months[i].Checked = (mask & (1 << i)) != 0;
        }

        /// <summary>
        /// Get mask value that corresponds to checkbox states  
        /// </summary>
        public int Mask
        {
            // Turns the checkbox states back into the mask used by the constructor, with bit i set
            // for month i. For example, January and March checked gives 1 | 4 = 5.
            get {
                int mask = 0;
                for (int i = 0; i < 12; i++)
                    if (m_Months[i].Checked)
                        mask |= 1 << i;
                return mask;
            }
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it, and OK is returned to the caller.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            // close with success
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// When exactly one month is checked, that checkbox is disabled so the last selected month
        /// cannot be cleared. With zero, or two or more, checked, every checkbox is enabled.
        /// </summary>
        private void cbMonth_CheckedChanged(object sender, EventArgs e)
        {
            // count checkboxes that are checked
            int count = 0;
            int index = -1;
            for (int i = 0; i < 12; i++)
            {
                // Because of short-circuit evaluation, count is only incremented for checked
                // boxes, and index keeps the first checked one.
                if (m_Months[i].Checked && ++count == 1)
                    index = i;
            }

            // index is valid only in case that exactly one checkbox is checked
            if (count != 1)
                index = -1;

            // disable checkbox that is the only checked and enable otherwise
            for (int i = 0; i < 12; i++)
                m_Months[i].Enabled = (i != index);
        }





        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cbJan = new System.Windows.Forms.CheckBox();
            this.cbFeb = new System.Windows.Forms.CheckBox();
            this.cbMar = new System.Windows.Forms.CheckBox();
            this.cbApr = new System.Windows.Forms.CheckBox();
            this.cbMay = new System.Windows.Forms.CheckBox();
            this.cbJun = new System.Windows.Forms.CheckBox();
            this.cbJul = new System.Windows.Forms.CheckBox();
            this.cbAug = new System.Windows.Forms.CheckBox();
            this.cbSep = new System.Windows.Forms.CheckBox();
            this.cbOct = new System.Windows.Forms.CheckBox();
            this.cbNov = new System.Windows.Forms.CheckBox();
            this.cbDec = new System.Windows.Forms.CheckBox();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(243, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "SCHED_SELECT_MONTHS_DESCR";
            this.label1.Text = "Vyberte měsíce, kdy má být zálohování spuštěno.";
            // 
            // cbJan
            // 
            this.cbJan.AutoSize = true;
            this.cbJan.Location = new System.Drawing.Point(35, 41);
            this.cbJan.Name = "cbJan";
            this.cbJan.Size = new System.Drawing.Size(56, 17);
            this.cbJan.TabIndex = 1;
            this.cbJan.Tag = "SCHED_JANUARY";
            this.cbJan.Text = "Leden";
            this.cbJan.UseVisualStyleBackColor = true;
            this.cbJan.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbFeb
            // 
            this.cbFeb.AutoSize = true;
            this.cbFeb.Location = new System.Drawing.Point(35, 64);
            this.cbFeb.Name = "cbFeb";
            this.cbFeb.Size = new System.Drawing.Size(49, 17);
            this.cbFeb.TabIndex = 2;
            this.cbFeb.Tag = "SCHED_FEBRUARY";
            this.cbFeb.Text = "Únor";
            this.cbFeb.UseVisualStyleBackColor = true;
            this.cbFeb.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbMar
            // 
            this.cbMar.AutoSize = true;
            this.cbMar.Location = new System.Drawing.Point(35, 87);
            this.cbMar.Name = "cbMar";
            this.cbMar.Size = new System.Drawing.Size(60, 17);
            this.cbMar.TabIndex = 3;
            this.cbMar.Tag = "SCHED_MARCH";
            this.cbMar.Text = "Březen";
            this.cbMar.UseVisualStyleBackColor = true;
            this.cbMar.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbApr
            // 
            this.cbApr.AutoSize = true;
            this.cbApr.Location = new System.Drawing.Point(35, 110);
            this.cbApr.Name = "cbApr";
            this.cbApr.Size = new System.Drawing.Size(58, 17);
            this.cbApr.TabIndex = 4;
            this.cbApr.Tag = "SCHED_APRIL";
            this.cbApr.Text = "Duben";
            this.cbApr.UseVisualStyleBackColor = true;
            this.cbApr.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbMay
            // 
            this.cbMay.AutoSize = true;
            this.cbMay.Location = new System.Drawing.Point(35, 133);
            this.cbMay.Name = "cbMay";
            this.cbMay.Size = new System.Drawing.Size(60, 17);
            this.cbMay.TabIndex = 5;
            this.cbMay.Tag = "SCHED_MAY";
            this.cbMay.Text = "Květen";
            this.cbMay.UseVisualStyleBackColor = true;
            this.cbMay.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbJun
            // 
            this.cbJun.AutoSize = true;
            this.cbJun.Location = new System.Drawing.Point(35, 156);
            this.cbJun.Name = "cbJun";
            this.cbJun.Size = new System.Drawing.Size(60, 17);
            this.cbJun.TabIndex = 6;
            this.cbJun.Tag = "SCHED_JUNE";
            this.cbJun.Text = "Červen";
            this.cbJun.UseVisualStyleBackColor = true;
            this.cbJun.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbJul
            // 
            this.cbJul.AutoSize = true;
            this.cbJul.Location = new System.Drawing.Point(222, 41);
            this.cbJul.Name = "cbJul";
            this.cbJul.Size = new System.Drawing.Size(72, 17);
            this.cbJul.TabIndex = 7;
            this.cbJul.Tag = "SCHED_JULY";
            this.cbJul.Text = "Červenec";
            this.cbJul.UseVisualStyleBackColor = true;
            this.cbJul.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbAug
            // 
            this.cbAug.AutoSize = true;
            this.cbAug.Location = new System.Drawing.Point(222, 64);
            this.cbAug.Name = "cbAug";
            this.cbAug.Size = new System.Drawing.Size(54, 17);
            this.cbAug.TabIndex = 8;
            this.cbAug.Tag = "SCHED_AUGUST";
            this.cbAug.Text = "Srpen";
            this.cbAug.UseVisualStyleBackColor = true;
            this.cbAug.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbSep
            // 
            this.cbSep.AutoSize = true;
            this.cbSep.Location = new System.Drawing.Point(222, 87);
            this.cbSep.Name = "cbSep";
            this.cbSep.Size = new System.Drawing.Size(47, 17);
            this.cbSep.TabIndex = 9;
            this.cbSep.Tag = "SCHED_SEPTEMBER";
            this.cbSep.Text = "Září";
            this.cbSep.UseVisualStyleBackColor = true;
            this.cbSep.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbOct
            // 
            this.cbOct.AutoSize = true;
            this.cbOct.Location = new System.Drawing.Point(222, 110);
            this.cbOct.Name = "cbOct";
            this.cbOct.Size = new System.Drawing.Size(52, 17);
            this.cbOct.TabIndex = 10;
            this.cbOct.Tag = "SCHED_OCTOBER";
            this.cbOct.Text = "Říjen";
            this.cbOct.UseVisualStyleBackColor = true;
            this.cbOct.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbNov
            // 
            this.cbNov.AutoSize = true;
            this.cbNov.Location = new System.Drawing.Point(222, 133);
            this.cbNov.Name = "cbNov";
            this.cbNov.Size = new System.Drawing.Size(66, 17);
            this.cbNov.TabIndex = 11;
            this.cbNov.Tag = "SCHED_NOVEMBER";
            this.cbNov.Text = "Listopad";
            this.cbNov.UseVisualStyleBackColor = true;
            this.cbNov.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // cbDec
            // 
            this.cbDec.AutoSize = true;
            this.cbDec.Location = new System.Drawing.Point(222, 156);
            this.cbDec.Name = "cbDec";
            this.cbDec.Size = new System.Drawing.Size(67, 17);
            this.cbDec.TabIndex = 12;
            this.cbDec.Tag = "SCHED_DECEMBER";
            this.cbDec.Text = "Prosinec";
            this.cbDec.UseVisualStyleBackColor = true;
            this.cbDec.CheckedChanged += new System.EventHandler(this.cbMonth_CheckedChanged);
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(71, 195);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 13;
            this.btOK.Tag = "COMMON_OK";
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(178, 195);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 14;
            this.btCancel.Tag = "COMMON_CANCEL";
            this.btCancel.Text = "Storno";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // DbBackupMonthSelector
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(324, 231);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.cbDec);
            this.Controls.Add(this.cbNov);
            this.Controls.Add(this.cbOct);
            this.Controls.Add(this.cbSep);
            this.Controls.Add(this.cbAug);
            this.Controls.Add(this.cbJul);
            this.Controls.Add(this.cbJun);
            this.Controls.Add(this.cbMay);
            this.Controls.Add(this.cbApr);
            this.Controls.Add(this.cbMar);
            this.Controls.Add(this.cbFeb);
            this.Controls.Add(this.cbJan);
            this.Controls.Add(this.label1);
            this.Name = "DbBackupMonthSelector";
            this.ShowIcon = false;
            this.Tag = "SCHED_SELECT_MONTHS";
            this.Text = "Vybrat měsíce";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
