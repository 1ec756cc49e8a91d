/*
 * Binds a time-condition id column either to a standalone ComboBox with a caption or to a column
 * of a fast data grid. The private base constructor registers the time-condition parameter and one
 * owner parameter per owner type (USER, LOGIN, GROUP) on the view. The public constructors then
 * take the grid path when no ComboBox is given and the form path otherwise. Both paths offer a
 * none entry with id 0 next to the time-condition rows. Each row's text gets its owner's name in
 * parentheses when that owner can be found, and the id the user chooses is written back to the
 * bound row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Wrapper;
using CommonUtils;

namespace AdminAPI
{
    public class AssignTimeCond
    {
        private class TimeCondEnumFiller : DbAssignEnumFiller
        {
            public TimeCondEnumFiller(DbAssignEnum parent, int par, string timeCondColName,
                Dictionary<string, TimeCondOwnerDef> parsDef)
                : base(parent)
            {
            }

            public override void Fill(System.Collections.IList collection)
            {
            }
        }

        /// <summary>
        /// Describes one owner kind: the parameter index holding its rows, the column with its
        /// display name and the column with its id. AssignTimeCondHelper keeps the same shape but
        /// replaces m_Par with the index returned by its own AddPar.
        /// </summary>
        private class TimeCondOwnerDef
        {
            public int m_Par;
            public string m_NameCol;
            public string m_IdCol;

            public TimeCondOwnerDef(int par, string nameCol, string idCol)
            {
                m_Par = par;
                m_NameCol = nameCol;
                m_IdCol = idCol;
            }
        }
        
        /// <summary>
        /// Item of the form-path combo. For de-duplication and obsolete removal its identity is the
        /// id, owner type, owner id and resolved owner name together, while only m_Id is written
        /// back to the row.
        /// </summary>
        private class TimeCond
        {
            public decimal m_Id;
            public string m_Name;
            public DataRow m_Row;
            public string m_Owner;
            public string m_OwnerType;
            /// <summary>
            /// -1 when the source Owner_Id is not a decimal, for example DBNull (see OwnerIdOf).
            /// </summary>
            public decimal m_OwnerId;

            public TimeCond(decimal id, string ownerType, decimal ownerId, string text, string owner, DataRow row)
            {
                m_Id = id;
                m_Name = text;
                m_Row = row;
                m_Owner = owner;
                m_OwnerId = ownerId;
                m_OwnerType = ownerType;
            }

            /// <summary>
            /// With name "Weekdays" and owner "Sales" this shows "Weekdays (Sales)". With a null
            /// owner only the name is shown.
            /// </summary>
            public override string ToString()
            {
                if (m_Owner != null)
                    return m_Name + " (" + m_Owner + ")";
                return m_Name;
            }            
        }
        
        /// <summary>
        /// Form-path assign. On each SetData it brings the ComboBox in line with the time-condition
        /// rows by adding new entries and removing vanished ones, rather than clearing the list.
        /// </summary>
        private class AssignTimeCondHelper : DbAssignCommon
        {    
            private ComboBox m_Combo;
            private Label m_Caption;
            private int m_TimePar;
            private int m_Par;
            private Dictionary<string, TimeCondOwnerDef> m_ParsDef;
            private string m_TimeCondColName;
            private DataRow m_Row;

            public AssignTimeCondHelper(DbBasicView view, int par, int timePar, string timeCondColName, ComboBox comboBox, Label caption, Dictionary<string, TimeCondOwnerDef> parsDef)
                : base(view)
            {
                m_Combo = comboBox;
                m_Caption = caption;
                m_TimeCondColName = timeCondColName;

                // Rebuilt from parsDef so that each entry's m_Par is the index returned by this
                // helper's AddPar and not the view-level index passed in. GetOwner reads owner
                // rows through base.GetPar using these local indexes.
                m_ParsDef = new Dictionary<string, TimeCondOwnerDef>();                
                m_TimePar = AddPar(timePar, true, new DbAssignColumn("Name", typeof(string)),
                    new DbAssignColumn("Owner_Type", typeof(string)), new DbAssignColumn("Owner_Id", typeof(decimal)));

                // The bound parameter. Its first row holds the selected time-condition id in
                // timeCondColName.
                m_Par = AddPar(par, true, new DbAssignColumn(timeCondColName, typeof(decimal)));

                foreach (string key in parsDef.Keys)
                {
                    TimeCondOwnerDef owner_def = parsDef[key];
                    m_ParsDef.Add(key, new TimeCondOwnerDef(AddPar(owner_def.m_Par, true, new DbAssignColumn(owner_def.m_NameCol, typeof(string))),
                        owner_def.m_NameCol, owner_def.m_IdCol));
                }
            }

            public override void SetEnabled(bool value)
            {
                m_Combo.Enabled = value;
                m_Caption.Enabled = value;
            }

            /// <summary>
            /// With no bound row the controls are disabled and emptied. Otherwise the selection
            /// handler stays detached for the whole refresh, so adding, removing, sorting and
            /// selecting items cannot write back to m_Row. It is reattached at the end.
            /// </summary>
            public override void SetData(SetDataEvent e)
            {
                DataView data = null;
                data = GetPar(m_Par);
                if (data == null || data.Count == 0)
                {
                    SetEnabled(false);
                    m_Combo.Items.Clear();
                    return;
                }
                // Only the first row of the bound parameter is read and edited.
                m_Row = data[0].Row;

                DataView time = GetPar(m_TimePar);
                
                UnhookEvents();
                SetEnabled(true);
                // The none entry has id 0, no owner type and owner id -1. IsInCombo stops it from
                // being added again on later refreshes.
                if (!IsInCombo(0, null, -1))
                    m_Combo.Items.Add(new TimeCond(0, null, -1, National.GetText("COMMON_NONE"), null, null));
                if (time != null)
                {
                    foreach (DataRowView row in time)
                    {
                        // Entries already present with the same id, owner type, owner id and owner
                        // name are left in place, so repeated SetData calls only add what is new.
                        if (!IsInCombo((decimal)row["Id"], row["Owner_Type"].ToString(), OwnerIdOf(row["Owner_Id"])))
                            m_Combo.Items.Add(new TimeCond((decimal)row["Id"], row["Owner_Type"].ToString(), OwnerIdOf(row["Owner_Id"]), row["Name"].ToString(), GetOwner(row["Owner_Type"].ToString(), OwnerIdOf(row["Owner_Id"])), row.Row));
                    }
                    // Runs after the additions. If an owner was renamed, the loop above added a
                    // fresh item with the new name, and this call drops the old one because its
                    // stored owner no longer matches.
                    DeleteObsolete(time);
                    m_Combo.Sorted = true;
                    // If no item carries the bound id, SelectTimeCond leaves the current selection
                    // as it was.
                    SelectTimeCond((decimal)m_Row[m_TimeCondColName]);
                }
                HookEvents();
            }

            /// <summary>
            /// Finds an owner's display name by scanning the owner parameter registered for the
            /// type and matching its id column. Returns null for a null type, for "DEFAULT", for an
            /// unregistered type, or when no row matches. Example: type "GROUP" and id 5 return the
            /// Name of the group row whose Id is 5.
            /// </summary>
            private string GetOwner(string type, decimal id)
            {
                if (type == null || type == "DEFAULT")
                    return null;
                TimeCondOwnerDef owner = null;
                m_ParsDef.TryGetValue(type, out owner);
                if (owner != null)
                {
                    DataView owner_data = base.GetPar(owner.m_Par);
                    foreach (DataRowView row in owner_data)
                    {
                        if ((decimal)row[owner.m_IdCol] == id)
                            return row[owner.m_NameCol].ToString();
                    }
                }
                return null;
            }

            private void SelectTimeCond(decimal id)
            {
                // Matches on id alone. If several items share an id, the first one in the combo's
                // current order is selected.
                foreach(TimeCond curr_id in m_Combo.Items)
                {            
                    if(curr_id.m_Id == id)
                    {
                        m_Combo.SelectedItem = curr_id;                        
                        return;
                    }
                }
            }

            /// <summary>
            /// Because the owner name is part of the comparison, an entry whose owner was renamed
            /// counts as absent. SetData then adds the fresh entry and DeleteObsolete drops the
            /// stale one.
            /// </summary>
            private bool IsInCombo(decimal id, string ownerType, decimal ownerId)
            {
                foreach (TimeCond curr_id in m_Combo.Items)
                {
                    if (curr_id.m_Id == id && curr_id.m_OwnerType == ownerType && 
                        curr_id.m_OwnerId == ownerId && curr_id.m_Owner == GetOwner(ownerType, ownerId))
                        return true;
                }
                return false;
            }

            private bool IsInDataView(DataView time, decimal id, string ownerType, decimal ownerId)
            {
                foreach (DataRowView row in time)
                {
                    if ((decimal)row["Id"] == id && row["Owner_Type"].ToString() == ownerType && OwnerIdOf(row["Owner_Id"]) == ownerId)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Maps a missing or non-decimal Owner_Id, such as DBNull, to -1. Items without an
            /// owner then compare equal across refreshes.
            /// </summary>
            private static decimal OwnerIdOf(object value)
            {
                return value is decimal ? (decimal)value : -1;
            }

            /// <summary>
            /// Walks backwards so that RemoveAt does not shift indexes still to be visited. The
            /// none entry (id 0) is always kept, whatever the data.
            /// </summary>
            public void DeleteObsolete(DataView time)
            {
                if (m_Combo.Items == null || m_Combo.Items.Count == 0)
                    return;
                for (int i = m_Combo.Items.Count - 1; i >= 0; i--)
                {
                    TimeCond tc = m_Combo.Items[i] as TimeCond;
                    if (tc.m_Id != 0)
                    {
                        if (!IsInDataView(time, tc.m_Id, tc.m_OwnerType, tc.m_OwnerId) || tc.m_Owner != GetOwner(tc.m_OwnerType, tc.m_OwnerId))
                            m_Combo.Items.RemoveAt(i);
                    }
                }
            }

            /// <summary>
            /// Recomputes owner names from each item's source row, then redraws the combo. The none
            /// entry has no row, so it is skipped.
            /// </summary>
            public void RefreshOwners()
            {
                foreach (TimeCond timeCond in m_Combo.Items)
                {
                    if (timeCond.m_Row != null)
                        timeCond.m_Owner = GetOwner(timeCond.m_Row["Owner_Type"].ToString(), 
                            OwnerIdOf(timeCond.m_Row["Owner_Id"]));
                }
                m_Combo.Refresh();
            }

            public void HookEvents()
            {
                m_Combo.SelectedIndexChanged += new EventHandler(m_Combo_SelectedIndexChanged);
            }

            /// <summary>
            /// SetData detaches before it attaches. Removing a handler that is not attached has no
            /// effect, so the first refresh is harmless and later refreshes do not stack handlers.
            /// </summary>
            public void UnhookEvents()
            {
                m_Combo.SelectedIndexChanged -= new EventHandler(m_Combo_SelectedIndexChanged);
            }

            /// <summary>
            /// Writes the selected id into the bound column of the row taken in SetData. Nothing is
            /// written until SetData has found a row.
            /// </summary>
            private void m_Combo_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (m_Row != null)
                    if (m_Combo.SelectedItem != null)
                        m_Row[m_TimeCondColName] = ((TimeCond)m_Combo.SelectedItem).m_Id;
            }
        }

        /// <summary>
        /// Grid-path column. It shows the stored time-condition id as text. During an edit it fills
        /// the grid's shared ComboBox with the none entry and each time-condition row, and stores
        /// the chosen id back.
        /// </summary>
        private class DbAssignFastDataGridTimeCond : CommonUtils.FastDataGridItem
        {
            private Dictionary<string, TimeCondOwnerDef> m_ParsDef;
            private DbAssignFastDataGrid m_Grid;
            private int m_TimeConditions;
            private DataRow m_Row;

            /// <summary>
            /// Item of the grid combo. m_Localize marks the none entry, whose text is a key
            /// translated by National.GetText when shown.
            /// </summary>
            protected class TimeCond
            {
                public string m_Text;
                public bool m_Localize;
                public object m_Value;

                public TimeCond(string text, object value, bool localize)
                {
                    m_Text = text;
                    m_Value = value;
                    m_Localize = localize;
                }

                public override string ToString()
                {
                    if (m_Localize)
                        return National.GetText(m_Text);
                    return m_Text;
                }
            }

            public DbAssignFastDataGridTimeCond(DbAssignFastDataGrid grid, Dictionary<string, TimeCondOwnerDef> parsDef, int timeCondiditons)
            {
                m_ParsDef = parsDef;
                m_Grid = grid;
                m_TimeConditions = timeCondiditons;
                m_Row = null;
            }
            
            /// <summary>
            /// Returns false when the column has no grid or no position. Otherwise it rebuilds the
            /// shared combo from scratch, selects the cell's current id and remembers the row for
            /// EndEdit.
            /// </summary>
            public override Boolean BeginEdit(DataRow row)
            {
                if (Grid == null || (this.ColumnPos == -1))
                    return false;
                System.Windows.Forms.ComboBox t = Grid.GetComboBox();
                object val = row[ColumnPos];
                t.Sorted = true;
                t.Items.Clear();
                t.Items.Add(new TimeCond("COMMON_NONE", 0m, true));

                DataView tc_data = m_Grid.GetNeededPar(m_TimeConditions);
                if (tc_data != null && tc_data.Count > 0)
                {
                    foreach (DataRowView tc in tc_data)
                    {
                        string tc_name = tc["Name"].ToString();
                        // No "DEFAULT" case is needed here: m_ParsDef has no such key, so GetOwner
                        // returns null and the name stays plain.
                        if (tc["Owner_Id"] is decimal && tc["Owner_Type"] != DBNull.Value)
                        {
                            string owner_name = GetOwner(tc["Owner_Type"].ToString(), (decimal)tc["Owner_Id"]);
                            tc_name = owner_name == null ? tc_name : tc_name + " (" + owner_name + ")";
                        }
                            
                        t.Items.Add(new TimeCond(tc_name, (decimal)tc["Id"], false));
                    }
                }

                // The cell must hold a decimal. A value of 0 selects the none entry.
                SelectComboRow(t, (decimal)val);
                Grid.SetComboBox();
                // Remembered so that EndEdit writes to the row whose edit began here. EndEdit
                // clears it afterwards.
                m_Row = row;

                return true;
            }

            private void SelectComboRow(ComboBox combo, decimal val)
            {
                foreach (TimeCond timeCond in combo.Items)
                    if ((decimal)timeCond.m_Value == val)
                    {
                        combo.SelectedItem = timeCond;
                        return;
                    }
            }

            /// <summary>
            /// Does nothing unless BeginEdit stored a row. The chosen id is written inside a
            /// BeginEdit/EndEdit pair on that row, and the stored row is cleared even when nothing
            /// is selected.
            /// </summary>
            public override void EndEdit(DataRow row)
            {
                if (row == null || m_Row == null || Grid == null || (this.ColumnPos == -1))
                    return;
                System.Windows.Forms.ComboBox comboBox = Grid.GetComboBox();
                if (comboBox.SelectedItem != null)
                {
                    TimeCond timeCond = (TimeCond)comboBox.SelectedItem;
                    m_Row.BeginEdit();
                    m_Row[ColumnPos] = (decimal)timeCond.m_Value;
                    m_Row.EndEdit();
                }
                m_Row = null;
            }

            public override String Get(DataRow row, Boolean edit)
            {
                if (this.ColumnPos != -1)
                {
                    object val = row[ColumnPos];

                    // Text is produced only once every owner parameter is available. Until then
                    // the cell stays empty, so names never appear without their owner suffix.
                    bool isParsDef = true;
                    foreach (string key in m_ParsDef.Keys)
                    {
                        if (m_Grid.GetNeededPar(m_ParsDef[key].m_Par) == null)
                            isParsDef = false;
                    }
                    if (!isParsDef)
                        return "";

                    // Id 0 is the none value, the same as m_NoneTimeCond.
                    if ((decimal)val == 0)
                        return National.GetText("COMMON_NONE");

                    DataView tc_data = m_Grid.GetNeededPar(m_TimeConditions);
                    if (tc_data != null && tc_data.Count > 0)
                    {
                        foreach (DataRowView tc in tc_data)
                        {
                            if ((decimal)tc["Id"] == (decimal)val)
                            {
                                string tc_name = tc["Name"].ToString();
                                // Example: a row with Name "Night", Owner_Type "USER" and Owner_Id
                                // 7 shows "Night" followed by the matching user's Name in
                                // parentheses. With Owner_Type "DEFAULT", a non-decimal Owner_Id
                                // or no matching user, it shows just "Night".
                                if (tc["Owner_Type"].ToString() != "DEFAULT" && tc["Owner_Id"] is decimal)
                                {
                                    string owner_name = GetOwner(tc["Owner_Type"].ToString(), (decimal)tc["Owner_Id"]);
                                    if (owner_name != null)
                                        tc_name = tc_name + " (" + owner_name + ")";
                                }
                                return tc_name;
                            }
                        }
                    }
                }
                return ""; 
            }

            /// <summary>
            /// The same lookup as the form helper's GetOwner, but through the grid's parameters. An
            /// owner view that is not loaded yields null instead of being scanned.
            /// </summary>
            private string GetOwner(string type, decimal id)
            {
                TimeCondOwnerDef owner = null;
                m_ParsDef.TryGetValue(type, out owner);
                if (owner != null)
                {
                    DataView owner_data = m_Grid.GetNeededPar(owner.m_Par);
                    if (owner_data != null)
                    foreach (DataRowView row in owner_data)
                    {
                        if ((decimal)row[owner.m_IdCol] == id)
                            return row[owner.m_NameCol].ToString();
                    }
                }
                return null;
            }
        }                

        /// <summary>
        /// Id stored in the bound column when no time condition is chosen.
        /// </summary>
        private const decimal m_NoneTimeCond = 0;
        private Dictionary<string, TimeCondOwnerDef> m_ParsDef;
        private int m_TimeConditions;
        private DbAssignFastDataGridTimeCond m_GridCombo;
        private string m_ColName;
        private int m_Par;

        public AssignTimeCond(DbBasicView view, ComboBox box, Label label, int par, string colName) 
            : this(view, par, null, box, label, -1, -1, colName)            
        {
        }

        public AssignTimeCond(DbBasicView view, ComboBox box, Label label, int par) 
            : this(view, par, null, box, label, -1, -1, "TimeCond")
        {
        }

        public AssignTimeCond(DbBasicView view, DbAssignFastDataGrid grid, string colName, int colIdx, int width)
            : this(view, -1, grid, null, null, colIdx, width, colName)
        {
        }

        public AssignTimeCond(DbBasicView view, DbAssignFastDataGrid grid, string colName, int width) 
            : this(view, -1, grid, null, null, -1, width, colName)
        {
        }

        /// <summary>
        /// A null ComboBox selects the grid path, which then needs a grid. colIdx -1 appends the
        /// column; any other value inserts it at that index.
        /// </summary>
        private AssignTimeCond(DbBasicView view, int par, DbAssignFastDataGrid grid, ComboBox box, Label label, int colIdx, int width, string colName)
            : this(view, colName, par)
        {
            if (box == null)
            {
                m_GridCombo = new DbAssignFastDataGridTimeCond(grid, m_ParsDef, m_TimeConditions);

                m_GridCombo.HeaderText = "TC_0";
                m_GridCombo.ColumnName = colName;
                m_GridCombo.Width = width;
                if (colIdx == -1)
                    grid.m_Grid.Items.Add(m_GridCombo);
                else
                    grid.m_Grid.Items.Insert(colIdx, m_GridCombo);
                grid.GetNeededPar(m_TimeConditions);                
            }
            else
            {
                // On the form path m_Par is the bound parameter whose row holds the id column
                // named colName.
                view.AddAssign(new AssignTimeCondHelper(view, m_Par, m_TimeConditions, colName, box, label, m_ParsDef));
            }
        }

        /// <summary>
        /// Returns null on the form path, where no grid column is created.
        /// </summary>
        public CommonUtils.FastDataGridItem GetItem()
        {
            return m_GridCombo;
        }

        /// <summary>
        /// Runs first for every public constructor. It registers the time-condition parameter and
        /// the owner parameters before either path uses their indexes.
        /// </summary>
        private AssignTimeCond(DbBasicView view, string colName, int par)
        {
            m_ColName = colName;            
            m_Par = par;            

            m_TimeConditions = view.AddNeededPar("DB_TIME_CONDITIONS", "", "", null, "Name");

            m_ParsDef = new Dictionary<string, TimeCondOwnerDef>();

            // The keys are the Owner_Type values matched against time-condition rows. Each maps to
            // its owner parameter index with name and id columns; logins use UserName_Login as
            // their display name.
            m_ParsDef.Add("USER", new TimeCondOwnerDef(view.AddNeededPar("CCT_USERS", "", "Name"), "Name", "Id"));
            m_ParsDef.Add("LOGIN", new TimeCondOwnerDef(view.AddNeededPar("SEC_LOGINS", "", "UserName_Login"), "UserName_Login", "Id"));
            m_ParsDef.Add("GROUP", new TimeCondOwnerDef(view.AddNeededPar("CCT_GROUPS", "", "Name"), "Name", "Id"));
        }
    }
}
