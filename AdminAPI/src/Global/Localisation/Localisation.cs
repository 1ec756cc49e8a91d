/*
 * Binds fields of the CCT_GLOBAL parameter to the controls through assign items, and lets the user
 * pick a destination from the LOCATIONS table. Init registers the parameter and loads LOCATIONS.
 * It fills the combo, binds the two prefix grids, the flags, the length and the numbers, then the
 * destination. Only after that does it attach the selection handler. m_LocationData feeds both the
 * combo items and loadFormData. lastSelected lets the handler tell a real change of destination
 * from a repeat of the current one.
 */
using System;
using Wrapper;
using CommonUtils;
using AdminAPI.CC.Wizards;

namespace AdminAPI.Global.Localisation
{
    /// <summary>
    /// Settings panel for dialling localisation in CCT_GLOBAL: destination, international and
    /// national numbers and prefixes, internal number length and two flags.
    /// </summary>
    public class Localisation : DbBasicView
    {
        /// <summary>
        /// Handle returned by AddNeededPar for CCT_GLOBAL. Every assign in Init is given it, so all
        /// controls here read and write that one parameter.
        /// </summary>
        private int m_GlobalPrefs;
        private DbAssignItem m_Destination;
        /// <summary>
        /// Kept as a field so it can be attached in Init only after every value is bound.
        /// </summary>
        private EventHandler m_SelectedIndexChangedHandler;
        protected System.Data.DataTable m_LocationData;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown numericInternalLength;
        private System.Windows.Forms.Label lblTimeout;
        private System.Windows.Forms.Label lblInternalLength;
        private System.Windows.Forms.Label lblLocalPossible;
        private System.Windows.Forms.CheckBox cbxLocalPossible;
        private System.Windows.Forms.Label lblNormalizeCLIPS;
        private System.Windows.Forms.CheckBox cbxNormalizeCLIPS;
        private System.Windows.Forms.GroupBox gbInternational;
        private System.Windows.Forms.GroupBox gbNational;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DataGridView dgvNational;
        private System.Windows.Forms.DataGridView dgvInternational;
        private System.Windows.Forms.TextBox tbxNumberInt;
        private System.Windows.Forms.Label lblNumberInt;
        private System.Windows.Forms.TextBox tbxNumberLoc;
        private System.Windows.Forms.Label lblNumberLoc;
        private System.Windows.Forms.Label lblPrefixesInt;
        private System.Windows.Forms.Label lblPrefixesLoc;
        private System.Windows.Forms.ComboBox cmbDestinace;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Combo text at the last selection. The empty start value tells the handler that nothing
        /// has been recorded yet.
        /// </summary>
        private String lastSelected = "";

        public Localisation()
        {
            InitializeComponent();
        }

        override public void Init()
        {
            m_GlobalPrefs = AddNeededPar("CCT_GLOBAL", "", "");
            // LOCATIONS is kept so it can fill the destination list and supply the defaults
            // applied when the destination changes.
            m_LocationData = DbXmlExecutor.GetTable("LOCATIONS");
            // The combo is filled before the destination assign binds DefaultLanguageId to it.
            loadDestComboBoxData();
            m_SelectedIndexChangedHandler = new EventHandler(cmbDestinace_SelectedIndexChanged);

            // Binds the three NationalPrefix fields to dgvNational. Destination changes never
            // write this grid.
            DbAssignItem red = new AssignDataGrid(this, dgvNational, null, m_GlobalPrefs,
                new DbAssignColumn("NationalPrefix_0_", typeof(object)),
                new DbAssignColumn("NationalPrefix_1_", typeof(object)),
                new DbAssignColumn("NationalPrefix_2_", typeof(object)));

            AddAssign(red);

            // Binds the three InternationalPrefix fields to dgvInternational, the grid that
            // loadFormData overwrites on a destination change.
            DbAssignItem ird = new AssignDataGrid(this, dgvInternational, null, m_GlobalPrefs,
                new DbAssignColumn("InternationalPrefix_0_", typeof(object)),
                new DbAssignColumn("InternationalPrefix_1_", typeof(object)),
                new DbAssignColumn("InternationalPrefix_2_", typeof(object)));

            AddAssign(ird);

            Assign(cbxLocalPossible, lblLocalPossible, m_GlobalPrefs, "Flags_LOCAL_POSSIBLE");
            Assign(cbxNormalizeCLIPS, lblNormalizeCLIPS, m_GlobalPrefs, "Flags_NORMALIZE_CLIPS");
            // The designer gives this control a maximum of 10000 and a start value of 1.
            Assign(numericInternalLength, lblInternalLength, m_GlobalPrefs, "InternalLength", 1);
            Assign(tbxNumberInt, lblNumberInt, m_GlobalPrefs, "InternationalNumber");
            Assign(tbxNumberLoc, lblNumberLoc, m_GlobalPrefs, "NationalNumber");
            // CheckedChanged fires only when the value changes, so the national group's visibility
            // is set once here to match the loaded flag.
            gbNational.Visible = cbxLocalPossible.Checked;

            m_Destination = new AssignDestinationComboBox(this, cmbDestinace,label4,m_GlobalPrefs,"DefaultLanguageId");
            AddAssign(m_Destination);

            // The handler is attached after all values are bound, so loading the stored
            // destination does not run it.
            lastSelected = cmbDestinace.Text;
            cmbDestinace.SelectedIndexChanged += m_SelectedIndexChangedHandler;

            // The red warning label and the repair button start hidden in InitializeComponent.
            // They are handed to AssignCCGlobalError here.
            AddAssign(new AdminAPI.Global.GlobalParameters.AssignCCGlobalError(this,label1,button1,m_GlobalPrefs));

            CCWizardChecker.CheckCCWizard(WizardButtons.SaveFinish);
        }

		/// <summary>
		/// Only toggles visibility. The national fields stay bound while the group is hidden.
		/// </summary>
		private void cbxLocalPossible_CheckedChanged(object sender, EventArgs e)
		{
			gbNational.Visible = cbxLocalPossible.Checked;
		}

        /// <summary>
        /// Adds one item per LOCATIONS row. Because the combo is Sorted, the list order can differ
        /// from the table order.
        /// </summary>
        private void loadDestComboBoxData()
        {
            foreach (System.Data.DataRow row in m_LocationData.Rows)
            {
                // The Lang column must hold a decimal, and the Short and Name columns must hold
                // strings. A DBNull in any of them throws here.
                cmbDestinace.Items.Add(new CmbDestinaceItem((decimal)row["Lang"], (string)row["Short"], (string)row["Name"]));
            }
        }

        /// <summary>
        /// Fills only the international number and prefixes from the LOCATIONS row named destName.
        /// A DBNull IntNum shows as an empty box, because DBNull.ToString returns an empty string.
        /// </summary>
        private void loadFormData(String destName)
        {
            foreach (System.Data.DataRow row in m_LocationData.Rows)
            {
                // Names are compared exactly and are case-sensitive. The first match wins, and if
                // nothing matches the fields are left as they are.
                if (((string)row["Name"]).Equals(destName))
                {
                    tbxNumberInt.Text = row["IntNum"].ToString();
                    // IntPref is a comma-separated list. "00,+" fills the first three grid rows
                    // with "00", "+" and "". Items after the third are ignored, and spaces are not
                    // trimmed. dgvInternational needs at least three rows.
                    String[] intPrefixes = ((string)row["IntPref"]).Split(',');
                    for (int i = 0; i < 3; i++)
                    {
                        dgvInternational.Rows[i].Cells[0].Value = i < intPrefixes.Length ? intPrefixes[i] : "";
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Example: the loaded destination is "A" and the user picks "B". lastSelected is "A",
        /// which differs from "B", so B's international values load and lastSelected becomes "B".
        /// Picking "B" again loads nothing.
        /// </summary>
        private void cmbDestinace_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a destination other than the last one, at first the loaded one, replaces the
            // international number and prefixes, and the national fields are left unchanged. With
            // none loaded, the first selection only records the text.
            if (!lastSelected.Equals("") && !lastSelected.Equals(cmbDestinace.Text))
            {
                loadFormData(((CmbDestinaceItem)cmbDestinace.SelectedItem).Name);
            }
            lastSelected = cmbDestinace.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. Both grids block adding and deleting rows, so users
        /// cannot change the row count that loadFormData indexes.
        /// </summary>
        private void InitializeComponent()
        {
            numericInternalLength = new System.Windows.Forms.NumericUpDown();
            lblTimeout = new System.Windows.Forms.Label();
            lblInternalLength = new System.Windows.Forms.Label();
            lblLocalPossible = new System.Windows.Forms.Label();
            cbxLocalPossible = new System.Windows.Forms.CheckBox();
            lblNormalizeCLIPS = new System.Windows.Forms.Label();
            cbxNormalizeCLIPS = new System.Windows.Forms.CheckBox();
            gbInternational = new System.Windows.Forms.GroupBox();
            lblPrefixesInt = new System.Windows.Forms.Label();
            tbxNumberInt = new System.Windows.Forms.TextBox();
            lblNumberInt = new System.Windows.Forms.Label();
            dgvInternational = new System.Windows.Forms.DataGridView();
            gbNational = new System.Windows.Forms.GroupBox();
            lblPrefixesLoc = new System.Windows.Forms.Label();
            tbxNumberLoc = new System.Windows.Forms.TextBox();
            lblNumberLoc = new System.Windows.Forms.Label();
            dgvNational = new System.Windows.Forms.DataGridView();
            cmbDestinace = new System.Windows.Forms.ComboBox();
            label4 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(numericInternalLength)).BeginInit();
            gbInternational.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvInternational)).BeginInit();
            gbNational.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvNational)).BeginInit();
            SuspendLayout();
            // 
            // numericInternalLength
            // 
            numericInternalLength.Location = new System.Drawing.Point(154, 58);
            numericInternalLength.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericInternalLength.Name = "numericInternalLength";
            numericInternalLength.Size = new System.Drawing.Size(96, 20);
            numericInternalLength.TabIndex = 32;
            numericInternalLength.Tag = "GLOBAL_LOCALIZATION_INTLENHint";
            numericInternalLength.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblTimeout
            // 
            lblTimeout.AutoSize = true;
            lblTimeout.Location = new System.Drawing.Point(-226, 92);
            lblTimeout.Name = "lblTimeout";
            lblTimeout.Size = new System.Drawing.Size(47, 13);
            lblTimeout.TabIndex = 31;
            lblTimeout.Tag = "GLOBAL_ACPARAMS_TIME";
            lblTimeout.Text = "Doba [s]";
            // 
            // lblInternalLength
            // 
            lblInternalLength.AutoSize = true;
            lblInternalLength.Location = new System.Drawing.Point(3, 59);
            lblInternalLength.Name = "lblInternalLength";
            lblInternalLength.Size = new System.Drawing.Size(71, 13);
            lblInternalLength.TabIndex = 33;
            lblInternalLength.Tag = "GLOBAL_LOCALIZATION_INTLEN";
            lblInternalLength.Text = "Internallength";
            // 
            // lblLocalPossible
            // 
            lblLocalPossible.AutoSize = true;
            lblLocalPossible.Location = new System.Drawing.Point(268, 58);
            lblLocalPossible.Name = "lblLocalPossible";
            lblLocalPossible.Size = new System.Drawing.Size(77, 13);
            lblLocalPossible.TabIndex = 35;
            lblLocalPossible.Tag = "GLOBAL_LOCALIZATION_LOCPOS";
            lblLocalPossible.Text = "LocalsPossible";
            // 
            // cbxLocalPossible
            // 
            cbxLocalPossible.AutoSize = true;
            cbxLocalPossible.Location = new System.Drawing.Point(557, 57);
            cbxLocalPossible.Name = "cbxLocalPossible";
            cbxLocalPossible.Size = new System.Drawing.Size(15, 14);
            cbxLocalPossible.TabIndex = 34;
            cbxLocalPossible.Tag = "GLOBAL_LOCALIZATION_1Hint";
            cbxLocalPossible.UseVisualStyleBackColor = true;
            cbxLocalPossible.CheckedChanged += new System.EventHandler(cbxLocalPossible_CheckedChanged);
            // 
            // lblNormalizeCLIPS
            // 
            lblNormalizeCLIPS.AutoSize = true;
            lblNormalizeCLIPS.Location = new System.Drawing.Point(268, 72);
            lblNormalizeCLIPS.Name = "lblNormalizeCLIPS";
            lblNormalizeCLIPS.Size = new System.Drawing.Size(81, 13);
            lblNormalizeCLIPS.TabIndex = 37;
            lblNormalizeCLIPS.Tag = "GLOBAL_LOCALIZATION_CLIP";
            lblNormalizeCLIPS.Text = "normalizeCLIPS";
            // 
            // cbxNormalizeCLIPS
            // 
            cbxNormalizeCLIPS.AutoSize = true;
            cbxNormalizeCLIPS.Location = new System.Drawing.Point(557, 71);
            cbxNormalizeCLIPS.Name = "cbxNormalizeCLIPS";
            cbxNormalizeCLIPS.Size = new System.Drawing.Size(15, 14);
            cbxNormalizeCLIPS.TabIndex = 36;
            cbxNormalizeCLIPS.Tag = "GLOBAL_LOCALIZATION_2Hint";
            cbxNormalizeCLIPS.UseVisualStyleBackColor = true;
            // 
            // gbInternational
            // 
            gbInternational.Controls.Add(lblPrefixesInt);
            gbInternational.Controls.Add(tbxNumberInt);
            gbInternational.Controls.Add(lblNumberInt);
            gbInternational.Controls.Add(dgvInternational);
            gbInternational.Location = new System.Drawing.Point(6, 95);
            gbInternational.Name = "gbInternational";
            gbInternational.Size = new System.Drawing.Size(278, 128);
            gbInternational.TabIndex = 38;
            gbInternational.TabStop = false;
            gbInternational.Tag = "GLOBAL_LOCALIZATION_INTERNAT";
            gbInternational.Text = "Mezinárodní";
            // 
            // lblPrefixesInt
            // 
            lblPrefixesInt.AutoSize = true;
            lblPrefixesInt.Location = new System.Drawing.Point(6, 39);
            lblPrefixesInt.Name = "lblPrefixesInt";
            lblPrefixesInt.Size = new System.Drawing.Size(38, 13);
            lblPrefixesInt.TabIndex = 37;
            lblPrefixesInt.Tag = "GLOBAL_LOCALIZATION_PREFSINT";
            lblPrefixesInt.Text = "Prefixy";
            // 
            // tbxNumberInt
            // 
            tbxNumberInt.AccessibleDescription = "";
            tbxNumberInt.AccessibleName = "";
            tbxNumberInt.Location = new System.Drawing.Point(92, 13);
            tbxNumberInt.Name = "tbxNumberInt";
            tbxNumberInt.Size = new System.Drawing.Size(180, 20);
            tbxNumberInt.TabIndex = 36;
            tbxNumberInt.Tag = "";
            // 
            // lblNumberInt
            // 
            lblNumberInt.AutoSize = true;
            lblNumberInt.Location = new System.Drawing.Point(6, 16);
            lblNumberInt.Name = "lblNumberInt";
            lblNumberInt.Size = new System.Drawing.Size(31, 13);
            lblNumberInt.TabIndex = 35;
            lblNumberInt.Tag = "GLOBAL_LOCALIZATION_NUMBERINT";
            lblNumberInt.Text = "Číslo";
            // 
            // dgvInternational
            // 
            dgvInternational.AllowUserToAddRows = false;
            dgvInternational.AllowUserToDeleteRows = false;
            dgvInternational.BackgroundColor = System.Drawing.SystemColors.Control;
            dgvInternational.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvInternational.ColumnHeadersVisible = false;
            dgvInternational.GridColor = System.Drawing.SystemColors.Control;
            dgvInternational.Location = new System.Drawing.Point(92, 39);
            dgvInternational.Name = "dgvInternational";
            dgvInternational.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvInternational.Size = new System.Drawing.Size(180, 86);
            dgvInternational.TabIndex = 1;
            // 
            // gbNational
            // 
            gbNational.Controls.Add(lblPrefixesLoc);
            gbNational.Controls.Add(tbxNumberLoc);
            gbNational.Controls.Add(lblNumberLoc);
            gbNational.Controls.Add(dgvNational);
            gbNational.Location = new System.Drawing.Point(294, 95);
            gbNational.Name = "gbNational";
            gbNational.Size = new System.Drawing.Size(278, 128);
            gbNational.TabIndex = 39;
            gbNational.TabStop = false;
            gbNational.Tag = "GLOBAL_LOCALIZATION_NATIONAL";
            gbNational.Text = "Národní";
            // 
            // lblPrefixesLoc
            // 
            lblPrefixesLoc.AutoSize = true;
            lblPrefixesLoc.Location = new System.Drawing.Point(6, 39);
            lblPrefixesLoc.Name = "lblPrefixesLoc";
            lblPrefixesLoc.Size = new System.Drawing.Size(38, 13);
            lblPrefixesLoc.TabIndex = 38;
            lblPrefixesLoc.Tag = "GLOBAL_LOCALIZATION_PREFSLOC";
            lblPrefixesLoc.Text = "Prefixy";
            // 
            // tbxNumberLoc
            // 
            tbxNumberLoc.AccessibleDescription = "";
            tbxNumberLoc.AccessibleName = "";
            tbxNumberLoc.Location = new System.Drawing.Point(92, 13);
            tbxNumberLoc.Name = "tbxNumberLoc";
            tbxNumberLoc.Size = new System.Drawing.Size(180, 20);
            tbxNumberLoc.TabIndex = 34;
            tbxNumberLoc.Tag = "";
            // 
            // lblNumberLoc
            // 
            lblNumberLoc.AutoSize = true;
            lblNumberLoc.Location = new System.Drawing.Point(6, 16);
            lblNumberLoc.Name = "lblNumberLoc";
            lblNumberLoc.Size = new System.Drawing.Size(31, 13);
            lblNumberLoc.TabIndex = 33;
            lblNumberLoc.Tag = "GLOBAL_LOCALIZATION_NUMBERLOC";
            lblNumberLoc.Text = "Číslo";
            // 
            // dgvNational
            // 
            dgvNational.AllowUserToAddRows = false;
            dgvNational.AllowUserToDeleteRows = false;
            dgvNational.BackgroundColor = System.Drawing.SystemColors.Control;
            dgvNational.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvNational.ColumnHeadersVisible = false;
            dgvNational.GridColor = System.Drawing.SystemColors.Control;
            dgvNational.Location = new System.Drawing.Point(92, 39);
            dgvNational.Name = "dgvNational";
            dgvNational.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvNational.Size = new System.Drawing.Size(180, 86);
            dgvNational.TabIndex = 0;
            // 
            // cmbDestinace
            // 
            cmbDestinace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbDestinace.FormattingEnabled = true;
            cmbDestinace.Location = new System.Drawing.Point(154, 6);
            cmbDestinace.Name = "cmbDestinace";
            cmbDestinace.Size = new System.Drawing.Size(418, 21);
            cmbDestinace.Sorted = true;
            cmbDestinace.TabIndex = 41;
            cmbDestinace.Tag = "GLOBAL_LOCALIZATION_3Hint";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(3, 9);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(55, 13);
            label4.TabIndex = 40;
            label4.Tag = "GLOBAL_LOCALIZATION_DESTINATION";
            label4.Text = "Destinace";
            // 
            // label1
            // 
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            label1.ForeColor = System.Drawing.Color.Red;
            label1.Location = new System.Drawing.Point(3, 239);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(518, 39);
            label1.TabIndex = 42;
            label1.Text = "Pozor!! ";
            label1.Visible = false;
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(6, 281);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(186, 23);
            button1.TabIndex = 43;
            button1.Tag = "GLOBAL_LOCALIZATION_REPAIR";
            button1.Text = "Napravit chybu";
            button1.UseVisualStyleBackColor = true;
            button1.Visible = false;
            // 
            // Localisation
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(button1);
            Controls.Add(label1);
            Controls.Add(cmbDestinace);
            Controls.Add(label4);
            Controls.Add(gbNational);
            Controls.Add(gbInternational);
            Controls.Add(lblNormalizeCLIPS);
            Controls.Add(cbxNormalizeCLIPS);
            Controls.Add(lblLocalPossible);
            Controls.Add(cbxLocalPossible);
            Controls.Add(lblInternalLength);
            Controls.Add(numericInternalLength);
            Controls.Add(lblTimeout);
            Name = "Localisation";
            Size = new System.Drawing.Size(587, 318);
            ((System.ComponentModel.ISupportInitialize)(numericInternalLength)).EndInit();
            gbInternational.ResumeLayout(false);
            gbInternational.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvInternational)).EndInit();
            gbNational.ResumeLayout(false);
            gbNational.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvNational)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
	}
}
