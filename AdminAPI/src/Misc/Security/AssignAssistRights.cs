/*
 * For each user of the selected group, shows a grid of read and write check boxes, one pair per
 * area, and writes each toggle back as an access mask. SetData joins the users, logins and rights
 * parameters into a new DataTable and binds it to the grid. Hidden columns in that table carry
 * each user's read and write access keys and masks. When a check box changes, the dirty-state
 * handler finds the matching rights row and sets or clears one bit in it; if that row is missing,
 * it calls InsertRights and waits for the callback. m_Editing and Accessible are held during that
 * edit so SetData does not rebuild the table meanwhile.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Misc.Security
{
	/// <summary>
	/// Binds three view parameters (rights, users, logins) and drives the grid passed in; the
	/// grid's handlers are attached here and detached again while SetData rebuilds its rows.
	/// </summary>
	public class AssignAssistRights: DbAssignCommon
	{
		/// <summary>
		/// Values returned by AddPar for the rights parameter; GetPar takes this back in SetData.
		/// </summary>
		int m_Par;
		/// <summary>
		/// The raw rights parameter number, passed to m_View.GetNeededPar when a toggle is saved.
		/// </summary>
		int m_GetPar;
		int m_UserPar;
        /// <summary>
        /// m_Table holds one row per user who has exactly one login, in the same order as m_Ids, so
        /// a grid row index picks both the table row and the user id.
        /// </summary>
        DoubleHeaderDataGridView m_Grid;
		DataTable m_Table;
		DbDataSet m_DataSet;
		/// <summary>
		/// True while a toggle is being saved; SetData returns at once so the table under the
		/// edited cell is not replaced.
		/// </summary>
		bool m_Editing;
		System.Collections.Generic.List<decimal> m_Ids;
		int m_Logins;
		/// <summary>
		/// Login id read from Par(LoginId) on each SetData; the row whose login matches it is
		/// selected and scrolled to.
		/// </summary>
		string m_LoginId;

        /// <summary>
        /// Each AddPar call declares the columns expected from that parameter; the rights columns
        /// are the ones that SetValue and the selection strings in the dirty-state handler read and
        /// write.
        /// </summary>
        public AssignAssistRights(DbBasicView view, int rights, int users, int logins, DoubleHeaderDataGridView grid)
			: base(view)
		{
			m_Par = AddPar(rights, true, new DbAssignColumn[] {
				new DbAssignColumn("AccessKey_Sid_Type", typeof(string)),
				new DbAssignColumn("AccessKey_Sid_Id", typeof(decimal)),
				new DbAssignColumn("AccessKey_Oid_Type", typeof(string)),
				new DbAssignColumn("AccessKey_Oid_Id", typeof(decimal)), 
				new DbAssignColumn("AccessMask_Allowed", typeof(decimal)), 
				new DbAssignColumn("AccessMask_Denied", typeof(decimal))});
			m_UserPar = AddPar(users, true, new DbAssignColumn[] {
				new DbAssignColumn("Name", typeof(string)),
				new DbAssignColumn("Id", typeof(decimal))});
			m_Logins = AddPar(logins, true, new DbAssignColumn[] {
				new DbAssignColumn("ParentSid_Type", typeof(string)),
				new DbAssignColumn("ParentSid_Id", typeof(decimal)),
				new DbAssignColumn("Role", typeof(string))});
			m_LoginId = null;
			m_GetPar = rights;
		
			m_Grid = grid;
			// These two handlers are removed at the start of the rebuild in SetData and added
			// again at its end, so binding a new table does not trigger saves or selections.
			m_Grid.dataGridView2.CurrentCellDirtyStateChanged+=new EventHandler(dataGridView2_CurrentCellDirtyStateChanged);
			m_Grid.dataGridView2.CurrentCellChanged+=new EventHandler(dataGridView2_CurrentCellChanged);
			m_Editing = false;
			m_Ids = new System.Collections.Generic.List<decimal>();
		}
		/// <summary>
		/// Forwards the login of the newly current row to the UserRightsList parameter, if the view
		/// has one. It does this together with the group id.
		/// </summary>
		private void dataGridView2_CurrentCellChanged(object sender, EventArgs e)
		{
			if (m_View.m_Parameter != null && m_View.m_Parameter is UserRightsList)
			{
				string groupid = m_View.Accessor.FormatParam("Par(GroupId)");
				if (m_Grid.dataGridView2.CurrentRow != null)
				{
					int index = m_Grid.dataGridView2.CurrentRow.Index;
					// Before the first successful SetData there is no table to read LOGIN_ID from.
					if (m_Table == null)
						return;

					((UserRightsList)m_View.m_Parameter).SelectRow(groupid, (decimal)(m_Table.Rows[index]["LOGIN_ID"]));
				}
			}
		}

		/// <summary>
		/// Sets or clears one bit of a rights row's allowed mask and stores its 32-bit complement
		/// as the denied mask. Example: allowed 0x05, value false, constant 0x04 gives allowed 0x01
		/// and denied 0xFFFFFFFE. EndEdit commits the change to the row.
		/// </summary>
		static public void SetValue(DataRow row, bool value, long constant)
		{
			long mask = Convert.ToInt64(row["AccessMask_Allowed"]);
			if (value)
				mask |= constant;
			else
				mask &= ~constant;

			row["AccessMask_Allowed"] = mask;
			row["AccessMask_Denied"] = ~mask & 0xffffffff;
			row.EndEdit();
		}

        /// <summary>
        /// Same bit update as above, but on plain mask values for an entry that has no rights row
        /// yet. Convert.ToInt32 throws OverflowException when allowed is outside the Int32 range.
        /// The negated int is widened to long before the &amp; with 0xffffffff, so denied comes out
        /// as a positive 32-bit value, for example 0xFFFFFFFE for mask 0x01.
        /// </summary>
        static public void SetValue(ref decimal allowed, ref decimal denied, bool value, int constant)
		{
			int mask = Convert.ToInt32(allowed);
			if (value)
				mask |= constant;
			else
				mask &= ~constant;

			allowed = mask;
			denied = ~mask & 0xffffffff;
		}

		/// <summary>
		/// Callback of InsertRights; it releases the lock taken by the dirty-state handler once the
		/// database call finishes.
		/// </summary>
		private void Done(DbXmlTask task)
		{
			Accessible = true;
			m_Editing = false;
		}

		/// <summary>
		/// Fires when a check box is toggled; EditedFormattedValue below is the new, not yet
		/// committed state. Every exit path restores Accessible, either directly or through Done.
		/// </summary>
		private void dataGridView2_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{	//save changes
			Accessible = false;
            DataGridViewRow selectedRow = m_Grid.dataGridView2.CurrentRow;
			if (selectedRow == null) 
			{
				Accessible = true;
				return;
			}

            // The rights rows are looked up in the view's rights parameter, not in m_Table, so the
            // change lands in the data that is saved.
            DataView rightsPar = m_View.GetNeededPar(null, m_GetPar);

			if (rightsPar == null) 
			{
				Accessible = true;
				return;
			}
            // From here on, SetData is blocked until this handler or Done clears the flag.
            m_Editing = true;
			// Builds a DataTable.Select filter from the hidden read-key columns of the row.
			// SetData fills these from the existing rights row, or with USER, the user id,
			// ASSWINGRP and 0 when there is none.
			string sel1 = "AccessKey_Sid_Type='" + selectedRow.Cells["R_SidType"].Value.ToString() +
				"' AND AccessKey_Sid_Id='" + selectedRow.Cells["R_SidId"].Value.ToString() +
				"' AND AccessKey_Oid_Type='" + selectedRow.Cells["R_OidType"].Value.ToString() +
				"' AND AccessKey_Oid_Id=" + selectedRow.Cells["R_OidId"].Value.ToString();
			DataRow[] rows1 = rightsPar.Table.Select(sel1);

			// The same filter for the write entry, whose object id is 1 where SetData built it.
			string sel2 = "AccessKey_Sid_Type='" + selectedRow.Cells["W_SidType"].Value.ToString() +
				"' AND AccessKey_Sid_Id='" + selectedRow.Cells["W_SidId"].Value.ToString() +
				"' AND AccessKey_Oid_Type='" + selectedRow.Cells["W_OidType"].Value.ToString() +
				"' AND AccessKey_Oid_Id=" + selectedRow.Cells["W_OidId"].Value.ToString();
			DataRow[] rows2 = rightsPar.Table.Select(sel2);

			// Reaching here needs the lookup of the toggled entry (read or write) to miss a single
			// match; InsertRights keeps the other entry where it exists.
			if ((m_Table.Columns[m_Grid.dataGridView2.CurrentCell.ColumnIndex].Caption.EndsWith("_READ") ? rows1 : rows2).Length != 1) 
			{	// create the missing entries
				DataGridViewCell cell = m_Grid.dataGridView2.CurrentCell;
				int ind = cell.ColumnIndex;
				// This is the new check state, which becomes the value set or cleared in the mask.
				bool write = (bool)(cell.EditedFormattedValue);

				// Starts from the masks held in the hidden columns, so the bit of the other entry
				// is sent unchanged.
				decimal pr = (decimal)selectedRow.Cells["R_Allowed"].Value;
				decimal pw = (decimal)selectedRow.Cells["W_Allowed"].Value;
				decimal dr = (decimal)selectedRow.Cells["R_Denied"].Value;
				decimal dw = (decimal)selectedRow.Cells["W_Denied"].Value;

				// Each area maps to one bit, from 0x01 for USERS to 0x1000 for BUNDLES. _READ
				// captions change the read pair and _WRITE captions change the write pair.
				switch (m_Table.Columns[cell.ColumnIndex].Caption)
				{
					case "USERS_READ":			SetValue(ref pr, ref dr, write, 0x01); break;
					case "USERS_WRITE":			SetValue(ref pw, ref dw, write, 0x01); break;
					case "PB_READ":				SetValue(ref pr, ref dr, write, 0x02); break;
					case "PB_WRITE":			SetValue(ref pw, ref dw, write, 0x02); break;
					case "HIST_READ":			SetValue(ref pr, ref dr, write, 0x04); break;
					case "HIST_WRITE":			SetValue(ref pw, ref dw, write, 0x04); break;
					case "TELEPHONES_READ":		SetValue(ref pr, ref dr, write, 0x08); break;
					case "TELEPHONES_WRITE":	SetValue(ref pw, ref dw, write, 0x08); break;
					case "STATIONS_READ":		SetValue(ref pr, ref dr, write, 0x10); break;
					case "STATIONS_WRITE":		SetValue(ref pw, ref dw, write, 0x10); break;
					case "CFG_READ":			SetValue(ref pr, ref dr, write, 0x20); break;
					case "CFG_WRITE":			SetValue(ref pw, ref dw, write, 0x20); break;
					case "OPERATOR_READ":		SetValue(ref pr, ref dr, write, 0x40); break;
					case "OPERATOR_WRITE":		SetValue(ref pw, ref dw, write, 0x40); break;
					case "ALARMS_READ":			SetValue(ref pr, ref dr, write, 0x80); break;
					case "ALARMS_WRITE":		SetValue(ref pw, ref dw, write, 0x80); break;
					case "SMS_READ":			SetValue(ref pr, ref dr, write, 0x100); break;
					case "SMS_WRITE":			SetValue(ref pw, ref dw, write, 0x100); break;
					case "CFROOM_READ":			SetValue(ref pr, ref dr, write, 0x200); break;
					case "CFROOM_WRITE":		SetValue(ref pw, ref dw, write, 0x200); break;
					case "HOTEL_READ":			SetValue(ref pr, ref dr, write, 0x400); break;
					case "HOTEL_WRITE":			SetValue(ref pw, ref dw, write, 0x400); break;
					case "CALLREC_READ":		SetValue(ref pr, ref dr, write, 0x800); break;
					case "CALLREC_WRITE":		SetValue(ref pw, ref dw, write, 0x800); break;
					case "BUNDLES_READ":		SetValue(ref pr, ref dr, write, 0x1000); break;
					case "BUNDLES_WRITE":		SetValue(ref pw, ref dw, write, 0x1000); break;
				}
                //force failback to edit value (we cannot use one that is set here, we should receive notification from DB)
                DbXmlExecutor.Execute("InsertRights", new DbXmlTaskDone(Done),
                    m_Ids[m_Grid.dataGridView2.CurrentCell.RowIndex], pr, pw, dr, dw);
				// Accessible and m_Editing stay locked until Done runs.
				return;
			}

			// Here the toggled entry matched exactly one row, so rows1[0] or rows2[0], whichever
			// the caption selects, exists.
			DataGridViewCell currentCell = m_Grid.dataGridView2.CurrentCell;

			int columnIndex = currentCell.ColumnIndex;

			bool writeVal = (bool)(currentCell.EditedFormattedValue);

			// Same bit table as above, applied directly to the matched rights row through
			// SetValue.
			switch (m_Table.Columns[currentCell.ColumnIndex].Caption)
			{
				case "USERS_READ":			SetValue(rows1[0], writeVal, 0x01); break;
				case "USERS_WRITE":			SetValue(rows2[0], writeVal, 0x01); break;
				case "PB_READ":				SetValue(rows1[0], writeVal, 0x02); break;
				case "PB_WRITE":			SetValue(rows2[0], writeVal, 0x02); break;
				case "HIST_READ":			SetValue(rows1[0], writeVal, 0x04); break;
				case "HIST_WRITE":			SetValue(rows2[0], writeVal, 0x04); break;
				case "TELEPHONES_READ":		SetValue(rows1[0], writeVal, 0x08); break;
				case "TELEPHONES_WRITE":	SetValue(rows2[0], writeVal, 0x08); break;
				case "STATIONS_READ":		SetValue(rows1[0], writeVal, 0x10); break;
				case "STATIONS_WRITE":		SetValue(rows2[0], writeVal, 0x10); break;
				case "CFG_READ":			SetValue(rows1[0], writeVal, 0x20); break;
				case "CFG_WRITE":			SetValue(rows2[0], writeVal, 0x20); break;
				case "OPERATOR_READ":		SetValue(rows1[0], writeVal, 0x40); break;
				case "OPERATOR_WRITE":		SetValue(rows2[0], writeVal, 0x40); break;
				case "ALARMS_READ":			SetValue(rows1[0], writeVal, 0x80); break;
				case "ALARMS_WRITE":		SetValue(rows2[0], writeVal, 0x80); break;
				case "SMS_READ":			SetValue(rows1[0], writeVal, 0x100); break;
				case "SMS_WRITE":			SetValue(rows2[0], writeVal, 0x100); break;
				case "CFROOM_READ":			SetValue(rows1[0], writeVal, 0x200); break;
				case "CFROOM_WRITE":		SetValue(rows2[0], writeVal, 0x200); break;
				case "HOTEL_READ":			SetValue(rows1[0], writeVal, 0x400); break;
				case "HOTEL_WRITE":			SetValue(rows2[0], writeVal, 0x400); break;
				case "CALLREC_READ":		SetValue(rows1[0], writeVal, 0x800); break;
				case "CALLREC_WRITE":		SetValue(rows2[0], writeVal, 0x800); break;
				case "BUNDLES_READ":		SetValue(rows1[0], writeVal, 0x1000); break;
				case "BUNDLES_WRITE":		SetValue(rows2[0], writeVal, 0x1000); break;
			}

			Accessible = true;
			m_Editing = false;
		}

		/// <summary>
		/// Rebuilds the whole grid from the users of Par(GroupId), sorted by Name. Without a group
		/// id, without users in it, while editing or when Par(NotRefresh) is "true", it returns and
		/// leaves the grid as it was.
		/// </summary>
		public override void SetData(SetDataEvent e)
		{	
			if (m_Editing)
				return;

            //refresh parameters
            if (m_View.Accessor.FormatParam("Par(NotRefresh)") == "true")
                return;

            m_LoginId = m_View.Accessor.FormatParam("Par(LoginId)");
            int focusedLoginRow = -1;

            DataView dv = GetPar(m_UserPar);
            if (dv == null)
                return;

            string groupid = m_View.Accessor.FormatParam("Par(GroupId)");
            if (groupid == null || groupid == "")
                return;

            DataRow[] rows = dv.Table.Select("GroupId=" + groupid, "Name");

            if (rows.Length < 1)
                return;

            // Detached so that the DataSource change and row selection below do not run the save
            // and select handlers.
            m_Grid.dataGridView2.CurrentCellDirtyStateChanged -= new EventHandler(dataGridView2_CurrentCellDirtyStateChanged);
            m_Grid.dataGridView2.CurrentCellChanged -= new EventHandler(dataGridView2_CurrentCellChanged);

            // The first two columns are text, followed by 26 check-box columns in read/write pairs
            // in the same order as the bit table. After them come hidden key, mask and login
            // columns, which the handlers read back.
            m_Table = new DataTable();

            m_DataSet = new DbDataSet();

            m_Table.Columns.Add("USERS_NAME", typeof(string));
            m_Table.Columns.Add("USERS_ROLE", typeof(string));

            m_Table.Columns.Add("USERS_READ", typeof(bool));
            m_Table.Columns.Add("USERS_WRITE", typeof(bool));

            m_Table.Columns.Add("PB_READ", typeof(bool));
            m_Table.Columns.Add("PB_WRITE", typeof(bool));

            m_Table.Columns.Add("HIST_READ", typeof(bool));
            m_Table.Columns.Add("HIST_WRITE", typeof(bool));

            m_Table.Columns.Add("TELEPHONES_READ", typeof(bool));
            m_Table.Columns.Add("TELEPHONES_WRITE", typeof(bool));

            m_Table.Columns.Add("STATIONS_READ", typeof(bool));
            m_Table.Columns.Add("STATIONS_WRITE", typeof(bool));

            m_Table.Columns.Add("CFG_READ", typeof(bool));
            m_Table.Columns.Add("CFG_WRITE", typeof(bool));

            m_Table.Columns.Add("OPERATOR_READ", typeof(bool));
            m_Table.Columns.Add("OPERATOR_WRITE", typeof(bool));

            m_Table.Columns.Add("ALARMS_READ", typeof(bool));
            m_Table.Columns.Add("ALARMS_WRITE", typeof(bool));

            m_Table.Columns.Add("SMS_READ", typeof(bool));
            m_Table.Columns.Add("SMS_WRITE", typeof(bool));

            m_Table.Columns.Add("CFROOM_READ", typeof(bool));
            m_Table.Columns.Add("CFROOM_WRITE", typeof(bool));

            m_Table.Columns.Add("HOTEL_READ", typeof(bool));
            m_Table.Columns.Add("HOTEL_WRITE", typeof(bool));

            m_Table.Columns.Add("CALLREC_READ", typeof(bool));
            m_Table.Columns.Add("CALLREC_WRITE", typeof(bool));

            m_Table.Columns.Add("BUNDLES_READ", typeof(bool));
            m_Table.Columns.Add("BUNDLES_WRITE", typeof(bool));

            m_Table.Columns.Add("R_SidType", typeof(string));
            m_Table.Columns.Add("R_SidId", typeof(decimal));
            m_Table.Columns.Add("R_OidType", typeof(string));
            m_Table.Columns.Add("R_OidId", typeof(decimal));

            m_Table.Columns.Add("W_SidType", typeof(string));
            m_Table.Columns.Add("W_SidId", typeof(decimal));
            m_Table.Columns.Add("W_OidType", typeof(string));
            m_Table.Columns.Add("W_OidId", typeof(decimal));

            m_Table.Columns.Add("R_Allowed", typeof(decimal));
            m_Table.Columns.Add("R_Denied", typeof(decimal));
            m_Table.Columns.Add("W_Allowed", typeof(decimal));
            m_Table.Columns.Add("W_Denied", typeof(decimal));

            m_Table.Columns.Add("LOGIN_ID", typeof(decimal));

            // Cleared together with the new table so that both stay aligned by row index.
            m_Ids.Clear();

            foreach (DataRow row in rows)
            {
                DataView rights = GetPar(m_Par);
                if (rights != null)
                {
                    DataView logs = GetPar(m_Logins);
                    if (logs != null)
                    {
                        // A user gets a grid row only when exactly one login row has this user as
                        // parent; users with none or several are skipped.
                        DataRow[] rows2 = logs.Table.Select("ParentSid_Type='USER' AND ParentSid_Id=" + row["Id"].ToString());
                        if (rows2.Length == 1)
                        {
                            int permRead = 0;
                            int permWrite = 0;

							// Rights rows of the ASSWINGRP object type for this user. Object id 0
							// holds the read mask and 1 the write mask.
							DataRow[] rows1 = rights.Table.Select("AccessKey_Oid_Type='ASSWINGRP' AND AccessKey_Sid_Id=" + row["Id"]);
							DataRow rd = m_Table.Rows.Add();
							m_Ids.Add((decimal)row["Id"]);
							rd["LOGIN_ID"] = rows2[0]["Id"];

							// Records the index of the row just added, for selection after
							// binding.
							if (m_LoginId != null && m_LoginId == rows2[0]["Id"].ToString())
							{
                                //in case this entry is in selection and we need to select it later
                                //set focused row index
                                focusedLoginRow = m_Table.Rows.Count - 1;
							}

							// With exactly two rows whose object ids are 1 and 0, in either order,
							// both entries are copied. With two rows of any other ids, the key and
							// mask columns stay unset and both masks read as 0.
							if (rows1.Length == 2) 
							{
								if (((decimal)rows1[0]["AccessKey_Oid_Id"] == Decimal.One) && ((decimal)rows1[1]["AccessKey_Oid_Id"] == Decimal.Zero)) 
								{
									permRead = Convert.ToInt32((decimal)rows1[1]["AccessMask_Allowed"]);
									permWrite = Convert.ToInt32((decimal)rows1[0]["AccessMask_Allowed"]);

									rd["R_SidType"] = rows1[1]["AccessKey_Sid_Type"];
									rd["R_SidId"] = rows1[1]["AccessKey_Sid_Id"];
									rd["R_OidType"] = rows1[1]["AccessKey_Oid_Type"];
									rd["R_OidId"] = 0;

									rd["W_SidType"] = rows1[0]["AccessKey_Sid_Type"];
									rd["W_SidId"] = rows1[0]["AccessKey_Sid_Id"];
									rd["W_OidType"] = rows1[0]["AccessKey_Oid_Type"];
									rd["W_OidId"] = 1;

									rd["R_Allowed"] = rows1[1]["AccessMask_Allowed"];
									rd["R_Denied"] = rows1[1]["AccessMask_Denied"];
									rd["W_Allowed"] = rows1[0]["AccessMask_Allowed"];
									rd["W_Denied"] = rows1[0]["AccessMask_Denied"];
								} 
								else if (((decimal)rows1[1]["AccessKey_Oid_Id"] == Decimal.One) && ((decimal)rows1[0]["AccessKey_Oid_Id"] == Decimal.Zero)) 
								{
									permRead = Convert.ToInt32((decimal)rows1[0]["AccessMask_Allowed"]);
									permWrite = Convert.ToInt32((decimal)rows1[1]["AccessMask_Allowed"]);

									rd["R_SidType"] = rows1[0]["AccessKey_Sid_Type"];
									rd["R_SidId"] = rows1[0]["AccessKey_Sid_Id"];
									rd["R_OidType"] = rows1[0]["AccessKey_Oid_Type"];
									rd["R_OidId"] = Decimal.Zero;

									rd["W_SidType"] = rows1[1]["AccessKey_Sid_Type"];
									rd["W_SidId"] = rows1[1]["AccessKey_Sid_Id"];
									rd["W_OidType"] = rows1[1]["AccessKey_Oid_Type"];
									rd["W_OidId"] = Decimal.One;

									rd["R_Allowed"] = rows1[0]["AccessMask_Allowed"];
									rd["R_Denied"] = rows1[0]["AccessMask_Denied"];
									rd["W_Allowed"] = rows1[1]["AccessMask_Allowed"];
									rd["W_Denied"] = rows1[1]["AccessMask_Denied"];
								}
							} 
							else 
							{
								// With no usable pair, keys are built for both entries, with all
								// bits denied. A later toggle then misses them in the lookup and
								// goes through InsertRights.
								rd["R_SidType"] = "USER";
								rd["R_SidId"] = row["Id"];
								rd["R_OidType"] = "ASSWINGRP";
								rd["R_OidId"] = 0;

								rd["W_SidType"] = "USER";
								rd["W_SidId"] = row["Id"];
								rd["W_OidType"] = "ASSWINGRP";
								rd["W_OidId"] = 1;

								rd["R_Allowed"] = 0;
								rd["R_Denied"] = 0xffffffff;
								rd["W_Allowed"] = 0;
								rd["W_Denied"] = 0xffffffff;
							}

							rd["USERS_NAME"] = row["Name"].ToString();
							// A Role that is not a string, such as a database null, or a role name
							// not listed here shows as an empty role.
							if (rows2[0]["Role"] is string) 
							{
                                switch ((string)(rows2[0]["Role"]))
								{
                                    case "VICE_ADMIN":
									    rd["USERS_ROLE"] = National.GetText("USERS_VICE_ADMIN");
									    break;
								    case "MANAGER":
									    rd["USERS_ROLE"] = National.GetText("USERS_MANAGER");
									    break;
								    case "SUPER":
									    rd["USERS_ROLE"] = National.GetText("USERS_SUPER");
									    break;
                                    case "VICE_SUPER":
                                        rd["USERS_ROLE"] = National.GetText("USERS_VICE_SUPER");
                                        break;
                                    case "VICE_MANAGER":
                                        rd["USERS_ROLE"] = National.GetText("USERS_VICE_MANAGER");
                                        break;
								    case "USER":
									    rd["USERS_ROLE"] = National.GetText("USERS_USER");
									    break;
								    case "ADMIN":
									    rd["USERS_ROLE"] = National.GetText("USERS_ADMIN");
									    break;
								    default:
									    rd["USERS_ROLE"] = "";
									    break;
								}
							} 							
							else 
							{
								rd["USERS_ROLE"] = "";
							}

							// Each check box is one bit of the mask. Example: permRead 0x05 gives
							// USERS_READ and HIST_READ true and PB_READ false.
							rd["USERS_READ"] = (permRead & 0x01) > 0;
							rd["USERS_WRITE"] = (permWrite & 0x01) > 0;

							rd["PB_READ"] = (permRead & 0x02) > 0;
							rd["PB_WRITE"] = (permWrite & 0x02) > 0;

							rd["HIST_READ"] = (permRead & 0x04) > 0;
							rd["HIST_WRITE"] = (permWrite & 0x04) > 0;

							rd["TELEPHONES_READ"] = (permRead & 0x08) > 0;
							rd["TELEPHONES_WRITE"] = (permWrite & 0x08) > 0;

							rd["STATIONS_READ"] = (permRead & 0x10) > 0;
							rd["STATIONS_WRITE"] = (permWrite & 0x10) > 0;

							rd["CFG_READ"] = (permRead & 0x20) > 0;
							rd["CFG_WRITE"] = (permWrite & 0x20) > 0;

							rd["OPERATOR_READ"] = (permRead & 0x40) > 0;
							rd["OPERATOR_WRITE"] = (permWrite & 0x40) > 0;

							rd["ALARMS_READ"] = (permRead & 0x80) > 0;
							rd["ALARMS_WRITE"] = (permWrite & 0x80) > 0;

							rd["SMS_READ"] = (permRead & 0x100) > 0;
							rd["SMS_WRITE"] = (permWrite & 0x100) > 0;

							rd["CFROOM_READ"] = (permRead & 0x200) > 0;
							rd["CFROOM_WRITE"] = (permWrite & 0x200) > 0;

							rd["HOTEL_READ"] = (permRead & 0x400) > 0;
							rd["HOTEL_WRITE"] = (permWrite & 0x400) > 0;

							rd["CALLREC_READ"] = (permRead & 0x800) > 0;
							rd["CALLREC_WRITE"] = (permWrite & 0x800) > 0;

							rd["BUNDLES_READ"] = (permRead & 0x1000) > 0;
							rd["BUNDLES_WRITE"] = (permWrite & 0x1000) > 0;
						}
					}
				}
			}

            // m_DataSet is new in every call, so the table is always added here and bound through
            // the table name the data set gives it.
            if (m_DataSet.Tables.Count == 0)
                m_DataSet.Tables.Add(m_Table);

            m_Grid.dataGridView2.DataSource = m_DataSet;
            m_Grid.dataGridView2.DataMember = m_DataSet.Tables[0].TableName;
            m_Grid.ColumnsChanged();
            // Columns 0 and 1 hold the name and role; their headers are blanked, and they are
            // read-only so that only check boxes can be edited.
            m_Grid.dataGridView2.Columns[0].HeaderText = "";
            m_Grid.dataGridView2.Columns["USERS_ROLE"].ReadOnly = true;
            m_Grid.dataGridView2.Columns[1].HeaderText = "";
            m_Grid.dataGridView2.Columns["USERS_NAME"].ReadOnly = true;

            // Columns 2 to 27 are the 26 check boxes: even indexes are read and odd ones are
            // write. For example, column 2 is USERS_READ and column 3 is USERS_WRITE. Tag keeps
            // the text key next to the translated header.
            for (int i = 2; i < 28; ++i)
            {
                if ((i % 2) == 1)
                {
                    m_Grid.dataGridView2.Columns[i].HeaderText = National.GetText("RIGHTS_WRITE");
                    m_Grid.dataGridView2.Columns[i].Tag = "RIGHTS_WRITE";
                }
                else
                {
                    m_Grid.dataGridView2.Columns[i].HeaderText = National.GetText("RIGHTS_READ");
                    m_Grid.dataGridView2.Columns[i].Tag = "RIGHTS_READ";
                }
            }

            // Hides the key, mask and LOGIN_ID columns from column 28 on, which the handlers still
            // read through the cells.
            for (int i = 28; i < m_Grid.dataGridView2.Columns.Count; ++i)
                     m_Grid.dataGridView2.Columns[i].Visible = false;

            foreach (DataGridViewRow row in (System.Collections.IEnumerable) m_Grid.dataGridView2.Rows)
                row.Selected = false;

            // The index is checked against the grid's row count before it is used to select and
            // scroll.
            if (focusedLoginRow != -1)
            {
                // select row and scroll to it
                if (focusedLoginRow < m_Grid.dataGridView2.Rows.Count)
                {
                    //reset search parameter to select focused assistant
                    m_View.ProvidedUpdateBegin();
                    // Passes the focused login back to the view between ProvidedUpdateBegin and
                    // ProvidedUpdateEnd.
                    m_View.SetProvidedPar("LoginIdLogin", (decimal)m_Table.Rows[focusedLoginRow]["LOGIN_ID"]);
                    m_View.ProvidedUpdateEnd();

                    m_Grid.dataGridView2.Rows[focusedLoginRow].Selected = true;
                    m_Grid.dataGridView2.FirstDisplayedScrollingRowIndex = focusedLoginRow;
                }
            }

            m_Grid.dataGridView2.CurrentCellDirtyStateChanged += new EventHandler(dataGridView2_CurrentCellDirtyStateChanged);
            m_Grid.dataGridView2.CurrentCellChanged += new EventHandler(dataGridView2_CurrentCellChanged);

            m_Grid.ColumnsChanged();
		}

		/// <summary>
		/// Disabling makes the whole grid read-only, so no check box can be toggled and no save
		/// starts.
		/// </summary>
		public override void SetEnabled(bool value)
		{
			m_Grid.dataGridView2.ReadOnly = !value;
		}
	}
}
