using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
{
    /// <summary>
    /// Dialog to edit eg. router dhcp option
    /// </summary>
    public partial class NetDhcpOptionDlgIpAddr : NetDhcpOptionDlg
    {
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
            this.ipAddr = new CommonUtils.IpAddress();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ipAddr
            // 
            this.ipAddr.AutoHeight = true;
            this.ipAddr.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddr.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddr.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddr.Location = new System.Drawing.Point(26, 12);
            this.ipAddr.MinimumSize = new System.Drawing.Size(87, 20);
            this.ipAddr.Name = "ipAddr";
            this.ipAddr.ReadOnly = false;
            this.ipAddr.Size = new System.Drawing.Size(87, 20);
            this.ipAddr.TabIndex = 0;
            this.ipAddr.Text = "0.0.0.0";
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(14, 45);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(52, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Tag = "COMMON_OK";
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(72, 45);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(52, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Tag = "COMMON_CANCEL";
            this.btCancel.Text = "Zrušit";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // NetDhcpOptionDlgIpAddr
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(138, 78);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.ipAddr);
            this.Name = "NetDhcpOptionDlgIpAddr";
            this.Text = "NetDhcpOptionIpAddr";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;
        private IpAddress ipAddr;
        private Button btOK;
        private Button btCancel;
    }
}
