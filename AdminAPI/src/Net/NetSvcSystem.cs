/*
 * Binds a WinForms panel to system service settings. Each radio pair maps to the Enabled column of
 * a SYS_SERVICES entry: HTTP, TELNET or SSH. A combo box maps to the Level column of
 * KERT_TRACE_LEVEL. The constructor builds the controls, and Init must run afterwards because it
 * attaches bindings to those controls. When SwPbx.IsSw() is true, Telnet is not bound and its box
 * is hidden.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
{
    /// <summary>
    ///  Povoleni a zakazani vnitrnich sluzeb systemu.
    /// </summary>
    [Description("Povolování/zakazování systémových služeb (Telnet, SSH, Apache).")]
    public class NetSvcSystem : DbBasicView
    {
        /// <summary>
        /// The controls must exist before Init refers to them.
        /// </summary>
        public NetSvcSystem()
        {
            InitializeComponent();
        }
        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        public override void Init()
        {
            // Parametry
            int debugLevel = AddNeededPar("KERT_TRACE_LEVEL", "1", "Level");

            // Sprava serveru Assistant
            //
            DbAssignRadioButton wrapRbHttp = new DbAssignRadioButton(this, null, AddNeededPar("SYS_SERVICES", "HTTP", ""), "Enabled");
            // Checking the enabled button stores true, and checking the disabled button stores
            // false.
            wrapRbHttp.Add(rbHttpEnabled, true);
            wrapRbHttp.Add(rbHttpDisabled, false);
            AddAssign(wrapRbHttp);

            // Sprava serveru Telnet
            //
            if (SwPbx.IsSw())
            {
                // The hidden Telnet box leaves a gap that the next two lines close.
                groupBoxTelnet.Visible = false;
                // The order matters: the trace box takes the SSH position before SSH moves. With
                // the designer positions, Telnet (19,85) and SSH (19,152), SSH ends at (19,85) and
                // the trace box at (19,152). Swapping the lines would put both boxes at (19,85).
                groupBox1.Location = groupBoxSsh.Location;
                groupBoxSsh.Location = groupBoxTelnet.Location;
            }
            else
            {
                // Only when Telnet is shown does it get a binding, so its parameter is not
                // requested otherwise.
                DbAssignRadioButton wrapRbTelnet = new DbAssignRadioButton(this, null, AddNeededPar("SYS_SERVICES", "TELNET", ""), "Enabled");
                wrapRbTelnet.Add(rbTelnetEnabled, true);
                wrapRbTelnet.Add(rbTelnetDisabled, false);
                AddAssign(wrapRbTelnet);
            }

            // Sprava serveru SSH
            //
            DbAssignRadioButton wrapRbSsh = new DbAssignRadioButton(this, null, AddNeededPar("SYS_SERVICES", "SSH", ""), "Enabled");
            wrapRbSsh.Add(rbSshEnabled, true);
            wrapRbSsh.Add(rbSshDisabled, false);
            AddAssign(wrapRbSsh);

            // Trace level
            //
            DbAssignComboBox trace = new DbAssignComboBox(this, comboBox1, null, debugLevel, "Level");
            // The items come from the KER_TRACE_LEVEL enumeration, using the names that carry the
            // KER_TRACE_LEVEL_ prefix, with an empty ProvType array.
            trace.AddEnumFiller("KER_TRACE_LEVEL", "KER_TRACE_LEVEL_", new DbAssignEnumFillerEnum.ProvType[0]);
            AddAssign(trace);
        }
        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only during explicit disposal and only if it
            // exists; base disposal runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxHttp = new System.Windows.Forms.GroupBox();
            this.rbHttpDisabled = new System.Windows.Forms.RadioButton();
            this.rbHttpEnabled = new System.Windows.Forms.RadioButton();
            this.groupBoxTelnet = new System.Windows.Forms.GroupBox();
            this.rbTelnetDisabled = new System.Windows.Forms.RadioButton();
            this.rbTelnetEnabled = new System.Windows.Forms.RadioButton();
            this.groupBoxSsh = new System.Windows.Forms.GroupBox();
            this.rbSshDisabled = new System.Windows.Forms.RadioButton();
            this.rbSshEnabled = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBoxHttp.SuspendLayout();
            this.groupBoxTelnet.SuspendLayout();
            this.groupBoxSsh.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxHttp
            // 
            this.groupBoxHttp.Controls.Add(this.rbHttpDisabled);
            this.groupBoxHttp.Controls.Add(this.rbHttpEnabled);
            this.groupBoxHttp.Location = new System.Drawing.Point(19, 18);
            this.groupBoxHttp.Name = "groupBoxHttp";
            this.groupBoxHttp.Size = new System.Drawing.Size(172, 61);
            this.groupBoxHttp.TabIndex = 0;
            this.groupBoxHttp.TabStop = false;
            this.groupBoxHttp.Tag = "SYSTEM_SERVICE_HTTP";
            this.groupBoxHttp.Text = "Interní server služby Assistant";
            // 
            // rbHttpDisabled
            // 
            this.rbHttpDisabled.AutoSize = true;
            this.rbHttpDisabled.Location = new System.Drawing.Point(88, 25);
            this.rbHttpDisabled.Name = "rbHttpDisabled";
            this.rbHttpDisabled.Size = new System.Drawing.Size(67, 17);
            this.rbHttpDisabled.TabIndex = 1;
            this.rbHttpDisabled.TabStop = true;
            this.rbHttpDisabled.Tag = "COMMON_DISABLED_F";
            this.rbHttpDisabled.Text = "Zakázán";
            this.rbHttpDisabled.UseVisualStyleBackColor = true;
            // 
            // rbHttpEnabled
            // 
            this.rbHttpEnabled.AutoSize = true;
            this.rbHttpEnabled.Location = new System.Drawing.Point(18, 25);
            this.rbHttpEnabled.Name = "rbHttpEnabled";
            this.rbHttpEnabled.Size = new System.Drawing.Size(64, 17);
            this.rbHttpEnabled.TabIndex = 0;
            this.rbHttpEnabled.TabStop = true;
            this.rbHttpEnabled.Tag = "COMMON_ENABLED_F";
            this.rbHttpEnabled.Text = "Povolen";
            this.rbHttpEnabled.UseVisualStyleBackColor = true;
            // 
            // groupBoxTelnet
            // 
            this.groupBoxTelnet.Controls.Add(this.rbTelnetDisabled);
            this.groupBoxTelnet.Controls.Add(this.rbTelnetEnabled);
            this.groupBoxTelnet.Location = new System.Drawing.Point(19, 85);
            this.groupBoxTelnet.Name = "groupBoxTelnet";
            this.groupBoxTelnet.Size = new System.Drawing.Size(172, 61);
            this.groupBoxTelnet.TabIndex = 1;
            this.groupBoxTelnet.TabStop = false;
            this.groupBoxTelnet.Tag = "SYSTEM_SERVICE_TELNET";
            this.groupBoxTelnet.Text = "Server Telnet";
            // 
            // rbTelnetDisabled
            // 
            this.rbTelnetDisabled.AutoSize = true;
            this.rbTelnetDisabled.Location = new System.Drawing.Point(88, 25);
            this.rbTelnetDisabled.Name = "rbTelnetDisabled";
            this.rbTelnetDisabled.Size = new System.Drawing.Size(67, 17);
            this.rbTelnetDisabled.TabIndex = 1;
            this.rbTelnetDisabled.TabStop = true;
            this.rbTelnetDisabled.Tag = "COMMON_DISABLED_F";
            this.rbTelnetDisabled.Text = "Zakázán";
            this.rbTelnetDisabled.UseVisualStyleBackColor = true;
            // 
            // rbTelnetEnabled
            // 
            this.rbTelnetEnabled.AutoSize = true;
            this.rbTelnetEnabled.Location = new System.Drawing.Point(18, 25);
            this.rbTelnetEnabled.Name = "rbTelnetEnabled";
            this.rbTelnetEnabled.Size = new System.Drawing.Size(64, 17);
            this.rbTelnetEnabled.TabIndex = 0;
            this.rbTelnetEnabled.TabStop = true;
            this.rbTelnetEnabled.Tag = "COMMON_ENABLED_F";
            this.rbTelnetEnabled.Text = "Povolen";
            this.rbTelnetEnabled.UseVisualStyleBackColor = true;
            // 
            // groupBoxSsh
            // 
            this.groupBoxSsh.Controls.Add(this.rbSshDisabled);
            this.groupBoxSsh.Controls.Add(this.rbSshEnabled);
            this.groupBoxSsh.Location = new System.Drawing.Point(19, 152);
            this.groupBoxSsh.Name = "groupBoxSsh";
            this.groupBoxSsh.Size = new System.Drawing.Size(172, 61);
            this.groupBoxSsh.TabIndex = 2;
            this.groupBoxSsh.TabStop = false;
            this.groupBoxSsh.Tag = "SYSTEM_SERVICE_SSH";
            this.groupBoxSsh.Text = "SSH";
            // 
            // rbSshDisabled
            // 
            this.rbSshDisabled.AutoSize = true;
            this.rbSshDisabled.Location = new System.Drawing.Point(88, 25);
            this.rbSshDisabled.Name = "rbSshDisabled";
            this.rbSshDisabled.Size = new System.Drawing.Size(67, 17);
            this.rbSshDisabled.TabIndex = 1;
            this.rbSshDisabled.TabStop = true;
            this.rbSshDisabled.Tag = "COMMON_DISABLED_F";
            this.rbSshDisabled.Text = "Zakázán";
            this.rbSshDisabled.UseVisualStyleBackColor = true;
            // 
            // rbSshEnabled
            // 
            this.rbSshEnabled.AutoSize = true;
            this.rbSshEnabled.Location = new System.Drawing.Point(18, 25);
            this.rbSshEnabled.Name = "rbSshEnabled";
            this.rbSshEnabled.Size = new System.Drawing.Size(64, 17);
            this.rbSshEnabled.TabIndex = 0;
            this.rbSshEnabled.TabStop = true;
            this.rbSshEnabled.Tag = "COMMON_ENABLED_F";
            this.rbSshEnabled.Text = "Povolen";
            this.rbSshEnabled.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Location = new System.Drawing.Point(19, 219);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(172, 61);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "SYSTEM_SERVICE_TRACE";
            this.groupBox1.Text = "Trace level";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(18, 19);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(137, 21);
            this.comboBox1.Sorted = true;
            this.comboBox1.TabIndex = 0;
            // 
            // NetSvcSystem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxSsh);
            this.Controls.Add(this.groupBoxTelnet);
            this.Controls.Add(this.groupBoxHttp);
            this.Name = "NetSvcSystem";
            this.Size = new System.Drawing.Size(421, 376);
            this.groupBoxHttp.ResumeLayout(false);
            this.groupBoxHttp.PerformLayout();
            this.groupBoxTelnet.ResumeLayout(false);
            this.groupBoxTelnet.PerformLayout();
            this.groupBoxSsh.ResumeLayout(false);
            this.groupBoxSsh.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private GroupBox groupBoxHttp;
        private RadioButton rbHttpDisabled;
        private RadioButton rbHttpEnabled;
        private GroupBox groupBoxTelnet;
        private RadioButton rbTelnetDisabled;
        private RadioButton rbTelnetEnabled;
        private GroupBox groupBoxSsh;
        private RadioButton rbSshDisabled;
        private RadioButton rbSshEnabled;
        private GroupBox groupBox1;
        private ComboBox comboBox1;
    }
}
