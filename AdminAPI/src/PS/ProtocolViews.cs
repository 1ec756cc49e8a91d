using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Common;

// Protocol settings of a port, one view per stack (PortsStack picks the view by the port's
// StackId). Each shows the port's row of its protocol table, keyed by the port Id.

namespace AdminAPI.PS.ASL
{
	public class AslMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("ASLT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_ASL_LINES", "Lines");
			AddFlag(par, "PS_ASL_CLIP", "Flags_CLIP");
		}
	}
}

namespace AdminAPI.PS.AVL
{
	public class AvlMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("AVLT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_AVL_LINES", "Lines");
			AddFlag(par, "PS_AVL_DTMF", "Flags_DTMF");
		}
	}
}

namespace AdminAPI.PS.Cornet
{
	public class CornetMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("CORNETT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_CORNET_TERMINALS", "Terminals");
			AddFlag(par, "PS_CORNET_POWER", "Flags_POWER");
		}
	}
}

namespace AdminAPI.PS.DSS1
{
	/// <summary>DSS1 layer 2 of the port: interface (E1 gives a PRI port, else BRI), side and mode.</summary>
	public class DSS1Main : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("DSS1T_CFG", "Par(PortId)", "");
			AddEnum(par, "PS_DSS1_ITF", "DlCfg_ConfigFlags_Itf", "DSS1_ITF_");
			AddFlag(par, "PS_DSS1_NT", "DlCfg_ConfigFlags_Nt");
			AddFlag(par, "PS_DSS1_MPT", "DlCfg_ConfigFlags_Mpt");
		}
	}
}

namespace AdminAPI.PS.GSM
{
	/// <summary>GSM module of the port: IMEI and the network it is logged in, by its net code.</summary>
	public class GsmMain : ColumnsView
	{
		private TextBox m_Net;
		private int m_Info;
		private ToolTip m_NetName = new ToolTip();

		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			m_Info = AddNeededPar("GSMT_INFO", "", "", "Port=Par(PortId)", "");
			AddRow(m_Info, "PS_GSM_IMEI", "ModuleImei", true);
			m_Net = AddRow(m_Info, "PS_GSM_NET", "NetCode", true);
			m_Net.TextChanged += delegate
			{
				// The code stays in the box; its name is the tool tip, as GsmUtils gives it.
				m_NetName.SetToolTip(m_Net, GsmUtils.GetNetNameWithArea(m_Net.Text, this));
			};
		}
	}
}

namespace AdminAPI.PS.SIP
{
	/// <summary>SIP user agent of the port: its type (PROXY gives a SIP proxy port, else a gateway) and registrar.</summary>
	public class SipTab : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("SIP_USER_AGENTS", "", "", "VirtAddr=Par(PortId)", "");
			AddEnum(par, "PS_SIP_TYPE", "Type", "SIP_UA_TYPE_");
			AddRow(par, "PS_SIP_REGISTRAR", "Registrar");
			AddRow(par, "PS_SIP_DOMAIN", "Domain");
		}
	}
}

namespace AdminAPI.PS.SMTP
{
	public class SmtpMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("SMTPT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_SMTP_SERVER", "Server");
			AddRow(par, "PS_SMTP_PORT", "ServerPort");
			AddRow(par, "PS_SMTP_SENDER", "Sender");
		}
	}
}

namespace AdminAPI.PS.SMTPD
{
	public class Smtpd : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("SMTPDT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_SMTPD_PORT", "ListenPort");
			AddRow(par, "PS_SMTPD_DOMAIN", "Domain");
		}
	}
}

namespace AdminAPI.PS.Soft
{
	public class SoftMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("SOFTT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_SOFT_CHANNELS", "Channels");
		}
	}
}

namespace AdminAPI.PS.SMPP
{
	public class SmppMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("SMPPT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_SMPP_SERVER", "Server");
			AddRow(par, "PS_SMPP_PORT", "ServerPort");
			AddRow(par, "PS_SMPP_SYSTEM_ID", "SystemId");
		}
	}
}

namespace AdminAPI.PS.RawDl
{
	public class RawDlMain : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int par = AddNeededPar("RAWDLT_CFG", "Par(PortId)", "");
			AddRow(par, "PS_RAWDL_LINK", "Link");
		}
	}
}
