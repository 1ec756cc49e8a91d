/*
 * A modal dialog edits one allocation: an address range with one port, one address with a port
 * range, or one address and one port. The caller fills the public m_ fields and m_IsNew before
 * ShowDialog. On Shown, the dialog loads those fields into the controls and picks the combo mode
 * that matches them. The combo's SelectedIndexChanged relabels and shows or hides the controls for
 * that mode. On OK, the controls are read back into the same fields in ascending order, and the
 * caller reads them after DialogResult.OK.
 */
namespace AdminAPI.Net
{
    using CommonUtils;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;

    public class NetTcpAllocDlg : DbModalForm
    {
        /// <summary>
        /// A list item pairing an id with display text. An id of -1 ignores the given text and uses
        /// the localized NET_TCP_ALLOC_SERVER entry.
        /// </summary>
        public class UserIdItem
        {
            public int m_Id;
            public string m_Text;

            public UserIdItem(int id, string text)
            {
                this.m_Id = id;
                if (id == -1)
                {
                    this.m_Text = CommonUtils.National.GetText("NET_TCP_ALLOC_SERVER");
                }
                else
                {
                    this.m_Text = text;
                }
            }

            public override string ToString()
            {
                return this.m_Text;
            }
        }
        /// <summary>
        /// These are the exchange fields with the caller. The IP fields hold the byte form produced
        /// by DbAssignIpAddress.Addr2Cdri, and the ports and TTL are decimals because NumericUpDown
        /// values are decimal.
        /// </summary>
        public bool m_IsNew;
        public byte[] m_StartIp;
        public byte[] m_EndIp;
        public decimal m_StartPort;
        public decimal m_EndPort;
        public decimal m_Ttl;
        public decimal m_UserId;
        public DataRow[] m_Rows;
        /// <summary>
        /// The TTL limits for nudTTL. The Shown handler also clamps a stored TTL to this range,
        /// because setting NumericUpDown.Value outside Minimum..Maximum throws.
        /// </summary>
        private static readonly decimal MinimumTTL = -1M;
        private static readonly decimal MaximumTTL = 255M;
        private IContainer components;
        private NumericUpDown numericUpDownStart;
        private Label label4;
        private NumericUpDown numericUpDownEnd;
        private Label label3;
        private IpAddress ipAddrEnd;
        private ComboBox comboBox1;
        private Label label2;
        private Label label1;
        private Button btCancel;
        private Button btOK;
        private IpAddress ipAddrStart;
        private Label lblTTL;
        private NumericUpDown nudTTL;

        /// <summary>
        /// The limits are applied after InitializeComponent so they override the designer's range.
        /// m_UserId starts at -1 unless the caller overwrites it.
        /// </summary>
        public NetTcpAllocDlg()
        {
            this.InitializeComponent();
            this.nudTTL.Minimum = NetTcpAllocDlg.MinimumTTL;
            this.nudTTL.Maximum = NetTcpAllocDlg.MaximumTTL;

            this.label1.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_TYPE");
            this.m_UserId = -1;
        }

        /// <summary>
        /// The controls overlap by mode. ipAddrEnd and numericUpDownStart share one position, so
        /// mode 0 (address range) hides numericUpDownStart and uses numericUpDownEnd on the lower
        /// row as the single port. Mode 1 shows start and end ports. Any other index, including -1,
        /// shows one address and one port and hides the lower row.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.comboBox1.SelectedIndex)
            {
                case 0:
                    this.label2.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_START_IP");
                    this.label3.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_END_IP");
                    this.label4.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_PORT");
                    this.label4.Visible = true;
                    this.ipAddrEnd.Visible = true;
                    this.numericUpDownStart.Visible = false;
                    this.numericUpDownEnd.Visible = true;
                    return;

                case 1:
                    this.label2.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_IP");
                    this.label3.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_START_PORT");
                    this.label4.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_END_PORT");
                    this.label4.Visible = true;
                    this.ipAddrEnd.Visible = false;
                    this.numericUpDownStart.Visible = true;
                    this.numericUpDownEnd.Visible = true;
                    return;
            }
            this.label2.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_IP");
            this.label3.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_PORT");
            this.label4.Visible = false;
            this.ipAddrEnd.Visible = false;
            this.numericUpDownStart.Visible = true;
            this.numericUpDownEnd.Visible = false;
        }

        private static int CompareIpText(string a, string b)
        {
            System.Net.IPAddress ipA;
            System.Net.IPAddress ipB;
            if (System.Net.IPAddress.TryParse(a, out ipA) && System.Net.IPAddress.TryParse(b, out ipB))
            {
                byte[] bytesA = ipA.GetAddressBytes();
                byte[] bytesB = ipB.GetAddressBytes();
                if (bytesA.Length == bytesB.Length)
                {
                    for (int i = 0; i < bytesA.Length; i++)
                    {
                        if (bytesA[i] != bytesB[i])
                        {
                            return bytesA[i].CompareTo(bytesB[i]);
                        }
                    }
                    return 0;
                }
            }
            return string.Compare(a, b);
        }

        /// <summary>
        /// Reads the controls according to the mode, so the stored start is never above the stored
        /// end. In mode 0, equal or reversed addresses are swapped, and the port comes from
        /// numericUpDownEnd as the only visible port box. In mode 1, ports 8000 and 7000 are stored
        /// as 7000 and 8000. In the other modes, the end value is a copy of the start.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            switch (this.comboBox1.SelectedIndex)
            {
                case 0:
                    if (CompareIpText(this.ipAddrEnd.Text, this.ipAddrStart.Text) > 0)
                    {
                        this.m_StartIp = DbAssignIpAddress.Addr2Cdri(this.ipAddrStart);
                        this.m_EndIp = DbAssignIpAddress.Addr2Cdri(this.ipAddrEnd);
                    }
                    else
                    {
                        this.m_StartIp = DbAssignIpAddress.Addr2Cdri(this.ipAddrEnd);
                        this.m_EndIp = DbAssignIpAddress.Addr2Cdri(this.ipAddrStart);
                    }
                    this.m_StartPort = this.numericUpDownEnd.Value;
                    this.m_EndPort = this.m_StartPort;
                    break;

                case 1:
                    this.m_StartIp = DbAssignIpAddress.Addr2Cdri(this.ipAddrStart);
                    this.m_EndIp = this.m_StartIp;
                    this.ipAddrEnd.Visible = false;
                    if (this.numericUpDownStart.Value > this.numericUpDownEnd.Value)
                    {
                        this.m_StartPort = this.numericUpDownEnd.Value;
                        this.m_EndPort = this.numericUpDownStart.Value;
                    }
                    else
                    {
                        this.m_StartPort = this.numericUpDownStart.Value;
                        this.m_EndPort = this.numericUpDownEnd.Value;
                    }
                    break;

                default:
                    this.m_StartIp = DbAssignIpAddress.Addr2Cdri(this.ipAddrStart);
                    this.m_EndIp = this.m_StartIp;
                    this.ipAddrEnd.Visible = false;
                    this.m_StartPort = this.numericUpDownStart.Value;
                    this.m_EndPort = this.m_StartPort;
                    break;
            }

            // TTL is taken in every mode.
            this.m_Ttl = this.nudTTL.Value;

            // Setting DialogResult closes the modal form and returns OK to the caller.
            base.DialogResult = DialogResult.OK;
        }

        private void NetTcpAllocDlg_Shown(object sender, EventArgs e)
        {
            this.Text = CommonUtils.National.GetText("NET_TCP_ALLOC_DLG_LAB");
            this.comboBox1.Items.Clear();
            this.comboBox1.Items.Add(CommonUtils.National.GetText("NET_TCP_ALLOC_IP_INTERVAL"));
            this.comboBox1.Items.Add(CommonUtils.National.GetText("NET_TCP_ALLOC_PORT_INTERVAL"));
            this.comboBox1.Items.Add(CommonUtils.National.GetText("NET_TCP_ALLOC_ONE_IP"));
            if (this.m_IsNew)
            {
                this.comboBox1.SelectedIndex = 0;
                this.ipAddrStart.Text = "239.0.0.0";
                this.ipAddrEnd.Text = "239.255.255.255";
                this.numericUpDownStart.Value = 6999M;
                this.numericUpDownEnd.Value = 6999M;
                this.nudTTL.Value = -1;
            }
            else
            {
                DbAssignIpAddress.Cdri2Addr(this.ipAddrStart, this.m_StartIp);
                DbAssignIpAddress.Cdri2Addr(this.ipAddrEnd, this.m_EndIp);
                // The mode is inferred from the stored values. Different addresses give mode 0,
                // one address with different ports gives mode 1, and otherwise mode 2. In mode 0,
                // both port boxes get PortStart because only numericUpDownEnd is visible.
                if (this.ipAddrStart.Text != this.ipAddrEnd.Text)
                {
                    this.numericUpDownStart.Value = this.m_StartPort;
                    this.numericUpDownEnd.Value = this.m_StartPort;
                    this.comboBox1.SelectedIndex = 0;
                }
                else
                {
                    if (this.m_StartPort != this.m_EndPort)
                    {
                        this.numericUpDownStart.Value = this.m_StartPort;
                        this.numericUpDownEnd.Value = this.m_EndPort;
                        this.comboBox1.SelectedIndex = 1;
                    }
                    else
                    {
                        this.numericUpDownStart.Value = this.m_StartPort;
                        this.numericUpDownEnd.Value = this.m_StartPort;
                        this.comboBox1.SelectedIndex = 2;
                    }
                }
                // Example: a stored TTL of 300 is shown as 255, and -5 as -1. Because the value is
                // written back on OK, an edited entry keeps the clamped value.
                var ttlValue = this.m_Ttl;

                if (this.m_Ttl > this.nudTTL.Maximum)
                {
                    ttlValue = NetTcpAllocDlg.MaximumTTL;
                }
                else if (this.m_Ttl < this.nudTTL.Minimum)
                {
                    ttlValue = NetTcpAllocDlg.MinimumTTL;
                }

                this.nudTTL.Value = ttlValue;
            }
        }

        /// <summary>
        /// Frees the designer container's components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The nudTTL range set here is replaced by the constructor. The Shown and
        /// SelectedIndexChanged handlers replace the label texts and the form title.
        /// </summary>
        private void InitializeComponent()
        {
            this.numericUpDownStart = new NumericUpDown();
            this.label4 = new Label();
            this.numericUpDownEnd = new NumericUpDown();
            this.label3 = new Label();
            this.ipAddrEnd = new IpAddress();
            this.comboBox1 = new ComboBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.btCancel = new Button();
            this.btOK = new Button();
            this.ipAddrStart = new IpAddress();
            this.lblTTL = new Label();
            this.nudTTL = new NumericUpDown();
            ((ISupportInitialize)this.numericUpDownStart).BeginInit();
            ((ISupportInitialize)this.numericUpDownEnd).BeginInit();
            ((ISupportInitialize)this.nudTTL).BeginInit();
            base.SuspendLayout();
            this.numericUpDownStart.Location = new Point(130, 73);
            this.numericUpDownStart.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownStart.Minimum = new decimal(new int[] { 1024, 0, 0, 0 });
            this.numericUpDownStart.Name = "numericUpDownStart";
            this.numericUpDownStart.Size = new Size(74, 20);
            this.numericUpDownStart.TabIndex = 21;
            this.numericUpDownStart.Value = new decimal(new int[] { 1024, 0, 0, 0 });
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 102);
            this.label4.Name = "label4";
            this.label4.Size = new Size(26, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Port";
            this.numericUpDownEnd.Location = new Point(130, 99);
            this.numericUpDownEnd.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownEnd.Minimum = new decimal(new int[] { 1024, 0, 0, 0 });
            this.numericUpDownEnd.Name = "numericUpDownEnd";
            this.numericUpDownEnd.Size = new Size(74, 20);
            this.numericUpDownEnd.TabIndex = 19;
            this.numericUpDownEnd.Value = new decimal(new int[] { 1024, 0, 0, 0 });
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 77);
            this.label3.Name = "label3";
            this.label3.Size = new Size(85, 13);
            this.label3.TabIndex = 18;
            this.label3.Text = "Konečná adresa";
            this.ipAddrEnd.AutoHeight = true;
            this.ipAddrEnd.BackColor = SystemColors.Window;
            this.ipAddrEnd.BorderStyle = BorderStyle.Fixed3D;
            this.ipAddrEnd.Cursor = Cursors.IBeam;
            this.ipAddrEnd.Location = new Point(130, 73);
            this.ipAddrEnd.MinimumSize = new Size(87, 20);
            this.ipAddrEnd.Name = "ipAddrEnd";
            this.ipAddrEnd.ReadOnly = false;
            this.ipAddrEnd.Size = new Size(87, 20);
            this.ipAddrEnd.TabIndex = 17;
            this.ipAddrEnd.Text = "0.0.0.0";
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(130, 16);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(121, 21);
            this.comboBox1.TabIndex = 16;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 51);
            this.label2.Name = "label2";
            this.label2.Size = new Size(92, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Počáteční adresa";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(25, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Typ";
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(170, 162);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(81, 23);
            this.btCancel.TabIndex = 13;
            this.btCancel.Tag = "COMMON_CANCEL";
            this.btCancel.Text = "Zrušit";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btOK.Location = new Point(12, 162);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(81, 23);
            this.btOK.TabIndex = 12;
            this.btOK.Tag = "COMMON_OK";
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.ipAddrStart.AutoHeight = true;
            this.ipAddrStart.BackColor = SystemColors.Window;
            this.ipAddrStart.BorderStyle = BorderStyle.Fixed3D;
            this.ipAddrStart.Cursor = Cursors.IBeam;
            this.ipAddrStart.Location = new Point(130, 47);
            this.ipAddrStart.MinimumSize = new Size(87, 20);
            this.ipAddrStart.Name = "ipAddrStart";
            this.ipAddrStart.ReadOnly = false;
            this.ipAddrStart.Size = new Size(87, 20);
            this.ipAddrStart.TabIndex = 11;
            this.ipAddrStart.Text = "0.0.0.0";
            this.lblTTL.AutoSize = true;
            this.lblTTL.Location = new Point(12, 127);
            this.lblTTL.Name = "lblTTL";
            this.lblTTL.Size = new Size(27, 13);
            this.lblTTL.TabIndex = 22;
            this.lblTTL.Text = "TTL";
            this.nudTTL.Location = new Point(130, 125);
            this.nudTTL.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudTTL.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            this.nudTTL.Name = "nudTTL";
            this.nudTTL.Size = new Size(87, 20);
            this.nudTTL.TabIndex = 23;
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new SizeF(6F, 13F);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btCancel;
            base.ClientSize = new Size(263, 197);
            base.Controls.Add(this.nudTTL);
            base.Controls.Add(this.lblTTL);
            base.Controls.Add(this.numericUpDownStart);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.numericUpDownEnd);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.ipAddrEnd);
            base.Controls.Add(this.comboBox1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.btCancel);
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.ipAddrStart);
            base.Name = "NetTcpAllocDlg";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.Shown += new EventHandler(this.NetTcpAllocDlg_Shown);
            ((ISupportInitialize)this.numericUpDownStart).EndInit();
            ((ISupportInitialize)this.numericUpDownEnd).EndInit();
            ((ISupportInitialize)this.nudTTL).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
