using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Common;

namespace AdminAPI.CC.Ports
{
	/// <summary>
	/// Right side of the port screen: the port tabs for a port node, the properties of the type
	/// for a port-type node, nothing otherwise (the tree provides PortTreeType).
	/// </summary>
	public class PortsProp : DbVariableView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortTreeType", "PortId", "PortTypeId", "PropertiesId");
			AddView(PortTreeType.Port, typeof(PortsTab));
			AddView(PortTreeType.PortType, typeof(Properties.PropertiesMain), "PORT_TYPE");
			SetDefaultView(null);
			SetVariablePar("PortTreeType");
		}

		/// <summary>Properties created on a port type are written to the type, as PortsTab does for a port.</summary>
		public override void ActViewChanged(IDbCommonView view)
		{
			if (view is Properties.PropertiesMain)
				((Properties.PropertiesMain)view).PropertiesEvent += delegate(Properties.PropertiesEventType type, decimal id)
				{
					if (type == Properties.PropertiesEventType.Created)
						Properties.PropertiesMain.AssignPropertiesCommon(Accessor.FormatParam("Par(PortTypeId)"), id, "CCT_PORT_TYPES", null);
				};
		}
	}

	/// <summary>
	/// Basic tab of a port: name (and whether it is generated from the physical port), port
	/// type and the call admission limit with the calls now admitted.
	/// </summary>
	public class PortsBasic : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int port = AddNeededPar("CCT_PORTS", "Par(PortId)", "");
			AddRow(port, "PORTS_BAS_NAME", "Name");
			AddFlag(port, "PORTS_BAS_GENERATED_NAME", "Pars_FlagsValues_PORT_GENERATED_NAME");
			AddRow(port, "PORTS_BAS_STACK", "StackId", true);

			Label cac_label = AddLabel("PORTS_BAS_CAC", 0);
			ComboBox cac = new ComboBox();
			cac.DropDownStyle = ComboBoxStyle.DropDownList;
			cac.SetBounds(200, cac_label.Top - 3, 140, 21);
			NumericUpDown limit = new NumericUpDown();
			limit.Maximum = 10000;
			limit.SetBounds(350, cac_label.Top - 3, 90, 20);
			Controls.Add(cac);
			Controls.Add(limit);
			AddAssign(new AssignPortCac(this, cac_label, cac, limit, port, "Pars_Cac"));

			int info = AddNeededPar("PS_PORT_INFO", "", "", "VirtAddr=Par(PortId)", "");
			Label info_label = AddLabel("PORTS_BAS_CAC_CALLS", 26);
			Label calls = new Label();
			calls.SetBounds(200, info_label.Top, 240, 18);
			Controls.Add(calls);
			AddAssign(new AssignPortCacInfo(this, info_label, calls, info, "CacCalls"));
		}

		private Label AddLabel(string key, int below)
		{
			Label label = new Label();
			label.Tag = key;
			label.Text = National.GetText(key);
			int y = 0;
			foreach (Control c in Controls)
			{
				y = Math.Max(y, c.Bottom);
			}
			label.SetBounds(12, y + 9, 185, 18);
			Controls.Add(label);
			return label;
		}
	}

	/// <summary>Overlap dialling of a port: the inter-digit timeout and the digits awaited.</summary>
	public class PortsOverlap : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int port = AddNeededPar("CCT_PORTS", "Par(PortId)", "");
			AddFlag(port, "PORTS_OVERLAP_ENABLED", "Pars_FlagsValues_OVERLAP");
			AddRow(port, "PORTS_OVERLAP_TIMEOUT", "Pars_OverlapTimeout");
			AddRow(port, "PORTS_OVERLAP_DIGITS", "Pars_OverlapDigits");
		}
	}

	/// <summary>Progress tones a port plays: ring-back, busy and the tone of an unreachable number.</summary>
	public class PortsProgress : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("PortId");
			int port = AddNeededPar("CCT_PORTS", "Par(PortId)", "");
			AddRow(port, "PORTS_PROGRESS_RINGBACK", "Pars_ProgressRingBack");
			AddRow(port, "PORTS_PROGRESS_BUSY", "Pars_ProgressBusy");
			AddRow(port, "PORTS_PROGRESS_UNREACHABLE", "Pars_ProgressUnreachable");
		}
	}
}
