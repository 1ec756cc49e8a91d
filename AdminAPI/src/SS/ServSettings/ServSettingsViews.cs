/*
 * Every view here shares the layout built by ServSettingsTones.Init: the SST_SERVICES row picked
 * by the parent's Service parameter, a PIN flag, the AddSettings hook, and a grid of the service's
 * SST_SERVICE_PROMPTS rows docked at the bottom. Subclasses override only AddSettings and add rows
 * for their own columns to the same service row through m_Service.
 */
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Common;

namespace AdminAPI.SS.ServSettings
{
	/// <summary>
	/// Settings of one service (feature code): its SST_SERVICES row, chosen by Par(Service), and
	/// the voice prompts it plays (SST_SERVICE_PROMPTS rows of the service: Prompt, ProgressId).
	/// </summary>
	public class ServSettingsTones : ColumnsView
	{
		/// <summary>
		/// Index of the service row's parameter as returned by AddNeededPar. Subclasses pass it to
		/// AddRow and AddFlag, so it is only valid once Init has set it.
		/// </summary>
		protected int m_Service;

		public override void Init()
		{
			AddProvidedParFromParent("Service");
			m_Service = AddNeededPar("SST_SERVICES", "Par(Service)", "");
			AddFlag(m_Service, "SS_SETTINGS_PIN", "Flags_PIN");
			// Must stay after the assignment of m_Service, because the overrides read it. It runs
			// after the PIN flag, so each service's own rows appear below that flag.
			AddSettings();
			FastDataGrid grid = new FastDataGrid();
			grid.Dock = DockStyle.Bottom;
			grid.Height = 150;
			Controls.Add(grid);
			// Takes only the prompt rows whose Service equals the parent's Service parameter,
			// sorted by Prompt.
			int prompts = AddNeededPar("SST_SERVICE_PROMPTS", "", "", "Service=Par(Service)", "Prompt");
			DbAssignFastDataGrid assign = Assign(grid, null, prompts);
			FastDataGridItem prompt = new FastDataGridItem();
			prompt.HeaderText = "SS_SETTINGS_PROMPT";
			prompt.ColumnName = "Prompt";
			prompt.Width = 200;
			// Only the prompt name column is marked read-only; the ProgressId column is added
			// without setting ReadOnly.
			prompt.ReadOnly = true;
			assign.m_Grid.Items.Add(prompt);
			FastDataGridItem file = new FastDataGridItem();
			file.HeaderText = "SS_SETTINGS_PROGRESS";
			file.ColumnName = "ProgressId";
			file.Width = 200;
			assign.m_Grid.Items.Add(file);
		}

		/// <summary>The service's own settings, between the PIN flag and the prompts.</summary>
		protected virtual void AddSettings()
		{
		}
	}

	public class ServSettingsConfAddCall : ServSettingsTones
	{
		protected override void AddSettings()
		{
			AddRow(m_Service, "SS_SETTINGS_CONF_MAX", "ConfMaxMembers");
		}
	}

	public class ServSettingsConfOnDemand : ServSettingsTones
	{
		protected override void AddSettings()
		{
			AddRow(m_Service, "SS_SETTINGS_CONF_MAX", "ConfMaxMembers");
			AddFlag(m_Service, "SS_SETTINGS_CONF_ANNOUNCE", "Flags_ANNOUNCE_MEMBERS");
		}
	}

	public class ServSettingsPark : ServSettingsTones
	{
		protected override void AddSettings()
		{
			AddRow(m_Service, "SS_SETTINGS_PARK_MAX_TIME", "ParkMaxTime");
		}
	}

	public class ServSettingsPrivCall : ServSettingsTones
	{
		protected override void AddSettings()
		{
			AddRow(m_Service, "SS_SETTINGS_PRIV_CALL_TARIF", "TarifId");
		}
	}

	/// <summary>Private call from the caller's own station: no station is asked for.</summary>
	public class ServSettingsPrivCallMySt : ServSettingsPrivCall
	{
		protected override void AddSettings()
		{
			// The base call runs first, so the tariff row appears above the own-station flag.
			base.AddSettings();
			AddFlag(m_Service, "SS_SETTINGS_PRIV_CALL_OWN_STATION_ONLY", "Flags_OWN_STATION_ONLY");
		}
	}

	public class ServSettingsReserveUser : ServSettingsTones
	{
		protected override void AddSettings()
		{
			AddRow(m_Service, "SS_SETTINGS_RESERVE_TIME", "ReserveTime");
		}
	}

	public class ServSettingsVmEntry : ServSettingsTones
	{
		protected override void AddSettings()
		{
			AddRow(m_Service, "SS_SETTINGS_VM_BAD_PIN_LIMIT", "BadPinLimit");
		}
	}
}
