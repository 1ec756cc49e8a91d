namespace AdminAPI.CC.Properties
{
	partial class PropertiesCustomer
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblRedScheme = new System.Windows.Forms.Label();
			this.lblRedType = new System.Windows.Forms.Label();
			this.lblRedNumber = new System.Windows.Forms.Label();
			this.cmbRedScheme = new System.Windows.Forms.ComboBox();
			this.cmbRedType = new System.Windows.Forms.ComboBox();
			this.tbxRedNumber = new System.Windows.Forms.TextBox();
			this.grpFacility = new System.Windows.Forms.GroupBox();
			this.tbxFacNumber = new System.Windows.Forms.TextBox();
			this.cmbFacType = new System.Windows.Forms.ComboBox();
			this.cmbFacScheme = new System.Windows.Forms.ComboBox();
			this.lblFacNumber = new System.Windows.Forms.Label();
			this.lblFacType = new System.Windows.Forms.Label();
			this.lblFacScheme = new System.Windows.Forms.Label();
			this.grpRedirect = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmbFacility = new System.Windows.Forms.ComboBox();
			this.cmbRedirecting = new System.Windows.Forms.ComboBox();
			this.lblFacility = new System.Windows.Forms.Label();
			this.lblRedirecting = new System.Windows.Forms.Label();
			this.grpFw = new System.Windows.Forms.GroupBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.grpFacility.SuspendLayout();
			this.grpRedirect.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grpFw.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblRedScheme
			// 
			this.lblRedScheme.AutoSize = true;
			this.lblRedScheme.ForeColor = System.Drawing.Color.Black;
			this.lblRedScheme.Location = new System.Drawing.Point(10, 25);
			this.lblRedScheme.Name = "lblRedScheme";
			this.lblRedScheme.Size = new System.Drawing.Size(46, 13);
			this.lblRedScheme.TabIndex = 42;
			this.lblRedScheme.Tag = "ADDRESS_SCHEME";
			this.lblRedScheme.Text = "Schéma";
			// 
			// lblRedType
			// 
			this.lblRedType.AutoSize = true;
			this.lblRedType.ForeColor = System.Drawing.Color.Black;
			this.lblRedType.Location = new System.Drawing.Point(10, 52);
			this.lblRedType.Name = "lblRedType";
			this.lblRedType.Size = new System.Drawing.Size(40, 13);
			this.lblRedType.TabIndex = 43;
			this.lblRedType.Tag = "ADDRESS_TYPE";
			this.lblRedType.Text = "Subtyp";
			// 
			// lblRedNumber
			// 
			this.lblRedNumber.AutoSize = true;
			this.lblRedNumber.ForeColor = System.Drawing.Color.Black;
			this.lblRedNumber.Location = new System.Drawing.Point(10, 79);
			this.lblRedNumber.Name = "lblRedNumber";
			this.lblRedNumber.Size = new System.Drawing.Size(58, 13);
			this.lblRedNumber.TabIndex = 44;
			this.lblRedNumber.Tag = "ADDRESS_INFO";
			this.lblRedNumber.Text = "Číslo/URL";
			// 
			// cmbRedScheme
			// 
			this.cmbRedScheme.FormattingEnabled = true;
			this.cmbRedScheme.Location = new System.Drawing.Point(117, 22);
			this.cmbRedScheme.Name = "cmbRedScheme";
			this.cmbRedScheme.Size = new System.Drawing.Size(205, 21);
			this.cmbRedScheme.TabIndex = 45;
			this.cmbRedScheme.Tag = "";
			// 
			// cmbRedType
			// 
			this.cmbRedType.FormattingEnabled = true;
			this.cmbRedType.Location = new System.Drawing.Point(117, 49);
			this.cmbRedType.Name = "cmbRedType";
			this.cmbRedType.Size = new System.Drawing.Size(205, 21);
			this.cmbRedType.TabIndex = 46;
			this.cmbRedType.Tag = "";
			// 
			// tbxRedNumber
			// 
			this.tbxRedNumber.Location = new System.Drawing.Point(117, 76);
			this.tbxRedNumber.Name = "tbxRedNumber";
			this.tbxRedNumber.Size = new System.Drawing.Size(205, 20);
			this.tbxRedNumber.TabIndex = 47;
			this.tbxRedNumber.Tag = "";
			// 
			// grpFacility
			// 
			this.grpFacility.Controls.Add(this.tbxFacNumber);
			this.grpFacility.Controls.Add(this.cmbFacType);
			this.grpFacility.Controls.Add(this.cmbFacScheme);
			this.grpFacility.Controls.Add(this.lblFacNumber);
			this.grpFacility.Controls.Add(this.lblFacType);
			this.grpFacility.Controls.Add(this.lblFacScheme);
			this.grpFacility.Location = new System.Drawing.Point(3, 191);
			this.grpFacility.Name = "grpFacility";
			this.grpFacility.Size = new System.Drawing.Size(332, 118);
			this.grpFacility.TabIndex = 48;
			this.grpFacility.TabStop = false;
			this.grpFacility.Tag = "PROP_CUSTOMER_1";
			this.grpFacility.Text = "Facilities";
			// 
			// tbxFacNumber
			// 
			this.tbxFacNumber.Location = new System.Drawing.Point(117, 76);
			this.tbxFacNumber.Name = "tbxFacNumber";
			this.tbxFacNumber.Size = new System.Drawing.Size(205, 20);
			this.tbxFacNumber.TabIndex = 47;
			this.tbxFacNumber.Tag = "";
			// 
			// cmbFacType
			// 
			this.cmbFacType.FormattingEnabled = true;
			this.cmbFacType.Location = new System.Drawing.Point(117, 49);
			this.cmbFacType.Name = "cmbFacType";
			this.cmbFacType.Size = new System.Drawing.Size(205, 21);
			this.cmbFacType.TabIndex = 46;
			this.cmbFacType.Tag = "";
			// 
			// cmbFacScheme
			// 
			this.cmbFacScheme.FormattingEnabled = true;
			this.cmbFacScheme.Location = new System.Drawing.Point(117, 22);
			this.cmbFacScheme.Name = "cmbFacScheme";
			this.cmbFacScheme.Size = new System.Drawing.Size(205, 21);
			this.cmbFacScheme.TabIndex = 45;
			this.cmbFacScheme.Tag = "";
			// 
			// lblFacNumber
			// 
			this.lblFacNumber.AutoSize = true;
			this.lblFacNumber.ForeColor = System.Drawing.Color.Black;
			this.lblFacNumber.Location = new System.Drawing.Point(10, 79);
			this.lblFacNumber.Name = "lblFacNumber";
			this.lblFacNumber.Size = new System.Drawing.Size(58, 13);
			this.lblFacNumber.TabIndex = 44;
			this.lblFacNumber.Tag = "ADDRESS_INFO";
			this.lblFacNumber.Text = "Číslo/URL";
			// 
			// lblFacType
			// 
			this.lblFacType.AutoSize = true;
			this.lblFacType.ForeColor = System.Drawing.Color.Black;
			this.lblFacType.Location = new System.Drawing.Point(10, 52);
			this.lblFacType.Name = "lblFacType";
			this.lblFacType.Size = new System.Drawing.Size(40, 13);
			this.lblFacType.TabIndex = 43;
			this.lblFacType.Tag = "ADDRESS_TYPE";
			this.lblFacType.Text = "Subtyp";
			// 
			// lblFacScheme
			// 
			this.lblFacScheme.AutoSize = true;
			this.lblFacScheme.ForeColor = System.Drawing.Color.Black;
			this.lblFacScheme.Location = new System.Drawing.Point(10, 25);
			this.lblFacScheme.Name = "lblFacScheme";
			this.lblFacScheme.Size = new System.Drawing.Size(46, 13);
			this.lblFacScheme.TabIndex = 42;
			this.lblFacScheme.Tag = "ADDRESS_SCHEME";
			this.lblFacScheme.Text = "Schéma";
			// 
			// grpRedirect
			// 
			this.grpRedirect.Controls.Add(this.tbxRedNumber);
			this.grpRedirect.Controls.Add(this.cmbRedType);
			this.grpRedirect.Controls.Add(this.cmbRedScheme);
			this.grpRedirect.Controls.Add(this.lblRedNumber);
			this.grpRedirect.Controls.Add(this.lblRedType);
			this.grpRedirect.Controls.Add(this.lblRedScheme);
			this.grpRedirect.Location = new System.Drawing.Point(3, 315);
			this.grpRedirect.Name = "grpRedirect";
			this.grpRedirect.Size = new System.Drawing.Size(332, 118);
			this.grpRedirect.TabIndex = 0;
			this.grpRedirect.TabStop = false;
			this.grpRedirect.Tag = "PROP_CUSTOMER_2";
			this.grpRedirect.Text = "Redirect";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cmbFacility);
			this.groupBox1.Controls.Add(this.cmbRedirecting);
			this.groupBox1.Controls.Add(this.lblFacility);
			this.groupBox1.Controls.Add(this.lblRedirecting);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(332, 88);
			this.groupBox1.TabIndex = 49;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "PROP_CUSTOMER_0";
			this.groupBox1.Text = "Zapnutí";
			// 
			// cmbFacility
			// 
			this.cmbFacility.FormattingEnabled = true;
			this.cmbFacility.Location = new System.Drawing.Point(117, 47);
			this.cmbFacility.Name = "cmbFacility";
			this.cmbFacility.Size = new System.Drawing.Size(205, 21);
			this.cmbFacility.TabIndex = 50;
			this.cmbFacility.Tag = "";
			// 
			// cmbRedirecting
			// 
			this.cmbRedirecting.FormattingEnabled = true;
			this.cmbRedirecting.Location = new System.Drawing.Point(117, 20);
			this.cmbRedirecting.Name = "cmbRedirecting";
			this.cmbRedirecting.Size = new System.Drawing.Size(205, 21);
			this.cmbRedirecting.TabIndex = 49;
			this.cmbRedirecting.Tag = "";
			// 
			// lblFacility
			// 
			this.lblFacility.AutoSize = true;
			this.lblFacility.ForeColor = System.Drawing.Color.Black;
			this.lblFacility.Location = new System.Drawing.Point(10, 50);
			this.lblFacility.Name = "lblFacility";
			this.lblFacility.Size = new System.Drawing.Size(39, 13);
			this.lblFacility.TabIndex = 48;
			this.lblFacility.Tag = "PROP_FACILITY";
			this.lblFacility.Text = "Facility";
			// 
			// lblRedirecting
			// 
			this.lblRedirecting.AutoSize = true;
			this.lblRedirecting.ForeColor = System.Drawing.Color.Black;
			this.lblRedirecting.Location = new System.Drawing.Point(10, 23);
			this.lblRedirecting.Name = "lblRedirecting";
			this.lblRedirecting.Size = new System.Drawing.Size(101, 13);
			this.lblRedirecting.TabIndex = 47;
			this.lblRedirecting.Tag = "PROP_REDIRECTING_NUMBER";
			this.lblRedirecting.Text = "Redirecting Number";
			// 
			// grpFw
			// 
			this.grpFw.Controls.Add(this.comboBox1);
			this.grpFw.Controls.Add(this.comboBox2);
			this.grpFw.Controls.Add(this.label1);
			this.grpFw.Controls.Add(this.label2);
			this.grpFw.Location = new System.Drawing.Point(3, 97);
			this.grpFw.Name = "grpFw";
			this.grpFw.Size = new System.Drawing.Size(332, 88);
			this.grpFw.TabIndex = 50;
			this.grpFw.TabStop = false;
			this.grpFw.Tag = "PROP_CUSTOMER_3";
			this.grpFw.Text = "Zapnutí při přesměrování";
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(117, 47);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(205, 21);
			this.comboBox1.TabIndex = 50;
			this.comboBox1.Tag = "";
			// 
			// comboBox2
			// 
			this.comboBox2.FormattingEnabled = true;
			this.comboBox2.Location = new System.Drawing.Point(117, 20);
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new System.Drawing.Size(205, 21);
			this.comboBox2.TabIndex = 49;
			this.comboBox2.Tag = "";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new System.Drawing.Point(10, 50);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 13);
			this.label1.TabIndex = 48;
			this.label1.Tag = "PROP_FACILITY";
			this.label1.Text = "Facility";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point(10, 23);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(101, 13);
			this.label2.TabIndex = 47;
			this.label2.Tag = "PROP_REDIRECTING_NUMBER";
			this.label2.Text = "Redirecting Number";
			// 
			// PropertiesCustomer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grpFw);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.grpFacility);
			this.Controls.Add(this.grpRedirect);
			this.Name = "PropertiesCustomer";
			this.Size = new System.Drawing.Size(604, 448);
			this.grpFacility.ResumeLayout(false);
			this.grpFacility.PerformLayout();
			this.grpRedirect.ResumeLayout(false);
			this.grpRedirect.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.grpFw.ResumeLayout(false);
			this.grpFw.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label lblRedScheme;
		private System.Windows.Forms.Label lblRedType;
		private System.Windows.Forms.Label lblRedNumber;
		private System.Windows.Forms.ComboBox cmbRedScheme;
		private System.Windows.Forms.ComboBox cmbRedType;
		private System.Windows.Forms.TextBox tbxRedNumber;
		private System.Windows.Forms.GroupBox grpFacility;
		private System.Windows.Forms.TextBox tbxFacNumber;
		private System.Windows.Forms.ComboBox cmbFacType;
		private System.Windows.Forms.ComboBox cmbFacScheme;
		private System.Windows.Forms.Label lblFacNumber;
		private System.Windows.Forms.Label lblFacType;
		private System.Windows.Forms.Label lblFacScheme;
		private System.Windows.Forms.GroupBox grpRedirect;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox cmbFacility;
		private System.Windows.Forms.ComboBox cmbRedirecting;
		private System.Windows.Forms.Label lblFacility;
		private System.Windows.Forms.Label lblRedirecting;
		private System.Windows.Forms.GroupBox grpFw;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
	}
}
