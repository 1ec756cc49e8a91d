/*
 * Provides the option dialogs. ShowDialog(tag) stores a prefixed tag on the form and reports
 * whether the dialog closed with OK. The single-address dialog closes with OK only after its
 * address or net mask passes validation.
 */
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
{
    public class NetDhcpOptionDlg : DbModalForm
    {
        public bool ShowDialog(string tag)
        {
            Tag = "DHCP_OPTION_TAG_" + tag;
            return ShowDialog() == DialogResult.OK;
        }
    }

    /// <summary>
    /// Dialog to edit eg. router dhcp option
    /// </summary>
    public partial class NetDhcpOptionDlgIpAddr : NetDhcpOptionDlg
    {
        public bool IsNetMask;

        public NetDhcpOptionDlgIpAddr()
        {
            IsNetMask = false;
            InitializeComponent();
        }

        /// <summary>
        /// DialogResult is set only when validation passes. Otherwise the message has already been
        /// shown and the dialog stays open.
        /// </summary>
        private void btOK_Click(object sender, System.EventArgs e)
        {
            if (IsNetMask)
            {
                if (!NetDhcp.ValidateNetMask(ipAddr))
                    return;
            }
            else if (!NetDhcp.ValidateIpAddr(ipAddr))
                return;

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Text that fails to parse reads as 0.
        /// </summary>
        public decimal Value
        {
            get
            {
                uint addr;
                NetDhcp.TryParseIpAddr(ipAddr.Text, out addr);
                return addr;
            }

            set
            {
                ipAddr.Text = NetDhcp.FormatIpAddr((uint)value);
            }
        }
    }
}
