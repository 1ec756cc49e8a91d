namespace AdminAPI.Net
{
    partial class NetLdapSvr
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
            this.lbPort = new System.Windows.Forms.Label();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.lbAuth = new System.Windows.Forms.Label();
            this.comboAuth = new System.Windows.Forms.ComboBox();
            this.lbUser = new System.Windows.Forms.Label();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbAddress = new System.Windows.Forms.Label();
            this.lbDomain = new System.Windows.Forms.Label();
            this.grpbKerberos = new System.Windows.Forms.GroupBox();
            this.tbAddressKerb = new System.Windows.Forms.TextBox();
            this.numPortKerb = new System.Windows.Forms.NumericUpDown();
            this.lbPortKerb = new System.Windows.Forms.Label();
            this.lbAddressKerb = new System.Windows.Forms.Label();
            this.tbUser = new System.Windows.Forms.TextBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbAddress = new System.Windows.Forms.TextBox();
            this.tbDomain = new System.Windows.Forms.TextBox();
            this.lbError = new System.Windows.Forms.Label();
            this.cbRemoveDiacritics = new System.Windows.Forms.CheckBox();
            this.labelRemoveDiacritics = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.grpbKerberos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPortKerb)).BeginInit();
            this.SuspendLayout();
            // 
            // lbPort
            // 
            this.lbPort.AutoSize = true;
            this.lbPort.Location = new System.Drawing.Point(16, 146);
            this.lbPort.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbPort.Name = "lbPort";
            this.lbPort.Size = new System.Drawing.Size(38, 17);
            this.lbPort.TabIndex = 2;
            this.lbPort.Tag = "LDAP_PORT";
            this.lbPort.Text = "Port:";
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(128, 144);
            this.numPort.Margin = new System.Windows.Forms.Padding(4);
            this.numPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPort.Name = "numPort";
            this.numPort.Size = new System.Drawing.Size(133, 22);
            this.numPort.TabIndex = 5;
            this.numPort.Value = new decimal(new int[] {
            389,
            0,
            0,
            0});
            // 
            // lbAuth
            // 
            this.lbAuth.AutoSize = true;
            this.lbAuth.Location = new System.Drawing.Point(16, 180);
            this.lbAuth.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAuth.Name = "lbAuth";
            this.lbAuth.Size = new System.Drawing.Size(86, 17);
            this.lbAuth.TabIndex = 4;
            this.lbAuth.Tag = "LDAP_AUTH";
            this.lbAuth.Text = "Autentizace:";
            // 
            // comboAuth
            // 
            this.comboAuth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAuth.FormattingEnabled = true;
            this.comboAuth.Location = new System.Drawing.Point(128, 176);
            this.comboAuth.Margin = new System.Windows.Forms.Padding(4);
            this.comboAuth.Name = "comboAuth";
            this.comboAuth.Size = new System.Drawing.Size(132, 24);
            this.comboAuth.TabIndex = 6;
            // 
            // lbUser
            // 
            this.lbUser.AutoSize = true;
            this.lbUser.Location = new System.Drawing.Point(16, 20);
            this.lbUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbUser.Name = "lbUser";
            this.lbUser.Size = new System.Drawing.Size(62, 17);
            this.lbUser.TabIndex = 6;
            this.lbUser.Tag = "LDAP_USER";
            this.lbUser.Text = "Uživatel:";
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new System.Drawing.Point(16, 52);
            this.lbPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(48, 17);
            this.lbPassword.TabIndex = 7;
            this.lbPassword.Tag = "LDAP_PASS";
            this.lbPassword.Text = "Heslo:";
            // 
            // lbAddress
            // 
            this.lbAddress.AutoSize = true;
            this.lbAddress.Location = new System.Drawing.Point(16, 84);
            this.lbAddress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(57, 17);
            this.lbAddress.TabIndex = 8;
            this.lbAddress.Tag = "LDAP_ADDR";
            this.lbAddress.Text = "Adresa:";
            // 
            // lbDomain
            // 
            this.lbDomain.AutoSize = true;
            this.lbDomain.Location = new System.Drawing.Point(16, 116);
            this.lbDomain.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDomain.Name = "lbDomain";
            this.lbDomain.Size = new System.Drawing.Size(65, 17);
            this.lbDomain.TabIndex = 9;
            this.lbDomain.Tag = "LDAP_DOMAIN";
            this.lbDomain.Text = "Doména:";
            // 
            // grpbKerberos
            // 
            this.grpbKerberos.Controls.Add(this.tbAddressKerb);
            this.grpbKerberos.Controls.Add(this.numPortKerb);
            this.grpbKerberos.Controls.Add(this.lbPortKerb);
            this.grpbKerberos.Controls.Add(this.lbAddressKerb);
            this.grpbKerberos.Location = new System.Drawing.Point(20, 210);
            this.grpbKerberos.Margin = new System.Windows.Forms.Padding(4);
            this.grpbKerberos.Name = "grpbKerberos";
            this.grpbKerberos.Padding = new System.Windows.Forms.Padding(4);
            this.grpbKerberos.Size = new System.Drawing.Size(281, 103);
            this.grpbKerberos.TabIndex = 10;
            this.grpbKerberos.TabStop = false;
            this.grpbKerberos.Text = "Kerberos";
            // 
            // tbAddressKerb
            // 
            this.tbAddressKerb.Location = new System.Drawing.Point(108, 31);
            this.tbAddressKerb.Margin = new System.Windows.Forms.Padding(4);
            this.tbAddressKerb.Name = "tbAddressKerb";
            this.tbAddressKerb.Size = new System.Drawing.Size(132, 22);
            this.tbAddressKerb.TabIndex = 7;
            // 
            // numPortKerb
            // 
            this.numPortKerb.Location = new System.Drawing.Point(108, 66);
            this.numPortKerb.Margin = new System.Windows.Forms.Padding(4);
            this.numPortKerb.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numPortKerb.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPortKerb.Name = "numPortKerb";
            this.numPortKerb.Size = new System.Drawing.Size(133, 22);
            this.numPortKerb.TabIndex = 8;
            this.numPortKerb.Value = new decimal(new int[] {
            88,
            0,
            0,
            0});
            // 
            // lbPortKerb
            // 
            this.lbPortKerb.AutoSize = true;
            this.lbPortKerb.Location = new System.Drawing.Point(20, 69);
            this.lbPortKerb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbPortKerb.Name = "lbPortKerb";
            this.lbPortKerb.Size = new System.Drawing.Size(38, 17);
            this.lbPortKerb.TabIndex = 11;
            this.lbPortKerb.Tag = "LDAP_PORT_KERB";
            this.lbPortKerb.Text = "Port:";
            // 
            // lbAddressKerb
            // 
            this.lbAddressKerb.AutoSize = true;
            this.lbAddressKerb.Location = new System.Drawing.Point(20, 34);
            this.lbAddressKerb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAddressKerb.Name = "lbAddressKerb";
            this.lbAddressKerb.Size = new System.Drawing.Size(57, 17);
            this.lbAddressKerb.TabIndex = 11;
            this.lbAddressKerb.Tag = "LDAP_ADDR_KERB";
            this.lbAddressKerb.Text = "Adresa:";
            // 
            // tbUser
            // 
            this.tbUser.Location = new System.Drawing.Point(128, 16);
            this.tbUser.Margin = new System.Windows.Forms.Padding(4);
            this.tbUser.Name = "tbUser";
            this.tbUser.Size = new System.Drawing.Size(172, 22);
            this.tbUser.TabIndex = 1;
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(128, 48);
            this.tbPassword.Margin = new System.Windows.Forms.Padding(4);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(172, 22);
            this.tbPassword.TabIndex = 2;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // tbAddress
            // 
            this.tbAddress.Location = new System.Drawing.Point(128, 80);
            this.tbAddress.Margin = new System.Windows.Forms.Padding(4);
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.Size = new System.Drawing.Size(172, 22);
            this.tbAddress.TabIndex = 3;
            // 
            // tbDomain
            // 
            this.tbDomain.Location = new System.Drawing.Point(128, 112);
            this.tbDomain.Margin = new System.Windows.Forms.Padding(4);
            this.tbDomain.Name = "tbDomain";
            this.tbDomain.Size = new System.Drawing.Size(172, 22);
            this.tbDomain.TabIndex = 4;
            // 
            // lbError
            // 
            this.lbError.AutoSize = true;
            this.lbError.ForeColor = System.Drawing.Color.Red;
            this.lbError.Location = new System.Drawing.Point(309, 116);
            this.lbError.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbError.Name = "lbError";
            this.lbError.Size = new System.Drawing.Size(48, 17);
            this.lbError.TabIndex = 11;
            this.lbError.Text = "Invalid";
            this.lbError.Visible = false;
            // 
            // cbRemoveDiacritics
            // 
            this.cbRemoveDiacritics.AutoSize = true;
            this.cbRemoveDiacritics.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbRemoveDiacritics.Location = new System.Drawing.Point(173, 320);
            this.cbRemoveDiacritics.Name = "cbRemoveDiacritics";
            this.cbRemoveDiacritics.Size = new System.Drawing.Size(18, 17);
            this.cbRemoveDiacritics.TabIndex = 12;
            this.cbRemoveDiacritics.Tag = "";
            this.cbRemoveDiacritics.UseVisualStyleBackColor = true;
            // 
            // labelRemoveDiacritics
            // 
            this.labelRemoveDiacritics.AutoSize = true;
            this.labelRemoveDiacritics.Location = new System.Drawing.Point(16, 319);
            this.labelRemoveDiacritics.Name = "labelRemoveDiacritics";
            this.labelRemoveDiacritics.Size = new System.Drawing.Size(126, 17);
            this.labelRemoveDiacritics.TabIndex = 13;
            this.labelRemoveDiacritics.Tag = "LDAP_REMOVE_DIACRITICS";
            this.labelRemoveDiacritics.Text = "Odstranit diakritiku";
            // 
            // NetLdapSvr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelRemoveDiacritics);
            this.Controls.Add(this.cbRemoveDiacritics);
            this.Controls.Add(this.lbError);
            this.Controls.Add(this.tbDomain);
            this.Controls.Add(this.tbAddress);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.grpbKerberos);
            this.Controls.Add(this.lbDomain);
            this.Controls.Add(this.lbAddress);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.lbUser);
            this.Controls.Add(this.comboAuth);
            this.Controls.Add(this.lbAuth);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.lbPort);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "NetLdapSvr";
            this.Size = new System.Drawing.Size(373, 354);
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.grpbKerberos.ResumeLayout(false);
            this.grpbKerberos.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPortKerb)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbPort;
        private System.Windows.Forms.NumericUpDown numPort;
        private System.Windows.Forms.Label lbAuth;
        private System.Windows.Forms.ComboBox comboAuth;
        private System.Windows.Forms.Label lbUser;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.Label lbAddress;
        private System.Windows.Forms.Label lbDomain;
        private System.Windows.Forms.GroupBox grpbKerberos;
        private System.Windows.Forms.TextBox tbAddressKerb;
        private System.Windows.Forms.NumericUpDown numPortKerb;
        private System.Windows.Forms.Label lbPortKerb;
        private System.Windows.Forms.Label lbAddressKerb;
        private System.Windows.Forms.TextBox tbUser;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.TextBox tbAddress;
        private System.Windows.Forms.TextBox tbDomain;
        private System.Windows.Forms.Label lbError;
        private System.Windows.Forms.CheckBox cbRemoveDiacritics;
        private System.Windows.Forms.Label labelRemoveDiacritics;
    }
}
