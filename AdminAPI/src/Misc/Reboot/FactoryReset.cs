/*
 * Modal dialog that asks which settings to keep on a factory reset and needs two clicks on the OK
 * button: the first turns the button black and reveals a red warning, the second closes with
 * DialogResult OK. The caller then reads Type, which holds the checkbox choices as bit flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using CommonUtils.Components;

namespace AdminAPI.Misc.Reboot
{
	public class FactoryReset : DbModalForm
	{
		bool			m_Pushed;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private WarningButton warningButton1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.CheckBox cbNet;
		private System.Windows.Forms.CheckBox cbDb;
		private System.Windows.Forms.Label lbWarning;

		public int Type
		{
			get
			{
				// Bit 1 is set when cbNet is checked and bit 2 when cbDb is; both start checked,
				// so the default is 3, and 0 means neither box is checked.
				int	typeVal = 0;	// All OFF
				if (cbNet.Checked)
					typeVal |= 1;
				if (cbDb.Checked)
					typeVal |= 2;
				return typeVal;
			}
		}

		public FactoryReset()
		{
			InitializeComponent();
		}

		private void warningButton1_Click(object sender, System.EventArgs e)
		{
			if (m_Pushed)
			{
				DialogResult = DialogResult.OK;
				return;
			}

			m_Pushed = true;
			warningButton1.ForeColor = Color.Black;
			lbWarning.Visible = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FactoryReset));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.warningButton1 = new CommonUtils.Components.WarningButton(this.components);
			this.button1 = new System.Windows.Forms.Button();
			this.cbNet = new System.Windows.Forms.CheckBox();
			this.cbDb = new System.Windows.Forms.CheckBox();
			this.lbWarning = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
			this.imageList1.Images.SetKeyName(0, "warning_shield.png");
			// 
			// warningButton1
			// 
			this.warningButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.warningButton1.ForeColor = System.Drawing.Color.DimGray;
			this.warningButton1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.warningButton1.ImageIndex = 0;
			this.warningButton1.Location = new System.Drawing.Point(212, 76);
			this.warningButton1.Name = "warningButton1";
			this.warningButton1.Size = new System.Drawing.Size(75, 23);
			this.warningButton1.TabIndex = 2;
			this.warningButton1.Tag = "COMMON_OK";
			this.warningButton1.Text = "OK";
			this.warningButton1.UseVisualStyleBackColor = true;
			this.warningButton1.Click += new System.EventHandler(this.warningButton1_Click);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(293, 76);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 3;
			this.button1.Tag = "COMMON_CANCEL";
			this.button1.Text = "Cancel";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// cbNet
			// 
			this.cbNet.AutoSize = true;
			this.cbNet.Checked = true;
			this.cbNet.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbNet.Location = new System.Drawing.Point(12, 12);
			this.cbNet.Name = "cbNet";
			this.cbNet.Size = new System.Drawing.Size(131, 17);
			this.cbNet.TabIndex = 0;
			this.cbNet.Tag = "FACTORY_RESET_KEEP_NET";
			this.cbNet.Text = "Keep network settings";
			this.cbNet.UseVisualStyleBackColor = true;
			// 
			// cbDb
			// 
			this.cbDb.AutoSize = true;
			this.cbDb.Checked = true;
			this.cbDb.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbDb.Location = new System.Drawing.Point(12, 35);
			this.cbDb.Name = "cbDb";
			this.cbDb.Size = new System.Drawing.Size(115, 17);
			this.cbDb.TabIndex = 1;
			this.cbDb.Tag = "FACTORY_RESET_KEEP_DB";
			this.cbDb.Text = "Keep configuration";
			this.cbDb.UseVisualStyleBackColor = true;
			// 
			// lbWarning
			// 
			this.lbWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbWarning.ForeColor = System.Drawing.Color.Red;
			this.lbWarning.Location = new System.Drawing.Point(8, 67);
			this.lbWarning.Name = "lbWarning";
			this.lbWarning.Size = new System.Drawing.Size(195, 32);
			this.lbWarning.TabIndex = 6;
			this.lbWarning.Tag = "FACTORY_RESET_WARNING";
			this.lbWarning.Text = "Data will be irreversibly lost. Do you want to continue?";
			this.lbWarning.Visible = false;
			// 
			// FactoryReset
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(384, 115);
			this.Controls.Add(this.lbWarning);
			this.Controls.Add(this.cbDb);
			this.Controls.Add(this.cbNet);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.warningButton1);
			this.Name = "FactoryReset";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "FACTORY_RESET_FORM_CAPTION";
			this.Text = "Restore factory defaults";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
