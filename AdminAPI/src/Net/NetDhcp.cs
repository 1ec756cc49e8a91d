/*
 * Shows the DHCP view as a subnet list with an options panel, and provides the IPv4 helpers the
 * option editors use. The helpers convert between dotted text, a 32-bit uint with the first octet
 * in the high byte, and groups of four bytes. The validators show a message and move focus to the
 * offending control when they fail. Each option class wraps a DataRow. Create picks the class from
 * the tag, New runs a dialog to build column values for a new row, and EditValue runs a dialog
 * preloaded from the row and writes the result back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
{
	/// <summary>
	/// Defines the Dhcp member of the Net module.
	/// </summary>
	public partial class NetDhcp: DbBasicView
	{
        public NetDhcp()
		{
			InitializeComponent();
            // Links the options panel as a child of the subnet list. This must come after
            // InitializeComponent, because both controls are created there and are null before it.
            subnetList.AddChildView(options);
		}

        /// <summary>
        /// Takes each octet by shifting and masking with 0xff, first octet from the high byte, so
        /// 0xC0A80001 gives 192.168.0.1.
        /// </summary>
        public static string FormatIpAddr(uint addr)
        {
            return String.Format("{0}.{1}.{2}.{3}",
                addr >> 24 & 0xff, addr >> 16 & 0xff, addr >> 8 & 0xff, addr & 0xff);
        }

        /// <summary>
        /// Reads the four bytes starting at index, so index + 3 must lie inside the array.
        /// </summary>
        public static string FormatIpAddr(byte[] list, int index)
        {
            return String.Format("{0}.{1}.{2}.{3}",
                list[index], list[index + 1], list[index + 2], list[index + 3]);
        }

        public static string FormatIpAddrList(byte[] list)
        {
            StringBuilder b = new StringBuilder(64);
            for (int i = 0; list.Length - i >= 4; i += 4)
            {
                if (i > 0) b.Append(", ");
                b.Append(list[i]);
                b.Append('.');
                b.Append(list[i + 1]);
                b.Append('.');
                b.Append(list[i + 2]);
                b.Append('.');
                b.Append(list[i + 3]);
            }

            return b.ToString();
        }

        public static bool TryParseIpAddr(string str, out uint addr)
        {
            // Empty entries are dropped, so a leading, trailing or doubled dot does not count as a
            // part, and text with other than four parts fails.
            string[] parts = str.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            // Set before any check, so every false return leaves addr at 0, which ValidateIpAddr
            // rejects.
            addr = 0;
            if (parts.Length != 4) return false;

            int p0, p1, p2, p3;
            if (!Int32.TryParse(parts[0], out p0) || p0 < 0 || p0 > 255) return false;
            if (!Int32.TryParse(parts[1], out p1) || p1 < 0 || p1 > 255) return false;
            if (!Int32.TryParse(parts[2], out p2) || p2 < 0 || p2 > 255) return false;
            if (!Int32.TryParse(parts[3], out p3) || p3 < 0 || p3 > 255) return false;

            addr = (uint)(p0 << 24 | p1 << 16 | p2 << 8 | p3);
            return true;
        }

        public static bool TryParseIpAddr(string str, byte[] addr, int index)
        {
            string[] parts = str.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            addr[index] = 0;
            addr[index + 1] = 0;
            addr[index + 2] = 0;
            addr[index + 3] = 0;
            if (parts.Length != 4) return false;

            int p0, p1, p2, p3;
            if (!Int32.TryParse(parts[0], out p0) || p0 < 0 || p0 > 255) return false;
            if (!Int32.TryParse(parts[1], out p1) || p1 < 0 || p1 > 255) return false;
            if (!Int32.TryParse(parts[2], out p2) || p2 < 0 || p2 > 255) return false;
            if (!Int32.TryParse(parts[3], out p3) || p3 < 0 || p3 > 255) return false;

            // Bytes are written only after all four parts pass their checks, so the target is
            // never half filled.
            addr[index] = (byte)p0;
            addr[index + 1] = (byte)p1;
            addr[index + 2] = (byte)p2;
            addr[index + 3] = (byte)p3;
            return true;
        }

        public static bool ValidateIpAddr(uint addr, Control ctrl)
        {
            if (addr > 0 && addr < uint.MaxValue)
                return true;

            // Shows the message and focuses the control before returning false, so callers only
            // need to stop.
            MessageBox.Show(National.GetText("DHCP_NO_IP_ADDR"), National.GetText("DHCP_INPUT_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            ctrl.Focus();
            return false;
        }

        public static bool ValidateIpAddr(IpAddress ctrl)
        {
            uint addr;
            // The parse result is ignored because a failed parse leaves addr at 0, which the next
            // call rejects.
            TryParseIpAddr(ctrl.Text, out addr);
            return ValidateIpAddr(addr, ctrl);
        }

        public static bool ValidateRange(IpAddress ctrlMin, IpAddress ctrlMax)
        {
            uint addrMin, addrMax;
            TryParseIpAddr(ctrlMin.Text, out addrMin);
            TryParseIpAddr(ctrlMax.Text, out addrMax);
            // Each end is checked in turn, so only one message appears, for the first bad end.
            if (!ValidateIpAddr(addrMin, ctrlMin))
                return false;
            if (!ValidateIpAddr(addrMax, ctrlMax))
                return false;
            
            if (addrMin > addrMax)
            {
                MessageBox.Show(National.GetText("DHCP_INVALID_RANGE"), National.GetText("DHCP_INPUT_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ctrlMin.Focus();
                return false;
            }

            return true;
        }

        public static bool ValidateNetMask(IpAddress ctrl)
        {
            uint addr;
            TryParseIpAddr(ctrl.Text, out addr);

            // Skip leading ones
            int i = 32;
            uint mask = 0x80000000;
            while (i > 0)
            {
                if ((addr & mask) == 0)
                    break;

                i--;
                mask >>= 1;
            }

            // There must be at least one zero
            if (i < 32)
            {
                // Skip the prepared zero
                mask >>= 1;
                i--;

                // Now skip all zeros
                while (i > 0)
                {
                    if ((addr & mask) != 0)
                        break;

                    i--;
                    mask >>= 1;
                }

                // The whole mask must be consecutive ones followed by consecutive zeros,
                // therefore the while, skipping zeros ended because the mask was written as 0, which means address xxx.xxx.xxx.0
                if (i == 0)
                    return true;
            }

            // Reached for all zeros, all ones, unparsable text and any gap in the ones.
            MessageBox.Show(National.GetText("DHCP_NO_NET_MASK"), National.GetText("DHCP_INPUT_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            ctrl.Focus();
            return false;
        }
	}


    /// <summary>
    /// Encapsulates a parameter
    /// </summary>
    abstract class NetDhcpOption
    {
        /// <summary>
        /// As the members below read it, column 2 holds the tag, column 3 a single address as a
        /// decimal, and column 5 an optional byte array of addresses.
        /// </summary>
        public DataRow Row { get; set; }
        public string Tag { get; private set; }

        public abstract string Value { get; }

        public NetDhcpOption(string tag)
        { Tag = tag; }

        /// <summary>
        /// ROUTER and SUBNET_MASK both use the single-address kind, but SUBNET_MASK adds net mask
        /// validation. DNS_SERVER uses the list kind, and any other tag gives null.
        /// </summary>
        public static NetDhcpOption Create(string tag)
        {
            switch (tag)
            {
                case "ROUTER":
                    return new NetDhcpOptionIpAddr(tag);
                case "SUBNET_MASK":
                    return new NetDhcpOptionIpAddr(tag, true);
                case "DNS_SERVER":
                    return new NetDhcpOptionIpAddrList(tag);
                default:
                    return null;
            }
        }

        public static NetDhcpOption Create(DataRow row)
        {
            // Column 2 must hold a string or the cast throws. An unknown tag returns null without
            // binding the row.
            NetDhcpOption result = Create((string)row[2]);
            if (result != null)
                result.Row = row;
            return result;
        }

        /// <summary>
        /// Runs the editor for a new option and inserts a DHCP_OPTIONS row under the subnet id. An
        /// unknown tag or a cancelled dialog returns before Begin, so nothing is written and onDone
        /// is never handed to the accessor.
        /// </summary>
        public static void Create(DbAccessor accessor, object subnetId, string tag, WrapperVoidDel onDone)
        {
            NetDhcpOption option = Create(tag);
            if( option == null )
                return;

            DbColFill[] valueCols = option.New();
            if( valueCols == null )
                return;

            // The Tag column goes at index 0, and the value columns are copied in from index 1.
            DbColFill[] cols = new DbColFill[valueCols.Length + 1];
            cols[0] = new DbColFill("Tag", tag);
            valueCols.CopyTo(cols, 1);

            // Begin, Insert and End run in this order, and onDone goes to Begin.
            accessor.Begin(onDone);
            accessor.Insert("DHCP_OPTIONS", subnetId.ToString(), cols);
            accessor.End();
        }

        public abstract DbColFill[] New();
        public abstract void EditValue();
    }

    /// <summary>
    /// Encapsulates an option with a single IP address
    /// </summary>
    class NetDhcpOptionIpAddr : NetDhcpOption
    {
        /// <summary>
        /// Makes the dialog validate a net mask instead of a plain address.
        /// </summary>
        bool m_IsNetMask;
        public NetDhcpOptionIpAddr(string tag) : base(tag)
        {
            m_IsNetMask = false;
        }
        public NetDhcpOptionIpAddr(string tag, bool isNetMask) : base(tag)
        {
            m_IsNetMask = isNetMask;
        }

        public override string Value
        {
            get
            {
                // Column 3 is unboxed as decimal before narrowing to uint, so it must hold a boxed
                // decimal.
                return NetDhcp.FormatIpAddr((uint)(decimal)Row[3]);
            }
        }

        public override DbColFill[] New()
        {
            NetDhcpOptionDlgIpAddr dlg = new NetDhcpOptionDlgIpAddr();
            dlg.IsNetMask = m_IsNetMask;
            // Null, not an empty array, tells the caller the dialog was cancelled.
            if (dlg.ShowDialog(Tag))
                return new DbColFill[] { new DbColFill("ValueInt", dlg.Value) };
            return null;
        }

        public override void EditValue()
        {
            NetDhcpOptionDlgIpAddr dlg = new NetDhcpOptionDlgIpAddr();
            dlg.IsNetMask = m_IsNetMask;
            // The row changes only when OK is pressed, and the change is wrapped in BeginEdit and
            // EndEdit.
            dlg.Value = (decimal)Row[3];
            if (dlg.ShowDialog(Tag))
            {
                Row.BeginEdit();
                Row[3] = dlg.Value;
                Row.EndEdit();
            }
        }
    }

    /// <summary>
    /// Encapsulates an option with a list of IP addresses
    /// </summary>
    class NetDhcpOptionIpAddrList : NetDhcpOption
    {
        public NetDhcpOptionIpAddrList(string tag) : base (tag) { }

        public override string Value
        {
            get
            {
                // A missing byte array or one shorter than four bytes means the option holds one
                // address, taken from column 3.
                byte[] valueBin = Row[5] as byte[];
                if (valueBin == null || valueBin.Length < 4)
                    return NetDhcp.FormatIpAddr((uint)(decimal)Row[3]);

                return NetDhcp.FormatIpAddrList(valueBin);
            }
        }

        public override DbColFill[] New()
        {
            NetDhcpOptionDlgIpAddrList dlg = new NetDhcpOptionDlgIpAddrList();
            if (dlg.ShowDialog(Tag))
            {
                // ValueBin is written only for more than one address. A single address goes to
                // ValueInt alone.
                if (dlg.Count > 1)
                    return new DbColFill[] { new DbColFill("ValueInt", dlg.Value), new DbColFill("ValueBin", dlg.List) };
                else
                    return new DbColFill[] { new DbColFill("ValueInt", dlg.Value) };
            }
            return null;
        }

        public override void EditValue()
        {
            NetDhcpOptionDlgIpAddrList dlg = new NetDhcpOptionDlgIpAddrList();

            byte[] valueBin = Row[5] as byte[];
            if (valueBin == null || valueBin.Length < 4)
                dlg.Value = (decimal)Row[3];
            else
                dlg.List = valueBin;
            
            if (dlg.ShowDialog(Tag))
            {
                Row.BeginEdit();
                Row[3] = dlg.Value;
                // With one address, column 5 becomes an empty array, so Value and EditValue fall
                // back to column 3.
                Row[5] = dlg.Count > 1 ? dlg.List : new byte[0];
                Row.EndEdit();
            }
        }
    }
}
