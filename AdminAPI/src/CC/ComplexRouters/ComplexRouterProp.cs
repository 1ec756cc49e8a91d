/*
 * Edits one complex router and its ordered list of routing records in a WinForms view built on
 * DbBasicView. Init registers the router, licence, record and lookup data sources keyed by the
 * RouterId parameter. It also binds the header controls and two checked-list sections, m_Cmp for
 * comparisons and m_Change for changes, and binds the records grid. AssignTable rebuilds the grid
 * columns from the items checked in those two sections, then appends destination and time
 * condition columns, and sets the three coloured section ranges. A timer polls the public
 * m_ModalAction field and opens the matching editor for the selected row, passing the row and
 * section through m_ActRoutSelect and m_ActSection. Column widths are read and stored through
 * m_Cfg, which arrives by the LoadCustomConfig event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.CC.Common;
using Utils = AdminAPI.CC.Common.Utils;
using AdminAPI.CC.Delete;
using AdminAPI.CC.Address;
using AdminAPI.CC.Destination;
using AdminAPI.CC.Routers;
using AdminAPI.CC.Stations;

namespace AdminAPI.CC.ComplexRouters
{
    public class ComplexRouterProp : DbBasicView
    {
        /// <summary>
        /// Handles returned by AddNeededPar in Init, one for each registered data source; they are
        /// passed on to the assigns, fillers and delete calls rather than read as numbers here.
        /// </summary>
        public int						m_Routers;
        public int						m_RoutersLic;
        public int						m_RoutersRecs;
        /// <summary>
        /// Handle from CCDest.AddParams, shared by the default destination combos and the
        /// destination columns of the grid.
        /// </summary>
        public int						m_DestPar;
        /// <summary>
        /// Progress tones from SW_PROGRESS, used only by the CALLED_TONE change column.
        /// </summary>
        public int						m_Progress;
        public int						m_Ports;
        public int						m_Groups;
        public int						m_Stations;
        public int						m_PortTypes;
        public int						m_StationTypes;
        public int						m_Users;
        /// <summary>
        /// Pending editor request, polled by timer1_Tick; any value other than None opens an editor
        /// once a grid row is selected, and the tick resets it to None afterwards.
        /// </summary>
        public ComplexRouterInfoType	m_ModalAction = ComplexRouterInfoType.None;

        /// <summary>
        /// Binding of fastDataGrid1 to the router records, created in Init; AssignTable clears and
        /// refills its Items.
        /// </summary>
        public DbAssignFastDataGrid		m_Grid = null;
        
        /// <summary>
        /// Comparison section bound to checkedListBox2; its checked entries become the section 0
        /// columns in AssignTable.
        /// </summary>
        private ComplexRouterAssignChecked			m_Cmp = null;
        /// <summary>
        /// Change section bound to checkedListBox1; its checked entries become the section 1
        /// columns.
        /// </summary>
        private ComplexRouterAssignChecked			m_Change = null;
        /// <summary>
        /// Grid search, created on the first Find or Find next and then reused so that Find next
        /// continues the same search.
        /// </summary>
        private FindString							m_Find = null;
        /// <summary>
        /// Formatted select for the row whose change or comparison dialog was last opened; null
        /// until one has been opened.
        /// </summary>
        private string								m_ActRoutSelect = null;
        private ComplexRouterAssignChecked			m_ActSection = null;
        /// <summary>
        /// Null until the LoadCustomConfig handler stores it; ColumnWidthChanged checks for null,
        /// AssignTable does not.
        /// </summary>
        public ComplexRouterCfg						m_Cfg = null;
        
        /// <summary>
        /// Router's phone book group; its handler enables or disables m_ComboPhoneBookType.
        /// </summary>
        private DbAssignComboBox					m_ComboPhoneBook = null;
        private DbAssignComboBox					m_ComboPhoneBookType = null;
        
        /// <summary>
        /// Read only by AssignTable, so a change made through SetShowComments shows after the next
        /// rebuild.
        /// </summary>
        private bool								m_ShowComments = false;
        
        /// <summary>
        /// Source row of Add copy of row, kept between the menu click and the CopyRow callback.
        /// </summary>
        private DataRow								m_SelRow = null;

        #region Windows
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox2;
        private Label label7;
        private Label label8;
        private ComboBox comboBoxId;
        private ComboBox comboBoxType;
        private Panel panel1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem odebratVšeToolStripMenuItem;
        private ToolStripMenuItem vložitToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem najítToolStripMenuItem;
        private ToolStripMenuItem najítDalšíToolStripMenuItem;
        private Button button2;
        private Button button1;
        private ToolStripMenuItem vložitZaVybranyToolStripMenuItem;
        private GroupBox groupBox1;
        private Timer timer1;
        private GroupBox groupBox3;
        private CheckedListBox checkedListBox1;
        private Button button3;
        private Button button4;
        private CheckedListBox checkedListBox2;
        private Button button5;
        private Button button6;
        private CheckBox checkBox4;
        private CheckBox checkBox7;
        private Button button14;
        private Button button13;
        private Panel panel3;
        private FastDataGrid fastDataGrid1;
        private ToolStripMenuItem přidatKopiiŘádkuToolStripMenuItem;
        private CheckBox checkBox1;
        private ToolStripMenuItem kopirujDoToolStripMenuItem;
        private GroupBox groupBox6;
        private Label label1;
        private ComboBox comboBox1;
        private CheckBox checkBox2;
        private Label label19;
        private Label label20;
        private ComboBox comboBox16;
        private Panel panel2;
        private CheckBox checkBox3;
        private GroupBox groupBox4;
        private Label label2;
        #endregion

        // Constructor
        public ComplexRouterProp()
        {
            // Creates the controls and the LoadCustomConfig subscription that the custom config
            // registered below reaches this view through.
            InitializeComponent();
            
            // Registers ComplexRouterCfg as this view's custom config type; the loaded instance
            // comes back through ComplexRouterProp_LoadCustomConfig and is kept in m_Cfg.
            base.AddCustomConfig(typeof(ComplexRouterCfg), true);
            // Column widths are kept through m_Cfg (see ColumnWidthChanged and ItemSetWidth).
            m_IgnoreFastDataGridsConfig = true;
        }
        
        // Init
        public override void Init()
        {
        	// The router and its licence row are selected by the RouterId parameter. The lookup
        	// tables list the columns the fillers read later, for example Contact_pInfo and
        	// InternalNumber for the combined station and user entries in AssignCmpInt.
        	m_Routers = AddNeededPar("CCT_COMPLEX_ROUTERS", "Par(RouterId)", "");
        	m_RoutersLic = AddNeededPar("CCT_COMPLEX_ROUTERS_LIC", "Par(RouterId)", "");
        	// Records of this router only, ordered by Priority.
        	m_RoutersRecs = AddNeededPar("CCT_COMPLEX_ROUTERS_RECORDS", "", "", "ComplexRouterId=Par(RouterId)", "Priority");
        	m_Ports = AddNeededPar("CCT_PORTS", "", "Name");
        	m_Groups = AddNeededPar("CCT_GROUPS", "", "Name");
        	m_Stations = AddNeededPar("CCT_STATIONS", "", "Name,Contact_pInfo");
        	m_PortTypes = AddNeededPar("CCT_PORT_TYPES", "", "Name");
        	m_StationTypes = AddNeededPar("CCT_STATION_TYPES", "", "Name");
        	m_Users = AddNeededPar("CCT_USERS", "", "Name,InternalNumber");
        	m_Progress = AddNeededPar("SW_PROGRESS", "", "Name", "", "Name");
        	m_DestPar = CCDest.AddParams(this);

        	SetVisiblePar("RouterId");
        	
        	// A request left over from an earlier load is dropped before polling starts on the
        	// next line.
        	m_ModalAction = ComplexRouterInfoType.None;
        	timer1.Enabled = true;
        	
        	// Binds the type and id combos to the router's DefaultDest column through the same
        	// m_DestPar handle the grid's destination columns use.
        	new CCAssignDest(this, comboBoxType, label8, comboBoxId, label7, null, m_DestPar, m_Routers, "DefaultDest", 16165305343UL);
        	
			// Both sections are of the same type and differ in their controls and the last
			// argument, true here and false for m_Change. They are kept in fields because
			// AssignTable and timer1_Tick read them.
			m_Cmp = new ComplexRouterAssignChecked(this, checkedListBox2, button4, button3, checkBox7, button13, m_Routers, true);
			AddAssign(m_Cmp);
			// Given the same up and down buttons, context menu and checkBox1 that this view also
			// handles directly.
			AddAssign(new AssignComplexAdditional(this, m_Routers, button1, button2, contextMenuStrip1, checkBox1));
			m_Change = new ComplexRouterAssignChecked(this, checkedListBox1, button6, button5, checkBox4, button14, m_Routers, false);
			AddAssign(m_Change);
			AddAssign(new CCAssignLicence(this, null, label2, m_RoutersLic, "ROUTING", null));
			
			// Rows are kept in Priority order and user sorting is turned off. The row order is the
			// rule order, changed only with the up and down buttons.
			m_Grid = Assign(fastDataGrid1, null, m_RoutersRecs);
			m_Grid.m_Grid.AllowSort = false;
			m_Grid.Order = "Priority";
			
			// Sections are shown first. Setting checkBox1 from the saved preference below raises
			// CheckedChanged, which hides them again if needed.
			fastDataGrid1.SectionsVisible = true;
        	
			// Group combo: -1 is the disabled entry, followed by every row of CCT_GROUPS by Id and
			// Name.
			m_ComboPhoneBook = new DbAssignComboBox(this, comboBox16, label20, m_Routers, "PhoneBookGroup");
			m_ComboPhoneBook.AddConstFiller(-1m, "COMMON_DISABLED", true);
			m_ComboPhoneBook.AddParFiller(m_Groups, "Id", "Name");
			// Subscribed before the assigns are added, so the enable state of the type combo
			// follows the first value loaded as well as later changes.
			m_ComboPhoneBook.ValueChanged += new WrapperObjectDel(m_ComboPhoneBook_ValueChanged);
			
			m_ComboPhoneBookType = new DbAssignComboBox(this, comboBox1, label1, m_Routers, "PhoneBookType");
			m_ComboPhoneBookType.AddEnumFiller(null, "COMPLEX_ROUTER_PB_TYPE_");
			AddAssign(m_ComboPhoneBookType);
			// The group is filled after the type combo exists, which its ValueChanged enables.
			AddAssign(m_ComboPhoneBook);
			
			// Both check boxes write straight to flag columns of the router row.
			Assign(checkBox2, label19, m_Routers, "Flags_INSERT_STATION_NAME");
			Assign(checkBox3, null, m_Routers, "Flags_SHOW_COMMENTS");
			
			checkBox1.Checked = AdminMain.m_UserPref.m_ComplexRoutersHideSections;
			
			// The condition Id<>Par(RouterId) leaves the router being edited out of the copy
			// targets offered under kopirujDoToolStripMenuItem.
			new CopyRouterRecs(this, m_Grid, "CCT_COMPLEX_ROUTERS", "CCT_COMPLEX_ROUTERS_RECORDS",
								"Name", "Id<>Par(RouterId)", "Priority", kopirujDoToolStripMenuItem);
        }
        
        /// <summary>
        /// A null value resets the combo to -1, which is the disabled entry. Values are decimals
        /// because the fillers use decimal constants. The type combo is enabled only when a group
        /// is chosen.
        /// </summary>
        void m_ComboPhoneBook_ValueChanged(object val)
        {
        	if(val == null)
        	{
        		m_ComboPhoneBook.SelectValue(-1m);
        		return;
        	}
        	
        	// Example: picking a group with Id 5 enables the type combo; picking the disabled
        	// entry, -1, disables it again.
        	m_ComboPhoneBookType.Enabled = (decimal)val != -1;
        }
        
        /// <summary>
        /// Adds a comparison combo that refers to a row of table par by Id. -1 means no comparison.
        /// With number set, entries read "Name (number)", for example "Name (Contact_pInfo)" for
        /// stations.
        /// </summary>
        void AssignCmpInt(int par, string text, string column, string number)
        {
        	// Every comparison combo starts with -1 for no comparison, so a rule can leave this
        	// field unchecked.
        	DbFastDataGridComboBox box = new DbFastDataGridComboBox(m_Grid);
        	box.AddConstFiller(-1m, "COMMON_NONE", true);
        	if(number == null)
        		box.AddParFiller(par, "Name", "Id");
        	else
        		box.AddParCombinedFiller(par, "Id", "{0} ({1})", "Name," + number);

        	// text names both the header and the width key, for example PORT gives header
        	// COMPLEX_ROUTERS_CMP_PORT and width key CMP_PORT with a default of 150.
        	box.HeaderText = "COMPLEX_ROUTERS_CMP_" + text;
			box.ColumnName = column;
        	m_Cfg.ItemSetWidth(box, "CMP_" + text, 150);
			// The same colour as Sections[0], so comparison columns match their section header.
			box.BackColor = Color.FromArgb(153, 204, 255);
			
			// Items are appended, so the order of calls in AssignTable is the column order.
			m_Grid.m_Grid.Items.Add(box);
        }
        
        /// <summary>
        /// Adds a change text column followed by its info item. The info item has no section,
        /// unlike the header info items built from m_Cmp or m_Change.
        /// </summary>
        void AssignChangeStr(string sel, string column, ComplexRouterInfoType type)
        {
        	FastDataGridItem item = new FastDataGridItem();
        	item.HeaderText = "COMPLEX_ROUTERS_CHANGE_" + sel;
			item.ColumnName = column;
        	m_Cfg.ItemSetWidth(item, "CHANGE_" + sel, 150);
			item.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
			
			m_Grid.m_Grid.Items.Add(item);
			
        	// timer1_Tick maps each type passed here back to the same column, for example
        	// CalledFormat to pChangeCalledInfo, so the two lists must be kept in step when a
        	// format column is added.
        	ComplexRouterInfo info = new ComplexRouterInfo(this, type, null);
			m_Grid.m_Grid.Items.Add(info);
        }
        
        /// <summary>
        /// Adds a change column with the three-state flag values.
        /// </summary>
        void AssignChangeFlag(string sel, string column)
        {
        	DbFastDataGridComboBox box = new DbFastDataGridComboBox(m_Grid);
        	box.HeaderText = "COMPLEX_ROUTERS_CHANGE_" + sel;
			// Values come from the three-state flag enum, each shown with a COMPLEX_ROUTERS_FLAG_
			// text key.
			box.AddConstFillersFromEnum("CC_THREE_STATE_FLAG_ENUM", true, "COMPLEX_ROUTERS_FLAG_");
			box.ColumnName = column;
        	// Flag columns default to 100, narrower than the 150 of text and combo columns.
        	m_Cfg.ItemSetWidth(box, "CHANGE_" + sel, 100);
			box.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
			
			m_Grid.m_Grid.Items.Add(box);
        }

        /// <summary>
        /// Only stores the flag; the comment column appears or disappears at the next AssignTable.
        /// </summary>
        public void SetShowComments(bool val)
        {
        	m_ShowComments = val;
        }
        
		/// <summary>
		/// Rebuilds every grid column from the items checked in m_Cmp and m_Change. Item order sets
		/// the sections: comparison columns go in section 0, change columns in section 1, and
		/// destination columns in section 2. Each section's EndIndex equals the next one's
		/// StartIndex. m_Cfg must already be loaded, because it is used here without a null check.
		/// </summary>
		public void AssignTable()
		{
			// The whole column list is rebuilt on each call, including the destination and time
			// condition columns added at the end.
			m_Grid.m_Grid.Items.Clear();
			
			// When the section reports an info type, its info item is the first column of the
			// comparison block.
			ComplexRouterInfoType type = m_Cmp.GetInfoType();
			if(type != ComplexRouterInfoType.None)
				m_Grid.m_Grid.Items.Add(new ComplexRouterInfo(this, type, m_Cmp));

			// These colours match the BackColor given to the items of each block, so a column and
			// its section header share a colour.
			fastDataGrid1.Sections[0].Color = Color.FromArgb(153, 204, 255);
			fastDataGrid1.Sections[1].Color = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
			fastDataGrid1.Sections[2].Color = SystemColors.Window;
			
			if(m_ShowComments)
			{
				FastDataGridItem userComment = new FastDataGridItem();
				userComment.HeaderText = "ROUTERS_38";
				userComment.ColumnName = "pUserComment";
				m_Cfg.ItemSetWidth(userComment, "USER_COMMENT", 150);
				m_Grid.m_Grid.Items.Add(userComment);
			}
			
			int	count;
			
			// GetColumn(i) is read for i from 0 to count - 1, so column order follows the order
			// the section reports.
			count = m_Cmp.GetColumnCount();
			for(int i = 0; i < count; i++)
			{
				string cmpName = m_Cmp.GetColumn(i);
				// Null names are skipped, and names not listed in the switch add no column.
				if(cmpName == null)
					continue;
				switch(cmpName)
				{
				case "PORT":
					AssignCmpInt(m_Ports, cmpName, "CmpPort", null);
					break;
				case "GROUP":
					AssignCmpInt(m_Groups, cmpName, "CmpGroup", null);
					break;
				case "STATION":
					AssignCmpInt(m_Stations, cmpName, "CmpStation", "Contact_pInfo");
					break;
				case "PORT_TYPE":
					AssignCmpInt(m_PortTypes, cmpName, "CmpPortType", null);
					break;
				case "STATION_TYPE":
					AssignCmpInt(m_StationTypes, cmpName, "CmpStationType", null);
					break;
				case "USER":
					AssignCmpInt(m_Users, cmpName, "CmpUser", "InternalNumber");
					break;
				case "CALLED_PREFIX":
				case "CALLING_PREFIX":
				case "FACILITY_PREFIX":
				case "REDIRECT_PREFIX":
					// Example: CALLED_PREFIX gives header COMPLEX_ROUTERS_CMP_CALLED_PREFIX,
					// column pCmpCalledPrefix and info type CalledPrefix, which timer1_Tick maps
					// back to pCmpCalledPrefix. type is reused here; it is set again from m_Change
					// before the change block reads it.
					string prefixColumn;
					if(cmpName == "CALLED_PREFIX")
					{
						type = ComplexRouterInfoType.CalledPrefix;
						prefixColumn = "pCmpCalledPrefix";
					}
					else if(cmpName == "CALLING_PREFIX")
					{
						type = ComplexRouterInfoType.CallingPrefix;
						prefixColumn = "pCmpCallingPrefix";
					}
					else if(cmpName == "FACILITY_PREFIX")
					{
						type = ComplexRouterInfoType.FacilityPrefix;
						prefixColumn = "pCmpFacilityPrefix";
					}
					else
					{
						type = ComplexRouterInfoType.RedirectPrefix;
						prefixColumn = "pCmpRedirectPrefix";
					}
					FastDataGridItem itemPrefix = new FastDataGridItem();
					itemPrefix.HeaderText = "COMPLEX_ROUTERS_CMP_" + cmpName;
					itemPrefix.ColumnName = prefixColumn;
		        	m_Cfg.ItemSetWidth(itemPrefix, "CMP_" + cmpName, 150);
		        	m_Grid.m_Grid.Items.Add(itemPrefix);
					itemPrefix.BackColor = Color.FromArgb(153, 204, 255);

					ComplexRouterInfo info = new ComplexRouterInfo(this, type, null);
					m_Grid.m_Grid.Items.Add(info);
					break;
				case "CALLED_SCHEME":
				case "CALLING_SCHEME":
				case "FACILITY_SCHEME":
				case "REDIRECT_SCHEME":
					string cmpScheme;
					if(cmpName == "CALLED_SCHEME")
						cmpScheme = "Called";
					else if(cmpName == "CALLING_SCHEME")
						cmpScheme = "Calling";
					else if(cmpName == "FACILITY_SCHEME")
						cmpScheme = "Facility";
					else
						cmpScheme = "Redirect";
					// Example: CALLING_SCHEME gives columns CmpCallingScheme and
					// CmpCallingSubType, with width keys CMP_CALLING_SCHEME_SCHEME and
					// CMP_CALLING_SCHEME_TYPE, both defaulting to 120.
					CCAddress address = new CCAddress();
					// AddToFastDataGrid appends two items, scheme then sub-type, at the end of the
					// list. That is why Count - 2 and Count - 1 address them below.
					address.AddToFastDataGrid(m_Grid, m_Grid.m_Grid.Items.Count,
									7u,
									"COMPLEX_ROUTERS_SCHEME_" + cmpName,
									"COMPLEX_ROUTERS_PH_TYPE_" + cmpName,
									"", "Cmp" + cmpScheme + "Scheme",
									"Cmp" + cmpScheme + "SubType",
									"", "COMMON_NONE", "COMMON_NONE",
									"", uint.MaxValue, "", "");
					m_Cfg.ItemSetWidth(m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 2], "CMP_" + cmpName + "_SCHEME", 120);
					m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 2].BackColor = Color.FromArgb(153, 204, 255);
					m_Cfg.ItemSetWidth(m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1], "CMP_" + cmpName + "_TYPE", 120);
					m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1].BackColor = Color.FromArgb(153, 204, 255);
					break;
				case "CALL_TYPE":
					DbFastDataGridComboBox combo = new DbFastDataGridComboBox(m_Grid);
					combo.AddConstFiller(-1m, "COMMON_NONE", true);
					// -1 comes first as no comparison, then one entry for each CP_CALL_TYPE value.
					combo.AddConstFillersFromEnumValue("CP_CALL_TYPE", true, "CP_CALL_TYPE_");
					combo.HeaderText = "COMPLEX_ROUTERS_CMP_CALL_TYPE";
					combo.ColumnName = "CmpCallType";
		        	m_Cfg.ItemSetWidth(combo, "CMP_" + cmpName, 150);
					combo.BackColor = Color.FromArgb(153, 204, 255);
					
					m_Grid.m_Grid.Items.Add(combo);
					break;
				case "TEXT":
					FastDataGridItem itemText = new FastDataGridItem();
					itemText.HeaderText = "COMPLEX_ROUTERS_CMP_TEXT";
					itemText.ColumnName = "pCmpText";
		        	m_Cfg.ItemSetWidth(itemText, "CMP_" + cmpName, 150);
					itemText.BackColor = Color.FromArgb(153, 204, 255);
					m_Grid.m_Grid.Items.Add(itemText);

					// TextPrefix is mapped by timer1_Tick to pCmpText, the column just added.
					ComplexRouterInfo infoText = new ComplexRouterInfo(this, ComplexRouterInfoType.TextPrefix, null);
					m_Grid.m_Grid.Items.Add(infoText);
					break;
				}
			}
			
			// With comments shown, section 0 begins at index 1. It runs to the current item count,
			// and the last item gets the bold separator line.
			fastDataGrid1.Sections[0].StartIndex = m_ShowComments ? 1 : 0;
			// Example: with no comments, no info item and PORT and GROUP checked, Count is 2, so
			// section 0 covers indices 0 to 2 and section 1 starts at 2, with GROUP drawn with the
			// bold line.
			if(m_Grid.m_Grid.Items.Count > 0)
			{
				m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1].BoldLine = true;
				fastDataGrid1.Sections[0].EndIndex = m_Grid.m_Grid.Items.Count;
				fastDataGrid1.Sections[1].StartIndex = m_Grid.m_Grid.Items.Count;
			}
			else
			{
				// With no items, both boundaries stay at 0, so section 0 is empty instead of using
				// a stale range.
				fastDataGrid1.Sections[0].EndIndex = 0;
				fastDataGrid1.Sections[1].StartIndex = 0;
			}
			
			// The change block mirrors the comparison block: an optional info item for the whole
			// section, then one or more items for each checked entry.
			type = m_Change.GetInfoType();
			if(type != ComplexRouterInfoType.None)
				m_Grid.m_Grid.Items.Add(new ComplexRouterInfo(this, type, m_Change));

			count = m_Change.GetColumnCount();
			for(int i = 0; i < count; i++)
			{
				string cmpName = m_Change.GetColumn(i);
				if(cmpName == null)
					continue;
				switch(cmpName)
				{
				case "CALLED_FORMAT":
					AssignChangeStr(cmpName, "pChangeCalledInfo", ComplexRouterInfoType.CalledFormat);
					break;
				case "CALLING_FORMAT":
					AssignChangeStr(cmpName, "pChangeCallingInfo", ComplexRouterInfoType.CallingFormat);
					break;
				case "TEXT":
					AssignChangeStr(cmpName, "pChangeText", ComplexRouterInfoType.TextFormat);
					break;
				case "NAME":
					AssignChangeStr(cmpName, "pChangeName", ComplexRouterInfoType.NameFormat);
					break;
				case "FACILITY_FORMAT":
					AssignChangeStr(cmpName, "pChangeFacilityInfo", ComplexRouterInfoType.FacilityFormat);
					break;
				case "REDIRECT_FORMAT":
					AssignChangeStr(cmpName, "pChangeRedirectInfo", ComplexRouterInfoType.RedirectFormat);
					break;
				case "FACILITY":
					AssignChangeFlag(cmpName, "Flags_FACILITY");
					break;
				case "REDIRECTING":
					AssignChangeFlag(cmpName, "Flags_REDIRECTING");
					break;
				case "NEXT_NUMBERS":
					AssignChangeFlag(cmpName, "Flags_NEXT_NUMBERS");
					break;
				case "QUEUE_FIRST":
					AssignChangeFlag(cmpName, "Flags_QUEUE_FIRST");
					break;
				case "MARK_MONITOR":
					AssignChangeFlag(cmpName, "Flags_MARK_MONITOR");
					break;
				case "PROGRESS_END":
					// One PROGRESS_END entry becomes two flag columns, ENDB and ENDW.
					AssignChangeFlag("PROGRESS_ENDB", "Flags_PROGRESS_ENDB");
					AssignChangeFlag("PROGRESS_ENDW", "Flags_PROGRESS_ENDW");
					break;
				// Same pair as the comparison schemes, on the Change columns, for example
				// ChangeCallingScheme and ChangeCallingSubType with width keys
				// CHANGE_CALLING_SCHEME_SCHEME and CHANGE_CALLING_SCHEME_TYPE.
				case "CALLED_SCHEME":
				case "CALLING_SCHEME":
				case "FACILITY_SCHEME":
				case "REDIRECT_SCHEME":
					string changeScheme;
					if(cmpName == "CALLED_SCHEME")
						changeScheme = "Called";
					else if(cmpName == "CALLING_SCHEME")
						changeScheme = "Calling";
					else if(cmpName == "FACILITY_SCHEME")
						changeScheme = "Facility";
					else
						changeScheme = "Redirect";
					CCAddress address = new CCAddress();
					address.AddToFastDataGrid(m_Grid, m_Grid.m_Grid.Items.Count,
									7u,
									"COMPLEX_ROUTERS_SCHEME_" + cmpName,
									"COMPLEX_ROUTERS_PH_TYPE_" + cmpName,
									"", "Change" + changeScheme + "Scheme",
									"Change" + changeScheme + "SubType",
									"", "COMMON_NONE", "COMMON_NONE",
									"", uint.MaxValue, "", "");
					// The scheme and sub-type pair is again addressed from the end of the list.
					if(m_Grid.m_Grid.Items.Count >= 2)
					{
						m_Cfg.ItemSetWidth(m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 2], "CHANGE_" + cmpName + "_SCHEME", 120);
						m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 2].BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
						m_Cfg.ItemSetWidth(m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1], "CHANGE_" + cmpName + "_TYPE", 120);
						m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1].BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
					}
					break;
				// One entry becomes three combos, numbering plan, screening and presentation; in
				// each, -1 means the attribute is left unchanged.
				case "CALLING_ATTRS":
					DbFastDataGridComboBox combo = new DbFastDataGridComboBox(m_Grid);
					combo.AddConstFiller(-1m, "COMPLEX_ROUTERS_FLAG_NO_CHANGE", true);
					combo.AddConstFillersFromEnumValue("CP_NUMBERING_PLAN", true, "ADDRESS_ATTR_");
					combo.HeaderText = "COMPLEX_ROUTERS_" + cmpName + "_NUMBERING_PLAN";
					combo.ColumnName = "ChangeCallingNumPlan";
					combo.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
					// All three CALLING_ATTRS columns use the same width key
					// "CHANGE_CALLING_ATTRS".
					m_Cfg.ItemSetWidth(combo, "CHANGE_" + cmpName, 150);
					
					m_Grid.m_Grid.Items.Add(combo);

					combo = new DbFastDataGridComboBox(m_Grid);
					combo.AddConstFiller(-1m, "COMPLEX_ROUTERS_FLAG_NO_CHANGE", true);
					combo.AddConstFillersFromEnumValue("CP_SCREENING_IND", true, "ADDRESS_ATTR_");
					combo.HeaderText = "COMPLEX_ROUTERS_" + cmpName + "_SCREENING";
					combo.ColumnName = "ChangeCallingScreening";
					combo.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
					m_Cfg.ItemSetWidth(combo, "CHANGE_" + cmpName, 150);
					
					m_Grid.m_Grid.Items.Add(combo);

					combo = new DbFastDataGridComboBox(m_Grid);
					combo.AddConstFiller(-1m, "COMPLEX_ROUTERS_FLAG_NO_CHANGE", true);
					combo.AddConstFillersFromEnumValue("CP_PRESENTATION_IND", true, "ADDRESS_ATTR_");
					combo.HeaderText = "COMPLEX_ROUTERS_" + cmpName + "_PRESENTATION";
					combo.ColumnName = "ChangeCallingPresentation";
					combo.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
					m_Cfg.ItemSetWidth(combo, "CHANGE_" + cmpName, 150);
					
					m_Grid.m_Grid.Items.Add(combo);
					break;
				// combo is the variable declared in the CALLING_ATTRS case; a switch block is one
				// scope in C#, so it is assigned here rather than declared again. The header text
				// is shared with the comparison call type column.
				case "CALL_TYPE":
					combo = new DbFastDataGridComboBox(m_Grid);
					combo.AddConstFiller(-1m, "COMMON_NONE", true);
					combo.AddConstFillersFromEnumValue("CP_CALL_TYPE", true, "CP_CALL_TYPE_");
					combo.HeaderText = "COMPLEX_ROUTERS_CMP_CALL_TYPE";
					combo.ColumnName = "ChangeCallType";
					combo.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
					m_Cfg.ItemSetWidth(combo, "CHANGE_" + cmpName, 150);
					
					m_Grid.m_Grid.Items.Add(combo);
					break;
				case "CALLED_TONE":
					combo = new DbFastDataGridComboBox(m_Grid);
					combo.AddConstFiller(-1m, "COMMON_NONE", true);
					// Entries are the rows of SW_PROGRESS by Name and Id, after -1 for none.
					combo.AddParFiller(m_Progress, "Name", "Id");
					combo.HeaderText = "COMPLEX_ROUTERS_CHANGE_CALLED_TONE";
					combo.ColumnName = "ChangeCalledTone";
					combo.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
					m_Cfg.ItemSetWidth(combo, "CHANGE_" + cmpName, 150);
					
					m_Grid.m_Grid.Items.Add(combo);
					break;
				}
			}
			
			// Continuing the example: with CALLED_FORMAT checked, a text column and its info item
			// follow at 2 and 3, so Count is 4, section 1 covers 2 to 4 and section 2 starts at 4.
			if(m_Grid.m_Grid.Items.Count > 0)
			{
				m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1].BoldLine = true;
				fastDataGrid1.Sections[1].EndIndex = m_Grid.m_Grid.Items.Count;
				fastDataGrid1.Sections[2].StartIndex = m_Grid.m_Grid.Items.Count;
			}
			else
			{
				fastDataGrid1.Sections[1].EndIndex = 0;
				fastDataGrid1.Sections[2].StartIndex = 0;
			}
			
			// The destination adds a type item and an id item at the end. Their widths are set
			// through Count - 2 and Count - 1.
			CCDest.AddToFastDataGrid(m_Grid, m_Grid.m_Grid.Items.Count,
									16433740799UL, m_DestPar,
									"DEST_TYPE", "DEST_ID", "Dest");
			// Continuing the example: the destination type and id items sit at 4 and 5, so section
			// 2 ends at 6, and the time condition column lands at index 6.
			m_Cfg.ItemSetWidth(m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 2], "DEST_TYPE", 130);
			m_Cfg.ItemSetWidth(m_Grid.m_Grid.Items[m_Grid.m_Grid.Items.Count - 1], "DEST_ID", 130);
			
			// Section 2 is closed before the time condition is added, so the time condition column
			// lies outside every section.
			fastDataGrid1.Sections[2].EndIndex = m_Grid.m_Grid.Items.Count;

			// The time condition column is reached through tc.GetItem() for its width, not by
			// index.
			AssignTimeCond tc = new AssignTimeCond(this, m_Grid, "TimeCond", 130);
			m_Cfg.ItemSetWidth(tc.GetItem(), "TIME_COND", 130);
		}
		
		void addToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The new record takes ComplexRouterId from the RouterId parameter, with Priority
			// given as the order column.
			m_Grid.AddChild("CCT_COMPLEX_ROUTERS_RECORDS", "", "ComplexRouterId", "Par(RouterId)", "Priority", -1);
		}

		void removeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Removal is scoped by the RouterId parameter and the Routers_ParentTabId column, the
			// same column RemoveAll uses below.
			m_Grid.Remove("CCT_COMPLEX_ROUTERS_RECORDS", "Par(RouterId)", "Par(RouterId),0",
								"Routers_ParentTabId", "Priority");
		}

		void odebratVšeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Confirmation comes first. Without a RouterId from the parent, nothing is deleted.
			if(!Utils.ConfirmDeleteDialog(this, m_RoutersRecs))
				return;
			
			CCDeleteDb del = new CCDeleteDb(base.Accessor);
			
			if(GetProvidedParFromParent("RouterId") == null)
				return;
			
			// Removes every record of m_RoutersRecs tied to this router through
			// Routers_ParentTabId.
			del.RemoveAll(this, m_RoutersRecs, "Routers_ParentTabId", "Par(RouterId)");
		}

		void vložitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The part after the comma is where the copy command passes the source row's TimeCond;
			// rows inserted here get 0.
			m_Grid.InsertAheadSelectedRow("Par(RouterId),0");
		}

		void najítToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The finder is created on first use.
			if(m_Find == null)
				m_Find = new FindString(fastDataGrid1, "COMPLEX_ROUTERS_0");
			
			// FindFirst runs the search; the resulting m_FindString decides the Find next state
			// below.
			m_Find.FindFirst();
			
			// Find next stays enabled only when a search string was entered.
			najítDalšíToolStripMenuItem.Enabled = m_Find.m_FindString != "";
		}

		void najítDalšíToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// If no search has run yet, find next starts a new search.
			if(m_Find == null)
			{
				m_Find = new FindString(fastDataGrid1, "COMPLEX_ROUTERS_0");
				m_Find.FindFirst();
				return;
			}
			
			// Continues from the last match of the existing finder.
			m_Find.FindNext();
		}

		void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			// flag means a row is selected. Insert ahead, insert behind and copy-to need that
			// selected row.
			bool flag = fastDataGrid1.GetSelectedRow() != null;
			// Enabling is worked out each time the menu opens, so no other handler keeps these
			// items in step.
			removeToolStripMenuItem.Enabled = fastDataGrid1.GetRowsCount() > 0;
			odebratVšeToolStripMenuItem.Enabled = fastDataGrid1.GetRowsCount() > 0;
 			najítToolStripMenuItem.Enabled = fastDataGrid1.GetRowsCount() > 0;
 			najítDalšíToolStripMenuItem.Enabled = fastDataGrid1.GetRowsCount() > 0;
 			vložitToolStripMenuItem.Enabled = flag;
 			vložitZaVybranyToolStripMenuItem.Enabled = flag;
 			// Find next depends on an entered search string, not on the row count.
 			najítDalšíToolStripMenuItem.Enabled = m_Find != null && m_Find.m_FindString != "";
 			// Copy-to also needs at least one entry in its drop-down list.
 			kopirujDoToolStripMenuItem.Enabled = flag && kopirujDoToolStripMenuItem.DropDownItems.Count > 0;
		}

		void button1_Click(object sender, EventArgs e)
		{
			// Moves the selected record one place up; the row order is the Priority order, so this
			// changes which rule is checked first.
			m_Grid.ChangeSelectedRowOrderUp();
		}

		void button2_Click(object sender, EventArgs e)
		{
			// Moves the selected record one place down in Priority order.
			m_Grid.ChangeSelectedRowOrderDown();
		}

		void vložitZaVybranyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_Grid.InsertBehindSelectedRow("Par(RouterId),0");
		}
		
		/// <summary>
		/// Read by the change and comparison dialogs through SetParameter; it keeps its last value
		/// after the dialog closes, since nothing resets it.
		/// </summary>
		public string GetActRowSelect()
		{
			return m_ActRoutSelect;
		}
		
		/// <summary>
		/// Returns m_Cmp or m_Change, whichever belongs to the dialog opened last; null before the
		/// first one.
		/// </summary>
		public ComplexRouterAssignChecked GetActSection()
		{
			return m_ActSection;
		}

		/// <summary>
		/// Runs on each timer tick and opens the editor requested through the public m_ModalAction.
		/// A request stays pending until a grid row is selected, and it is cleared to None only
		/// after its dialog has closed.
		/// </summary>
		void timer1_Tick(object sender, EventArgs e)
		{
			// Returning here leaves the timer running, so the request is checked again on the next
			// tick.
			if(m_ModalAction == ComplexRouterInfoType.None)
				return;
			
			DataRow row = m_Grid.m_Grid.GetSelectedRow();
			if(row == null)
				return;
			
			// The timer is stopped while a dialog is open because a modal dialog still processes
			// timer messages. Without this, the next tick would open the same editor again on top
			// of the first.
			timer1.Enabled = false;
			
			string fieldName = null;
			bool isFormat = false;
			
			// For the dialog cases fieldName stays null, so after the dialog closes only the reset
			// below runs; a type not listed here is cleared the same way without any dialog.
			switch(m_ModalAction)
			{
			case ComplexRouterInfoType.ChangeButton:
			case ComplexRouterInfoType.ChangeInfo:
				ComplexRoutersChange change = new ComplexRoutersChange();
				// These are set before SetParameter so that GetActRowSelect and GetActSection
				// already return this row and section while the dialog runs.
				m_ActRoutSelect = Accessor.FormatParam("Par(RouterId)," + row["Routers_KeyId"]);
				m_ActSection = m_Change;
				change.SetParameter(this);
				change.ShowDialog(this);
				break;
			case ComplexRouterInfoType.CmpButton:
			case ComplexRouterInfoType.CmpInfo:
				ComplexRoutersCmp cmp = new ComplexRoutersCmp();
				// Example: a row whose Routers_KeyId is 42 gives FormatParam("Par(RouterId),42").
				m_ActRoutSelect = Accessor.FormatParam("Par(RouterId)," + row["Routers_KeyId"]);
				m_ActSection = m_Cmp;
				cmp.SetParameter(this);
				cmp.ShowDialog(this);
				break;
			// Format types open ComplexRoutersFormat on a change column; the prefix types below
			// open ComplexRoutersPrefix on a comparison column.
			case ComplexRouterInfoType.CalledFormat:
				fieldName = "pChangeCalledInfo";
				isFormat = true;
				break;
			case ComplexRouterInfoType.TextFormat:
				fieldName = "pChangeText";
				isFormat = true;
				break;
			case ComplexRouterInfoType.NameFormat:
				fieldName = "pChangeName";
				isFormat = true;
				break;
			case ComplexRouterInfoType.CallingFormat:
				fieldName = "pChangeCallingInfo";
				isFormat = true;
				break;
			case ComplexRouterInfoType.FacilityFormat:
				fieldName = "pChangeFacilityInfo";
				isFormat = true;
				break;
			case ComplexRouterInfoType.RedirectFormat:
				fieldName = "pChangeRedirectInfo";
				isFormat = true;
				break;
				
			// Prefix cases leave isFormat false, which selects the prefix editor below.
			case ComplexRouterInfoType.CalledPrefix:
				fieldName = "pCmpCalledPrefix";
				break;
			case ComplexRouterInfoType.TextPrefix:
				fieldName = "pCmpText";
				break;
			case ComplexRouterInfoType.CallingPrefix:
				fieldName = "pCmpCallingPrefix";
				break;
			case ComplexRouterInfoType.FacilityPrefix:
				fieldName = "pCmpFacilityPrefix";
				break;
			case ComplexRouterInfoType.RedirectPrefix:
				fieldName = "pCmpRedirectPrefix";
				break;
			}
			
			if(fieldName != null)
			{
				int ord = row.Table.Columns.IndexOf(fieldName);
				// If the column is not in the row's table, nothing is opened and the request is
				// still cleared.
				if(ord >= 0)
				{
					if(isFormat)
					{
						ComplexRoutersFormat format = new ComplexRoutersFormat();
						format.m_InfoType = m_ModalAction;
						// A DBNull cell reads as an empty string here, so the editor opens blank.
						format.m_EditedFormat = row[ord].ToString();
						// The row is written only on OK, so a cancelled edit leaves the cell as it
						// was.
						if(format.ShowDialog() == DialogResult.OK)
							row[ord] = format.m_EditedFormat;
					}
					else
					{
						ComplexRoutersPrefix prefix = new ComplexRoutersPrefix();
						prefix.m_InfoType = m_ModalAction;
						prefix.m_EditedPrefix = row[ord].ToString();
						if(prefix.ShowDialog() == DialogResult.OK)
							row[ord] = prefix.m_EditedPrefix;
					}
				}
			}
			
			// The timer is turned back on before the request is reset, so every path that gets
			// this far leaves polling running.
			timer1.Enabled = true;
			m_ModalAction = ComplexRouterInfoType.None;
		}

		void přidatKopiiŘádkuToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// This is kept in a field because the CopyRow callback reads it later.
			m_SelRow = m_Grid.m_Grid.GetSelectedRow();
			if(m_SelRow == null)
				return;
			
			// Example: a source row with TimeCond 3 inserts with "Par(RouterId),3", and CopyRow
			// then fills the other columns.
			m_Grid.InsertInTheEnd("Par(RouterId)," + m_SelRow["TimeCond"], null, CopyRow);
		}

		/// <summary>
		/// Callback from InsertInTheEnd that copies every column of m_SelRow into the new row. Key,
		/// parent, priority and time condition are skipped; the time condition was already passed
		/// in the insert parameter. Any exception stops the copy, and columns not yet copied keep
		/// the new row's values.
		/// </summary>
		void CopyRow(DataRow row)
		{
			try
			{
				// Columns are taken from the source row's table and set by name on the new row.
				// Routers_KeyId is skipped so the new row keeps its own key, and Priority so it
				// keeps the position the insert gave it.
				foreach(DataColumn column in m_SelRow.Table.Columns)
					if(column.ColumnName != "Routers_KeyId" && column.ColumnName != "Routers_ParentTabId" &&
						column.ColumnName != "Priority" && column.ColumnName != "TimeCond")
						row[column.ColumnName] = m_SelRow[column.ColumnName];
			}
			catch {}
		}
		
		/// <summary>
		/// Stores the choice in user preferences, so Init restores it next time.
		/// </summary>
		void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			// Checked means hidden, so visibility is the inverse of the check box.
			fastDataGrid1.SectionsVisible = !checkBox1.Checked;
			AdminMain.m_UserPref.m_ComplexRoutersHideSections = checkBox1.Checked;
		}
		
		void ComplexRouterProp_LoadCustomConfig(DbCustomItem CustomItem)
		{
			// as yields null for any other type, which leaves m_Cfg null for ColumnWidthChanged
			// and AssignTable.
			m_Cfg = CustomItem as ComplexRouterCfg;
		}

		void fastDataGrid1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			// Width changes before the custom config has loaded are ignored.
			if(m_Cfg != null)
				m_Cfg.ColumnWidthChanged(fastDataGrid1, e);
		}

		void fastDataGrid1_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+F opens the same search as the Find menu item (F3).
			if(e.Control && e.KeyCode == Keys.F)
				najítToolStripMenuItem_Click(null, null);
		}
		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container, which holds the context menu and the timer, then
			// lets the base class dispose the rest.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            CommonUtils.FastDataGridSection fastDataGridSection1 = new CommonUtils.FastDataGridSection();
            CommonUtils.FastDataGridSection fastDataGridSection2 = new CommonUtils.FastDataGridSection();
            CommonUtils.FastDataGridSection fastDataGridSection3 = new CommonUtils.FastDataGridSection();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.fastDataGrid1 = new CommonUtils.FastDataGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.přidatKopiiŘádkuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kopirujDoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vložitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vložitZaVybranyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odebratVšeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.najítToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.najítDalšíToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.comboBox16 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button14 = new System.Windows.Forms.Button();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button13 = new System.Windows.Forms.Button();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.checkedListBox2 = new System.Windows.Forms.CheckedListBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.comboBoxId = new System.Windows.Forms.ComboBox();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.fastDataGrid1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(893, 544);
            this.tableLayoutPanel1.TabIndex = 60;
            // 
            // fastDataGrid1
            // 
            this.fastDataGrid1.AllowSort = false;
            this.fastDataGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.fastDataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fastDataGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.fastDataGrid1.DataView = null;
            this.fastDataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fastDataGrid1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.fastDataGrid1.Location = new System.Drawing.Point(33, 148);
            this.fastDataGrid1.Name = "fastDataGrid1";
            fastDataGridSection1.Color = System.Drawing.Color.Empty;
            fastDataGridSection1.Text = "COMPLEX_ROUTERS_11";
            fastDataGridSection2.Color = System.Drawing.Color.Empty;
            fastDataGridSection2.Text = "COMPLEX_ROUTERS_10";
            fastDataGridSection3.Color = System.Drawing.Color.Empty;
            fastDataGridSection3.Text = "COMPLEX_ROUTERS_49";
            this.fastDataGrid1.Sections.Add(fastDataGridSection1);
            this.fastDataGrid1.Sections.Add(fastDataGridSection2);
            this.fastDataGrid1.Sections.Add(fastDataGridSection3);
            this.fastDataGrid1.SectionsVisible = false;
            this.fastDataGrid1.SelectedColumn = -1;
            this.fastDataGrid1.SelectedRow = -1;
            this.fastDataGrid1.SelectedRowColor = System.Drawing.Color.Gainsboro;
            this.fastDataGrid1.ShowAdvancedHeader = true;
            this.fastDataGrid1.Size = new System.Drawing.Size(847, 308);
            this.fastDataGrid1.TabIndex = 58;
            this.fastDataGrid1.Tag = "BUNDLES_16";
            this.fastDataGrid1.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.fastDataGrid1_ColumnWidthChanged);
            this.fastDataGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fastDataGrid1_KeyDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.přidatKopiiŘádkuToolStripMenuItem,
            this.kopirujDoToolStripMenuItem,
            this.vložitToolStripMenuItem,
            this.vložitZaVybranyToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.odebratVšeToolStripMenuItem,
            this.toolStripMenuItem1,
            this.najítToolStripMenuItem,
            this.najítDalšíToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(157, 208);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.addToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.addToolStripMenuItem.Tag = "COMMON_ADD";
            this.addToolStripMenuItem.Text = "Přidat";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // přidatKopiiŘádkuToolStripMenuItem
            // 
            this.přidatKopiiŘádkuToolStripMenuItem.Name = "přidatKopiiŘádkuToolStripMenuItem";
            this.přidatKopiiŘádkuToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.přidatKopiiŘádkuToolStripMenuItem.Tag = "COMPLEX_ROUTERS_48";
            this.přidatKopiiŘádkuToolStripMenuItem.Text = "Přidat kopii řádku";
            this.přidatKopiiŘádkuToolStripMenuItem.Click += new System.EventHandler(this.přidatKopiiŘádkuToolStripMenuItem_Click);
            // 
            // kopirujDoToolStripMenuItem
            // 
            this.kopirujDoToolStripMenuItem.Name = "kopirujDoToolStripMenuItem";
            this.kopirujDoToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.kopirujDoToolStripMenuItem.Tag = "ROUTERS_COPY_REC_ROW_TO_ROUTER";
            this.kopirujDoToolStripMenuItem.Text = "Kopiruj do ->";
            // 
            // vložitToolStripMenuItem
            // 
            this.vložitToolStripMenuItem.Name = "vložitToolStripMenuItem";
            this.vložitToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.vložitToolStripMenuItem.Tag = "COMMON_ADD_AHEAD";
            this.vložitToolStripMenuItem.Text = "Vložit";
            this.vložitToolStripMenuItem.Click += new System.EventHandler(this.vložitToolStripMenuItem_Click);
            // 
            // vložitZaVybranyToolStripMenuItem
            // 
            this.vložitZaVybranyToolStripMenuItem.Name = "vložitZaVybranyToolStripMenuItem";
            this.vložitZaVybranyToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.vložitZaVybranyToolStripMenuItem.Tag = "COMMON_ADD_BEHIND";
            this.vložitZaVybranyToolStripMenuItem.Text = "Vložit za vybrany";
            this.vložitZaVybranyToolStripMenuItem.Click += new System.EventHandler(this.vložitZaVybranyToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.removeToolStripMenuItem.Tag = "COMMON_REMOVE";
            this.removeToolStripMenuItem.Text = "Odebrat";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // odebratVšeToolStripMenuItem
            // 
            this.odebratVšeToolStripMenuItem.Name = "odebratVšeToolStripMenuItem";
            this.odebratVšeToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.odebratVšeToolStripMenuItem.Tag = "COMMON_DELETE_ALL";
            this.odebratVšeToolStripMenuItem.Text = "Odebrat vše";
            this.odebratVšeToolStripMenuItem.Click += new System.EventHandler(this.odebratVšeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(153, 6);
            // 
            // najítToolStripMenuItem
            // 
            this.najítToolStripMenuItem.Name = "najítToolStripMenuItem";
            this.najítToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.najítToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.najítToolStripMenuItem.Tag = "COMMON_FIND";
            this.najítToolStripMenuItem.Text = "Najít";
            this.najítToolStripMenuItem.Click += new System.EventHandler(this.najítToolStripMenuItem_Click);
            // 
            // najítDalšíToolStripMenuItem
            // 
            this.najítDalšíToolStripMenuItem.Name = "najítDalšíToolStripMenuItem";
            this.najítDalšíToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.najítDalšíToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.najítDalšíToolStripMenuItem.Tag = "COMMON_FIND_NEXT";
            this.najítDalšíToolStripMenuItem.Text = "Najít další";
            this.najítDalšíToolStripMenuItem.Click += new System.EventHandler(this.najítDalšíToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBox3);
            this.panel1.Controls.Add(this.groupBox6);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(33, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(847, 134);
            this.panel1.TabIndex = 59;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(576, 3);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(112, 17);
            this.checkBox3.TabIndex = 90;
            this.checkBox3.Tag = "ROUTERS_37";
            this.checkBox3.Text = "Zobrazit komentář";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Controls.Add(this.comboBox1);
            this.groupBox6.Controls.Add(this.checkBox2);
            this.groupBox6.Controls.Add(this.label19);
            this.groupBox6.Controls.Add(this.label20);
            this.groupBox6.Controls.Add(this.comboBox16);
            this.groupBox6.Location = new System.Drawing.Point(455, 26);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(355, 104);
            this.groupBox6.TabIndex = 89;
            this.groupBox6.TabStop = false;
            this.groupBox6.Tag = "PORTS_BAS_18";
            this.groupBox6.Text = "Zasílání informace o jménu";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 6;
            this.label1.Tag = "COMPLEX_ROUTERS_60";
            this.label1.Text = "Párovat dle";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(209, 41);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(140, 21);
            this.comboBox1.TabIndex = 5;
            this.comboBox1.Tag = "PORTS_BAS_15Hint";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(209, 71);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(15, 14);
            this.checkBox2.TabIndex = 4;
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(6, 71);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(147, 13);
            this.label19.TabIndex = 3;
            this.label19.Tag = "PORTS_BAS_20";
            this.label19.Text = "Doplnit jméno volající stanice";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(6, 17);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(197, 13);
            this.label20.TabIndex = 2;
            this.label20.Tag = "PORTS_BAS_19";
            this.label20.Text = "Párovat s telefonním seznamem skupiny";
            // 
            // comboBox16
            // 
            this.comboBox16.FormattingEnabled = true;
            this.comboBox16.Location = new System.Drawing.Point(209, 14);
            this.comboBox16.Name = "comboBox16";
            this.comboBox16.Size = new System.Drawing.Size(140, 21);
            this.comboBox16.TabIndex = 0;
            this.comboBox16.Tag = "PORTS_BAS_15Hint";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(455, 3);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(82, 17);
            this.checkBox1.TabIndex = 61;
            this.checkBox1.Tag = "COMPLEX_ROUTERS_50";
            this.checkBox1.Text = "Skrýt sekce";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.button14);
            this.groupBox3.Controls.Add(this.checkBox4);
            this.groupBox3.Controls.Add(this.button5);
            this.groupBox3.Controls.Add(this.button6);
            this.groupBox3.Controls.Add(this.checkedListBox1);
            this.groupBox3.Location = new System.Drawing.Point(230, -1);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(219, 131);
            this.groupBox3.TabIndex = 60;
            this.groupBox3.TabStop = false;
            this.groupBox3.Tag = "COMPLEX_ROUTERS_10";
            this.groupBox3.Text = "Změny";
            // 
            // button14
            // 
            this.button14.Location = new System.Drawing.Point(179, 52);
            this.button14.Name = "button14";
            this.button14.Size = new System.Drawing.Size(33, 23);
            this.button14.TabIndex = 76;
            this.button14.Tag = "COMPLEX_ROUTERS_12";
            this.button14.Text = "Vše";
            this.button14.UseVisualStyleBackColor = true;
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(6, 112);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(125, 17);
            this.checkBox4.TabIndex = 2;
            this.checkBox4.Tag = "COMPLEX_ROUTERS_13";
            this.checkBox4.Text = "Rozšířené informace";
            this.checkBox4.UseVisualStyleBackColor = true;
            // 
            // button5
            // 
            this.button5.Image = global::AdminAPI.Properties.Resources.arrow_down_enabled;
            this.button5.Location = new System.Drawing.Point(184, 86);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(24, 24);
            this.button5.TabIndex = 5;
            this.button5.UseVisualStyleBackColor = true;
            // 
            // button6
            // 
            this.button6.Image = global::AdminAPI.Properties.Resources.arrow_up_enabled;
            this.button6.Location = new System.Drawing.Point(184, 16);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(24, 24);
            this.button6.TabIndex = 4;
            this.button6.Text = "^";
            this.button6.UseVisualStyleBackColor = true;
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(6, 16);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(170, 94);
            this.checkedListBox1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button13);
            this.groupBox1.Controls.Add(this.checkBox7);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.checkedListBox2);
            this.groupBox1.Location = new System.Drawing.Point(5, -1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(219, 131);
            this.groupBox1.TabIndex = 59;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "COMPLEX_ROUTERS_11";
            this.groupBox1.Text = "Routovat dle";
            // 
            // button13
            // 
            this.button13.Location = new System.Drawing.Point(180, 52);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(33, 23);
            this.button13.TabIndex = 75;
            this.button13.Tag = "COMPLEX_ROUTERS_12";
            this.button13.Text = "Vše";
            this.button13.UseVisualStyleBackColor = true;
            // 
            // checkBox7
            // 
            this.checkBox7.AutoSize = true;
            this.checkBox7.Location = new System.Drawing.Point(6, 112);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new System.Drawing.Size(125, 17);
            this.checkBox7.TabIndex = 5;
            this.checkBox7.Tag = "COMPLEX_ROUTERS_13";
            this.checkBox7.Text = "Rozšířené informace";
            this.checkBox7.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Image = global::AdminAPI.Properties.Resources.arrow_down_enabled;
            this.button3.Location = new System.Drawing.Point(184, 86);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(24, 24);
            this.button3.TabIndex = 3;
            this.button3.UseVisualStyleBackColor = true;
            // 
            // button4
            // 
            this.button4.Image = global::AdminAPI.Properties.Resources.arrow_up_enabled;
            this.button4.Location = new System.Drawing.Point(184, 16);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(24, 24);
            this.button4.TabIndex = 2;
            this.button4.Text = "^";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // checkedListBox2
            // 
            this.checkedListBox2.FormattingEnabled = true;
            this.checkedListBox2.Location = new System.Drawing.Point(6, 16);
            this.checkedListBox2.Name = "checkedListBox2";
            this.checkedListBox2.Size = new System.Drawing.Size(170, 94);
            this.checkedListBox2.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.button1);
            this.panel3.Controls.Add(this.button2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 148);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(24, 308);
            this.panel3.TabIndex = 61;
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Top;
            this.button1.Image = global::AdminAPI.Properties.Resources.arrow_up_enabled;
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(24, 24);
            this.button1.TabIndex = 0;
            this.button1.Text = "^";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.button2.Image = global::AdminAPI.Properties.Resources.arrow_down_enabled;
            this.button2.Location = new System.Drawing.Point(0, 284);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(24, 24);
            this.button2.TabIndex = 1;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox4);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Location = new System.Drawing.Point(33, 467);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(847, 74);
            this.panel2.TabIndex = 62;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Location = new System.Drawing.Point(307, -1);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(142, 45);
            this.groupBox4.TabIndex = 59;
            this.groupBox4.TabStop = false;
            this.groupBox4.Tag = "TREE_LICENCE";
            this.groupBox4.Text = "Licence";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(123, 15);
            this.label2.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.comboBoxId);
            this.groupBox2.Controls.Add(this.comboBoxType);
            this.groupBox2.Location = new System.Drawing.Point(3, -1);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(298, 72);
            this.groupBox2.TabIndex = 58;
            this.groupBox2.TabStop = false;
            this.groupBox2.Tag = "";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 44);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(16, 13);
            this.label7.TabIndex = 3;
            this.label7.Tag = "DEST_ID_SHORT";
            this.label7.Text = "Id";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 17);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(25, 13);
            this.label8.TabIndex = 2;
            this.label8.Tag = "DEST_TYPE_SHORT";
            this.label8.Text = "Typ";
            // 
            // comboBoxId
            // 
            this.comboBoxId.FormattingEnabled = true;
            this.comboBoxId.Location = new System.Drawing.Point(86, 41);
            this.comboBoxId.Name = "comboBoxId";
            this.comboBoxId.Size = new System.Drawing.Size(205, 21);
            this.comboBoxId.TabIndex = 1;
            this.comboBoxId.Tag = "DEST_ID_SHORT";
            // 
            // comboBoxType
            // 
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new System.Drawing.Point(86, 14);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(205, 21);
            this.comboBoxType.TabIndex = 0;
            this.comboBoxType.Tag = "DEST_TYPE_SHORT";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ComplexRouterProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ComplexRouterProp";
            this.Size = new System.Drawing.Size(893, 558);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.ComplexRouterProp_LoadCustomConfig);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
    }
}
