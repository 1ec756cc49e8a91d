/*
 * A small modal dialog edits one IP address range. The caller sets Min and Max as numbers, the
 * dialog shows them as dotted text in two address boxes, and the caller reads them back after the
 * dialog closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Net
{
  public class NetDhcpRange : DbModalForm
  {
    private System.ComponentModel.IContainer components;
    private CommonUtils.IpAddress ipAddrMin;
    private CommonUtils.IpAddress ipAddrMax;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button btOK;
    private System.Windows.Forms.Button btCancel;

    public NetDhcpRange()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The dialog closes with OK only when NetDhcp.ValidateRange accepts both boxes; otherwise it
    /// stays open so the user can correct them.
    /// </summary>
    private void btOK_Click(object sender, System.EventArgs e)
    {
      if (NetDhcp.ValidateRange(ipAddrMin, ipAddrMax))
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Both bounds are kept as text in the boxes. The setter's cast throws OverflowException for
    /// values outside 0 to 4294967295, for example a negative decimal.
    /// </summary>
    public decimal Min
    {
      get
      {
        uint ip;
        NetDhcp.TryParseIpAddr(ipAddrMin.Text, out ip);
        return ip;
      }
      set
      {
        ipAddrMin.Text = NetDhcp.FormatIpAddr((uint)value);
      }
    }

    public decimal Max
    {
      get
      {
        uint ip;
        NetDhcp.TryParseIpAddr(ipAddrMax.Text, out ip);
        return ip;
      }
      set
      {
        ipAddrMax.Text = NetDhcp.FormatIpAddr((uint)value);
      }
    }



		/// <summary> 
		/// Vyčistí všechny používané zdroje.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Metoda vyžadovaná pro podporu vysouvacího okna - neupravovat
		/// obsah této metody v editoru kódu.
		/// </summary>
    private void InitializeComponent()
    {
      this.ipAddrMin = new CommonUtils.IpAddress();
      this.ipAddrMax = new CommonUtils.IpAddress();
      this.label1 = new System.Windows.Forms.Label();
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // ipAddrMin
      // 
      this.ipAddrMin.AutoHeight = true;
      this.ipAddrMin.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrMin.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrMin.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrMin.Location = new System.Drawing.Point(15, 18);
      this.ipAddrMin.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrMin.Name = "ipAddrMin";
      this.ipAddrMin.ReadOnly = false;
      this.ipAddrMin.Size = new System.Drawing.Size(87, 20);
      this.ipAddrMin.TabIndex = 0;
      this.ipAddrMin.Text = "0.0.0.0";
      // 
      // ipAddrMax
      // 
      this.ipAddrMax.AutoHeight = true;
      this.ipAddrMax.BackColor = System.Drawing.SystemColors.Window;
      this.ipAddrMax.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.ipAddrMax.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.ipAddrMax.Location = new System.Drawing.Point(127, 18);
      this.ipAddrMax.MinimumSize = new System.Drawing.Size(87, 20);
      this.ipAddrMax.Name = "ipAddrMax";
      this.ipAddrMax.ReadOnly = false;
      this.ipAddrMax.Size = new System.Drawing.Size(87, 20);
      this.ipAddrMax.TabIndex = 2;
      this.ipAddrMax.Text = "0.0.0.0";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(108, 21);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(13, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "—";
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(35, 57);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(75, 23);
      this.btOK.TabIndex = 3;
      this.btOK.Tag = "COMMON_OK";
      this.btOK.Text = "OK";
      this.btOK.UseVisualStyleBackColor = true;
      this.btOK.Click += new System.EventHandler(this.btOK_Click);
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(119, 57);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 4;
      this.btCancel.Tag = "COMMON_CANCEL";
      this.btCancel.Text = "Zrušit";
      this.btCancel.UseVisualStyleBackColor = true;
      // 
      // NetDhcpRange
      // 
      this.AcceptButton = this.btOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(228, 97);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.ipAddrMax);
      this.Controls.Add(this.ipAddrMin);
      this.Name = "NetDhcpRange";
      this.Tag = "DHCP_RANGE";
      this.Text = "Rozsah přidělovaných IP adres";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
		#endregion
	}
}
