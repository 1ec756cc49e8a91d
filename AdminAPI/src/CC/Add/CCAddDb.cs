/*
 * Runs the add and copy dialogs for the CC admin tables. Each public entry shows a naming dialog
 * and re-shows it while the typed name collides with an existing one. It then creates the row
 * either directly through the DbAccessor (Begin, Insert, End) or by running a named DbXmlExecutor
 * task. Several flows first start an accessor read and continue in a ...Done method handed to
 * Begin, so their arguments are parked in member fields between the two halves. Task callbacks
 * take the new row with CCGetFirstRow and select it in the control held in m_List or m_PortTree;
 * starting a second flow on the same instance before the first callback runs overwrites that
 * parked state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using CommonUtils;
using Wrapper;
using AdminAPI.CC.Stations;
using AdminAPI.CC.Ports;
using AdminAPI.CC.Users;
using AdminAPI.CC.Routers;
using AdminAPI.CC.Summary;

namespace AdminAPI.CC.Add
{
	public class CCAddDb
	{
		/// <summary>
		/// Receives the accepted name when the caller wants to do the insert itself; see
		/// InsertRowWithNameDone.
		/// </summary>
		public delegate void CCAddInsertDel(string Name);

		#region Fields
		private DbAccessor m_Accessor;
		/// <summary>
		/// Control that receives the new row after a task finishes; its runtime type is tested in
		/// each completion method, and null means the row is found but nothing is selected.
		/// </summary>
		private object m_List;
		private string m_ParentCol;
		private string m_Key;
		private string m_Table;
		private string m_NameColumn;
		/// <summary>
		/// Scopes the duplicate-name check; overloads without a parent pass -1, which reaches
		/// CheckName.Check as the string "-1" together with a null parent column.
		/// </summary>
		private decimal m_ParentVal;
		/// <summary>
		/// Callback for the final insert batch, kept apart from the continuation that InsertRow
		/// hands to Begin for the preliminary read.
		/// </summary>
		private WrapperVoidDel m_Done;
		private CCAddInsertDel m_InsertDel;
		private List<CCAddNameTypeItem> m_TypeItems;
		private string m_AddCaption;
		private string m_TypeColumn;
		private bool m_UseTypeAsKey;
		private string m_TypeCaption;
		/// <summary>
		/// Extra column value appended to every name-and-type insert.
		/// </summary>
		private DbColFill m_ColFill;
		/// <summary>
		/// Station class given to the AddStation dialog; the parameterless InsertStation sets it to
		/// int.MaxValue.
		/// </summary>
		public int m_StationClass;
		/// <summary>
		/// Etalon profiles being copied one by one; m_EtalonUserIdx is the index of the copy whose
		/// task is running, and both persist between InsertEtalonUserProfiles and its callback.
		/// </summary>
		private DataRow[] m_EtalonUserProfiles;
		private int m_EtalonUserIdx;
		private decimal m_ParentUserId;
		/// <summary>
		/// Tree searched by InsertPortDone for the new port; when null that step does nothing.
		/// </summary>
		private AssignPortTree m_PortTree;
		#endregion		

		public CCAddDb(DbAccessor accessor)
		{
			m_Accessor = accessor;
			m_List = null;
		}

		public CCAddDb(DbAccessor accessor, object list)
		{
			m_Accessor = accessor;
			m_List = list;
		}

		/// <summary>
		/// Name-only insert with an empty key and no parent scope; done runs after the insert
		/// batch.
		/// </summary>
		public void InsertRowWithName(string table, string name_column, 
			WrapperVoidDel done)
		{
			InsertRowWithName(table, "", name_column, null, -1, done, null);
		}

		public void InsertRowWithName(string table, string name_column, 
			string parent_column, decimal parent_val, WrapperVoidDel done)
		{
			InsertRowWithName(table, "", name_column, parent_column, parent_val, done, null);
		}

		/// <summary>
		/// With an insert delegate the accepted name goes to that delegate and this class inserts
		/// nothing, so the key stored here is not used on that path.
		/// </summary>
		public void InsertRowWithName(string table, string key, 
			string name_column, CCAddInsertDel insert)
		{
			InsertRowWithName(table, key, name_column, null, -1, null, insert);
		}

		/// <summary>
		/// m_InsertDel is overwritten on every call, so overloads passing null go back to the
		/// direct insert even if an earlier call set a delegate.
		/// </summary>
		private void InsertRowWithName(string table, string key, string name_column,
			string parent_column, decimal parent_val, WrapperVoidDel done, CCAddInsertDel insert)
		{
			m_InsertDel = insert;
			InsertRow(table, key, name_column, 
				parent_column, parent_val, new WrapperVoidDel(InsertRowWithNameDone), done);
		}

		/// <summary>
		/// Common first half of the name flows: rejects a null or empty table or column with
		/// SystemException, parks the settings, then reads the name column. cache_done continues
		/// the flow; done is only kept for the later insert.
		/// </summary>
		private void InsertRow(string table, string key, string name_column,
			string parent_column, decimal parent_val, WrapperVoidDel cache_done, WrapperVoidDel done)
		{
			m_Key = key;

			if (table == null || table == "")
			{
				throw new SystemException("Table name must be specified");
			}
			if (name_column == null || name_column == "")
			{
				throw new SystemException("Column Name must be specified");
			}

			m_Table = table;
			m_NameColumn = name_column;
			m_Done = done;
			m_ParentVal = parent_val;
			m_ParentCol = parent_column;

			m_Accessor.Begin(cache_done);
			m_Accessor.ReadColumns(table, name_column);
			m_Accessor.End();
		}

		private void InsertRowWithNameDone()
		{
			string caption = null;

			// Cancel ends the flow with no insert. A name for which CheckName.Check returns true
			// re-opens the dialog with that text kept through caption and setsave_caption. Any
			// other name ends the loop and is either handed on or inserted.
			DbStdName dlg = new DbStdName();
			bool cycle_dlg = true;
			bool setsave_caption = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave_caption, caption, "COMMON_APP_NAME", "COMMON_TITLE")
					!= DialogResult.OK)
				{
					break;
				}
			
				if (CheckName.Check(m_Accessor, m_Table, m_NameColumn, dlg.textBox1.Text, 
					m_ParentCol, m_ParentVal.ToString()))
				{
					caption = dlg.textBox1.Text;
					setsave_caption = true;
					continue;
				}
				
				cycle_dlg = false;

				if (m_InsertDel != null)
				{
					m_InsertDel(dlg.textBox1.Text);
				}
				else
				{
					// Only this branch uses m_Done, so with an insert delegate the caller's done
					// callback never runs.
					m_Accessor.Begin(m_Done);
					m_Accessor.Insert(m_Table, m_Key, 
						new DbColFill(m_NameColumn, dlg.textBox1.Text));
					m_Accessor.End();
				}
			}
		}

		/// <summary>
		/// Parks the type dialog settings, then reuses InsertRow so InsertRowWithNameTypeDone runs
		/// after the name column is read. The two overloads below pass use_type_as_key false, and
		/// the shorter one also passes no parent scope (null, -1).
		/// </summary>
		public void InsertRowWithNameType(string table, string key, string name_column,
			string type_column, string parent_col, decimal parent_val, string add_caption, string type_caption,
			List<CCAddNameTypeItem> type_items, bool use_type_as_key, DbColFill fill, WrapperVoidDel done)
		{
			m_TypeItems = type_items;
			m_AddCaption = add_caption;
			m_TypeColumn = type_column;
			m_UseTypeAsKey = use_type_as_key;
			m_TypeCaption = type_caption;
			m_ParentCol = parent_col;
			m_ParentVal = parent_val;
			m_ColFill = fill;

			InsertRow(table, key, name_column, parent_col, parent_val,
				new WrapperVoidDel(InsertRowWithNameTypeDone), done);
		}

		public void InsertRowWithNameType(string table, string key, string name_column,
			string type_column, string add_caption, string type_caption,
			List<CCAddNameTypeItem> type_items, DbColFill fill, WrapperVoidDel done)
		{
			InsertRowWithNameType(table, key, name_column, 
				type_column, null, -1, add_caption, type_caption, type_items, false, fill, done);
		}

		public void InsertRowWithNameType(string table, string key, string name_column,
			string type_column, string parent_col, decimal parent_val, string add_caption, string type_caption,
			List<CCAddNameTypeItem> type_items, DbColFill fill, WrapperVoidDel done)
		{
			InsertRowWithNameType(table, key, name_column, 
				type_column, parent_col, parent_val, add_caption, type_caption, type_items, false, fill, done);
		}

		/// <summary>
		/// Public but depends on the fields set by InsertRowWithNameType. A clashing name re-shows
		/// the dialog with the text kept. A missing type selection ends without inserting.
		/// Otherwise name, type value and m_ColFill go in one insert batch that reports to m_Done.
		/// </summary>
		public void InsertRowWithNameTypeDone()
		{
			AddNameType dlg = new AddNameType(m_TypeItems, m_AddCaption, "COMMON_TITLE", m_TypeCaption, 0);

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}

				if (CheckName.Check(m_Accessor, m_Table, m_NameColumn, dlg.textBox1.Text,
					m_ParentCol, m_ParentVal.ToString()))
				{
					strEdit = dlg.textBox1.Text;
					setsave = true;
					continue;
				}

				if (dlg.comboBox1.SelectedItem == null)
				{
					break;
				}

				m_Accessor.Begin(m_Done);
				// When the type doubles as the key, the selected item's value as text replaces the
				// key the caller gave.
				if (m_UseTypeAsKey)
				{
					m_Key = ((CCAddNameTypeItem)dlg.comboBox1.SelectedItem).GetValue().ToString();
				}

				m_Accessor.Insert(m_Table, m_Key, 
					new DbColFill(m_NameColumn, dlg.textBox1.Text),
					new DbColFill(m_TypeColumn, 
					((CCAddNameTypeItem)dlg.comboBox1.SelectedItem).GetValue()), m_ColFill);
				m_Accessor.End();
				return;
			}
		}

		/// <summary>
		/// Loads users and prefixes first; AddStationUsersDone then opens the station dialog with
		/// no preset user.
		/// </summary>
		public void InsertStation(int StationClass)
		{
			m_StationClass = StationClass;
			m_Accessor.Begin(new WrapperVoidDel(AddStationUsersDone));
			m_Accessor.ReadColumns("CCT_USERS", "Id,Name");
			m_Accessor.ReadColumns("CCT_PREFIXES", "Id,Name");
			m_Accessor.End();
		}

		public void InsertStation()
		{
			InsertStation(int.MaxValue); // integer max
		}

		/// <summary>
		/// User already known: there is no preliminary read, the dialog opens with the user preset,
		/// and the name check is scoped to that UserId, so the same station name may exist under
		/// other users.
		/// </summary>
		public void InsertStation(string user_name, decimal user_id, int StationClass)
		{
			m_StationClass = StationClass;
			CCAddComboItem user_item = new CCAddComboItem(user_name, user_id);
			AddStation dlg = new AddStation(m_Accessor, user_item, m_StationClass);

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				if (CheckName.Check(m_Accessor, "CCT_STATIONS", "Name", dlg.textBox1.Text,
					"UserId", Convert.ToString(user_id)))
				{
					setsave = true;
					strEdit = dlg.textBox1.Text;
					continue;
				}

				cycle_dlg = false;

				// All task arguments come from dialog properties; InsertStationDone selects the
				// created row.
				DbXmlExecutor.Execute("InsertCCStation", new DbXmlTaskDone(InsertStationDone), 
					dlg.StationName, dlg.User, dlg.Class, 
					dlg.ContactpInfo, dlg.ContactScheme, dlg.ContactPrefix,
					dlg.ResendSms);
			}
		}

		/// <summary>
		/// Unlike the preset-user variant, the name check spans all stations (null parent column).
		/// The task runs only when a user is chosen in the combo, and without one the flow ends
		/// silently.
		/// </summary>
		private void AddStationUsersDone()
		{
			AddStation dlg = new AddStation(m_Accessor, null, m_StationClass);

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}

				if (CheckName.Check(m_Accessor, "CCT_STATIONS", "Name", dlg.textBox1.Text, null, null))
				{
					setsave = true;
					strEdit = dlg.textBox1.Text;
					continue;
				}

				cycle_dlg = false;

				if (dlg.comboBox1.SelectedItem != null)
				{

					DbXmlExecutor.Execute("InsertCCStation", new DbXmlTaskDone(InsertStationDone), 
						dlg.StationName, 
						dlg.User, dlg.Class, 
						dlg.ContactpInfo, dlg.ContactScheme, dlg.ContactPrefix,
						dlg.ResendSms);
				}
				break;
			}
		}

		/// <summary>
		/// Reads the task variable "stat"; a null task, a missing variable or an empty row set ends
		/// without selecting. An AssignSummary selects the row as a Station, an
		/// AssignStationListBox selects it directly, and any other control gets nothing.
		/// </summary>
		private void InsertStationDone(DbXmlTask task)
		{
			if (task == null)
			{
				return;
			}
			object o = task.GetVar("stat", false);
			if (o != null)
			{
				DataRow row = CCGetFirstRow((DbXmlDataRow)o);
				if (row == null)
				{
					return;
				}

				if (m_List != null)
				{
					if (m_List is AssignStationListBox)
					{
						((AssignStationListBox)m_List).SelectRow(row);
					}
					else if (m_List is AssignSummary)
					{
						((AssignSummary)m_List).SelectRow(row, SelectType.Station, false);
					}
				}
			}
		}

		/// <summary>
		/// Returns at once when CCT_USER_PROFILES is not available from the accessor. The name
		/// pattern admits only text without apostrophes, because the name is placed inside a quoted
		/// filter below.
		/// </summary>
		public void InsertUserProfile(decimal user_id)
		{
			DbDataTable tbl = m_Accessor.GetTable("CCT_USER_PROFILES");
			if (tbl == null)
			{
				return;
			}

			UsersProfilesAdd dlg = new UsersProfilesAdd(m_Accessor, user_id);
			dlg.txtName.Regexp = "^[^']+$";
	
			dlg.Text = National.GetText("USER_PROFILES_0");

			while (true)
			{
				// The name is cleared on every pass, so each retry starts with an empty field.
				dlg.txtName.Text = "";

				if (dlg.ShowDialog() != DialogResult.OK)
				{
					break;
				}
				// Single profile: the duplicate check runs against the loaded table by UserId and
				// Name. Answering Yes to the error box shows the dialog again; No abandons the
				// add.
				if (dlg.CreateOne)
				{
					if (tbl.Select("UserId=" + Convert.ToString(user_id) + " AND Name='" + 
						dlg.txtName.Text + "'").Length != 0)
					{
						if (MessageBox.Show(National.GetText("COMMON_ADD_TITLE_FAILED"), 
							National.GetText("COMMON_ERROR"),
							MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
						{
							continue;
						}

						break;
					}

					DbXmlExecutor.Execute("InsertCCUserProfile", new
						DbXmlTaskDone(InsertUserProfileDone), user_id, dlg.txtName.Text);
					break;
				}
			
				// Multiple add
				m_ParentUserId = user_id;
				InsertEtalonUserProfiles(dlg.EtalonProfiles);
				break;
			}
		}

		private void InsertUserProfileDone(DbXmlTask task)
		{
			InsertXmlDone(task, "usp");
		}

		/// <summary>
		/// Null or empty input does nothing. Otherwise the chain starts with index 0, and each task
		/// gets the target user plus the etalon's UserId and Id, both cast to decimal.
		/// </summary>
		private void InsertEtalonUserProfiles(DataRow[] Etalons)
		{
			if (Etalons == null || Etalons.Length == 0)
			{
				return;
			}

			m_EtalonUserIdx = 0;
			m_EtalonUserProfiles = Etalons;

			DbXmlExecutor.Execute("InsertCCEtalonUserProfile", 
				new DbXmlTaskDone(InsertEtalonUserProfileDone), m_ParentUserId, 
				(decimal)m_EtalonUserProfiles[m_EtalonUserIdx]["UserId"], 
				(decimal)m_EtalonUserProfiles[m_EtalonUserIdx]["Id"]);
		}

		// Recursive!
		private void InsertEtalonUserProfileDone(DbXmlTask task)
		{
			// Each completion advances the index and starts the next copy, so copies run one after
			// another. With three etalons, the first starts at index 0, the callbacks start 1 and
			// 2, and the third callback reaches 3 and stops. No row is selected on this path.
			m_EtalonUserIdx++;
			if (m_EtalonUserIdx < m_EtalonUserProfiles.Length)
			{
				DbXmlExecutor.Execute("InsertCCEtalonUserProfile", 
					new DbXmlTaskDone(InsertEtalonUserProfileDone), m_ParentUserId,
					(decimal)m_EtalonUserProfiles[m_EtalonUserIdx]["UserId"], 
					(decimal)m_EtalonUserProfiles[m_EtalonUserIdx]["Id"]);
			}
		}

		/// <summary>
		/// Port types are checked only against the loaded CCT_PORT_TYPES table. A clash re-shows
		/// the dialog with the text kept; a new name runs the task, and InsertPortTypeDone selects
		/// the row from variable "ptt".
		/// </summary>
		public void InsertPortType()
		{
			DbDataTable tbl = m_Accessor.GetTable("CCT_PORT_TYPES");
			if (tbl == null)
			{
				return;
			}

			StdRegexpName dlgn = new StdRegexpName();
			dlgn.Regexp = "^[^']+$";
			dlgn.Text = National.GetText("PORT_TYPES_0");

			string strEdit = "";
			bool setsave = false;
			while (true)
			{
				dlgn.textBox1.Text = "";

				if (dlgn.ShowDialog(setsave, strEdit)
					!= DialogResult.OK)
				{
					break;
				}

				if (tbl.Select("Name='" + dlgn.textBox1.Text + "'").Length == 0)
				{
					// Insert ..
					DbXmlExecutor.Execute("InsertCCPortTypeNoProp", new 
						DbXmlTaskDone(InsertPortTypeDone), dlgn.textBox1.Text);
					break;
				}

				strEdit = dlgn.textBox1.Text;
				setsave = true;
			}
		}

		private void InsertPortTypeDone(DbXmlTask task)
		{
			InsertXmlDone(task, "ptt");
		}

		/// <summary>
		/// The new group's parent depends on the selection: with SelectType.Group it becomes a
		/// sibling of the selected node; otherwise a node with ImageIndex above 0 yields its
		/// parent, and any other node becomes the parent itself.
		/// </summary>
		public void InsertGroup(SumNode selected_node, SelectType type)
		{
			DbDataTable tbl = m_Accessor.GetTable("CCT_GROUPS");
			if (tbl == null)
			{
				return;
			}

			StdRegexpName dlgn = new StdRegexpName();
			dlgn.Regexp = "^[^']+$";
			dlgn.Text = National.GetText("GROUPS_0");
			m_GroupType = type;

			string strEdit = "";
			bool setsave = false;
			while (true)
			{
				dlgn.textBox1.Text = "";

				if (dlgn.ShowDialog(setsave, strEdit)
					!= DialogResult.OK)
				{
					break;
				}

				SumNode parent = null;
				if (type == SelectType.Group)
				{
					if (selected_node != null)
					{
						parent = (SumNode)selected_node.Parent;
					}
				}
				// SelectType.Station
				else
				{
					if (selected_node != null)
					{
						if (selected_node.ImageIndex > 0)
						{
							// user's node
							parent = (SumNode)selected_node.Parent;
						}
						else
						{
							// group's node
							parent = selected_node;
						}
					}
				}

				// No selection, or a top-level node without a parent, gives -1 as parent id.
				decimal parent_id = (parent == null) ? -1 : parent.m_Id;

				if (tbl.Select("Name='" + dlgn.textBox1.Text + "'").Length == 0)
				{
					// Insert ..
					DbXmlExecutor.Execute("InsertCCGroup", new 
						DbXmlTaskDone(InsertGroupDone), dlgn.textBox1.Text, parent_id);
					break;
				}

				strEdit = dlgn.textBox1.Text;
				setsave = true;
			}
		}

		/// <summary>
		/// Remembered so that InsertGroupDone selects the new group with the same SelectType the
		/// flow began with.
		/// </summary>
		private SelectType m_GroupType;
		private void InsertGroupDone(DbXmlTask task)
		{
			if (task == null)
			{
				return;
			}
			object o = task.GetVar("group", false);
			if (o != null)
			{
				DataRow row = CCGetFirstRow((DbXmlDataRow)o);
				if (row == null)
				{
					return;
				}
				if (m_List != null && (m_List is AssignSummary))
				{
					((AssignSummary)m_List).SelectRow(row, m_GroupType, false);
				}
			}
		}

		/// <summary>
		/// selected_node must not be null, since InsertUserPrepareDone reads its m_Type without a
		/// check; prefixes are read before the dialog opens.
		/// </summary>
		public void InsertUser(SumNode selected_node, SelectType type)
		{
			m_SelectedNode = selected_node;
			m_Type = type;
			m_Accessor.Begin(new WrapperVoidDel(InsertUserPrepareDone));
			m_Accessor.ReadColumns("CCT_PREFIXES", "Id,Name");
			m_Accessor.End();
		}

		private SumNode m_SelectedNode;
		private SelectType m_Type;

		public void InsertUserPrepareDone()
		{
			DbDataTable tbl = m_Accessor.GetTable("CCT_USERS");
			if (tbl == null)
			{
				return;
			}

			AddUser dlg = new AddUser(m_Accessor);
			dlg.textBox1.Text = "";
			dlg.textBox2.Text = "";

			string strEdit = "";
			bool use_def = true;
			bool setsave = false;
			while (true)
			{
				if (dlg.ShowDialog(setsave, ref use_def, strEdit) != DialogResult.OK)
				{
					break;
				}

				SumNode parent = null;
				// A Group node is the parent itself, a User node yields its parent, and any other
				// node type climbs two levels. For example, a node below a user below a group
				// resolves to that group. A null result ends the method.
				switch (m_SelectedNode.m_Type)
				{
					case SummaryType.Group:
						parent = m_SelectedNode;
						break;

					case SummaryType.User:
						parent = (SumNode)m_SelectedNode.Parent;
						break;

					default:
						parent = (SumNode)((SumNode)m_SelectedNode.Parent).Parent;
						break;
				}

				if (parent == null)
				{
					return;
				}
				// User's Host
				string host = (dlg.checkBox17.Checked) ? dlg.textBox18.Text : "";
				// Special Prefix
				string special_prefix = null;
				// special_prefix stays null without a chosen prefix; host above stays empty unless
				// checkBox17 is ticked.
				if (dlg.comboBox1.SelectedItem != null)
				{
					special_prefix = (string)((CCConstComboItem)dlg.comboBox1.SelectedItem).m_Value;
				}
				// Stations
				int amount = 0;
				// The task reads the returned stations by fixed positions, 0 to 5, or 0 to 3 in Sw
				// mode.
				CCStation[] stats = dlg.GetStations(out amount);

				decimal parent_id = parent.m_Id;

				// Apostrophes are doubled so the quoted filter still matches names that contain
				// them; a match re-shows the dialog with the text kept.
				if (tbl.Select("Name='" + dlg.textBox1.Text.Replace("'", "''") + "'").Length == 0)
				{
                    string chargeform = "";
                    chargeform = dlg.textBox2.Text;

                    string AH = "";

                    // In Sw mode only the first four stations are sent and the last two slots get
                    // an empty CCStation; otherwise all six are sent. AH is always an empty
                    // string.
                    if (SwPbx.IsSw())
                    {
                        CCStation ahstat = new CCStation("");
                        DbXmlExecutor.Execute("InsertCCUser", new DbXmlTaskDone(InsertUserDone),
                            dlg.textBox1.Text, parent_id, chargeform, host, special_prefix, AH, 
                            stats[0], stats[1], stats[2], 
                            stats[3], ahstat, ahstat);
                    }
                    else
                    {
                       DbXmlExecutor.Execute("InsertCCUser", new DbXmlTaskDone(InsertUserDone),
                        dlg.textBox1.Text, parent_id, chargeform, host, special_prefix, AH,
                         stats[0], stats[1], stats[2],
                         stats[3], stats[4], stats[5]);
                    
                    }
                    
					break;
				}

				strEdit = dlg.textBox1.Text;
				setsave = true;
			}
		}

		/// <summary>
		/// Reads variable "user" and selects the row as User, but only when m_List is an
		/// AssignSummary.
		/// </summary>
		private void InsertUserDone(DbXmlTask task)
		{
			if (task == null)
			{
				return;
			}

			object o = task.GetVar("user", false);
			if (o != null)
			{
				DataRow row = CCGetFirstRow((DbXmlDataRow)o);
				if (row == null)
				{
					return;
				}

				if (m_List != null && (m_List is AssignSummary))
				{
					((AssignSummary)m_List).SelectRow(row, SelectType.User, false);
				}
			}
		}

		/// <summary>
		/// Builds the combo entries from stack_types, then asks for a name and type and hands the
		/// insert to CCAddDbPort.
		/// </summary>
		public void InsertPort(string text, string port_type, AssignPortTree tree, params  Common.StackType[] stack_types)
		{
			DbDataTable tbl = m_Accessor.GetTable("CCT_PORTS");
			if (tbl == null)
			{
				return;
			}
			m_PortTree = tree;

			// Types
			List<CCAddNameTypeItem> type_items = new List<CCAddNameTypeItem>();
			bool all = false;
			foreach (Common.StackType stack_type in stack_types)
			{
				switch (stack_type)
				{
					// Pri and Bri each add both entries, as do the Sip and Smtp pairs, so passing
					// both members of a pair lists its entries twice.
					case Common.StackType.Pri:
					case Common.StackType.Bri:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_PRI", "Pri"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_BRI", "Bri"));
						break;

					case Common.StackType.Cornet:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_CORNET", "Cornet"));
						break;

					case Common.StackType.Asl:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_ASL", "Asl"));
						break;

					case Common.StackType.Avl:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_AVL", "Avl"));
						break;

					case Common.StackType.Gsm:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_GSM", "Gsm"));
						break;

					case Common.StackType.Aux:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_AUX", "Aux"));
						break;

					case Common.StackType.SipProxy:
					case Common.StackType.SipGateway:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SIP_PROXY", "SipProxy"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SIP_GATEWAY", "SipGateway"));
						break;

					case Common.StackType.Smtp:
					case Common.StackType.Smtpd:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SMTP", "Smtp"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SMTPD", "Smtpd"));
						break;

					case Common.StackType.Soft:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SOFT", "Soft"));
						break;

					case Common.StackType.Smpp:
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SMPP", "Smpp"));
						break;

					// Any other stack type discards what was collected and lists every type,
					// leaving out the first six in Sw mode. all then stops the outer loop.
					default:
						type_items.Clear();
                        if (!SwPbx.IsSw())
                        {
                            type_items.Add(new CCAddNameEnumItem("COMMON_PS_PRI", "Pri"));
                            type_items.Add(new CCAddNameEnumItem("COMMON_PS_BRI", "Bri"));
                            type_items.Add(new CCAddNameEnumItem("COMMON_PS_CORNET", "Cornet"));
                            type_items.Add(new CCAddNameEnumItem("COMMON_PS_ASL", "Asl"));
                            type_items.Add(new CCAddNameEnumItem("COMMON_PS_AVL", "Avl"));
                            type_items.Add(new CCAddNameEnumItem("COMMON_PS_GSM", "Gsm"));
                        }
						// Extra Ports
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SIP_PROXY", "SipProxy"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SIP_GATEWAY", "SipGateway"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SMTP", "Smtp"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SMTPD", "Smtpd"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SOFT", "Soft"));
						type_items.Add(new CCAddNameEnumItem("COMMON_PS_SMPP", "Smpp"));
						all = true;
						break;
				}
				if (all)
				{
					break;
				}
			}

			AddNameType dlg = new AddNameType(type_items, text, "COMMON_TITLE", 0);
			dlg.textBox1.Regexp = "^[^']+$";
			
			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				// Check name only:
				if (CheckName.Check(m_Accessor, "CCT_PORTS", "Name", dlg.textBox1.Text,
					null, null))
				{
					setsave = true;
					strEdit = dlg.textBox1.Text;
					continue;
				}

				// The chosen entry's string is compared with the names of the first 18 StackType
				// values. No match leaves None, and a result equal to 0 ends the flow without
				// inserting.
				string st = ((CCAddNameEnumItem)dlg.comboBox1.SelectedItem).m_Value;
				Common.StackType par_type = Common.StackType.None; 
				for (int i = 0; i < 18; i++)
				{
					if (((Common.StackType)i).ToString() == st)
					{
						par_type = (Common.StackType)i;
						break;
					}
				}
				if (par_type == 0)
				{
					break;
				}

				// CCAddDbPort performs the insert and reports the new virtual address to
				// InsertPortDone.
				CCAddDbPort ap = new CCAddDbPort(m_Accessor);
				ap.InsertPort(dlg.textBox1.Text, port_type, par_type, null, new
					CCAddDbPort.InsertPortDone(InsertPortDone));
				break;
			}
		}

		/// <summary>
		/// Searches only the top two levels of the tree and selects the first Port node whose id
		/// equals virt_addr; anything deeper is not found.
		/// </summary>
		public void InsertPortDone(decimal virt_addr)
		{
			if (m_PortTree == null)
			{
				return;
			}
			
			AssignPortTree atree = m_PortTree;
			// Find new port and place cursor
			foreach (PortTreeItem rpk in atree.m_TreeView.Nodes)
			{
				foreach (PortTreeItem pri in rpk.Nodes)
				{
					if (pri.m_Type == PortTreeType.Port && pri.m_Id == virt_addr)
					{
						atree.m_TreeView.SelectedNode = pri;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Row whose PortTypeId is copied once the read in UpdatePortTypeId completes.
		/// </summary>
		private DataRow m_PortRow;

		// Special update for port type id
		public void UpdatePortTypeId(DataRow row)
		{
			// Rereads the CCT_PORTS row for this row's VirtId, which must hold a decimal for the
			// cast; UpdatePortTypeIdDone then copies the type id.
			m_PortRow = row;
			m_Accessor.Begin(new WrapperVoidDel(UpdatePortTypeIdDone));
			m_Accessor.ReadRows("CCT_PORTS", Convert.ToString((decimal)row["VirtId"]));
			m_Accessor.End();
		}

		// Special update for port type id
		public void UpdatePortTypeIdDone()
		{
			m_Accessor.GetTable("CCT_PORTS");
			// The reread row is found by Id equal to the stored VirtId. Without a match nothing
			// changes; otherwise PortTypeId is copied and EndEdit commits the edit.
			DataRow[] rows = ((DbDataTable)m_Accessor.GetTable("CCT_PORTS")).
				Select("Id = " + m_PortRow["VirtId"]);
			if (rows.Length == 0)
			{
				return;
			}
			rows[0]["PortTypeId"] = m_PortRow["PortTypeId"];
			rows[0].EndEdit();
		}

		/// <summary>
		/// Offers seven fixed router types. Done is the caller's callback and goes straight to the
		/// InsertCCRouter task along with the name, the chosen type value and groupId.
		/// </summary>
		public void InsertRouter(string text,
			string value_column, decimal groupId, 
			DbXmlTaskDone Done)
		{
			DbDataTable tbl = m_Accessor.GetTable("CCT_ROUTERS");
			if (tbl == null)
			{
				return;
			}

			// Types
			List<CCAddNameTypeItem> items = new List<CCAddNameTypeItem>();
			CCAddNameEnumItem item;
			item = new CCAddNameEnumItem("ROUTER_TYPE_CALLED_NUMBER", "CALLED_NUMBER");
			items.Add(item);
			item = new CCAddNameEnumItem("ROUTER_TYPE_CALLING_NUMBER", "CALLING_NUMBER");
			items.Add(item);
			item = new CCAddNameEnumItem("ROUTER_TYPE_CALLED_NUMBER_TYPE", "CALLED_NUMBER_TYPE");
			items.Add(item);
			item = new CCAddNameEnumItem("ROUTER_TYPE_CALLING_NUMBER_TYPE", "CALLING_NUMBER_TYPE");
			items.Add(item);
			item = new CCAddNameEnumItem("ROUTER_TYPE_CALL_TYPE", "CALL_TYPE");
			items.Add(item);
			item = new CCAddNameEnumItem("ROUTER_TYPE_TEXT", "TEXT");
			items.Add(item);
			item = new CCAddNameEnumItem("ROUTER_TYPE_IN_PORT", "IN_PORT");
			items.Add(item);

			AddNameType dlg = new AddNameType(items, text, "COMMON_TITLE", 0);
			dlg.textBox1.Regexp = "^[^']+$";

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				if (CheckName.Check(m_Accessor, "CCT_ROUTERS", "Name", dlg.textBox1.Text,
					null, null))
				{
					strEdit = dlg.textBox1.Text;
					setsave = true;
					continue;
				}

				if (dlg.comboBox1.SelectedItem == null)
				{
					break;
				}

				DbXmlExecutor.Execute("InsertCCRouter", Done, 
					dlg.textBox1.Text, 
					((CCAddNameEnumItem)dlg.comboBox1.SelectedItem).m_Value, 
					groupId);
				break;
			}
		}

		/// <summary>
		/// The dialog takes its caption from the text key in Tag, and names are checked across the
		/// whole CCT_COMPLEX_ROUTERS table. The task gets the name and group id and reports to the
		/// caller's Done; the two methods below follow the same pattern with their own table, tag
		/// and task.
		/// </summary>
		public void InsertComplexRouter(decimal grpId, DbXmlTaskDone Done)
		{
			DbStdName dlg = new DbStdName();
			dlg.Tag = "COMPLEX_ROUTERS_0";

			bool cycle_dlg = true;
			string strEdit = "";
			bool saveit = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(saveit, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				if (CheckName.Check(m_Accessor, "CCT_COMPLEX_ROUTERS", "Name",
					dlg.textBox1.Text, null, null))
				{
					strEdit = dlg.textBox1.Text;
					saveit = true;
					continue;
				}
				DbXmlExecutor.Execute("InsertCCComplexRouter", Done, dlg.textBox1.Text, grpId);
				break;
			}
		}

		public void InsertExtRouter(decimal grpId, DbXmlTaskDone Done)
		{
			DbStdName dlg = new DbStdName();
			dlg.Tag = "EXT_ROUTERS_0";

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				if (CheckName.Check(m_Accessor, "CCT_EXT_ROUTERS", "Name",
					dlg.textBox1.Text, null, null))
				{
					setsave = true;
					strEdit = dlg.textBox1.Text;
					continue;
				}
				DbXmlExecutor.Execute("InsertCCExtRouter", Done, dlg.textBox1.Text, grpId);
				break;
			}
		}

		public void InsertSwitchRouter(decimal grpId, DbXmlTaskDone Done)
		{
			DbStdName dlg = new DbStdName();
			dlg.Tag = "SWITCH_ROUTERS_0";

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				if (CheckName.Check(m_Accessor, "CCT_SWITCH_ROUTERS", "Name",
					dlg.textBox1.Text, null, null))
				{
					setsave = true;
					strEdit = dlg.textBox1.Text;
					continue;
				}
				DbXmlExecutor.Execute("InsertCCSwitchRouter", Done, dlg.textBox1.Text, grpId);
				break;
			}
		}

		/// <summary>
		/// The table comes from router_bas, and the duplicate check is scoped to RouterGroupId, so
		/// one name may occur in different groups. The row is inserted directly with an empty key,
		/// and Done is the callback of that batch.
		/// </summary>
		public void InsertRouterGroup(RouterBas router_bas, 
			decimal grpId, WrapperVoidDel Done)
		{
			DbStdName dlg = new DbStdName();
			dlg.Tag = "GROUPS_0";
			string table = router_bas.GetGroupTable();

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}
				
				if (CheckName.Check(m_Accessor, table, "Name",
					dlg.textBox1.Text, "RouterGroupId", grpId.ToString()))
				{
					setsave = true;
					strEdit = dlg.textBox1.Text;
					continue;
				}

				m_Accessor.Begin(Done);
				m_Accessor.Insert(table, "",
					new DbColFill("Name", dlg.textBox1.Text), 
					new DbColFill("RouterGroupId", grpId));
				m_Accessor.End();
				break;
			}
		}

		/// <summary>
		/// Shared completion for the profile and port type tasks; var names the task variable. A
		/// null task, a missing variable or an empty row set ends silently. A DbAssignListBox is
		/// selected through DbAssignEnum, an AssignPortTree through SelectPortType, and other
		/// controls get nothing.
		/// </summary>
		private void InsertXmlDone(DbXmlTask task, string var)
		{
			object o = null;
			if (task != null)
			{
				o = task.GetVar(var, false);
			}
			if (o != null)
			{
				DataRow row = CCGetFirstRow((DbXmlDataRow)o);
				if (row == null)
				{
					return;
				}

				if (m_List != null)
				{
					if (m_List is DbAssignListBox)
					{
						((DbAssignEnum)m_List).SelectRow(row);
					}
					else if (m_List is AssignPortTree)
					{
						((AssignPortTree)m_List).SelectPortType(row);
					}
				}
			}
		}

		#region Static Helpers
		// One method for check on null
		public static DataRow CCGetFirstRow(DbXmlDataRow rows)
		{
			// Returns null for a null argument or a Length below 1 (compared as decimal), so
			// callers test a single result.
			if (rows == null)
			{
				return null;
			}
			if (rows.Length < new decimal(1.0))
			{
				return null;
			}
			return rows.GetRow(0);
		}
		#endregion

		#region ++ New Scheme Routers
		/// <summary>
		/// Connector names are checked across the whole CCT_CONNECTORS table, and the task reports
		/// to the caller's Done.
		/// </summary>
		public void InsertConnector(DbXmlTaskDone Done)
		{
			DbStdName dlg = new DbStdName();
			dlg.Tag = "CONNECTORS_0";

			bool cycle_dlg = true;
			string strEdit = "";
			bool setsave = false;
			while (cycle_dlg)
			{
				if (dlg.ShowDialog(setsave, strEdit) != DialogResult.OK)
				{
					break;
				}

				if (CheckName.Check(m_Accessor, "CCT_CONNECTORS", "Name",
					dlg.textBox1.Text, null, null))
				{
					strEdit = dlg.textBox1.Text;
					setsave = true;
					continue;
				}

				DbXmlExecutor.Execute("InsertCCConnector", Done, dlg.textBox1.Text);
				break;
			}
		}

		/// <summary>
		/// The loop runs while the dialog returns OK, and a null view ends the method after the
		/// first OK. The name, with apostrophes doubled, is checked against the view's whole table.
		/// A new name runs copy_func with the source id and that name. A clash sets setsave, but
		/// the text passed back is null.
		/// </summary>
		public void CCCopyObject(DataView view, decimal id, string caption_tag, string text_tag, 
			string copy_func, DbXmlTaskDone task_done)
		{
			DbStdName dlg = new DbStdName();
			bool setsave = false;

			while (dlg.ShowDialog(setsave, null, caption_tag, text_tag) == DialogResult.OK)
			{
				if (view == null)
				{
					return;
				}
				if (view.Table.Select(String.Format("Name='{0}'", dlg.textBox1.Text.Replace("'", "''"))).Length == 0)
				{
					DbXmlExecutor.Execute(copy_func, task_done, id, 
						dlg.textBox1.Text);
					break;
				}
				setsave = true;
			}
		}
		#endregion
	}
}
