/*
 * Builds a group of linked grid columns for editing one address: a scheme column, a type column,
 * an optional info column and optional numbering-plan, screening and presentation combo-box
 * columns. CCAddressDefine holds the fixed scheme table (DEFAULT, PHONE_NUMBER, URL), keyed by the
 * string stored in the row. CCAddressType holds the type keys a caller's mask allows. Both are
 * built once per AddToFastDataGrid call and shared by the scheme and type columns. A scheme edit
 * writes the scheme key into the row and resets the type cell to a matching default; the type and
 * info columns read the row's scheme to decide what they show and whether they can be edited.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI
{
	/// <summary>
	/// The dictionary key is the value stored in a row's scheme cell. Each CCAddressDef carries the
	/// text key shown for the scheme, the mask bit used to filter the scheme combo box, and the
	/// CCAddressScheme that decides how the type column behaves for that scheme.
	/// </summary>
	public class CCAddressDefine
	{
		 public Dictionary<string, CCAddressDef> m_Address;
		
		/// <summary>
		/// An empty default_text falls back to ADDRESS_DEFAULT. default_type_value is stored on the
		/// DEFAULT entry and is written into the type cell when a user picks DEFAULT; an empty
		/// value makes the scheme column write UNKNOWN instead.
		/// </summary>
		public CCAddressDefine(string default_text, string default_type_value)
		{
			// Define and set defaults if empty
			if (default_text == "")
				default_text = "ADDRESS_DEFAULT";
			
			// Create base scheme
			m_Address = new Dictionary<string, CCAddressDef>();
			// Only PHONE_NUMBER uses CCAddressScheme.Type, so it is the only scheme for which the
			// type column offers a list. DEFAULT shows the default type text and URL shows
			// nothing.
			m_Address.Add("DEFAULT", new CCAddressDef(default_text, CCAddress.Default, CCAddressScheme.Default, false, default_type_value));
			m_Address.Add("PHONE_NUMBER", new CCAddressDef("ADDRESS_PHONE_NUMBER", CCAddress.PhoneNumber, CCAddressScheme.Type, true, ""));
			m_Address.Add("URL", new CCAddressDef("ADDRESS_URL", CCAddress.Url, CCAddressScheme.None, false, ""));
		}
	}


	public class CCAddress
	{
		/// <summary>
		/// Each scheme constant is its own bit, so masks combine them. TD_Identify is 0x07 and
		/// offers all three schemes. TD_RingPatterns is 0x06 and offers PHONE_NUMBER and URL but
		/// not DEFAULT. Preserve (0x08) matches none of the entries in CCAddressDefine.
		/// </summary>
		public const UInt32 Default = 0x01;
		public const UInt32 PhoneNumber = Default << 1;
		public const UInt32 Url = Default << 2;
		public const UInt32 Preserve = Default << 3;
		public const UInt32 TD_Identify = Default | PhoneNumber | Url;
		public const UInt32 TD_RingPatterns = PhoneNumber | Url;
		
		private FastDataGridComboBox m_Pres;
		private FastDataGridComboBox m_Screen;
		private FastDataGridComboBox m_NumPlan;
		private FastDataGridAddressScheme m_Scheme;
		private FastDataGridAddressType m_Type;
		private FastDataGridAddressInfo m_Info;

		/// <summary>
		/// Columns are created in a fixed order: scheme, type, info, numbering plan, screening,
		/// presentation. With pos -1 each one is appended. Otherwise each goes at a fixed offset,
		/// pos through pos+5, and that offset does not depend on which optional columns were
		/// created. The info column is skipped when column_info is empty, and each extended combo
		/// box is skipped when its header text is null.
		/// </summary>
		public void AddToFastDataGrid(DbAssignFastDataGrid grid, int pos, UInt32 mask, string address_scheme, string address_type, string address_info, string address_numbering_plan, 
			string address_screening, string address_presentation, 
			string column_scheme, string column_type, string column_info, string default_scheme_text, string column_numbering_plan, string column_screening,
			string column_presentation, string default_type_text, string default_type, UInt32 type_mask, string dest_column, string dest_value, Color back_color,
			bool disable_default_pinfo)
		{

			// Define and set defaults if empty
			CCAddressDefine define = new CCAddressDefine(default_scheme_text, default_type);
			
			// Create the scheme column
            this.m_Scheme = new FastDataGridAddressScheme(column_type, column_info, mask, define, dest_column, dest_value, disable_default_pinfo);
			this.m_Scheme.ColumnName = column_scheme;
			this.m_Scheme.HeaderText = address_scheme;
			this.m_Scheme.BackColor = back_color;
            // Only the scheme column reports user changes back to this class; they reach the
            // virtual OnSchemeUserChanged so a subclass can react to a new scheme.
            this.m_Scheme.UserValueChanged += new FastDataGridItem.ValueChangedEventHandler(m_Scheme_UserValueChanged);
            if (pos == -1)
                grid.m_Grid.Items.Add((FastDataGridItem)this.m_Scheme);
            else
                grid.m_Grid.Items.Insert(pos, (FastDataGridItem)this.m_Scheme);

			// Create the type column
			// Set defaults
			CCAddressType type = new CCAddressType(default_type, default_type_text, type_mask);
			
            // The type column receives the scheme column's name so it can read each row's current
            // scheme, and it shares the same define instance as the scheme column.
            this.m_Type = new FastDataGridAddressType(column_type, column_scheme, define, type, default_type_text, dest_column, dest_value);
			this.m_Type.ColumnName = column_type;
			this.m_Type.HeaderText = address_type;
			this.m_Type.BackColor = back_color;
            if (pos == -1)
                grid.m_Grid.Items.Add((FastDataGridItem)this.m_Type);
            else
                grid.m_Grid.Items.Insert(pos + 1, (FastDataGridItem)this.m_Type);

			// Create info if exist
			if (column_info != "")
			{
                // The info column reads the scheme column by name. With disable_default_pinfo set,
                // it blanks itself and refuses edits on rows whose scheme is DEFAULT.
                this.m_Info = new FastDataGridAddressInfo(column_scheme, disable_default_pinfo);
                this.m_Info.HeaderText = address_info;
                this.m_Info.ColumnName = column_info;
                this.m_Info.BackColor = back_color;
                if (pos == -1)
                    grid.m_Grid.Items.Add((FastDataGridItem)this.m_Info);
                else
                    grid.m_Grid.Items.Insert(pos + 2, (FastDataGridItem)this.m_Info);
			}

			// Create extended parameters
			if(address_numbering_plan != null)
			{
				this.m_NumPlan = new FastDataGridComboBox(true);
				this.m_NumPlan.HeaderText = address_numbering_plan;
				this.m_NumPlan.ColumnName = column_numbering_plan;
				this.m_NumPlan.BackColor = back_color;
                if (pos == -1)
                    grid.m_Grid.Items.Add((FastDataGridItem)this.m_NumPlan);
                else
                    grid.m_Grid.Items.Insert(pos + 3, (FastDataGridItem)this.m_NumPlan);
			}
			
			if (address_screening != null)
			{
				this.m_Screen = new FastDataGridComboBox(true);
				this.m_Screen.HeaderText = address_screening;
				this.m_Screen.ColumnName = column_screening;
				this.m_Screen.BackColor = back_color;
                if (pos == -1)
                    grid.m_Grid.Items.Add((FastDataGridItem)this.m_Screen);
                else
                    grid.m_Grid.Items.Insert(pos + 4, (FastDataGridItem)this.m_Screen);
			}
			
			if (address_presentation != null)
			{
				this.m_Pres = new FastDataGridComboBox(true);
				this.m_Pres.HeaderText = address_presentation;
				this.m_Pres.ColumnName = column_presentation;
				this.m_Pres.BackColor = back_color;
                if (pos == -1)
                    grid.m_Grid.Items.Add((FastDataGridItem)this.m_Pres);
                else
                    grid.m_Grid.Items.Insert(pos + 5, (FastDataGridItem)this.m_Pres);
			}
		}
        
        /// <summary>
        /// Omits the three extended columns by passing null headers, uses the system window colour,
        /// and passes true for disable_default_pinfo, so the info column is blank and read-only for
        /// DEFAULT rows.
        /// </summary>
        public void AddToFastDataGrid(DbAssignFastDataGrid grid, int pos, UInt32 mask, string address_scheme, string address_type, string address_info,
			string column_scheme, string column_type, string column_info, string default_scheme_text,
			string default_type_text, string default_type, UInt32 type_mask, string dest_column, string dest_value)
		{
			this.AddToFastDataGrid(grid, pos, mask, address_scheme, address_type, address_info, null, null, null, column_scheme,
                column_type, column_info, default_scheme_text, null, null, null, default_type_text, default_type, type_mask, dest_column, dest_value,
				SystemColors.Window, true);
		}

		/// <summary>
		/// Use only after AddToFastDataGrid: the scheme and type columns are used without a null
		/// check, while absent optional columns are skipped.
		/// </summary>
		public void SetBackColor(Color back_color)
		{
			this.m_Scheme.BackColor = back_color;
			this.m_Type.BackColor = back_color;
			if (this.m_Info != null) 
				this.m_Info.BackColor = back_color;
			if(this.m_Pres != null) 
				this.m_Pres.BackColor = back_color;

			if(this.m_Screen != null)
				this.m_Screen.BackColor = back_color;
			
			if(this.m_NumPlan != null)
				this.m_NumPlan.BackColor = back_color;
		}


		/// <summary>
		/// Passes the new scheme value as a string to OnSchemeUserChanged, together with the row
		/// being edited.
		/// </summary>
		private void m_Scheme_UserValueChanged(object Value, DataRow row)
		{
			this.OnSchemeUserChanged(Value.ToString(), row);
		}
		
		/// <summary>
		/// Called when user select different address scheme in grid.
		/// </summary>
		/// <param name="scheme"></param>
		public virtual void OnSchemeUserChanged(string scheme, DataRow row) 
		{
		}
	}

	/// <summary>
	/// ToString returns the localized text. The scheme combo box holds these objects directly and
	/// displays their ToString, so users see the translated name.
	/// </summary>
	public class CCAddressDef
	{
		public string Text;
		public UInt32 Mask;
		public string DefaultType;
		public CCAddressScheme Type;
		public bool Info;

		public override string ToString()
		{
			return National.GetText(Text);
		}

		public CCAddressDef(string text, UInt32 mask, CCAddressScheme type, bool info, string default_type)
		{
			this.Text = text;
			this.Mask = mask;
			this.Info = info;
			this.Type = type;
			this.DefaultType = default_type;
		}
	}

	/// <summary>
	/// Grid column that shows and edits a row's scheme key. m_AddressType names the type column it
	/// rewrites after a scheme change. m_Mask limits which schemes the editor offers. m_Row holds
	/// the row only while an edit is open.
	/// </summary>
	public class FastDataGridAddressScheme : FastDataGridItem
	{
		public DataRow m_Row = null;
		public UInt32 m_Mask;
		public string m_AddressType;
        public string m_AddresspInfo;
        public bool m_DisableDefaultPInfo;

		private CCAddressDefine m_Address = null;
		private string m_DestColumn;
		private string m_DestValue;

        public FastDataGridAddressScheme(string address_type, string address_pInfo, UInt32 mask, CCAddressDefine address, string dest_column, string dest_value, bool disable_default_pinfo) : base()
		{
			this.m_AddressType = address_type;
			this.m_Mask = mask;
			this.m_Address = address;
			this.m_DestColumn = dest_column;
			this.m_DestValue = dest_value;
            this.m_AddresspInfo = address_pInfo;
            this.m_DisableDefaultPInfo = disable_default_pinfo;
		}
		
		// DbAssignFastDataGridItem Implementation

		public override string Get(DataRow row, bool edit)
		{
			// Shows the localized scheme text only when the column is bound, the destination
			// filter passes, and the cell holds a string that is a known key; DBNull or an unknown
			// key falls through to the none text. Example: with dest_value "1", a row whose
			// destination column holds "2", or a table without that column, shows none.
			if (this.ColumnPos != -1)
			{
				if (this.m_DestValue != "" && this.m_DestColumn != "")
				{
					int pos = row.Table.Columns.IndexOf(this.m_DestColumn);
					if(pos < 0 || row[pos].ToString() != this.m_DestValue)
						return National.GetText("COMMON_NONE");
				}
				CCAddressDef address;
				if(row[this.ColumnPos] is string && this.m_Address.m_Address.TryGetValue((string)row[this.ColumnPos], out address))
				{
					return National.GetText(address.Text);
				}
			}
			return National.GetText("COMMON_NONE");
		}
		
		/// <summary>
		/// Refuses to edit a non-string cell such as DBNull, or a row that fails the destination
		/// filter. Otherwise it fills the shared combo box with the entries whose mask bit overlaps
		/// m_Mask and preselects the row's scheme. If that scheme is filtered out, the first listed
		/// item is selected. Example: with mask 0x06, DEFAULT (0x01) is left out, so a DEFAULT row
		/// opens on another scheme.
		/// </summary>
		public override bool BeginEdit(DataRow row)
		{
			if (this.Grid == null || this.ColumnPos == -1 || !(row[this.ColumnPos] is string))
				return false;

			if (this.m_DestValue != "" && this.m_DestColumn != "")
			{
				int pos = row.Table.Columns.IndexOf(this.m_DestColumn);
				if(pos < 0 || row[pos].ToString() != this.m_DestValue)
					return false;
			}
            
			this.Grid.SetComboBox();
            ComboBox cb = this.Grid.GetComboBox();
            object val = null;
			string address = (string)row[this.ColumnPos];

            cb.Items.Clear();			
			foreach(var a in this.m_Address.m_Address)
			{
				if((a.Value.Mask & this.m_Mask) != 0)
                {
                    cb.Items.Add(a.Value);
					if (a.Key == address)
						val = a.Value;
                }
			}
            if (val != null)
                cb.SelectedItem = val;
            else if (cb.Items.Count > 0)
                cb.SelectedIndex = 0;

			this.m_Row = row;

			// The handler is attached only after the preselection above, so opening the editor
			// does not itself rewrite the row; EndEdit detaches it again.
			cb.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);

			return true;
		}
		
		/// <summary>
		/// Matches the selected item by reference, since the combo box holds the dictionary's own
		/// objects. Then it stores the key and, inside one BeginEdit/EndEdit pair, resets the type
		/// cell. DEFAULT gets the define's default type, or UNKNOWN when that is empty;
		/// PHONE_NUMBER and URL get UNKNOWN. A type left over from the previous scheme therefore
		/// never stays in the row.
		/// </summary>
		private void SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.m_Row == null || this.Grid == null || this.ColumnPos == -1)
				return;
			ComboBox cb = this.Grid.GetComboBox();

			foreach (var a in this.m_Address.m_Address)
			{
				if (a.Value.Equals(cb.SelectedItem))
				{
					this.m_Row.BeginEdit();
					this.m_Row[this.ColumnPos] = a.Key;

					switch (a.Key)
					{
					case "DEFAULT":
						if (a.Value.DefaultType == "")
							this.m_Row[this.m_AddressType] = "UNKNOWN";
						else
							this.m_Row[this.m_AddressType] = a.Value.DefaultType;
						break;
					case "PHONE_NUMBER":
						this.m_Row[this.m_AddressType] = "UNKNOWN";
						break;
					case "URL":
						this.m_Row[this.m_AddressType] = "UNKNOWN";
						break;
					}
					this.m_Row.EndEdit();

					return;
				}
			}
		}

		/// <summary>
		/// Reports the final scheme through EditDone while the row is still held, then clears it
		/// and detaches the handler. Removal with a new delegate works because delegates to the
		/// same method on the same instance compare equal.
		/// </summary>
		public override void EndEdit(DataRow row)
		{
			if(this.m_Row != null)
			{
				this.EditDone(this.m_Row[this.ColumnPos], this.m_Row);
			}
			
			this.m_Row = null;
			if (null == this.Grid)
				return;
			this.Grid.GetComboBox().SelectedIndexChanged -= new EventHandler(this.SelectedIndexChanged);
		}
	}

	/// <summary>
	/// Each of the six named types is its own bit. TD_NoDefault has every bit set except Default
	/// (0x01), so a CCAddressType built with it leaves out the caller's default type.
	/// </summary>
	public class CCAddressTypeDef
	{
		public const UInt32 Default      = 0x0001;
		public const UInt32 Internal     = 0x0002;
		public const UInt32 International= 0x0004;
		public const UInt32 Local        = 0x0008;
		public const UInt32 National     = 0x0010;
		public const UInt32 Unknown      = 0x0020;
		public const UInt32 All          = 0xFFFFFFFF;
		public const UInt32 TD_All       = 0xFFFFFFFF;
		public const UInt32 TD_NoDefault = 0xFFFFFFFE; // All-Default
	}

	public class CCAddressType
	{
		public Dictionary<string, string> m_Type;

		/// <summary>
		/// Entries are added in the order UNKNOWN, INTERNAL, LOCAL, NATIONAL, INTERNATIONAL and
		/// then the caller's default, each only when its bit is in mask. An empty default_type_text
		/// becomes COMMON_DEFAULT. Example: mask 0x21 gives just UNKNOWN and the default type. If
		/// default_type equals a fixed key whose bit is also set, Dictionary.Add throws on the
		/// duplicate key.
		/// </summary>
		public CCAddressType(string default_type, string default_type_text, UInt32 mask)
		{
            // Set defaults
			this.m_Type = new Dictionary<string, string>();
			if (default_type_text == "")
				default_type_text = "COMMON_DEFAULT";

            // Add standart user definable types
			if ((mask & CCAddressTypeDef.Unknown) > 0)
				this.m_Type.Add("UNKNOWN", "COMMON_UNKNOWN");
            if ((mask & CCAddressTypeDef.Internal) > 0)
                this.m_Type.Add("INTERNAL", "COMMON_INTERNAL");
            if ((mask & CCAddressTypeDef.Local) > 0)
                this.m_Type.Add("LOCAL", "COMMON_LOCAL");
            if ((mask & CCAddressTypeDef.National) > 0)
                this.m_Type.Add("NATIONAL", "COMMON_NATIONAL");
            if ((mask & CCAddressTypeDef.International) > 0)
                this.m_Type.Add("INTERNATIONAL", "COMMON_INTERNATIONAL");


            // Add arbitrary type (typically "DEFAULT") as specified by caller
            if ((mask & CCAddressTypeDef.Default) > 0)
			    this.m_Type.Add(default_type, default_type_text);
		}
	}

	/// <summary>
	/// Grid column for a row's type key. m_Scheme names the scheme column it reads on every Get and
	/// BeginEdit. m_TypeDefaultText is the text shown for rows whose scheme is DEFAULT.
	/// </summary>
	public class FastDataGridAddressType : FastDataGridItem
	{
		public string m_DestScheme;
		public string m_Type;
		public string m_Scheme;
		public DataRow m_Row = null;
		public DbAccessor m_Accesor;

		private CCAddressDefine m_Address;
		private CCAddressType m_AddressType;
		private string m_TypeDefaultText;
		private string m_DestColumn;
		private string m_DestValue;

		public FastDataGridAddressType(string address_type, string adrress_scheme, CCAddressDefine address, CCAddressType type, string type_default_text, string dest_column, string dest_value) : base()
		{
			this.m_Type = address_type;
			this.m_Scheme = adrress_scheme;
			this.m_Address = address;
			this.m_AddressType = type;
			this.m_TypeDefaultText = type_default_text;
			this.m_DestColumn = dest_column;
			this.m_DestValue = dest_value;
		}
		
		public override string Get(DataRow row, bool edit)
		{
			// What is shown depends on the row's scheme. For a Type scheme, the stored key is
			// looked up in CCAddressType and an unlisted key shows the none text. A None scheme
			// shows empty. A Default scheme shows the default type text, or empty when there is
			// none. A failed destination filter shows the none text, but an unknown scheme shows
			// empty.
			if (this.ColumnPos != -1)
			{
				if(this.m_DestValue != "" && this.m_DestColumn != "")
				{
					int pos = row.Table.Columns.IndexOf(this.m_DestColumn);
					if(pos < 0 || row[pos].ToString() != this.m_DestValue)
						return National.GetText("COMMON_NONE");
				}

				CCAddressDef address;
				if (this.m_Address.m_Address.TryGetValue((string)row[this.m_Scheme], out address))
				{
					switch(address.Type)
					{
						case CCAddressScheme.Type:
						string type;
							this.m_AddressType.m_Type.TryGetValue((string)row[this.ColumnPos], out type);
							if (type == null)
								return National.GetText("COMMON_NONE");
							return National.GetText(type);

						case CCAddressScheme.None:
							return "";

						case CCAddressScheme.Default:
							if(this.m_TypeDefaultText != "")
								return National.GetText(this.m_TypeDefaultText);
							return "";

					}
				}
			}
			return "";
		}
		
		/// <summary>
		/// Edits only rows whose scheme uses CCAddressScheme.Type. Default and None schemes,
		/// unknown schemes and failed destination filters return false. The combo box is filled
		/// with localized texts rather than keys, with sorting off so the CCAddressType order is
		/// kept; SelectedIndexChanged has to map those texts back to keys.
		/// </summary>
		public override bool BeginEdit(DataRow row)
		{
			if (this.Grid == null || this.ColumnPos == -1)
				return false;

			if(this.m_DestValue != "" && this.m_DestColumn != "")
			{
				int pos = row.Table.Columns.IndexOf(this.m_DestColumn);
				if(pos < 0 || row[pos].ToString() != this.m_DestValue)
					return false;
			}

			ComboBox cb = this.Grid.GetComboBox();
			cb.Items.Clear();
            object val = null;

			CCAddressDef address;
			if (this.m_Address.m_Address.TryGetValue((string)row[this.m_Scheme], out address))
			{
				switch (address.Type)
				{
				case CCAddressScheme.Type:
					cb.Items.Clear();
					cb.Sorted = false;
					foreach (var addr in this.m_AddressType.m_Type)
					{
						cb.Items.Add(National.GetText(addr.Value));
						if (addr.Key == (string)row[this.ColumnPos])
							val = National.GetText(addr.Value);
					}
					break;

				default:
					return false;
				}
			}
			else
				return false;

			if(val != null)
				cb.SelectedItem = val;
			else if(cb.Items.Count > 0)
				cb.SelectedIndex = 0;

			this.m_Row = row;

			cb.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
			this.Grid.SetComboBox();

			return true;
		}
		
		/// <summary>
		/// Maps the selected text back to its key by localizing each entry and comparing. If two
		/// types localize to the same text, the first in enumeration order wins.
		/// </summary>
		private void SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.m_Row == null || this.Grid == null || this.ColumnPos == -1)
				return;
			ComboBox cb = this.Grid.GetComboBox();

			foreach (var a in this.m_AddressType.m_Type)
			{
				if (National.GetText(a.Value) == (string)cb.SelectedItem)
				{
					this.m_Row.BeginEdit();
					this.m_Row[this.ColumnPos] = a.Key;
					this.m_Row.EndEdit();
					return;
				}
			}
		}

		/// <summary>
		/// No EditDone is raised here; SelectedIndexChanged has already written the type key into
		/// the row.
		/// </summary>
		public override void EndEdit(DataRow row)
		{
			this.m_Row = null;
			if (this.Grid == null)
				return;
			this.Grid.GetComboBox().SelectedIndexChanged -= new EventHandler(this.SelectedIndexChanged);
		}

		/// <summary>
		/// The single menu item carries its text key in Tag and runs item_Click.
		/// </summary>
		public override System.Windows.Forms.ContextMenuStrip SetHeaderContextMenuStrip()
		{
			System.Windows.Forms.ContextMenuStrip menu = new System.Windows.Forms.ContextMenuStrip ();
			System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem ();
			item.Tag = "ADDRESS_SCHEME_SET_TYPE";
			item.Click += new EventHandler(item_Click);
			menu.Items.Add(item);
			return menu;
		}
	
		 /// <summary>
		 /// Copies the selected row's type to every other row in the view with the same scheme and
		 /// a different type. Example: if the selected row is PHONE_NUMBER with LOCAL, every other
		 /// PHONE_NUMBER row becomes LOCAL and URL rows are untouched. Because it walks the
		 /// DataView, only rows visible in the current view change.
		 /// </summary>
		 void item_Click(object sender, EventArgs e)
		{
			System.Data.DataView tbl = this.Grid.DataView;
			if(this.Grid.SelectedRow > -1)
			{
                object newType = tbl[this.Grid.SelectedRow][this._ColumnName];
                object schemeType = tbl[this.Grid.SelectedRow][m_Scheme];
                for (int i = 0; i < tbl.Count; i++)
                {
                        if (i != this.Grid.SelectedRow && !tbl[i][this._ColumnName].Equals(newType) && tbl[i][m_Scheme].Equals(schemeType))
                        tbl[i][this._ColumnName] = newType;
                }
			}
		}
	}

    /// <summary>
    /// Free-text column whose behaviour depends on the scheme column. With disable_default set, a
    /// row whose scheme is DEFAULT shows empty and cannot be edited.
    /// </summary>
    public class FastDataGridAddressInfo : FastDataGridItem
    {
        private string m_Scheme;
        private bool m_DisableDefault;

        public FastDataGridAddressInfo(string adrress_scheme, bool disable_default)
            : base()
        {
            this.m_Scheme = adrress_scheme;
            this.m_DisableDefault = disable_default;
        }

        /// <summary>
        /// Returns empty when the scheme column is missing or not a string, when the cell is
        /// DBNull, or for DEFAULT with disabling on; otherwise it returns the stored string. Both
        /// branches read the cell the same way and differ only in the DEFAULT check.
        /// </summary>
        public override string Get(DataRow row, bool edit)
        {
            if (this.ColumnPos != -1)
            {
                int pos = row.Table.Columns.IndexOf(this.m_Scheme);
                if (pos >= 0 && row[pos] is String)
                {
                    if (this.m_DisableDefault)
                    {
                        if ((string)row[pos] == "DEFAULT")
                            return "";
                        else
                        {
                            object o = row[this.ColumnPos];
                            if (o is DBNull)
                                return "";
                            return (string)o;
                        }
                    }
                    else
                    {
                        object o = row[this.ColumnPos];
                        if (o is DBNull)
                            return "";
                        return (string)o;
                    }
                }
            }
            return "";
        }

        public override bool BeginEdit(DataRow row)
        {
            if (this.ColumnPos != -1)
            {
                int pos = row.Table.Columns.IndexOf(this.m_Scheme);
                if (pos >= 0 && row[pos] is String && m_DisableDefault && (string)row[pos] == "DEFAULT")
                    return false;
                // DBNull.ToString gives an empty string, so a null cell opens as an empty text
                // box.
                this.Grid.SetTextBox(row[this.ColumnPos].ToString());
                return true;
            }
            return false;
        }

        public override void EndEdit(DataRow row)
        {
            // Writes the text box contents back as they are, so clearing the box stores an empty
            // string, not DBNull.
            if (this.ColumnPos != -1 && this.Grid != null)
                row[this.ColumnPos] = this.Grid.GetTextBox().Text;
        }
    }
}
