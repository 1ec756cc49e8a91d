/*
 * Dialog for one to four IPv4 addresses. The first field is always used, and fields two to four
 * count only while their check box is checked. List packs the used addresses into four bytes each,
 * in field order, and its setter unpacks them, checking boxes by array length; Value reads or
 * writes just the first address as a number. OK closes the dialog only after every used field
 * passes NetDhcp.ValidateIpAddr.
 */
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;

namespace AdminAPI.Net {
  public class NetDhcpOptionDlgIpAddrList : NetDhcpOptionDlg {
    public NetDhcpOptionDlgIpAddrList() {
      InitializeComponent();
    }

    /// <summary>
    /// Starts at 1 for the first field: with boxes 2 and 4 checked, the count is 3.
    /// </summary>
    public int Count {
      get {
        int cnt = 1;

        if (chIpAddr2.Checked)
          cnt++;
        if (chIpAddr3.Checked)
          cnt++;
        if (chIpAddr4.Checked)
          cnt++;

        return cnt;
      }
    }

    public decimal Value {
      get {
        uint val;
        NetDhcp.TryParseIpAddr(ipAddr1.Text, out val);

        return val;
      }

      set {
        ipAddr1.Text = NetDhcp.FormatIpAddr((uint)value);
      }
    }

    public byte[] List {
      get {
        // With boxes 2 and 4 checked the array has 12 bytes: field 1 at offset 0, field 2 at 4,
        // field 4 at 8, and no gap is left for the unchecked field 3.
        byte[] list = new byte[4 * Count];
        int idx = 0;

        NetDhcp.TryParseIpAddr(ipAddr1.Text, list, idx);
        idx += 4;

        if (chIpAddr2.Checked) {
          NetDhcp.TryParseIpAddr(ipAddr2.Text, list, idx);
          idx += 4;
        }

        if (chIpAddr3.Checked) {
          NetDhcp.TryParseIpAddr(ipAddr3.Text, list, idx);
          idx += 4;
        }

        if (chIpAddr4.Checked) {
          NetDhcp.TryParseIpAddr(ipAddr4.Text, list, idx);
          idx += 4;
        }

        return list;
      }

      set {
        // Length decides the boxes: 8 bytes checks box 2 only, and 16 or more checks all three.
        // Setting Checked raises CheckedChanged, which enables the matching field. Under 4 bytes,
        // field 1 keeps its text.
        chIpAddr2.Checked = value.Length >= 8;
        chIpAddr3.Checked = value.Length >= 12;
        chIpAddr4.Checked = value.Length >= 16;

        if (value.Length >= 4)
          ipAddr1.Text = NetDhcp.FormatIpAddr(value, 0);

        if (chIpAddr2.Checked)
          ipAddr2.Text = NetDhcp.FormatIpAddr(value, 4);

        if (chIpAddr3.Checked)
          ipAddr3.Text = NetDhcp.FormatIpAddr(value, 8);

        if (chIpAddr4.Checked)
          ipAddr4.Text = NetDhcp.FormatIpAddr(value, 12);
      }
    }

    private void btOK_Click(object sender, System.EventArgs e) {
      // Fields are checked in order and unchecked ones are skipped; the first failure returns and
      // the dialog stays open.
      if (!NetDhcp.ValidateIpAddr(ipAddr1))
        return;

      if (chIpAddr2.Checked && !NetDhcp.ValidateIpAddr(ipAddr2))
        return;

      if (chIpAddr3.Checked && !NetDhcp.ValidateIpAddr(ipAddr3))
        return;

      if (chIpAddr4.Checked && !NetDhcp.ValidateIpAddr(ipAddr4))
        return;

      // btOK has no DialogResult of its own, so this assignment is the only way OK closes the
      // dialog.
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Fields two to four start disabled in InitializeComponent to match their unchecked boxes.
    /// </summary>
    private void chIpAddr2_CheckedChanged(object sender, System.EventArgs e) {
      ipAddr2.Enabled = chIpAddr2.Checked;
    }

    private void chIpAddr3_CheckedChanged(object sender, System.EventArgs e) {
      ipAddr3.Enabled = chIpAddr3.Checked;
    }

    private void chIpAddr4_CheckedChanged(object sender, System.EventArgs e) {
      ipAddr4.Enabled = chIpAddr4.Checked;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      ipAddr1 = new IpAddress();
      ipAddr2 = new IpAddress();
      ipAddr3 = new IpAddress();
      ipAddr4 = new IpAddress();
      chIpAddr2 = new CheckBox();
      chIpAddr3 = new CheckBox();
      chIpAddr4 = new CheckBox();
      btCancel = new Button();
      btOK = new Button();
      SuspendLayout();
      //
      // ipAddr1
      //
      ipAddr1.AutoHeight = true;
      ipAddr1.BackColor = SystemColors.Window;
      ipAddr1.BorderStyle = BorderStyle.Fixed3D;
      ipAddr1.Cursor = Cursors.IBeam;
      ipAddr1.Location = new Point(36, 12);
      ipAddr1.MinimumSize = new Size(87, 20);
      ipAddr1.Name = "ipAddr1";
      ipAddr1.ReadOnly = false;
      ipAddr1.Size = new Size(87, 20);
      ipAddr1.TabIndex = 0;
      ipAddr1.Text = "0.0.0.0";
      //
      // ipAddr2
      //
      ipAddr2.AutoHeight = true;
      ipAddr2.BackColor = SystemColors.Window;
      ipAddr2.BorderStyle = BorderStyle.Fixed3D;
      ipAddr2.Cursor = Cursors.IBeam;
      ipAddr2.Enabled = false;
      ipAddr2.Location = new Point(36, 38);
      ipAddr2.MinimumSize = new Size(87, 20);
      ipAddr2.Name = "ipAddr2";
      ipAddr2.ReadOnly = false;
      ipAddr2.Size = new Size(87, 20);
      ipAddr2.TabIndex = 2;
      ipAddr2.Text = "0.0.0.0";
      //
      // ipAddr3
      //
      ipAddr3.AutoHeight = true;
      ipAddr3.BackColor = SystemColors.Window;
      ipAddr3.BorderStyle = BorderStyle.Fixed3D;
      ipAddr3.Cursor = Cursors.IBeam;
      ipAddr3.Enabled = false;
      ipAddr3.Location = new Point(36, 64);
      ipAddr3.MinimumSize = new Size(87, 20);
      ipAddr3.Name = "ipAddr3";
      ipAddr3.ReadOnly = false;
      ipAddr3.Size = new Size(87, 20);
      ipAddr3.TabIndex = 4;
      ipAddr3.Text = "0.0.0.0";
      //
      // ipAddr4
      //
      ipAddr4.AutoHeight = true;
      ipAddr4.BackColor = SystemColors.Window;
      ipAddr4.BorderStyle = BorderStyle.Fixed3D;
      ipAddr4.Cursor = Cursors.IBeam;
      ipAddr4.Enabled = false;
      ipAddr4.Location = new Point(36, 90);
      ipAddr4.MinimumSize = new Size(87, 20);
      ipAddr4.Name = "ipAddr4";
      ipAddr4.ReadOnly = false;
      ipAddr4.Size = new Size(87, 20);
      ipAddr4.TabIndex = 6;
      ipAddr4.Text = "0.0.0.0";
      //
      // chIpAddr2
      //
      chIpAddr2.AutoSize = true;
      chIpAddr2.Location = new Point(15, 41);
      chIpAddr2.Name = "chIpAddr2";
      chIpAddr2.Size = new Size(15, 14);
      chIpAddr2.TabIndex = 1;
      chIpAddr2.UseVisualStyleBackColor = true;
      chIpAddr2.CheckedChanged += new System.EventHandler(chIpAddr2_CheckedChanged);
      //
      // chIpAddr3
      //
      chIpAddr3.AutoSize = true;
      chIpAddr3.Location = new Point(15, 67);
      chIpAddr3.Name = "chIpAddr3";
      chIpAddr3.Size = new Size(15, 14);
      chIpAddr3.TabIndex = 3;
      chIpAddr3.UseVisualStyleBackColor = true;
      chIpAddr3.CheckedChanged += new System.EventHandler(chIpAddr3_CheckedChanged);
      //
      // chIpAddr4
      //
      chIpAddr4.AutoSize = true;
      chIpAddr4.Location = new Point(15, 93);
      chIpAddr4.Name = "chIpAddr4";
      chIpAddr4.Size = new Size(15, 14);
      chIpAddr4.TabIndex = 5;
      chIpAddr4.UseVisualStyleBackColor = true;
      chIpAddr4.CheckedChanged += new System.EventHandler(chIpAddr4_CheckedChanged);
      //
      // btCancel
      //
      btCancel.DialogResult = DialogResult.Cancel;
      btCancel.Location = new Point(70, 123);
      btCancel.Name = "btCancel";
      btCancel.Size = new Size(52, 23);
      btCancel.TabIndex = 8;
      btCancel.Tag = "COMMON_CANCEL";
      btCancel.Text = "Zrušit";
      btCancel.UseVisualStyleBackColor = true;
      //
      // btOK
      //
      btOK.Location = new Point(12, 123);
      btOK.Name = "btOK";
      btOK.Size = new Size(52, 23);
      btOK.TabIndex = 7;
      btOK.Tag = "COMMON_OK";
      btOK.Text = "OK";
      btOK.UseVisualStyleBackColor = true;
      btOK.Click += new System.EventHandler(btOK_Click);
      //
      // NetDhcpOptionDlgIpAddrList
      //
      AcceptButton = btOK;
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = btCancel;
      ClientSize = new Size(138, 156);
      Controls.Add(btCancel);
      Controls.Add(btOK);
      Controls.Add(chIpAddr4);
      Controls.Add(chIpAddr3);
      Controls.Add(chIpAddr2);
      Controls.Add(ipAddr4);
      Controls.Add(ipAddr3);
      Controls.Add(ipAddr2);
      Controls.Add(ipAddr1);
      Name = "NetDhcpOptionDlgIpAddrList";
      Text = "NetDhcpOptionDlgIpAddrList";
      ResumeLayout(false);
      PerformLayout();
    }

    private System.ComponentModel.IContainer components;
    private IpAddress ipAddr1;
    private IpAddress ipAddr2;
    private IpAddress ipAddr3;
    private IpAddress ipAddr4;
    private CheckBox chIpAddr2;
    private CheckBox chIpAddr3;
    private CheckBox chIpAddr4;
    private Button btCancel;
    private Button btOK;
  }
}
