/*
 * Lets a user choose a destination as a pair of values, a kind key and a numeric id, either
 * through two form combo boxes or through two grid columns. CCAssignDest fills a kind combo box
 * from the CCDest.m_Dests entries whose Mask shares a bit with the given mask, and on every kind
 * change rebuilds the id combo box with a single none entry, rows of a parameter table or router
 * services. FastDataGridDestType and FastDataGridDestId do the same per grid row, where the id
 * column reads the kind column of its own row. Changing the kind resets the stored id to -1, which
 * is shown as COMMON_NONE.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Wrapper;
using CommonUtils;

namespace AdminAPI
{
    public class CCAssignDest
    {
        /// <summary>
        /// Kind selector bound to column m_DestType of parameter m_Par; its value is a CCDestDef
        /// EnumId string.
        /// </summary>
        protected DbAssignComboBox m_ComboBoxType;
        /// <summary>
        /// Id selector whose items are rebuilt by TypeValueChange each time the kind changes.
        /// </summary>
        protected AssignDestIdComboBox m_ComboBoxId;
        protected DbBasicView m_View;
        /// <summary>
        /// Optional address control; it is enabled only while the selected kind is Address.
        /// </summary>
        protected CCAssignAddress m_AssignAddress = null;

        /// <summary>
        /// Parameter index whose first row TypeUserValueChange writes the -1 id into.
        /// </summary>
        protected int m_Par;
        /// <summary>
        /// Base index added to CCDestDef.Par to find the parameter table that lists the ids of a
        /// StdPar kind.
        /// </summary>
        protected int m_DestPar;
        /// <summary>
        /// Column names of the kind and id values in the bound row.
        /// </summary>
        protected string m_DestType;
        protected string m_DestId;

        /// <summary>
        /// When true, Service kinds get an extra -100 COMMON_ADD entry right after the none entry.
        /// </summary>
        public bool m_GenerateAdd = false;

        /// <summary>
        /// Kinds allowed by the mask, keyed by EnumId, filled once in Initialize.
        /// </summary>
        public Dictionary<string, CCDestDef> m_Dests;

        protected bool m_Enabled;
        /// <summary>
        /// Setting this re-runs TypeValueChange with the current kind so that the id combo box and
        /// the address control pick up the new state.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                m_Enabled = value;

                // Guards calls made before Initialize has created the kind combo box.
                if (m_ComboBoxType != null)
                    TypeValueChange(m_ComboBoxType.GetSelectedValue());
            }
        }

        /// <summary>
        /// Builds both selectors and registers them with the view. Two CCDest.m_Dests entries that
        /// share an EnumId and both match destMask throw a SystemException, so each kind key maps
        /// to exactly one definition.
        /// </summary>
        private void Initialize(DbBasicView view, ComboBox comboBoxType, Label captionType, ComboBox comboBoxId, Label captionId, CCAssignAddress address, int destPar, int par,
            string destType, string destId, UInt64 destMask)
        {
            m_Enabled = true;
            m_DestType = destType;
            m_DestId = destId;
            m_Par = par;
            m_DestPar = destPar;

            m_View = view;
            m_AssignAddress = address;

            // Kind captions are sorted, while the id list keeps the order the fillers add items
            // in, so the none entry stays first.
            comboBoxType.Sorted = true;
            comboBoxId.Sorted = false;

            m_ComboBoxId = new AssignDestIdComboBox(view, comboBoxId, captionId, par, destId);
            view.AddAssign(m_ComboBoxId);

            m_Dests = new Dictionary<string, CCDestDef>();

            m_ComboBoxType = new DbAssignComboBox(view, comboBoxType, captionType, par, destType);

            foreach (CCDestDef i in CCDest.m_Dests)
            {
                if ((destMask & i.Mask) != 0)
                {
                    if (m_Dests.ContainsKey(i.EnumId))
                        throw new SystemException(String.Format("Enum value '{0}' cannot be declared twice in one assign.", i.EnumId));

                    m_Dests.Add(i.EnumId, i);
                }
            }

            // Each allowed kind becomes a constant entry whose value is its EnumId and whose
            // caption is its Text.
            foreach (KeyValuePair<string, CCDestDef> i in m_Dests)
            {
                if ((destMask & i.Value.Mask) != 0)
                    m_ComboBoxType.AddConstFiller(i.Key, i.Value.Text);
            }

            // ValueChanged rebuilds the id list on any change; UserValueChanged additionally
            // clears the stored id, but only for a choice made by the user.
            m_ComboBoxType.ValueChanged += new WrapperObjectDel(TypeValueChange);
            m_ComboBoxType.UserValueChanged += new WrapperObjectDel(TypeUserValueChange);
            view.AddAssign(m_ComboBoxType);
        }

        /// <summary>
        /// Derives both column names from one base name, e.g. "Target" gives "Target_Type" and
        /// "Target_Id".
        /// </summary>
        public CCAssignDest(DbBasicView view, ComboBox comboBoxType, Label captionType, ComboBox comboBoxId, Label captionId, CCAssignAddress address, int destPar, int par, string destName, UInt64 destMask)
        {
            Initialize(view, comboBoxType, captionType, comboBoxId, captionId, address, destPar, par,
                destName + "_Type", destName + "_Id", destMask);
        }

        public CCAssignDest(DbBasicView view, ComboBox comboBoxType, Label captionType, ComboBox comboBoxId, Label captionId, CCAssignAddress address, int destPar, int par,
            string destType, string destId, UInt64 destMask)
        {
            Initialize(view, comboBoxType, captionType, comboBoxId, captionId, address, destPar, par,
                destType, destId, destMask);
        }

        /// <summary>
        /// With no kind selected, the kind combo box stays enabled even when Enabled is false,
        /// while the id combo box and the address control are disabled. Otherwise the address
        /// control is first disabled and is turned back on only for the Address kind.
        /// </summary>
        private void TypeValueChange(object val)
        {
            string s = (string)val;

            if (s == null)
            {
                m_ComboBoxType.Enabled = true;
                m_ComboBoxId.Enabled = false;
                if (m_AssignAddress != null)
                    m_AssignAddress.Enabled = false;

                return;
            }
            else
            {
                if (m_AssignAddress != null)
                    m_AssignAddress.Enabled = false;

                m_ComboBoxType.Enabled = m_Enabled;
                m_ComboBoxId.Enabled = m_Enabled;

                CCDestDef def;
                if (m_Dests.TryGetValue(s, out def))
                {
                    switch (def.Type)
                    {
                        // These kinds carry no id: the list is reduced to one -1 COMMON_NONE entry
                        // and locked.
                        case CCDestType.None:
                        case CCDestType.Disabled:
                        case CCDestType.Address:
                            {
                                m_ComboBoxId.Enabled = false;
                                m_ComboBoxId.ItemsClear();
                                m_ComboBoxId.AddConstFiller(-1m, "COMMON_NONE");
                                m_ComboBoxId.ItemsReset();
                                if (def.Type == CCDestType.Address && m_AssignAddress != null)
                                    m_AssignAddress.Enabled = true;

                                return;
                            }

                        // Ids come from parameter m_DestPar + def.Par, e.g. 10 + 2 gives table 12,
                        // with values from column def.IdName. Stations show "Name
                        // (Contact_pInfo)", users "Name (InternalNumber)", other kinds just Name.
                        case CCDestType.StdPar:
                            {
                                m_ComboBoxId.Enabled = m_Enabled;
                                m_ComboBoxId.ItemsClear();
                                m_ComboBoxId.AddConstFiller(-1m, "COMMON_NONE");
                                if (def.Text == "DEST_STATION")
                                    m_ComboBoxId.AddParCombinedFiller(m_DestPar + def.Par, def.IdName, "{0} ({1})", "Name,Contact_pInfo");
                                else if (def.Text == "DEST_USER")
                                    m_ComboBoxId.AddParCombinedFiller(m_DestPar + def.Par, def.IdName, "{0} ({1})", "Name,InternalNumber");
                                else
                                    m_ComboBoxId.AddParFiller(m_DestPar + def.Par, "Name", def.IdName);
                                
                                m_ComboBoxId.ItemsReset();
                                return;
                            }

                        // Lists only services flagged m_Router whose m_Service name resolves in
                        // the SS_SERVICE enum; the enum's numeric value becomes the stored id.
                        case CCDestType.Service:
                            {
                                m_ComboBoxId.Enabled = m_Enabled;
                                m_ComboBoxId.ItemsClear();
                                m_ComboBoxId.AddConstFiller(-1m, "COMMON_NONE");

                                if (m_GenerateAdd)
                                    m_ComboBoxId.AddConstFiller(-100m, "COMMON_ADD");

                                ServiceDef[] srvcs = Services.GetServices();
                                DbEnum e = m_View.Accessor.GetEnumByName("SS_SERVICE");
                                // Without the SS_SERVICE enum the method returns before any
                                // service is added and before ItemsReset is called.
                                if (e == null)
                                    return;

                                foreach (ServiceDef i in srvcs)
                                {
                                    decimal value;
                                    if (i.m_Router && e.GetValue(i.m_Service, out value))
                                        m_ComboBoxId.AddConstFiller(value, i.GetText());

                                }
                                m_ComboBoxId.ItemsReset();
                                return;
                            }

                        // Any other kind leaves the id list as it was, with its enabled state set
                        // from m_Enabled above.
                        default:
                            return;
                    }
                }
                // A kind key outside m_Dests is treated like a kind without id.
                m_ComboBoxId.Enabled = false;
                m_ComboBoxId.ItemsClear();
                m_ComboBoxId.AddConstFiller(-1m, "COMMON_NONE");
                m_ComboBoxId.ItemsReset();
            }
        }

        /// <summary>
        /// Writes -1 into the id column of the first row of parameter m_Par so that an id chosen
        /// for the previous kind is not kept. Nothing is written when no kind is selected or the
        /// view has no data for that parameter.
        /// </summary>
        private void TypeUserValueChange(object val)
        {
            if ((string)val == null)
                return;

            DataView par = m_View.GetNeededPar(null, m_Par);
            if (par == null)
                return;

            string i = m_DestId;
            par[0].Row[i] = -1m;
        }
    }

    /// <summary>
    /// Grid column for the kind; the cell holds an EnumId string, and changing it clears the id
    /// column named m_DestId in the same row.
    /// </summary>
    public class FastDataGridDestType : FastDataGridItem
    {
        /// <summary>
        /// Kinds offered in the editor must share a bit with this mask.
        /// </summary>
        public UInt64 m_Mask;
        public string m_DestId;
        /// <summary>
        /// Row being edited, set by BeginEdit and cleared by EndEdit.
        /// </summary>
        public DataRow m_Row = null;

        protected Dictionary<string, CCDestDef> m_Dests;

        public FastDataGridDestType(string destId, UInt64 mask)
        {
            m_Mask = mask;
            m_DestId = destId;
            m_Dests = new Dictionary<string, CCDestDef>();
            foreach (CCDestDef i in CCDest.m_Dests)
            {
                if ((mask & i.Mask) != 0)
                {
                    if (m_Dests.ContainsKey(i.EnumId))
                        throw new SystemException(String.Format("Enum value '{0}' cannot be declared twice in one assign.", i.EnumId));

                    m_Dests.Add(i.EnumId, i);
                }
            }
        }

        /// <summary>
        /// Shows the translated Text of the cell's kind, or COMMON_NONE for a non-string or unknown
        /// key.
        /// </summary>
        public override string Get(DataRow row, bool edit)
        {
            CCDestDef def;
            if (ColumnPos != -1
                && (row[ColumnPos] is string)
                && m_Dests.TryGetValue((string)row[ColumnPos], out def))
            {
                return National.GetText(def.Text);
            }
            return National.GetText("COMMON_NONE");
        }

        /// <summary>
        /// Fills the shared grid combo box with CCDestDef objects and preselects the cell's kind,
        /// or the first entry when the key is unknown. Cells that are not strings cannot be edited.
        /// </summary>
        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1 || !(row[ColumnPos] is string))
                return false;

            Grid.SetComboBox();
            ComboBox c = Grid.GetComboBox();
            object sel = null;
            string valDest = (string)row[ColumnPos];

            c.Items.Clear();

            foreach (KeyValuePair<string, CCDestDef> i in m_Dests)
            {
                if ((i.Value.Mask & m_Mask) != 0)
                {
                    c.Items.Add(i.Value);
                    if (i.Key == valDest)
                        sel = i.Value;
                }
            }

            if (sel != null)
                c.SelectedItem = sel;
            else if (c.Items.Count > 0)
                c.SelectedIndex = 0;

            m_Row = row;
            return true;
        }

        /// <summary>
        /// Finds the chosen definition by reference and writes its key only when it differs from
        /// the cell, resetting the id to -1 in the same row edit. Picking the current kind leaves
        /// the row untouched.
        /// </summary>
        public override void EndEdit(DataRow row)
        {
            if (m_Row == null || Grid == null || ColumnPos == -1)
                return;

            ComboBox c = Grid.GetComboBox();
            foreach (KeyValuePair<string, CCDestDef> i in m_Dests)
            {
                if (i.Value == c.SelectedItem
                    && (string)m_Row[ColumnPos] != i.Key)
                {
                    m_Row.BeginEdit();
                    m_Row[ColumnPos] = i.Key;
                    m_Row[m_DestId] = -1m;
                    m_Row.EndEdit();
                    break;
                }
            }
            m_Row = null;
        }

        /// <summary>
        /// Header menu with one item that copies the selected row's kind to the other rows.
        /// </summary>
        public override ContextMenuStrip SetHeaderContextMenuStrip()
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Tag = "SET_SAME_DEST_TYPE";
            item.Click += new EventHandler(item_Click);
            cms.Items.Add(item);
            return cms;
        }

        /// <summary>
        /// Copies the kind of the selected row to every other row of the view; each row that
        /// changes also has its id reset to -1, the same rule EndEdit keeps.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            DataView view = Grid.DataView;
            if (Grid.SelectedRow <= -1) return;
            object dt = view[Grid.SelectedRow][_ColumnName];
            for (int i = 0; i < view.Count; ++i)
            {
                if (i != Grid.SelectedRow && !view[i][_ColumnName].Equals(dt))
                {
                    view[i][_ColumnName] = dt;
                    view[i][m_DestId] = -1m;
                }
            }
        }
    }

    /// <summary>
    /// Grid column for the id; both its text and its choices depend on the kind in column
    /// m_DestType of the same row.
    /// </summary>
    public class FastDataGridDestId : FastDataGridItem
    {
        public string m_DestType;
        public int m_DestPar;

        /// <summary>
        /// Supplies the parameter tables and the accessor for the SS_SERVICE enum, while the base
        /// Grid supplies the combo box.
        /// </summary>
        public DbAssignFastDataGrid m_Grid;

        public DataRow m_Row = null;

        public DbAccessor m_Accesor;

        protected Dictionary<string, CCDestDef> m_Dests;

        public FastDataGridDestId(DbAssignFastDataGrid grid, int destPar, string destType, UInt64 mask)
        {
            m_Grid = grid;
            m_DestPar = destPar;
            m_DestType = destType;
            m_Dests = new Dictionary<string, CCDestDef>();
            foreach (CCDestDef i in CCDest.m_Dests)
            {
                if ((mask & i.Mask) != 0)
                {
                    if (m_Dests.ContainsKey(i.EnumId))
                        throw new SystemException(String.Format("Enum value '{0}' cannot be declared twice in one assign.", i.EnumId));

                    m_Dests.Add(i.EnumId, i);
                }
            }
        }

        /// <summary>
        /// For StdPar kinds a negative id shows COMMON_NONE; otherwise the row is found with a
        /// filter such as "Id=5" for IdName "Id" and value 5. Station and user rows are formatted
        /// as in the form, with DBNull parts shown empty. Any exception while selecting or
        /// formatting shows an empty cell.
        /// </summary>
        public override string Get(DataRow row, bool edit)
        {
            CCDestDef def;
            // A kind cell that is not a string, such as DBNull, is shown as an empty cell.
            if (ColumnPos != -1 && (row[m_DestType] is string) && m_Dests.TryGetValue((string)row[m_DestType], out def))
            {
                if (!(row[ColumnPos] is decimal))
                    return "";

                decimal value = (decimal)(row[ColumnPos]);

                switch (def.Type)
                {
                    case CCDestType.StdPar:
                        DataView view = m_Grid.GetNeededPar(m_DestPar + def.Par);
                        if (view == null)
                            return "";

                        if (value < 0)
                            return National.GetText("COMMON_NONE");

                        try
                        {
                            DataRow[] rows = view.Table.Select(def.IdName + "=" + value.ToString());
                            if (rows != null && rows.Length > 0)
                            {
                                if (def.Text == "DEST_STATION")
                                    return String.Format("{0} ({1})", rows[0]["Name"] == System.DBNull.Value ? "" : (string)rows[0]["Name"],
                                        rows[0]["Contact_pInfo"] == System.DBNull.Value ? "" : (string)rows[0]["Contact_pInfo"]);
                                else if (def.Text == "DEST_USER")
                                    return String.Format("{0} ({1})", rows[0]["Name"] == System.DBNull.Value ? "" : (string)rows[0]["Name"],
                                        rows[0]["InternalNumber"] == System.DBNull.Value ? "" : (string)rows[0]["InternalNumber"]);

                                return (string)rows[0]["Name"];
                            }
                        }
                        catch
                        {
                            return "";
                        }
                        // The id was not found in the table.
                        return National.GetText("COMMON_NONE");

                    // Maps the number back to its SS_SERVICE name and then to the service with
                    // that name.
                    case CCDestType.Service:
                        {
                            ServiceDef[] srvcs = Services.GetServices();
                            DbEnum e = m_Grid.GetView().Accessor.GetEnumByName("SS_SERVICE");
                            if (e == null)
                                return National.GetText("COMMON_NONE");

                            string sval = e.GetName(value);
                            if (sval != null)
                            {
                                ServiceDef service = Services.Get(sval);
                                if (service != null)
                                    return National.GetText(service.GetText());
                                else
                                    return National.GetText("COMMON_NONE");
                            }
                            else
                                return National.GetText("COMMON_NONE");
                        }
                }
                // None, Disabled and Address kinds have no id to show.
                return National.GetText("COMMON_NONE");
            }
            return "";
        }

        /// <summary>
        /// Builds Item entries for the cell's kind and preselects the current id, or the first
        /// entry. The none entry has value -1 and is translated; table rows are shown as they are.
        /// The grid combo box is switched in only after the list is built and the edit is accepted.
        /// </summary>
        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null || ColumnPos == -1)
                return false;

            ComboBox c = Grid.GetComboBox();
            object sel = null;
            // Rows whose id cell is not a decimal or whose kind cell is not a string cannot be edited.
            if (!(row[ColumnPos] is decimal) || !(row[m_DestType] is string))
                return false;
            decimal valId = (decimal)row[ColumnPos];

            c.Items.Clear();

            CCDestDef def;
            if (m_Dests.TryGetValue((string)row[m_DestType], out def))
            {
                switch (def.Type)
                {
                    case CCDestType.StdPar:
                        DataView view = m_Grid.GetNeededPar(m_DestPar + def.Par);
                        Item item;
                        if (view == null)
                            return false;

                        item = new Item("COMMON_NONE", -1, true);
                        c.Items.Add(item);
                        if (valId < 0)
                            sel = item;

                        foreach (DataRowView i in view)
                        {
                            try
                            {
                                if (def.Text == "DEST_STATION")
                                    item = new Item(String.Format("{0} ({1})", (string)i.Row["Name"], i.Row["Contact_pInfo"] == System.DBNull.Value ? "" : (string)i.Row["Contact_pInfo"]), (decimal)i.Row[def.IdName], false);
                                else if (def.Text == "DEST_USER")
                                    item = new Item(String.Format("{0} ({1})", (string)i.Row["Name"], i.Row["InternalNumber"] == System.DBNull.Value ? "" : (string)i.Row["InternalNumber"]), (decimal)i.Row[def.IdName], false);
                                else
                                    item = new Item((string)i.Row["Name"], (decimal)i.Row[def.IdName], false);
                            }
                            catch
                            {
                                // One row with a null name or id aborts the whole edit
                                // rather than showing a partial list.
                                return false;
                            }

                            c.Items.Add(item);
                            if (item.m_Value == valId)
                                sel = item;
                        }
                        break;

                    case CCDestType.Service:
                        {
                            item = new Item("COMMON_NONE", -1, true);
                            c.Items.Add(item);
                            if (valId < 0)
                                sel = item;

                            ServiceDef[] srvcs = Services.GetServices();
                            DbEnum e = m_Grid.GetView().Accessor.GetEnumByName("SS_SERVICE");
                            // Accepts the edit with only the none entry but returns before m_Row
                            // is set, so the following EndEdit writes nothing.
                            if (e == null)
                                return true;

                            foreach (ServiceDef i in srvcs)
                            {
                                decimal value;
                                if (i.m_Router && e.GetValue(i.m_Service, out value))
                                {
                                    item = new Item(i.GetText(), value, true);
                                    c.Items.Add(item);
                                    if (value == valId)
                                        sel = item;
                                }

                            }
                            break;
                        }
                    // Kinds without ids cannot be edited.
                    default:
                        return false;
                }
            }
            else
                return false;

            if (sel != null)
                c.SelectedItem = sel;
            else if (c.Items.Count > 0)
                c.SelectedIndex = 0;

            m_Row = row;
            Grid.SetComboBox();
            return true;
        }

        /// <summary>
        /// Writes the chosen Item's value without comparing it to the current cell, and leaves the
        /// kind column unchanged.
        /// </summary>
        public override void EndEdit(DataRow row)
        {
            if (m_Row == null || Grid == null || ColumnPos == -1)
                return;

            ComboBox c = Grid.GetComboBox();
            if (c.SelectedItem != null && c.SelectedItem is Item)
            {
                Item item = (Item)c.SelectedItem;
                m_Row.BeginEdit();
                m_Row[ColumnPos] = item.m_Value;
                m_Row.EndEdit();
            }
            m_Row = null;
        }

        /// <summary>
        /// Combo box entry pairing display text with the id value; ToString decides what the user
        /// sees.
        /// </summary>
        private class Item
        {
            public string m_Text;
            public decimal m_Value;
            public bool m_Localize;
            public Item(string text, decimal value, bool localize)
            {
                m_Text = text;
                m_Value = value;
                m_Localize = localize;
            }
            public override string ToString()
            {
                if (m_Localize)
                    return National.GetText(m_Text);
                else
                    return m_Text;
            }
        }

        /// <summary>
        /// Header menu with two items: copy the selected id to rows of the same kind, and clear
        /// every id.
        /// </summary>
        public override ContextMenuStrip SetHeaderContextMenuStrip()
        {
            ContextMenuStrip cms = new ContextMenuStrip();

            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Tag = "SET_SAME_DEST_ID";
            item.Click += new EventHandler(item_Click);
            cms.Items.Add(item);

            item = new ToolStripMenuItem();
            item.Tag = "SET_SAME_DEST_NONE_ID";
            item.Click += new EventHandler(item_none_Click);
            cms.Items.Add(item);
            return cms;
        }

        /// <summary>
        /// Copies the selected row's id only to rows whose kind equals the selected row's kind,
        /// because an id is only meaningful for its kind.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            DataView view = Grid.DataView;
            if (Grid.SelectedRow <= -1) return;
            object dest_id = view[Grid.SelectedRow][_ColumnName];
            object dest_type = view[Grid.SelectedRow][m_DestType];
            for (int i = 0; i < view.Count; ++i)
            {
                if (i != Grid.SelectedRow
                    && dest_type.Equals(view[i][m_DestType])
                    && !dest_id.Equals(view[i][_ColumnName]))
                {
                    view[i][_ColumnName] = dest_id;
                }
            }
        }

        /// <summary>
        /// Sets the id of every row in the view to -1, the selected row included.
        /// </summary>
        private void item_none_Click(object sender, EventArgs e)
        {
            DataView view = Grid.DataView;
            if (Grid.SelectedRow <= -1) return;
            object dest_id = view[Grid.SelectedRow][_ColumnName];
            for (int i = 0; i < view.Count; ++i)
            {
                if (!view[i][_ColumnName].Equals(-1m))
                {
                    view[i][_ColumnName] = -1m;
                }
            }
        }

    }
}
