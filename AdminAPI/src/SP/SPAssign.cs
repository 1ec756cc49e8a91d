/*
 * Fills a softphone panel from one station row. SetData finds the row picked by Par(SpStationId),
 * then chooses the terminal picture, key layout and extender family from TerminalId. It then fills
 * the four extender combos, pictures and per-slot key layouts from Extender0 to Extender3.
 * SetExtenders first rebuilds the combo lists for the family and writes values from other families
 * back to NONE, so the slot switches only meet values the combos can show. The slots are handled
 * in order 0 to 3, because each slot's enabled state and the SIEMENS_90 entries in slots 2 and 3
 * depend on earlier slots. For HIP terminals, SolveHipExtenders then trims or restores combo
 * entries by the total key count.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Wrapper;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace AdminAPI.SP
{
	/// <summary>
	/// One SetData call rebuilds the whole panel state. Only the combo item lists carry over
	/// between calls, and SetExtenders rebuilds them only for families that have extenders.
	/// </summary>
	public class SPAssign : DbAssignCommon
	{
		/// <summary>
		/// Key layout of the terminal itself: SetData picks it per TerminalId and SetNull resets it
		/// with None().
		/// </summary>
		SPKeys m_Keys;
		/// <summary>
		/// Key layouts of extender slots 0 to 3. Each is set from the matching ExtenderN column,
		/// with SPExtenderType.None when the slot is empty.
		/// </summary>
		SPExKeys m_Ex0Keys, m_Ex1Keys, m_Ex2Keys, m_Ex3Keys;
		/// <summary>
		/// Panel whose combos, pictures (i_Terminal, i_Ext1 to i_Ext4) and current row this class
		/// drives; comboEx0 to comboEx3 map to Extender0 to Extender3.
		/// </summary>
		SoftphoneButtons m_SoftPhoneButtons;
		/// <summary>
		/// Refreshed with SetData(null) once every slot key layout is set; when null, that refresh
		/// is skipped.
		/// </summary>
		SPAssignKeys m_AssignKeys;
		/// <summary>
		/// Enabled only for terminal ids starting with STARPOINT_IP or HIP.
		/// </summary>
		Button m_ResyncButton;
		/// <summary>
		/// Handle returned by AddPar for the station parameter; SetData passes it to GetPar to
		/// reach the station table.
		/// </summary>
		int m_SpStationsPar;
		/// <summary>
		/// True while SetData writes combos and the row. It goes false when SetData finishes or
		/// returns early, and SetNull also clears it.
		/// </summary>
		public bool m_Updating;

		/// <summary>
		/// Extender family of a terminal, chosen in SetData and dispatched in SetExtenders; None
		/// resets all four slots.
		/// </summary>
		public enum SPAllowedExtenders
		{
			None,
			Analog,
			Optiset,
			Optipoint,
			Openstage,
			Starpoint,
			Hip,
            Yealink,
            Htek
		}

		/// <summary>
		/// Allowed extender types for one slot. SetData reads only the length of the m_Extenders
		/// array built from these, to decide how many combos may be enabled.
		/// </summary>
		public class SPExtender
		{
			public List<SPExtenderType> m_AllowedExtenders;
			public SPExtender(params SPExtenderType [] Extenders)
			{
				m_AllowedExtenders = new List<SPExtenderType>();
				foreach (SPExtenderType type in Extenders)
					m_AllowedExtenders.Add(type);
			}
		}
		/// <summary>
		/// One entry per slot the current family supports, or null when it has none. comboEx1 needs
		/// Length &gt; 1, comboEx2 needs &gt; 2 and comboEx3 needs &gt; 3.
		/// </summary>
		SPExtender[] m_Extenders;

		/// <summary>
		/// Analog and Optipoint get four slots, each taking S16 or S90.
		/// </summary>
		void SetAnalogExtenders()
		{
			m_Extenders = new SPExtender[4];

			for(int i = 0; i < m_Extenders.Length; i++)
				m_Extenders[i] = new SPExtender(SPExtenderType.S16, 
					SPExtenderType.S90);
		}

		/// <summary>
		/// OpenStage gets one slot taking S18 or S90os, so only comboEx0 can be enabled.
		/// </summary>
		void SetOpenstageExtenders()
		{
			m_Extenders = new SPExtender[1];

			for (int i = 0; i < m_Extenders.Length; i++)
				m_Extenders[i] = new SPExtender(SPExtenderType.S18,
					SPExtenderType.S90os);
		}

		/// <summary>
		/// Optiset gets one slot taking S16.
		/// </summary>
		void SetOptisetExtenders()
		{
			m_Extenders = new SPExtender[1];

			for (int i = 0; i < m_Extenders.Length; i++)
				m_Extenders[i] = new SPExtender(SPExtenderType.S16);
		}

		/// <summary>
		/// Starpoint gets two slots taking S38, so comboEx2 and comboEx3 stay disabled.
		/// </summary>
		void SetStarpointExtenders()
		{
			m_Extenders = new SPExtender[2];

			for (int i = 0; i < m_Extenders.Length; i++)
				m_Extenders[i] = new SPExtender(SPExtenderType.S38);
		}

		/// <summary>
		/// HIP gets four slots, each taking the 8-key, 16-key or infopanel module.
		/// </summary>
		void SetHipExtenders()
		{
			m_Extenders = new SPExtender[4];

			for (int i = 0; i < m_Extenders.Length; i++)
				m_Extenders[i] = new SPExtender(SPExtenderType.HIP8, 
					SPExtenderType.HIP16, SPExtenderType.HIPI);
		}

		/// <summary>
		/// Yealink gets two slots taking EXP40.
		/// </summary>
		void SetYealinkExtenders()
		{
			m_Extenders = new SPExtender[2];

			for (int i = 0; i < m_Extenders.Length; i++)
				m_Extenders[i] = new SPExtender(SPExtenderType.EXP40);
		}

        /// <summary>
        /// Htek gets two slots taking UC46.
        /// </summary>
        void SetHtekExtenders()
        {
            m_Extenders = new SPExtender[2];

            for (int i = 0; i < m_Extenders.Length; i++)
                m_Extenders[i] = new SPExtender(SPExtenderType.UC46);
        }

		/// <summary>
		/// Each family case does three steps in this order: rebuild the combo lists, set
		/// m_Extenders, then write values from other families to NONE. These writes go into the
		/// DataRow, so they change the stored station, not just the display.
		/// </summary>
		void SetExtenders(SPAllowedExtenders Type, DataRow row)
		{
			// Cleared first so the None and default branch leaves it null, which keeps every
			// extender combo disabled in SetData.
			m_Extenders = null;

			switch(Type)
			{
				case SPAllowedExtenders.Analog :
					FillAnalogExtenderCombos(row);
					SetAnalogExtenders();
					NullAnalogExtenders(row);
					break;
				// Optipoint shares the Analog combos, slot count and cleanup.
				case SPAllowedExtenders.Optipoint:
					FillAnalogExtenderCombos(row);
					SetAnalogExtenders();
					NullAnalogExtenders(row);
					break;
				case SPAllowedExtenders.Optiset:
					FillOptisetExtenderCombos(row);
					SetOptisetExtenders();
					// Only ADVANCE_PLUS keeps a SIEMENS_16 module; any other id reaching this
					// branch has every slot reset.
					if (((string)row["TerminalId"]) == "SIEMENS_OPTISET_E_ADVANCE_PLUS")
					{
						NullOptisetExtenders(row);
					}
					else
					{
						NullExtenders(row);
					}
					break;
				case SPAllowedExtenders.Openstage:
					FillOpenstageExtenderCombos(row);
					SetOpenstageExtenders();
					// The 10T has every slot reset. Other OpenStage ids keep SIEMENS_18 and
					// SIEMENS_90 values.
					if (((string)row["TerminalId"]) == "SIEMENS_OPENSTAGE_10T")
					{
						NullExtenders(row);
					}
					else
					{
						NullOpenstageExtenders(row);
					}
					break;
				case SPAllowedExtenders.Starpoint:
					FillStartpointExtenderCombos(row);
					SetStarpointExtenders();
					// T20 and T22 have every slot reset. Other Starpoint ids keep STARPOINT_38 and
					// any value the cleanup list does not name.
					if (((string)row["TerminalId"]) == "STARPOINT_IP_T20" || ((string)row["TerminalId"]) == "STARPOINT_IP_T22")
					{
						NullExtenders(row);
					}
					else
					{
						NullStartpointExtenders(row);
					}
					break;
				case SPAllowedExtenders.Hip:
					FillHipExtenderCombos();
					SetHipExtenders();
					NullHipExtenders(row);
					break;
				case SPAllowedExtenders.Yealink:
					FillYealinkExtenderCombos(row);
					SetYealinkExtenders();
					// Only T46G, T48G, T29G and T27P keep stored modules. Every other id passed with this
					// family has all four slots reset.
					if (((string)row["TerminalId"]) == "STARPOINT_IP_T46G" || ((string)row["TerminalId"]) == "STARPOINT_IP_T48G" ||
						((string)row["TerminalId"]) == "STARPOINT_IP_T29G" || ((string)row["TerminalId"]) == "STARPOINT_IP_T27P")
					{
						NullYealinkExtenders(row);
					}
					else
					{
						NullExtenders(row);
					}
					break;
                case SPAllowedExtenders.Htek:
                    FillHtekExtenderCombos(row);
                    SetHtekExtenders();
                    // Only UC924 and UC926 keep UC46 modules; other ids have every slot reset.
                    if (((string)row["TerminalId"]) == "HTEK_UC924" || ((string)row["TerminalId"]) == "HTEK_UC926")
                    {
                        NullHtekExtenders(row);
                    }
                    else
                    {
                        NullExtenders(row);
                    }
                    break;
				case SPAllowedExtenders.None :
				// No Fill call happens here, so the combos keep whatever item lists the previous
				// terminal left.
				default :
					NullExtenders(row);
					break;
			}
		}

		/// <summary>
		/// Every Fill method ends each list with NONE, which the default branches in SetData rely
		/// on when they select the last item. Here index 0 is SIEMENS_16 and 1 is SIEMENS_90,
		/// matching the SelectedIndex values SetData uses for those values.
		/// </summary>
		void FillAnalogExtenderCombos(DataRow row)
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0, 
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2, 
			m_SoftPhoneButtons.comboEx3};

			for (int i = 0; i < 4; i++)
			{
				combos[i].Items.Clear();

				combos[i].Items.Add(
					new SPComboItem("SP_ET_SIEMENS_16", "SIEMENS_16"));				
				combos[i].Items.Add(
					new SPComboItem("SP_ET_SIEMENS_90", "SIEMENS_90"));

				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// Index 0 is SIEMENS_18, 1 is SIEMENS_90 and NONE is last; comboEx2 and comboEx3 can later
		/// lose or regain index 1 in SetData.
		/// </summary>
		void FillOpenstageExtenderCombos(DataRow row)
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0, 
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2, 
			m_SoftPhoneButtons.comboEx3};

			for (int i = 0; i < 4; i++)
			{
				combos[i].Items.Clear();

				combos[i].Items.Add(
					new SPComboItem("SP_ET_SIEMENS_18", "SIEMENS_18"));
				combos[i].Items.Add(
					new SPComboItem("SP_ET_SIEMENS_90", "SIEMENS_90"));

				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// Two items per combo: STARPOINT_38 at index 0, NONE last.
		/// </summary>
		void FillStartpointExtenderCombos(DataRow row)
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0, 
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2, 
			m_SoftPhoneButtons.comboEx3};

			for (int i = 0; i < combos.Length; i++)
			{
				combos[i].Items.Clear();

				combos[i].Items.Add(new SPComboItem("SP_ET_2N_STARPOINT", 
					"STARPOINT_38"));
				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// SIEMENS_16 at index 0, NONE last.
		/// </summary>
		void FillOptisetExtenderCombos(DataRow row)
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0,
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2,
			m_SoftPhoneButtons.comboEx3};

			for (int i = 0; i < combos.Length; i++)
			{
				combos[i].Items.Clear();
				combos[i].Items.Add(new SPComboItem("SP_ET_SIEMENS_16",
					"SIEMENS_16"));
				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// Four items: HIP_8_KEYS at 0, HIP_16_KEYS at 1, HIP_INFOPANEL at 2 and NONE at 3.
		/// SolveHipExtenders removes or reinserts index 0 and 1 based on the key total.
		/// </summary>
		void FillHipExtenderCombos()
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0,
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2,
			m_SoftPhoneButtons.comboEx3};

			for(int i = 0; i < combos.Length; i++)
			{
				combos[i].Items.Clear();
				combos[i].Items.Add(new SPComboItem("SP_TT_HIP_EXTENDER_8",
					"HIP_8_KEYS"));
				combos[i].Items.Add(new SPComboItem("SP_TT_HIP_EXTENDER_16",
					"HIP_16_KEYS"));
				combos[i].Items.Add(new SPComboItem("SP_TT_HIP_EXTENDER_INFOPANEL",
					"HIP_INFOPANEL"));
				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// EXP40 at index 0, NONE last.
		/// </summary>
		void FillYealinkExtenderCombos(DataRow row)
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0, 
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2, 
			m_SoftPhoneButtons.comboEx3};

			for (int i = 0; i < combos.Length; i++)
			{
				combos[i].Items.Clear();

				combos[i].Items.Add(new SPComboItem("SP_ET_YEALINK_EXP40",
					"YEALINK_EXP40"));				
				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// UC46 at index 0, NONE last.
		/// </summary>
		void FillHtekExtenderCombos(DataRow row)
		{
			ComboBox[] combos = {m_SoftPhoneButtons.comboEx0,
			m_SoftPhoneButtons.comboEx1, m_SoftPhoneButtons.comboEx2,
			m_SoftPhoneButtons.comboEx3};

			for (int i = 0; i < combos.Length; i++)
			{
				combos[i].Items.Clear();

				combos[i].Items.Add(new SPComboItem("SP_ET_HTEK_UC46",
					"HTEK_UC46"));
				combos[i].Items.Add(new SPComboItem("COMMON_NONE", "NONE"));
			}
		}

		/// <summary>
		/// Uses a prefix rule rather than a list, so any value not starting with HIP_ or NONE
		/// becomes NONE, unknown values included. Example: SIEMENS_16 becomes NONE, while
		/// HIP_8_KEYS stays.
		/// </summary>
		void NullHipExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
			{
				if (!((string)row["Extender" + i]).StartsWith("HIP_") &&
				!((string)row["Extender" + i]).StartsWith("NONE"))
				{
					row["Extender" + i] = "NONE";
				}
			}
		}

		/// <summary>
		/// Keeps SIEMENS_16, SIEMENS_90, NONE and any value this list does not name; only values
		/// from other families are reset. The cast needs a string in the column, and a DBNull there
		/// makes it throw.
		/// </summary>
		void NullAnalogExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
			{
				if (((string)row["Extender" + i]) == "SIEMENS_18" || 
				((string)row["Extender" + i]) == "STARPOINT_38" ||
				((string)row["Extender" + i]) == "HIP_8_KEYS" ||
				((string)row["Extender" + i]) == "HIP_16_KEYS" ||
				((string)row["Extender" + i]) == "HIP_INFOPANEL" ||
				((string)row["Extender" + i]) == "YEALINK_EXP40" ||
                ((string)row["Extender" + i]) == "HTEK_UC46")
				{
					row["Extender" + i] = "NONE";
				}
			}
		}

		/// <summary>
		/// Keeps SIEMENS_18 and SIEMENS_90; known values of other families become NONE.
		/// </summary>
		void NullOpenstageExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
			{
				if (((string)row["Extender" + i]) == "SIEMENS_16" || 
				((string)row["Extender" + i]) == "STARPOINT_38" ||
				((string)row["Extender" + i]) == "HIP_8_KEYS" ||
				((string)row["Extender" + i]) == "HIP_16_KEYS" ||
				((string)row["Extender" + i]) == "HIP_INFOPANEL" ||
				((string)row["Extender" + i]) == "YEALINK_EXP40" ||
                ((string)row["Extender" + i]) == "HTEK_UC46")
				{
					row["Extender" + i] = "NONE";
				}
			}
		}

		/// <summary>
		/// Keeps STARPOINT_38; the Siemens, HIP, Yealink and Htek values listed become NONE.
		/// </summary>
		void NullStartpointExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
			{
				if (((string)row["Extender" + i]) == "SIEMENS_16" || 
				((string)row["Extender" + i]) == "SIEMENS_90" ||
				((string)row["Extender" + i]) == "SIEMENS_18" ||
				((string)row["Extender" + i]) == "HIP_8_KEYS" ||
				((string)row["Extender" + i]) == "HIP_16_KEYS" ||
				((string)row["Extender" + i]) == "HIP_INFOPANEL" ||
				((string)row["Extender" + i]) == "YEALINK_EXP40" ||
                ((string)row["Extender" + i]) == "HTEK_UC46")
				{
					row["Extender" + i] = "NONE";
				}
			}
		}

		/// <summary>
		/// Of the known values, only SIEMENS_16 is kept.
		/// </summary>
		void NullOptisetExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
			{
				if (((string)row["Extender" + i]) == "STARPOINT_38" ||
				((string)row["Extender" + i]) == "SIEMENS_90" ||
				((string)row["Extender" + i]) == "SIEMENS_18" ||
				((string)row["Extender" + i]) == "HIP_8_KEYS" ||
				((string)row["Extender" + i]) == "HIP_16_KEYS" ||
				((string)row["Extender" + i]) == "HIP_INFOPANEL" ||
				((string)row["Extender" + i]) == "YEALINK_EXP40" ||
                ((string)row["Extender" + i]) == "HTEK_UC46")
				{
					row["Extender" + i] = "NONE";
				}
			}
		}


		/// <summary>
		/// Of the known values, only YEALINK_EXP40 is kept.
		/// </summary>
		void NullYealinkExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
			{
				if (((string)row["Extender" + i]) == "SIEMENS_16" || 
				((string)row["Extender" + i]) == "SIEMENS_90" ||
				((string)row["Extender" + i]) == "SIEMENS_18" ||
				((string)row["Extender" + i]) == "STARPOINT_38" ||
				((string)row["Extender" + i]) == "HIP_8_KEYS" ||
				((string)row["Extender" + i]) == "HIP_16_KEYS" ||
				((string)row["Extender" + i]) == "HIP_INFOPANEL" ||
                ((string)row["Extender" + i]) == "HTEK_UC46")
				{
					row["Extender" + i] = "NONE";
				}
			}
		}

        /// <summary>
        /// Of the known values, only HTEK_UC46 is kept.
        /// </summary>
        void NullHtekExtenders(DataRow row)
        {
            for (int i = 0; i < 4; i++)
            {
                if (((string)row["Extender" + i]) == "SIEMENS_16" ||
                ((string)row["Extender" + i]) == "SIEMENS_90" ||
                ((string)row["Extender" + i]) == "SIEMENS_18" ||
                ((string)row["Extender" + i]) == "STARPOINT_38" ||
                ((string)row["Extender" + i]) == "HIP_8_KEYS" ||
                ((string)row["Extender" + i]) == "HIP_16_KEYS" ||
                ((string)row["Extender" + i]) == "HIP_INFOPANEL" ||
                ((string)row["Extender" + i]) == "YEALINK_EXP40")
                {
                    row["Extender" + i] = "NONE";
                }
            }
        }

		/// <summary>
		/// Resets all four slots, writing only where the value differs, so columns already holding
		/// NONE are not assigned again.
		/// </summary>
		void NullExtenders(DataRow row)
		{
			for (int i = 0; i < 4; i++)
				if (((string)row["Extender" + i]) != "NONE")
					row["Extender" + i] = "NONE";
		}

		/// <summary>
		/// SetData calls this first with null to disable the button and again with the row's id
		/// once exactly one row is found. Any early return therefore leaves the button disabled.
		/// </summary>
		void EnableResyncButton(string terminalId)
		{
				//if its null, it wont be enabled
			if (m_ResyncButton != null)
					m_ResyncButton.Enabled = (terminalId != null && 
				(terminalId.StartsWith("STARPOINT_IP") || terminalId.StartsWith("HIP")));
		}

		/// <summary>
		/// Stores the panel parts and registers the station parameter with its five string columns.
		/// </summary>
		public SPAssign(SoftphoneButtons softphone_buttons, 
			SPAssignKeys assign_keys, SPKeys keys,
			SPExKeys ex0_keys, SPExKeys ex1_keys, SPExKeys ex2_keys, 
			SPExKeys ex3_keys, int station_par,
			int properties_par, Button regenButton) : base(softphone_buttons)
		{
			m_Keys = keys;
			m_Ex0Keys = ex0_keys; m_Ex1Keys = ex1_keys;
			m_Ex2Keys = ex2_keys; m_Ex3Keys = ex3_keys;
			m_SoftPhoneButtons = softphone_buttons;

			m_ResyncButton = regenButton;

			// These column names must match the strings SetData and the cleanup methods index
			// with: TerminalId and Extender0 to Extender3.
			m_SpStationsPar = AddPar(station_par, true,
				new DbAssignColumn("TerminalId", typeof(string)),
				new DbAssignColumn("Extender0", typeof(string)),
				new DbAssignColumn("Extender1", typeof(string)),
				new DbAssignColumn("Extender2", typeof(string)),
				new DbAssignColumn("Extender3", typeof(string)));

			// Stays false until the first SetData call sets it to true.
			m_SoftPhoneButtons.m_Assigned = false;
			m_Updating = false;

			m_AssignKeys = assign_keys;
		}

		/// <summary>
		/// Rebuilds the panel from the selected station row. Each early return (Fixup event, no
		/// view, not exactly one row) skips SetEnabled(true) and leaves the control disabled; only
		/// the full path re-enables it.
		/// </summary>
		public override void SetData(SetDataEvent e)
		{
			m_Updating = true;
			m_SoftPhoneButtons.m_Assigned = true;
			SetEnabled(false);
			EnableResyncButton(null);

			// Fixup events only reset the flag; no row is read and the current display stays.
			if (e != null && e.m_Type == SetDataEventType.Fixup)
			{
				m_Updating = false;
				return;
			}

			// A null view leaves the panel as the previous call left it, but disabled.
			DataView view = GetPar(m_SpStationsPar);

			if(view == null)
			{
				m_Updating = false;
				return;
			}

			// The filter is "Id=" followed by whatever FormatParam returns for Par(SpStationId).
			DataRow[] rows = view.Table.Select("Id=" +
				Convert.ToString(m_View.Accessor.
				FormatParam("Par(SpStationId)")));

			// Zero matches and duplicate matches both clear the panel through SetNull.
			if(rows.Length != 1)
			{
				SetNull();
				m_Updating = false;
				return;
			}

			// Stored before the extender cleanup, so the panel holds the same row that
			// SetExtenders is about to rewrite.
			m_SoftPhoneButtons.m_Row = rows[0];

			// Selects the terminal combo item whose m_Value equals TerminalId; with no match, the
			// previous selection stays.
			for(int n = 0; n < m_SoftPhoneButtons.comboTerm.Items.Count; n++)
				if(((SPComboItem)m_SoftPhoneButtons.comboTerm.Items[n]).m_Value == 
					(string)rows[0]["TerminalId"])
				{
					m_SoftPhoneButtons.comboTerm.SelectedItem = 
						m_SoftPhoneButtons.comboTerm.Items[n];
					break;
				}
			
			// Reused below to choose OpenStage-specific pictures and picture box positions.
			string term_id = (string)rows[0]["TerminalId"];

			EnableResyncButton(term_id);

			// Each case sets the terminal picture, the key layout and the extender family. Some
			// ids share a layout or picture; for example, T32 uses Startpoint22 and T38 uses
			// Startpoint28.
			switch(term_id)
			{
				case "SIEMENS_OPTIPOINT_500_ADVANCE" :
					SetTerminalBmp(AdminAPI.Properties.Resources.cornet_advance);
					m_Keys.Advance();
					SetExtenders(SPAllowedExtenders.Optipoint, rows[0]);
					break;
				case "SIEMENS_OPTIPOINT_500_ENTRY" :
					SetTerminalBmp(AdminAPI.Properties.Resources.cornet_entry);
					m_Keys.Entry();
					SetExtenders(SPAllowedExtenders.Optipoint, rows[0]);
					break;
				case "SIEMENS_OPTIPOINT_500_BASIC" :
				case "SIEMENS_OPTIPOINT_500_STANDARD":
				case "SIEMENS_OPTIPOINT_500_ECONOMY" :
					SetTerminalBmp(AdminAPI.Properties.Resources.cornet_ekonomy);
					m_Keys.Economy();
					SetExtenders(SPAllowedExtenders.Optipoint, rows[0]);
					break;
				case "SIEMENS_OPTISET_E_STANDARD" :
					SetTerminalBmp(AdminAPI.Properties.Resources.optiset_standart);
					m_Keys.OptisetStandart();
					// Models mapped to family None have any stored modules reset to NONE.
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "SIEMENS_OPTISET_E_ADVANCE_PLUS" :
					SetTerminalBmp(AdminAPI.Properties.Resources.optiset_standart);
					m_Keys.OptisetStandart();
					SetExtenders(SPAllowedExtenders.Optiset, rows[0]);
					break;
				case "SIEMENS_OPTISET_E_ENTRY" :
					SetTerminalBmp(AdminAPI.Properties.Resources.optiset_entry);
					m_Keys.OptisetEntry();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "SIEMENS_OPENSTAGE_40T" :
					SetTerminalBmp(AdminAPI.Properties.Resources.openstage_40);
					m_Keys.OpenStage40();
					SetExtenders(SPAllowedExtenders.Openstage, rows[0]);
					break;
				case "SIEMENS_OPENSTAGE_10T" :
					SetTerminalBmp(AdminAPI.Properties.Resources.openstage_10);
					m_Keys.OpenStage10();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "SIEMENS_OPENSTAGE_15T" :
					SetTerminalBmp(AdminAPI.Properties.Resources.openstage_15);
					m_Keys.OpenStage15();
					SetExtenders(SPAllowedExtenders.Openstage, rows[0]);
					break;
				case "SIEMENS_OPENSTAGE_20T" :
					SetTerminalBmp(AdminAPI.Properties.Resources.openstage_20);
					m_Keys.OpenStage20();
					SetExtenders(SPAllowedExtenders.Openstage, rows[0]);
					break;
				case "SIEMENS_OPENSTAGE_30T" :
					SetTerminalBmp(AdminAPI.Properties.Resources.openstage_30);
					m_Keys.OpenStage30();
					SetExtenders(SPAllowedExtenders.Openstage, rows[0]);
					break;
				case "STARPOINT_IP_T20" :
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t20);
					m_Keys.Startpoint20();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "STARPOINT_IP_T22" :
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t22);
					m_Keys.Startpoint22();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "STARPOINT_IP_T32":
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t32);
					m_Keys.Startpoint22();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "STARPOINT_IP_T26" :
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t26);
					m_Keys.Startpoint26();
					SetExtenders(SPAllowedExtenders.Starpoint, rows[0]);
					break;
				case "STARPOINT_IP_T28":
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t28);
					m_Keys.Startpoint28();
					SetExtenders(SPAllowedExtenders.Starpoint, rows[0]);
					break;

				case "STARPOINT_IP_T38":
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t38);
					m_Keys.Startpoint28();
					SetExtenders(SPAllowedExtenders.Starpoint, rows[0]);
					break;
                case "STARPOINT_IP_VP2009":
                    SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_vp2009);
                    m_Keys.StartpointVP2009();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;
                case "STARPOINT_IP_VP530":
                    SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_vp2009);
                    m_Keys.StartpointVP530();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;
				case "CISCO_SPA504G":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Cisco_SPA504G);
                    m_Keys.Cisco_SPA504G();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;
                case "CISCO_SPA525G2":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Cisco_SPA525G2);
                    m_Keys.Cisco_SPA525G2();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;
				case "HTEK_UC902":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Htek_UC902);
                    m_Keys.Htek_UC902();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;
                case "HTEK_UC903":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Htek_UC903);
                    m_Keys.Htek_UC903();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;

                case "HTEK_UC912":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Htek_UC912);
                    m_Keys.Htek_UC912();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;

                case "HTEK_UC923":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Htek_UC923);
                    m_Keys.Htek_UC923();
                    SetExtenders(SPAllowedExtenders.None, rows[0]);
                    break;
              
                case "HTEK_UC924":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Htek_UC924);
                    m_Keys.Htek_UC924();
                    SetExtenders(SPAllowedExtenders.Htek, rows[0]);
                    break;

				case "HTEK_UC926":
                    SetTerminalBmp(AdminAPI.Properties.Resources.Htek_UC926);
                    m_Keys.Htek_UC926();
                    SetExtenders(SPAllowedExtenders.Htek, rows[0]);
                    break;

				case "HIP_1_KEY" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_1_key);
					m_Keys.Hip1Kyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				case "HIP_1_KEY_KEYBOARD" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_1_key_keyboard);
					m_Keys.Hip1Kyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				case "HIP_3_KEYS" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_3_keys);
					m_Keys.Hip3Kyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				case "HIP_3_KEYS_KEYBOARD" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_3_keys_keyboard);
					m_Keys.Hip3Kyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				case "HIP_6_KEYS" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_6_keys);
					m_Keys.Hip6Kyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				case "HIP_6_KEYS_DISPLAY" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_6_keys_display);
					m_Keys.Hip6DisplayKyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				case "HIP_6_KEYS_KEYBOARD" :
					SetTerminalBmp(AdminAPI.Properties.Resources.hip_6_keys_keyboard);
					m_Keys.Hip6Kyes();
					SetExtenders(SPAllowedExtenders.Hip, rows[0]);
					break;
				// YV2 and YV3 share one picture and an empty key layout.
				case "STARPOINT_IP_YV2":
					SetTerminalBmp(AdminAPI.Properties.Resources.yv2);
					m_Keys.None();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "STARPOINT_IP_YV3":
					SetTerminalBmp(AdminAPI.Properties.Resources.yv2);
					m_Keys.None();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "STARPOINT_IP_T46G" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t46g);
					m_Keys.YealingT46G();
					SetExtenders(SPAllowedExtenders.Yealink, rows[0]);
					break;
				case "STARPOINT_IP_T23G":
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t22);
					m_Keys.YealingT23G();
				SetExtenders(SPAllowedExtenders.None, rows[0]);
				break;
				case "STARPOINT_IP_T48G" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t48g);
					m_Keys.YealingT48G();
					SetExtenders(SPAllowedExtenders.Yealink, rows[0]);
					break;
				case "STARPOINT_IP_T42S" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t42s);
					m_Keys.YealingT42S();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;

				case "STARPOINT_IP_T19P" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t19p);
					m_Keys.YealingT19P();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;

				case "STARPOINT_IP_T19PE2" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t19p);
					m_Keys.YealingT19P();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;
				case "STARPOINT_IP_T21P" :
					SetTerminalBmp(AdminAPI.Properties.Resources.starpoint_t20);
					m_Keys.YealingT21P();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;

				case "STARPOINT_IP_T29G" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t29g);
					m_Keys.YealingT29G();
					SetExtenders(SPAllowedExtenders.Yealink, rows[0]);
					break;
				case "STARPOINT_IP_T27P" :
					SetTerminalBmp(AdminAPI.Properties.Resources.t27p);
					m_Keys.YealingT27P();
					SetExtenders(SPAllowedExtenders.Yealink, rows[0]);
					break;
				case "STARPOINT_IP_W52P" :
					SetTerminalBmp(AdminAPI.Properties.Resources.w52p);
					m_Keys.YealingW52P();
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					break;


				// For an unknown id, the slots are reset and SetNull clears the images and
				// disables the combos. The slot switches below still run, but find only NONE.
				default :
					SetExtenders(SPAllowedExtenders.None, rows[0]);
					SetNull();
					break;
			}

			// o1 counts SIEMENS_90 modules in slots 0 to 2. Combo 2 reads the count after slots 0
			// and 1, combo 3 after slots 0 to 2; it decides whether those slots still offer
			// SIEMENS_90.
			int o1 = 0;

			// def marks that the previous slot took the default branch, which keeps the next combo
			// disabled; it is reset before each following switch.
			bool def = false;

			// Slot 0 is editable whenever the family has at least one slot.
			m_SoftPhoneButtons.comboEx0.Enabled = (m_Extenders != null && 
				m_Extenders.Length > 0);

			// Each slot switch sets the picture, selects the combo index matching the Fill order
			// and sets that slot's key layout. Example: SIEMENS_90 selects index 1, which is
			// SIEMENS_90 in the Analog list [SIEMENS_16, SIEMENS_90, NONE].
			switch((string)rows[0]["Extender0"])
			{
				case "SIEMENS_16":
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_maly;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 0;
					m_Ex0Keys.Extender(SPExtenderType.S16);
				}
				break;
				// SIEMENS_18 gets its key layout inside SolveOpenstageExtenderBitmap rather than
				// here.
				case "SIEMENS_18":
				{
					Bitmap res = SolveOpenstageExtenderBitmap(term_id);
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 0;
				}
				break;
				case "SIEMENS_90" :
				{
					Bitmap res;
					SPExtenderType t;
					// Only slot 0 has OpenStage variants: 40T ids use Openstage_ex3 and other
					// OpenStage ids use Openstage_ex2, both with S90os. All other terminals use
					// the generic picture and S90.
					if (term_id.StartsWith("SIEMENS_OPENSTAGE"))
					{
						if (term_id.StartsWith("SIEMENS_OPENSTAGE_40"))
							res = AdminAPI.Properties.Resources.Openstage_ex3;
						else
							res = AdminAPI.Properties.Resources.Openstage_ex2;
						t = SPExtenderType.S90os;
					}
					else
					{
						res = AdminAPI.Properties.Resources.extender_velky;
						t = SPExtenderType.S90;
					}
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 1;
					m_Ex0Keys.Extender(t);
					o1++;
				}
				break;
				case "STARPOINT_38" :
				{
					Bitmap res = AdminAPI.Properties.Resources.starpoint_38; 
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 0;
					m_Ex0Keys.Extender(SPExtenderType.S38);
				}
				break;
				case "HIP_8_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_8_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 0;
					m_Ex0Keys.Extender(SPExtenderType.HIP8);
				}
				break;
				case "HIP_16_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_16_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 1;
					m_Ex0Keys.Extender(SPExtenderType.HIP16);
				}
				break;
				case "HIP_INFOPANEL" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_infopanel_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 2;
					m_Ex0Keys.Extender(SPExtenderType.HIPI);
				}
				break;
				case "YEALINK_EXP40" :
				{
					Bitmap res = AdminAPI.Properties.Resources.EXP40;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 0;
					m_Ex0Keys.Extender(SPExtenderType.EXP40);
				}
				break;
			case "HTEK_UC46" :
				{
					Bitmap res = AdminAPI.Properties.Resources.Htek_UC46;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext1 = res;
					m_SoftPhoneButtons.comboEx0.SelectedIndex = 0;
					m_Ex0Keys.Extender(SPExtenderType.UC46);
				}
				break;
				// Any other value, NONE included, shows no module and selects the last item, which
				// every Fill method makes NONE.
				default:
					m_SoftPhoneButtons.i_Ext1 = null;
					m_Ex0Keys.Extender(SPExtenderType.None);
					m_SoftPhoneButtons.comboEx0.SelectedIndex =
						m_SoftPhoneButtons.comboEx0.Items.Count - 1;
					def = true;
					break;
			}

			// Slot 1 opens only when the family has two slots and slot 0 holds a module.
			m_SoftPhoneButtons.comboEx1.Enabled = (m_Extenders != null && 
					m_Extenders.Length > 1 && !def);

			def = false;

			// Each picture box position comes from its own column, so a SIEMENS_18 on an OpenStage
			// 40T shifts only that slot's box.
			SolveOpenstageExtenderPos(rows, m_SoftPhoneButtons.pictureBox2, term_id, "Extender0");

			switch((string)rows[0]["Extender1"])
			{
				case "SIEMENS_16":
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_maly;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 0;
					m_Ex1Keys.Extender(SPExtenderType.S16);
				}
				break;
				case "SIEMENS_18":
				{
					Bitmap res = SolveOpenstageExtenderBitmap(term_id);
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 0;
				}
				break;
				// Unlike slot 0, slots 1 to 3 always use the generic SIEMENS_90 picture and the
				// S90 layout, OpenStage included.
				case "SIEMENS_90" :
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_velky;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 1;
					m_Ex1Keys.Extender(SPExtenderType.S90);
					o1++;
				}
				break;
				case "STARPOINT_38" :
				{
					Bitmap res = AdminAPI.Properties.Resources.starpoint_38; 
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 0;
					m_Ex1Keys.Extender(SPExtenderType.S38);
				}
				break;
				case "HIP_8_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_8_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 0;
					m_Ex1Keys.Extender(SPExtenderType.HIP8);
				}
				break;
				case "HIP_16_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_16_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 1;
					m_Ex1Keys.Extender(SPExtenderType.HIP16);
				}
				break;
				case "HIP_INFOPANEL" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_infopanel_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 2;
					m_Ex1Keys.Extender(SPExtenderType.HIPI);
				}
				break;
				case "YEALINK_EXP40" :
				{
					Bitmap res = AdminAPI.Properties.Resources.EXP40;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 0;
					m_Ex1Keys.Extender(SPExtenderType.EXP40);
				}
				break;
			case "HTEK_UC46" :
				{
					Bitmap res = AdminAPI.Properties.Resources.Htek_UC46;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext2 = res;
					m_SoftPhoneButtons.comboEx1.SelectedIndex = 0;
					m_Ex1Keys.Extender(SPExtenderType.UC46);
				}
				break;
				default:
					m_SoftPhoneButtons.i_Ext2 = null;
					m_Ex1Keys.Extender(SPExtenderType.None);
					m_SoftPhoneButtons.comboEx1.SelectedIndex =
						m_SoftPhoneButtons.comboEx1.Items.Count - 1;
					def = true;
					break;
			}

			SolveOpenstageExtenderPos(rows, m_SoftPhoneButtons.pictureBox3, term_id, "Extender1");

			// Same chain for slot 2: it needs three slots and a filled slot 1.
			m_SoftPhoneButtons.comboEx2.Enabled = (m_Extenders != null && 
				m_Extenders.Length > 2 && !def);

			//combo 2
			if (o1 == 0)
			{
				// This runs before the Extender2 switch, so index 1 already holds SIEMENS_90 when
				// that switch selects it. With no SIEMENS_90 in slots 0 and 1, a combo with fewer
				// than three items gets one at index 1. Otherwise, a combo with more than two
				// items loses its index 1 entry. Example: Extender0 = SIEMENS_90 turns
				// [SIEMENS_16, SIEMENS_90, NONE] into [SIEMENS_16, NONE].
				if (m_SoftPhoneButtons.comboEx2.Items.Count < 3)
					m_SoftPhoneButtons.comboEx2.Items.Insert(1, 
						new SPComboItem("SOFTPHONE_67", "SIEMENS_90"));
			}
			else
			{
				if (m_SoftPhoneButtons.comboEx2.Items.Count > 2)
					m_SoftPhoneButtons.comboEx2.Items.Remove(
						m_SoftPhoneButtons.comboEx2.Items[1]);
			}

			def = false;

			// Slots 2 and 3 have no STARPOINT_38, YEALINK_EXP40 or HTEK_UC46 cases, so such values
			// take the default branch and show as empty.
			switch((string)rows[0]["Extender2"])
			{
				case "SIEMENS_16":
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_maly;
					m_Ex2Keys.Extender(SPExtenderType.S16);
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext3 = res;
					m_SoftPhoneButtons.comboEx2.SelectedIndex = 0;
				}
				break;
				case "SIEMENS_18":
				{
					Bitmap res = SolveOpenstageExtenderBitmap(term_id);
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext3 = res;
					m_SoftPhoneButtons.comboEx2.SelectedIndex = 0;
				}
				break;
				case "SIEMENS_90" :
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_velky;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext3 = res;
					m_Ex2Keys.Extender(SPExtenderType.S90);
					m_SoftPhoneButtons.comboEx2.SelectedIndex = 1;
					o1++;
				}
				break;
				case "HIP_8_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_8_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext3 = res;
					m_SoftPhoneButtons.comboEx2.SelectedIndex = 0;
					m_Ex2Keys.Extender(SPExtenderType.HIP8);
				}
				break;
				case "HIP_16_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_16_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext3 = res;
					m_SoftPhoneButtons.comboEx2.SelectedIndex = 1;
					m_Ex2Keys.Extender(SPExtenderType.HIP16);
				}
				break;
				case "HIP_INFOPANEL" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_infopanel_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext3 = res;
					m_SoftPhoneButtons.comboEx2.SelectedIndex = 2;
					m_Ex2Keys.Extender(SPExtenderType.HIPI);
				}
				break;
				default:
					m_SoftPhoneButtons.i_Ext3 = null;
					m_Ex2Keys.Extender(SPExtenderType.None);
					m_SoftPhoneButtons.comboEx2.SelectedIndex =
						m_SoftPhoneButtons.comboEx2.Items.Count - 1;
					def = true;
					break;
			}
			
			// Slot 3 needs four slots and a filled slot 2.
			m_SoftPhoneButtons.comboEx3.Enabled = (m_Extenders != null && 
				m_Extenders.Length > 3 && !def);

			SolveOpenstageExtenderPos(rows, m_SoftPhoneButtons.pictureBox4, term_id, "Extender2");

			//combo 3
			if (o1 == 0)
			{
				// Same rule as combo 2, but o1 now includes slot 2: any SIEMENS_90 in slots 0 to 2
				// takes the option away from slot 3.
				if (m_SoftPhoneButtons.comboEx3.Items.Count < 3)
					m_SoftPhoneButtons.comboEx3.Items.Insert(1, 
						new SPComboItem("SP_ET_SIEMENS_90", "SIEMENS_90"));
			}
			else
			{
				if (m_SoftPhoneButtons.comboEx3.Items.Count > 2)
					m_SoftPhoneButtons.comboEx3.Items.Remove(
						m_SoftPhoneButtons.comboEx3.Items[1]);
			}

			def = false;

			switch((string)rows[0]["Extender3"])
			{
				case "SIEMENS_16":
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_maly;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext4 = res;
					m_Ex3Keys.Extender(SPExtenderType.S16);
					m_SoftPhoneButtons.comboEx3.SelectedIndex = 0;
				}
				break;
				case "SIEMENS_18":
				{
					Bitmap res = SolveOpenstageExtenderBitmap(term_id);
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext4 = res;
					m_SoftPhoneButtons.comboEx3.SelectedIndex = 0;
				}
				break;
				case "SIEMENS_90" :
				{
					Bitmap res = AdminAPI.Properties.Resources.extender_velky;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext4 = res;
					m_Ex3Keys.Extender(SPExtenderType.S90);
					m_SoftPhoneButtons.comboEx3.SelectedIndex = 1;
				}
				break;
				case "HIP_8_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_8_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext4 = res;
					m_SoftPhoneButtons.comboEx3.SelectedIndex = 0;
					m_Ex3Keys.Extender(SPExtenderType.HIP8);
				}
				break;
				case "HIP_16_KEYS" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_16_keys_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext4 = res;
					m_SoftPhoneButtons.comboEx3.SelectedIndex = 1;
					m_Ex3Keys.Extender(SPExtenderType.HIP16);
				}
				break;
				case "HIP_INFOPANEL" :
				{
					Bitmap res = AdminAPI.Properties.Resources.hip_infopanel_extender;
					res.MakeTransparent(Color.Fuchsia);
					m_SoftPhoneButtons.i_Ext4 = res;
					m_SoftPhoneButtons.comboEx3.SelectedIndex = 2;
					m_Ex3Keys.Extender(SPExtenderType.HIPI);
				}
				break;
				// No def is set here, because no later slot depends on slot 3.
				default:
					m_SoftPhoneButtons.comboEx3.SelectedIndex =
						m_SoftPhoneButtons.comboEx3.Items.Count - 1;
					m_Ex3Keys.Extender(SPExtenderType.None);
					m_SoftPhoneButtons.i_Ext4 = null;
					break;
			}

			// Runs after all the slot switches, so its item changes and enables override what they
			// set; it acts for HIP terminals only.
			SolveHipExtenders(rows[0]);

			SolveOpenstageExtenderPos(rows, m_SoftPhoneButtons.pictureBox5, term_id, "Extender3");

			// Two SIEMENS_90 modules in slots 0 and 1 lock slots 2 and 3, whatever the family's
			// slot count.
			if ((string)rows[0]["Extender0"] == "SIEMENS_90" && 
			(string)rows[0]["Extender1"] == "SIEMENS_90")
			{
				m_SoftPhoneButtons.comboEx2.Enabled = false;
				m_SoftPhoneButtons.comboEx3.Enabled = false;
			}

			// Refreshes the dependent key assignment after every slot key layout is in place.
			if (m_AssignKeys != null)
				m_AssignKeys.SetData(null);
			
			// m_Updating clears only after the repaint, and SetEnabled(true) comes last.
			m_SoftPhoneButtons.Repaint();
			m_Updating = false;
			SetEnabled(true);
		}

		/// <summary>
		/// Returns the keys counted for slot i. last is the index of the first NONE slot, or 4 when
		/// all are filled. An infopanel counts 8 only when another filled slot follows it before
		/// that NONE. Example: [HIP_16, HIP_INFOPANEL, HIP_8, NONE] gives last = 3, so slot 1
		/// yields 8 for a total of 16 + 8 + 8 = 32. In [HIP_16, HIP_16, HIP_INFOPANEL, NONE], the
		/// slot 2 infopanel yields 0. ToString turns DBNull into an empty string, which counts 0.
		/// </summary>
		int GetHipExtenderKeys(DataRow row, int i)
		{
			int last = 0;
			for (; last < 4; last++)
				if (row["Extender" + last].ToString() == "NONE")
					break;

			if (row["Extender" + i].ToString() == "HIP_8_KEYS")
				return 8;
			else if (row["Extender" + i].ToString() == "HIP_16_KEYS")
				return 16;
			else if (row["Extender" + i].ToString() == "HIP_INFOPANEL" 
				&& i < last - 1)
				return 8;

			return 0;
		}

		/// <summary>
		/// True when the keys in the slots before pos plus ext_keys stay within 48. Example: two
		/// HIP_16 slots give 32, so a 16-key module at pos 2 reaches 48 and passes, while another
		/// one at pos 3 would make 64 and fail.
		/// </summary>
		bool AllowHipExtenders(DataRow row, int pos, int ext_keys)
		{
			int keys_count = 0;

			for(int i = 0; i < pos; i++)
				keys_count += GetHipExtenderKeys(row, i);

			return (keys_count + ext_keys <= 48);
		}

		/// <summary>
		/// Adjusts the combo entries by the total HIP key count of all four slots. A total of
		/// exactly 40 or 48 trims the 16-key option, and at 48 the 8-key option as well; any other
		/// total restores them and reopens the combo chain.
		/// </summary>
		void SolveHipExtenders(DataRow row)
		{
			// Non-HIP terminals keep the lists the slot switches left.
			if (!row["TerminalId"].ToString().StartsWith("HIP_"))
				return;

			int keys_count = 0;

			for(int i = 0; i < 4; i++)
				keys_count += GetHipExtenderKeys(row, i);

			// At 40 keys (for example 16 + 16 + 8), an empty slot loses HIP_16_KEYS at index 1,
			// because 16 more would make 56, above the 48 AllowHipExtenders accepts. A filled slot
			// gets it back if missing.
			if (keys_count == 40)
			{
				if (row["Extender0"].ToString() == "NONE")
				{
					if (m_SoftPhoneButtons.comboEx0.Items.Count > 2)
						m_SoftPhoneButtons.comboEx0.Items.Remove(
							m_SoftPhoneButtons.comboEx0.Items[1]);
				}
				else
				{
					if (m_SoftPhoneButtons.comboEx0.Items.Count < 3)
						m_SoftPhoneButtons.comboEx0.Items.Insert(1, 
							new SPComboItem("SP_TT_HIP_EXTENDER_16", 
							"HIP_16_KEYS"));
				}
				if (row["Extender1"].ToString() == "NONE")
				{
					if (m_SoftPhoneButtons.comboEx1.Items.Count > 2)
						m_SoftPhoneButtons.comboEx1.Items.Remove(
							m_SoftPhoneButtons.comboEx1.Items[1]);
				}
				else
				{
					if (m_SoftPhoneButtons.comboEx1.Items.Count < 3)
						m_SoftPhoneButtons.comboEx1.Items.Insert(1, 
							new SPComboItem("SP_TT_HIP_EXTENDER_16", 
							"HIP_16_KEYS"));

				}
				if (row["Extender2"].ToString() == "NONE")
				{
					if (m_SoftPhoneButtons.comboEx2.Items.Count > 2)
						m_SoftPhoneButtons.comboEx2.Items.Remove(
							m_SoftPhoneButtons.comboEx2.Items[1]);
				}
				else
				{
					if (m_SoftPhoneButtons.comboEx2.Items.Count < 3)
						m_SoftPhoneButtons.comboEx2.Items.Insert(1, 
							new SPComboItem("SP_TT_HIP_EXTENDER_16", 
							"HIP_16_KEYS"));
}
				// Slot 3 also loses HIP_16_KEYS when it holds an infopanel. Otherwise it gets
				// HIP_8_KEYS back at index 0 when it has fewer than two items, then HIP_16_KEYS at
				// index 1 when it has fewer than three.
				if (row["Extender3"].ToString() == "NONE" ||
					row["Extender3"].ToString() == "HIP_INFOPANEL")
				{
					if (m_SoftPhoneButtons.comboEx3.Items.Count > 2)
						m_SoftPhoneButtons.comboEx3.Items.Remove(
							m_SoftPhoneButtons.comboEx3.Items[1]);
				}
				else
				{
					if (m_SoftPhoneButtons.comboEx3.Items.Count < 2)
						m_SoftPhoneButtons.comboEx3.Items.Insert(0, 
							new SPComboItem("SP_TT_HIP_EXTENDER_8", 
							"HIP_8_KEYS"));
					if (m_SoftPhoneButtons.comboEx3.Items.Count < 3)
						m_SoftPhoneButtons.comboEx3.Items.Insert(1, 
							new SPComboItem("SP_TT_HIP_EXTENDER_16", 
							"HIP_16_KEYS"));
				}
				}
			else if (keys_count == 48)
			{
				// At 48 keys, an empty slot 3 is cut down to its last two items by removing index
				// 1 and then index 0. For example, [HIP_8, HIP_16, HIP_INFOPANEL, NONE] becomes
				// [HIP_INFOPANEL, NONE].
				if (row["Extender3"].ToString() == "NONE")
				{
					if (m_SoftPhoneButtons.comboEx3.Items.Count > 2)
						m_SoftPhoneButtons.comboEx3.Items.Remove(
							m_SoftPhoneButtons.comboEx3.Items[1]);
					if (m_SoftPhoneButtons.comboEx3.Items.Count > 1)
						m_SoftPhoneButtons.comboEx3.Items.Remove(
							m_SoftPhoneButtons.comboEx3.Items[0]);
				}
				// Slots 0 to 2 that hold no 16-key module lose the HIP_16_KEYS entry while their
				// full four-item list is still present.
				if (row["Extender0"].ToString() != "HIP_16_KEYS" && 
					m_SoftPhoneButtons.comboEx0.Items.Count > 3)
						m_SoftPhoneButtons.comboEx0.Items.Remove(
							m_SoftPhoneButtons.comboEx0.Items[1]);
				if (row["Extender1"].ToString() != "HIP_16_KEYS" && 
					m_SoftPhoneButtons.comboEx1.Items.Count > 3)
						m_SoftPhoneButtons.comboEx1.Items.Remove(
							m_SoftPhoneButtons.comboEx1.Items[1]);
				if (row["Extender2"].ToString() != "HIP_16_KEYS" && 
					m_SoftPhoneButtons.comboEx2.Items.Count > 3)
						m_SoftPhoneButtons.comboEx2.Items.Remove(
							m_SoftPhoneButtons.comboEx2.Items[1]);
				if (row["Extender3"].ToString() == "HIP_8_KEYS" && 
					m_SoftPhoneButtons.comboEx3.Items.Count > 3)
					m_SoftPhoneButtons.comboEx3.Items.Remove(
						m_SoftPhoneButtons.comboEx3.Items[1]);
				// An infopanel in slot 3 ends with [HIP_INFOPANEL, NONE], the same two items as an
				// empty slot 3.
				if (row["Extender3"].ToString() == "HIP_INFOPANEL")
				{
					if (m_SoftPhoneButtons.comboEx3.Items.Count > 3)
						m_SoftPhoneButtons.comboEx3.Items.Remove(
							m_SoftPhoneButtons.comboEx3.Items[1]);
					if (m_SoftPhoneButtons.comboEx3.Items.Count > 2)
						m_SoftPhoneButtons.comboEx3.Items.Remove(
							m_SoftPhoneButtons.comboEx3.Items[0]);
				}
			}
			else
			{
				// For any other total, each combo whose previous slot is filled is reopened, and
				// HIP_16_KEYS returns at index 1 in any combo with fewer than three items. This
				// branch only turns combos on; none are turned off here.
				m_SoftPhoneButtons.comboEx0.Enabled = true;
				if (row["Extender0"].ToString() != "NONE")
					m_SoftPhoneButtons.comboEx1.Enabled = true;
				if (row["Extender1"].ToString() != "NONE")
					m_SoftPhoneButtons.comboEx2.Enabled = true;
				if (row["Extender2"].ToString() != "NONE") 
					m_SoftPhoneButtons.comboEx3.Enabled = true;

				if (m_SoftPhoneButtons.comboEx0.Items.Count < 3)
					m_SoftPhoneButtons.comboEx0.Items.Insert(1, 
						new SPComboItem("SP_TT_HIP_EXTENDER_16", "HIP_16_KEYS"));
			
				if (m_SoftPhoneButtons.comboEx1.Items.Count < 3)
					m_SoftPhoneButtons.comboEx1.Items.Insert(1, 
						new SPComboItem("SP_TT_HIP_EXTENDER_16", "HIP_16_KEYS"));
			
				if (m_SoftPhoneButtons.comboEx2.Items.Count < 3)
					m_SoftPhoneButtons.comboEx2.Items.Insert(1, 
						new SPComboItem("SP_TT_HIP_EXTENDER_16", "HIP_16_KEYS"));
			
				if (m_SoftPhoneButtons.comboEx3.Items.Count < 3)
					m_SoftPhoneButtons.comboEx3.Items.Insert(1, 
						new SPComboItem("SP_TT_HIP_EXTENDER_16", "HIP_16_KEYS"));
			}
				}

		/// <summary>
		/// Sets the picture box Top to 67 only for an OpenStage 40T with SIEMENS_18 in that column.
		/// Every other case resets it to 0, so a position from an earlier station does not persist.
		/// </summary>
		void SolveOpenstageExtenderPos(DataRow[] sp_row, 
			PictureBox box, string terminal_id, string col)
		{
			if (terminal_id == "SIEMENS_OPENSTAGE_40T" &&
				(string)sp_row[0][col] == "SIEMENS_18")
				box.Top = 67;
			else
				box.Top = 0;
		}

		/// <summary>
		/// Returns the SIEMENS_18 picture and also sets m_Ex0Keys to S18, passing -66 as an extra
		/// argument for the 40T.
		/// </summary>
		Bitmap SolveOpenstageExtenderBitmap(string terminal_id)
		{
			Bitmap res;

			if (terminal_id == "SIEMENS_OPENSTAGE_40T")
			{
				res = AdminAPI.Properties.Resources.openstage_ex;
				m_Ex0Keys.Extender(SPExtenderType.S18, -66);
			}
			else
			{
				res = AdminAPI.Properties.Resources.openstage_ex1;
				m_Ex0Keys.Extender(SPExtenderType.S18);
			}

			return res;
		}

		/// <summary>
		/// MakeTransparent turns fuchsia pixels transparent before the bitmap is handed to the
		/// panel.
		/// </summary>
		void SetTerminalBmp(Bitmap res)
		{
			Bitmap curr = res;
			curr.MakeTransparent(Color.Fuchsia);
			m_SoftPhoneButtons.i_Terminal = curr;
		}

		/// <summary>
		/// Blanks the panel: no terminal or module pictures, an empty key layout, and all four
		/// combos disabled with the last item (NONE after any Fill) selected. For an empty combo,
		/// Count - 1 is -1, which clears the selection. It also clears m_Updating, so callers can
		/// return right after.
		/// </summary>
		void SetNull()
		{
			m_SoftPhoneButtons.i_Terminal = null;
			m_Keys.None();
			m_SoftPhoneButtons.i_Ext1 = null;
			m_SoftPhoneButtons.i_Ext2 = null;
			m_SoftPhoneButtons.i_Ext3 = null;
			m_SoftPhoneButtons.i_Ext4 = null;

			m_SoftPhoneButtons.comboEx0.Enabled = false;
			m_SoftPhoneButtons.comboEx1.Enabled = false;
			m_SoftPhoneButtons.comboEx2.Enabled = false;
			m_SoftPhoneButtons.comboEx3.Enabled = false;

			m_SoftPhoneButtons.comboEx0.SelectedIndex =
				m_SoftPhoneButtons.comboEx0.Items.Count - 1;
			m_SoftPhoneButtons.comboEx1.SelectedIndex =
				m_SoftPhoneButtons.comboEx1.Items.Count - 1;
			m_SoftPhoneButtons.comboEx2.SelectedIndex =
				m_SoftPhoneButtons.comboEx2.Items.Count - 1;
			m_SoftPhoneButtons.comboEx3.SelectedIndex =
				m_SoftPhoneButtons.comboEx3.Items.Count - 1;

			m_Updating = false;
			m_SoftPhoneButtons.Repaint();
		}

	}
}
