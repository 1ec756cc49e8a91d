/*
 * Provides grid cell editors for a table of playback steps, where each cell's text and editor
 * depend on the row's Action column, plus a binder that fills a language combo. Each editor finds
 * its columns by name in ViewChanged. Until that runs, the indexes stay -1, so Get returns empty
 * text and BeginEdit refuses. BeginEdit loads the grid's shared combo or text box from the row,
 * and EndEdit writes the chosen value back into the same DataRow. The priority editor stores a
 * source order as three 3-bit codes packed into one integer, and takes the codes from the
 * SW_PROGRESS_SOURCE enum at each call. The language binder lists KER_LANGUAGES once and selects
 * the stored default on the first data load.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using Wrapper;

namespace AdminAPI.Sw
{
    /// <summary>
    /// Cell that edits whichever field the row's Action calls for. PLAY_SOUND edits the packed
    /// source priority, PLAY_PARAM edits the Par name, and PLAY_SEQUENCE uses the base combo. Other
    /// actions show nothing.
    /// </summary>
    class SwProgressDataGridItemPriority : DbFastDataGridComboBox
    {
        /// <summary>
        /// The numeric values double as combo indexes. BeginEdit adds the items in this exact order
        /// (0 to 5), and EndEdit casts the selected index straight back to this enum. Renumbering
        /// or reordering the members changes which packed priority each combo row writes.
        /// </summary>
        private enum SwProgressSourcePriority
        { 
            FileToneAux=0, 
            ToneFileAux=1, 
            FileAuxTone=2, 
            AuxToneFile =3, 
            AuxFileTone=4, 
            ToneAuxFile=5
        }

        /// <summary>
        /// Column indexes are resolved in ViewChanged. A value of -1 means the column is absent and
        /// the matching branch is skipped.
        /// </summary>
        private int m_ActionPos;
        private int m_PriorityPos;
        private int m_ParPos;
        
        /// <summary>
        /// All three indexes start at -1. Before the first ViewChanged, Get returns empty text and
        /// BeginEdit returns false for every row.
        /// </summary>
        public SwProgressDataGridItemPriority(DbAssignFastDataGrid grid)
            : base(grid)
        { 
            this.m_ActionPos = -1;
            this.m_PriorityPos= -1;
            this.m_ParPos=-1;
        }

        /// <summary>
        /// Splits a packed priority into three 3-bit source codes, lowest bits first. For example,
        /// 0x51 (binary 001 010 001) gives first=1, second=2, third=1.
        /// </summary>
        private void ActionGetSource(int value, out int first, out int second, out int third) 
        {
            // The masks keep values 0 to 7 in each slot. Bits above bit 8 of the stored priority
            // are ignored.
            first = value   & 0x07;
            second = (value >> 3) & 0x07;
            third = (value >> 6) & 0x07;
        }

        /// <summary>
        /// Inverse of ActionGetSource. Each code is masked to 3 bits, so values above 7 lose their
        /// high bits. For example, first=1, second=2, third=0 gives 1 | (2 &lt;&lt; 3) = 17.
        /// </summary>
        private int  ActionGetValue (int first, int second , int third )
        {	
		    return  (( first & 0x07))  |
				    ((( second & 0x07)) << 3 )  |
				    ((( third & 0x07)) << 6 )   ;
        }

        /////////////////////////////
        // WORK WITH PRIORITY
        SwProgressSourcePriority PriorityValueToEnum(int priority)
        {
            // Only the first and second packed codes are compared with the FILE, TONE and AUX
            // codes. The third is never read. As an example, with codes FILE=1, TONE=2 and AUX=3,
            // a stored 0xD1 (binary 011 010 001) gives first=1 and second=2, which is FileToneAux.
            // A missing view or enum returns FileToneAux, the same as an unknown first code.
            IDbCommonView view = m_Grid.GetView();
            if (view == null)
            { 
                return SwProgressSourcePriority.FileToneAux;
            }
            DbEnum enumValues = view.Accessor.GetEnumByName("SW_PROGRESS_SOURCE");
            if(enumValues==null)
            {
                return SwProgressSourcePriority.FileToneAux;
            }
            int file;
            enumValues.GetValue("FILE", out file);
            int tone;
            enumValues.GetValue("TONE", out tone);
            int aux;
            enumValues.GetValue("AUX", out aux);
            int first;
            int second;
            int third;
            // The three codes are read fresh from the enum at each call, so the decoding follows
            // any change to the SW_PROGRESS_SOURCE values.
            ActionGetSource(priority, out first,out second, out third);
            // When first is FILE, any second code other than TONE gives FileAuxTone, even a second
            // code that matches no source. The TONE and AUX branches below follow the same two-way
            // rule.
            if (first == file)
            {
                if (second == tone )
                { 
                    return SwProgressSourcePriority.FileToneAux;
                }
                else
                { 
                    return SwProgressSourcePriority.FileAuxTone;
                }
            }
            else if (first == tone)
            {
                if(second==file)
                {
                    return SwProgressSourcePriority.ToneFileAux;
                }
                else
                {
                    return SwProgressSourcePriority.ToneAuxFile;
                }
            }
            else if (first == aux)
            {
                if (second == file)
                {
                    return SwProgressSourcePriority.AuxFileTone;
                }
                else 
                { 
                    return SwProgressSourcePriority.AuxToneFile;
                }
            }
            else 
            { 
                return SwProgressSourcePriority.FileToneAux;
            }
        }

        /// <summary>
        /// Builds the packed value for an enum choice from the current SW_PROGRESS_SOURCE codes. It
        /// returns 0 when the view or the enum is missing, and for any value outside the six
        /// members. The row argument is not read.
        /// </summary>
        int EnumToPriorityValue(DataRow row, SwProgressSourcePriority enumValue)
        {
            // PriorityValueToEnum reads the same enum, so values built here decode back to the
            // same member. As an example, with FILE=1, TONE=2 and AUX=3, FileToneAux gives 1 |
            // 2<<3 | 3<<6 = 209 (0xD1), which decodes as FileToneAux.
            IDbCommonView view = m_Grid.GetView();
            if (view == null)
            { 
                return 0;
            }
            DbEnum enumValues = view.Accessor.GetEnumByName("SW_PROGRESS_SOURCE");
            if(enumValues==null)
            {
                return 0;
            }
            int file;
            enumValues.GetValue("FILE", out file);
            int tone;
            enumValues.GetValue("TONE", out tone);
            int aux;
            enumValues.GetValue("AUX", out aux);
            int value;
            // Each case passes the sources in the order its member's name spells. ActionGetValue
            // puts the first argument in the lowest 3 bits.
            switch (enumValue)
            { 
                case SwProgressSourcePriority.FileAuxTone :
                    value = ActionGetValue(file, aux, tone);
                    break;
                case SwProgressSourcePriority.FileToneAux :
                    value = ActionGetValue(file, tone, aux);
                    break;
                case SwProgressSourcePriority.AuxFileTone:
                    value = ActionGetValue(aux, file, tone);
                    break;
                case SwProgressSourcePriority.AuxToneFile:
                    value = ActionGetValue( aux,tone, file);
                    break;
                case SwProgressSourcePriority.ToneAuxFile :
                    value = ActionGetValue(tone, aux, file);
                    break;
                case SwProgressSourcePriority.ToneFileAux: 
                    value = ActionGetValue(tone, file, aux);
                    break;
                default:
                    value = 0;
                    break;
            }
            return value;
        }

        /// <summary>
        /// In Sw mode the label lists only file and tone, ordered by which of the two comes first
        /// in the enum name. Three enum values therefore share each of the two labels. Otherwise
        /// all three sources are shown in enum order.
        /// </summary>
        private string GetName(SwProgressSourcePriority enumValue)
        {
            // A value that matches no case leaves the builder empty, so the label is an empty
            // string.
            StringBuilder builder = new StringBuilder();
            // The same IsSw test decides how many items BeginEdit adds. The labels and the combo
            // length therefore agree in both modes.
            if (SwPbx.IsSw())
            {
                switch (enumValue)
                {
                    case SwProgressSourcePriority.FileAuxTone:
                    case SwProgressSourcePriority.FileToneAux:
                    case SwProgressSourcePriority.AuxFileTone:
                        builder.AppendFormat("{0} : {1}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"));
                        break;
                    case SwProgressSourcePriority.ToneAuxFile:
                    case SwProgressSourcePriority.ToneFileAux:
                    case SwProgressSourcePriority.AuxToneFile:
                        builder.AppendFormat("{0} : {1}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"));
                        break;
                }
            }
            else
            {
                switch (enumValue)
                {
                    case SwProgressSourcePriority.FileToneAux:
                        builder.AppendFormat("{0} : {1} : {2}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_AUX"));
                        break;
                    case SwProgressSourcePriority.FileAuxTone:
                        builder.AppendFormat("{0} : {1} : {2}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_AUX"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"));
                        break;
                    case SwProgressSourcePriority.AuxToneFile:
                        builder.AppendFormat("{0} : {1} : {2}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_AUX"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"));
                        break;
                    case SwProgressSourcePriority.AuxFileTone:
                        builder.AppendFormat("{0} : {1} : {2}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_AUX"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"));
                        break;
                    case SwProgressSourcePriority.ToneAuxFile:
                        builder.AppendFormat("{0} : {1} : {2}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_AUX"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"));
                        break;
                    case SwProgressSourcePriority.ToneFileAux:
                        builder.AppendFormat("{0} : {1} : {2}",
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_TONE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_FILE"),
                            CommonUtils.National.GetText("SW_PROGRESS_SEQ_PRIORITY_AUX"));
                        break;
                }
            }
            return builder.ToString();
        }
        ////////////////////////////

        public override void ViewChanged(DataView data_view)
        {
            // The indexes are reset first, so a null view leaves every branch disabled rather than
            // keeping indexes from the previous table.
            this.m_ActionPos = -1;
            this.m_PriorityPos = -1;
            this.m_ParPos = -1;
            if (data_view != null)
            { 
                // DataColumnCollection.IndexOf returns -1 for a missing name, so a table without
                // Priority or Par turns off only that branch.
                this.m_ActionPos = data_view.Table.Columns.IndexOf("Action");
                this.m_PriorityPos= data_view.Table.Columns.IndexOf("Priority");
                this.m_ParPos=data_view.Table.Columns.IndexOf("Par");
            }
            // The base class is notified after the local indexes are set, so any base work that
            // calls back into Get already sees the new positions.
            base.ViewChanged(data_view);
        }
        //////////////////////////////////
        public override string  Get(DataRow row, Boolean edit)
        {
            // With no Action column, no cell of this column shows text, whatever the action.
            if(m_ActionPos==-1)
            {
                return string.Empty;
            }
            // The direct cast requires the Action cell to hold a string. The same precondition
            // holds in BeginEdit and EndEdit.
            string str = (string)row[m_ActionPos];
            if (str=="PLAY_SOUND")
            {
                if (this.m_PriorityPos == -1)
                {
                    return string.Empty;
                }
                else 
                {
                    SwProgressSourcePriority type;
                    // Convert.ToInt32 accepts the boxed numeric cell, whatever numeric type it
                    // holds. EndEdit writes the cell back as a decimal.
                    int value = Convert.ToInt32(row[this.m_PriorityPos]);
                    type = PriorityValueToEnum(value);
                    return GetName(type);
                    
                }
            }
            else if(str=="PLAY_PARAM")
            {
                if (this.m_ParPos == -1)
                {
                    return string.Empty;
                }
                else 
                {
                    // The Par cell must hold a string for this cast. The localisation key is the
                    // prefix plus that stored name.
                    string par = (string)row[this.m_ParPos];
                    // The display text is the localised SW_PROGRESS_PAR_ key for the stored name.
                    return CommonUtils.National.GetText("SW_PROGRESS_PAR_" + par);
                }
            }
            else if(str=="PLAY_SEQUENCE")
            {
                // PLAY_SEQUENCE rows fall back to the base combo text for this cell's own column.
                return base.Get(row, edit);
            }
            else
            { 
                // Any other action, such as PAUSE or REPEAT, shows an empty cell here.
                return string.Empty;
            }
        }

        /////////////////////
        public override Boolean BeginEdit(DataRow row)
        {
            // The combo is shared with the grid, so every branch that uses it clears it first and
            // refills it for this row.
            ComboBox combo = this.Grid.GetComboBox();
            if (m_ActionPos == -1)
            {
                return false;
            }
            string str = (string)row[m_ActionPos];
            if(str=="PLAY_SOUND")
            {
                if (m_PriorityPos == -1)
                {
                    return false;
                }
                else 
                {
                    // Sorting is switched off so that the combo index equals the enum's numeric
                    // value. The items below are added in that numeric order. EndEdit turns Sorted
                    // back on after reading the index.
                    combo.Items.Clear();
                    combo.Sorted = false;
                    combo.Items.Add(this.GetName(SwProgressSourcePriority.FileToneAux));
                    combo.Items.Add(this.GetName(SwProgressSourcePriority.ToneFileAux));
                    // In Sw mode only the first two choices exist, so indexes 0 and 1 are the only
                    // valid selections.
                    if (!SwPbx.IsSw())
                    { 
                        combo.Items.Add(this.GetName(SwProgressSourcePriority.FileAuxTone));
                        combo.Items.Add(this.GetName(SwProgressSourcePriority.AuxToneFile));
                        combo.Items.Add(this.GetName(SwProgressSourcePriority.AuxFileTone));
                        combo.Items.Add(this.GetName(SwProgressSourcePriority.ToneAuxFile));
                    }

                    // The current priority is decoded with the same enum codes, so the preselected
                    // index names the order stored in the row.
                    int val = Convert.ToInt32(row[m_PriorityPos]);
                    SwProgressSourcePriority source = this.PriorityValueToEnum(val);
                    // A stored priority can map to an enum value that has no item in the shortened
                    // Sw list. In that case nothing is selected.
                    if ((int)source < combo.Items.Count)
                    {
                        combo.SelectedIndex = (int)source;
                    }
                    // SetComboBox is called only after the items and the selection are set, so the
                    // combo opens already filled.
                    this.Grid.SetComboBox();
                    return true;
                }
            }
            else if(str=="PLAY_PARAM")
            {

                // The view is needed for its Accessor, which supplies the SW_PROGRESS_PAR names.
                // Without a view or a Par column, no edit starts.
                IDbCommonView view = m_Grid.GetView();
                if (m_ParPos == -1 || view==null)
                {
                    return false;
                }
                else
                {
                    combo.Items.Clear();
                    // If the enum is missing, the combo opens empty but the edit still starts, and
                    // EndEdit then writes nothing.
                    DbEnum enumValues = view.Accessor.GetEnumByName("SW_PROGRESS_PAR");
                    if(enumValues!=null)
                    {
                        foreach(DbEnumItem item in enumValues.Items)
                        {
                            // Each item keeps the same SW_PROGRESS_PAR_ prefix that Get uses to
                            // localise, so the list and the cell text use the same keys.
                            ComboItem citem = new ComboItem("SW_PROGRESS_PAR_", item.Name);
                            combo.Items.Add(citem);
                            // A DBNull value yields null here, so nothing is preselected.
                            string par = row[m_ParPos] as string;
                            if (par != null)
                            { 
                                // Equals on the boxed cell is an exact, case-sensitive string
                                // match with the enum item name.
                                if(row[m_ParPos].Equals(item.Name))
                                {
                                    combo.SelectedItem = citem;
                                }
                            }
                        }
                    }
                    this.Grid.SetComboBox();
                    return true;
                }
            }
            else if(str=="PLAY_SEQUENCE")
            {
                // PLAY_SEQUENCE editing is left to the base combo for this column.
                return base.BeginEdit(row);
            }
            else
            { 
                // Actions other than the three handled here cannot be edited in this column.
                return false;
            }
        }
        //////////////////////////
        public override void EndEdit(DataRow row)
        {
            if (m_ActionPos == -1)
            {
                return;
            }
            // The combo is read only after the Action check, and it still holds the items that
            // BeginEdit filled for this row.
            ComboBox combo = this.Grid.GetComboBox();
            string str = (string)row[m_ActionPos];
            if (str == "PLAY_SOUND")
            {
                if (m_PriorityPos == -1)
                {
                    return;
                }
                else 
                {
                    // BeginEdit and EndEdit bracket the write, so the row sees one edit even when
                    // no value changes.
                    row.BeginEdit();
                    // The combo index is cast straight to the enum, which relies on the item order
                    // set in BeginEdit. With nothing selected (a stored priority that the shortened
                    // Sw list does not show), the row keeps its stored priority.
                    if (combo.SelectedIndex != -1)
                        row[this.m_PriorityPos] = Convert.ToDecimal(EnumToPriorityValue(row, (SwProgressSourcePriority)combo.SelectedIndex));
                    row.EndEdit();
                    // Restores the sorting that BeginEdit turned off for the index mapping.
                    combo.Sorted = true;
                }
            }
            else if (str == "PLAY_PARAM")
            {
                IDbCommonView view = m_Grid.GetView();
                if (m_ParPos == -1 || view==null)
                {
                    return;
                }
                // The value is written only when an item is selected. With no selection, the row
                // keeps its previous Par value.
                ComboItem citem = combo.SelectedItem as ComboItem;
                if (citem!=null)
                {
                    row.BeginEdit();
                    // The value written is the combo item's m_Value, taken from the item that
                    // BeginEdit built for this Par column.
                    row[m_ParPos] = citem.m_Value;
                    row.EndEdit();
                }
            }
            else
            { 
                // Every other action, PLAY_SEQUENCE included, goes to the base EndEdit. This
                // differs from Get and BeginEdit, which return empty text or false for actions
                // they do not handle.
                base.EndEdit(row);
            }
        }

    } // SwProgressDataGridItemPriority
    ///////////////////////////
    public class SwProgressDataGridItemFileParamFmt : DbFastDataGridComboBox
    {
        /// <summary>
        /// These hold the indexes of the Action and ParFmt columns. Both are reset to -1 in
        /// ViewChanged when the column is absent or there is no view.
        /// </summary>
        private int m_ActionPos;
        private int m_ParFmtPos;
        public SwProgressDataGridItemFileParamFmt(DbAssignFastDataGrid grid)
            : base(grid)
        { 
            this.m_ActionPos=-1;
            this.m_ParFmtPos=-1;
        }

        ///////////////////////////
        public override void ViewChanged(DataView data_view)
        {
            // The reset comes before the lookup, so a null view turns off both the action check
            // and the ParFmt branch.
            this.m_ActionPos = -1;
            this.m_ParFmtPos = -1;
            if (data_view != null)
            { 
                this.m_ActionPos = data_view.Table.Columns.IndexOf("Action");
                this.m_ParFmtPos= data_view.Table.Columns.IndexOf("ParFmt");
            }
            base.ViewChanged(data_view);
        }
        //////////////////////////////////
        public override string  Get(DataRow row, Boolean edit)
        {
            // ColumnPos is the base class's own column. Without it, PLAY_SOUND rows have nothing
            // to show, so the whole cell stays empty.
            if(this.ColumnPos==-1 || this.m_ActionPos==-1)
            {
                return string.Empty;
            }
            string str = (string)row[m_ActionPos];
            if (str=="PLAY_SOUND")
            {
                // PLAY_SOUND rows show this column's own value through the base combo. PLAY_PARAM
                // rows show the ParFmt column instead.
                return base.Get(row, edit);
            }
            else if(str=="PLAY_PARAM")
            {
                if (this.m_ParFmtPos == -1)
                {
                    return string.Empty;
                }
                else 
                {
                    // The ParFmt cell must hold a string. Its text is the localised
                    // SW_PROGRESS_PAR_FMT_ key for the stored format name.
                    string par = (string)row[this.m_ParFmtPos];
                    return CommonUtils.National.GetText("SW_PROGRESS_PAR_FMT_" + par);

                }
            }
            else
            { 
                return string.Empty;
            }
        }

        /////////////////////
        public override Boolean BeginEdit(DataRow row)
        {
            // Both columns are required before any branch runs, even though PLAY_PARAM edits
            // ParFmt rather than ColumnPos.
            if (ColumnPos == -1 || m_ActionPos == -1)
            {
                return false;
            }
            string str = (string)row[m_ActionPos];
            if(str=="PLAY_SOUND")
            {
                return base.BeginEdit(row);
            }
            else if(str=="PLAY_PARAM")
            {

                IDbCommonView view = m_Grid.GetView();
                // The shared combo is refilled from SW_PROGRESS_PAR_FMT, so an earlier edit's
                // items never carry over.
                ComboBox combo = this.Grid.GetComboBox();
                if (m_ParFmtPos == -1 || view==null)
                {
                    return false;
                }
                else
                {
                    combo.Items.Clear();
                    DbEnum enumValues = view.Accessor.GetEnumByName("SW_PROGRESS_PAR_FMT");
                    if(enumValues!=null)
                    {
                        foreach(DbEnumItem item in enumValues.Items)
                        {
                            // The prefix matches the one Get uses, so the list text and the cell
                            // text come from the same localisation keys.
                            ComboItem citem = new ComboItem("SW_PROGRESS_PAR_FMT_",item.Name);
                            combo.Items.Add(citem);
                            // A DBNull format yields null, so the list opens without a selection.
                            string par = row[m_ParFmtPos] as string;
                            if (par != null)
                            { 
                                if(row[m_ParFmtPos].Equals(item.Name))
                                {
                                    combo.SelectedItem = citem;
                                }
                            }
                        }
                    }
                    // A missing enum still opens an empty combo and returns true. EndEdit then
                    // finds no selection and keeps the old format.
                    this.Grid.SetComboBox();
                    return true;
                }
            }
            else
            { 
                return false;
            }
        }
        //////////////////////////
        public override void EndEdit(DataRow row)
        {
            // EndEdit checks only the Action column, so PLAY_SOUND rows reach the base EndEdit
            // even when this cell's own column index is -1.
            if (m_ActionPos == -1)
            {
                return;
            }
            // The Action cell must hold a string for this cast.
            string str = (string)row[m_ActionPos];
            if(str=="PLAY_SOUND")
            {
                // PLAY_SOUND rows store the base combo's choice in this column's own field.
                base.EndEdit(row);
            }
            // This is a separate if rather than an else, so an action that is neither PLAY_SOUND
            // nor PLAY_PARAM is left untouched.
            if(str=="PLAY_PARAM")
            {
                IDbCommonView view = m_Grid.GetView();
                ComboBox combo = this.Grid.GetComboBox();
                if (m_ParFmtPos == -1 || view==null)
                {
                    return ;
                }
                // The value is written only when the selection is a ComboItem built in BeginEdit.
                // Otherwise the row keeps its format.
                ComboItem citem = combo.SelectedItem as ComboItem;
                if (citem != null)
                {
                    row.BeginEdit();
                    row[m_ParFmtPos] = citem.m_Value;
                    row.EndEdit();
                }
            }
        }

    } // SwProgressDataGridItemFileParamFmt
    ////////////////////
    public class SwProgressDataGridItemSource:DbFastDataGridComboBox
    {
        /// <summary>
        /// This is the Action column index. It is -1 until ViewChanged finds the column, and it
        /// disables the cell while it stays -1.
        /// </summary>
        private int m_ActionPos;
        public SwProgressDataGridItemSource(DbAssignFastDataGrid grid)
            : base(grid)
        { 
            this.m_ActionPos=-1;
        }

        /// <summary>
        /// Only PLAY_SOUND rows use this column. Every other action shows an empty cell and cannot
        /// be edited.
        /// </summary>
        bool CheckAction(string action)
        {
            if(action=="PLAY_SOUND")
            {
                return true;
            }
            return false;
        }

        public override void ViewChanged(DataView data_view)
        {
            // Resetting first means a null view hides the cell rather than reusing an index from
            // the previous table.
            this.m_ActionPos=-1;
            if(data_view!=null)
            {
                m_ActionPos = data_view.Table.Columns.IndexOf("Action");
            }
            base.ViewChanged(data_view);
        }
        /// <summary>
        /// The action filter applies only to display and to starting an edit. EndEdit is not
        /// overridden, so the base EndEdit runs for every row.
        /// </summary>
        public override string Get(DataRow row, Boolean edit)
        {
            if (ColumnPos == -1 || m_ActionPos == -1)
            {
                return string.Empty;

            }
            // The Action cell must be a string for this cast.
            if (!CheckAction((string)row[this.m_ActionPos]))
            {
                return string.Empty;
            }
            return base.Get(row, edit);
        }
        public override Boolean BeginEdit(DataRow row)
        {
            if (ColumnPos == -1 || m_ActionPos == -1)
            {
                return false;

            }
            if (!CheckAction((string)row[this.m_ActionPos]))
            {
                return false;
            }
            // Matching rows get the normal base combo editing of this column.
            return base.BeginEdit(row);
        }
    } // SwProgressDataGridItemSource
/////////////////////////////
    class SwProgressDataGridItemNumber : CommonUtils.FastDataGridItem
    {
        /// <summary>
        /// This selects which set of actions shows the number. Duration and Repeat each accept a
        /// different list of five actions.
        /// </summary>
        private SwProgressNumber m_NumberType;
        private int m_ActionPos;

        /// <summary>
        /// Unlike the combo cells, no grid is passed to the constructor. Grid is read from the
        /// base, and BeginEdit checks it for null.
        /// </summary>
        public SwProgressDataGridItemNumber(SwProgressNumber type)
        { 
            this.m_NumberType=type;
            this.m_ActionPos=-1;
        }

        public override void EndEdit(DataRow row)
        {
            // An empty box is read as -1.
            if(this.Grid.GetTextBox().Text=="")
            {
                this.Grid.GetTextBox().Text="-1";
            }
            // The text is read again after the empty case, so an empty box goes through the same
            // parse as a typed -1.
            string str = this.Grid.GetTextBox().Text;
            Decimal number=-1;
            // Decimal.TryParse uses the current culture, so the decimal separator follows the
            // system settings. As an example, "0" is stored as -1, "-1" as -1, "12" as 12, while
            // "-5" and "abc" leave the cell unchanged.
            if(Decimal.TryParse(str, out number))
            { 
                // Values of -2 and below are dropped without a change. Zero is stored as -1, so 0
                // and -1 both end up meaning unlimited. Text that cannot be parsed is also
                // ignored.
                if(number>-2)
                { 
                    row[ColumnPos]=number==0? -1:number; // convert 0 to -1
                    // EditDone gets the value just stored, so 0 is reported as -1.
                    EditDone(row[ColumnPos], row);
                }
            }
        }
        bool CheckAction(string action)
        { 
            // Each case returns on both paths, so the final return false is reached only for any
            // other SwProgressNumber value.
            switch(this.m_NumberType)
            { 
                case SwProgressNumber.Duration: 
                    if(action=="PLAY_SOUND"||
                       action=="PLAY_PARAM"||
                       action=="PAUSE"    ||
                       action=="OFF" ||
                       action=="PLAY_SEQUENCE")
                    {
                        return true;
                    }
                    else 
                    {
                        return false;
                    }
                // REPEAT and AGAIN show a repeat count but no duration. PAUSE and OFF show a
                // duration but no repeat count.
                case SwProgressNumber.Repeat:
                    if(action=="PLAY_SOUND"||
                       action=="PLAY_PARAM"||
                       action=="AGAIN"      ||
                       action=="PLAY_SEQUENCE" ||
                       action=="REPEAT")
                    {
                        return true;
                    }
                    else 
                    {
                        return false;
                    }
            }
            return false;
        }
        public override void ViewChanged(DataView data_view)
        {
            // The reset lets a null view disable the cell rather than keep the previous table's
            // Action index.
            this.m_ActionPos=-1;
            if(data_view!=null)
            {
                m_ActionPos = data_view.Table.Columns.IndexOf("Action");
            }
            base.ViewChanged(data_view);
        }
        /// <summary>
        /// The cell value must be a boxed Decimal for these casts. As an example, 5 shows as 5,
        /// while 0, -1 and 0xffffffff show the localised COMMON_UNLIMITED text. When edit is true,
        /// the raw number is always returned.
        /// </summary>
        public override string Get(DataRow row, Boolean edit)
        {
            if (ColumnPos == -1 || m_ActionPos == -1)
            {
                return string.Empty;

            }
            else if (!CheckAction((string)row[this.m_ActionPos]))
            {
                return string.Empty;
            }
            else if (((Decimal)row[this.ColumnPos] > 0 && (Decimal)row[this.ColumnPos] != (Decimal)0xffffffff) || edit)
            {
                return base.Get(row, edit);
            }
            else
            {
                return CommonUtils.National.GetText("COMMON_UNLIMITED");
            }
        }
        public override Boolean BeginEdit(DataRow row)
        {
            // Grid is checked here because BeginEdit writes to its text box directly.
            if (ColumnPos == -1 || m_ActionPos == -1|| Grid==null )
            {
                return false;

            }
            else if (!CheckAction((string)row[this.m_ActionPos]))
            {
                return false;
            }
            else 
            {
                // For a negative value, the edit box gets Get(row, true), which returns the raw
                // number instead of the unlimited text.
                if ((Decimal)row[ColumnPos] < 0)
                {
                    // The edit box gets Get(row, true), which returns the raw number for a
                    // negative value instead of the unlimited text.
                    Grid.SetTextBox(Get(row, true));
                    return true;
                }
                else if ((Decimal)row[ColumnPos] == (Decimal)0xffffffff || (Decimal)row[ColumnPos] == 0)
                {
                    // Both unlimited markers open the box as "-1". If it is left as "-1", EndEdit
                    // stores -1.
                    this.Grid.SetTextBox("-1");
                    return true;

                }
                else
                {
                    // Positive values other than 0xffffffff use the base editor unchanged.
                    return base.BeginEdit(row);
                }
            }
        }
    } // SwProgressDataGridItemNumber
///////////
    class  SwProgressLanguageItem
    {
        /// <summary>
        /// This is the localised name shown in the combo. ToString returns it, and the sorted combo
        /// orders items by it.
        /// </summary>
        private string m_Name;
        /// <summary>
        /// The language id from KER_LANGUAGES. SetData compares it with the low 16 bits of the
        /// stored default.
        /// </summary>
        public int LangId;
        public SwProgressLanguageItem(string name, int value)
        { 
            this.m_Name=name;
            LangId=value;
        }
        public override string ToString()
        { 
            return this.m_Name;
        }
    }//SwProgressLanguageItem
///////////
    class SwProgressStatisticsLnaguage : DbAssignCommon
    {
        /// <summary>
        /// The handle returned by AddPar. GetPar needs it to fetch the DefaultLanguageId table.
        /// </summary>
        private int m_DefaultLangId;
        private ComboBox m_Combo;
        /// <summary>
        /// The combo is filled once here, not on each data load. SetData only changes the
        /// selection.
        /// </summary>
        public SwProgressStatisticsLnaguage(SwProgressSeqProp view, ComboBox combo, int global)
            : base(view)
        {
            // The returned handle is what GetPar uses later to fetch this parameter's table.
            this.m_DefaultLangId = base.AddPar(global, false, new DbAssignColumn[] { new DbAssignColumn("DefaultLanguageId", typeof(object)) });
            this.m_Combo = combo;
            // Sorted is set before items are added, so they appear in alphabetical order of their
            // localised names, not in id order.
            this.m_Combo.Sorted = true;
            // BeginUpdate and EndUpdate batch the inserts, so the combo redraws once after all
            // items are added.
            this.m_Combo.BeginUpdate();
            foreach (DbEnumItem item in view.Accessor.GetEnumByName("KER_LANGUAGES").Items)
            {
                // The display text is the LANGUAGE_ localisation key for the item name. The item's
                // numeric Value becomes LangId.
                SwProgressLanguageItem lg = new SwProgressLanguageItem(CommonUtils.National.GetText("LANGUAGE_" + item.Name), item.Value);
                m_Combo.Items.Add(lg);
            }
            this.m_Combo.EndUpdate();
        }
        ///////////////////
        bool InitialLoaded = false;
        public override void SetData(SetDataEvent e)
        { 
            // A null table returns before InitialLoaded is set. A later SetData call can therefore
            // still make the first selection.
            DataView view = base.GetPar(this.m_DefaultLangId);
            if(view==null)
            {
                return;
            }
            // Only the first load sets the selection, so later SetData calls do not overwrite a
            // language the user has picked.
            if(InitialLoaded)
            {
                return;
            }
            InitialLoaded=true;
            // Only the first row is read. An empty table leaves the combo unselected but still
            // marks the load as done.
            DataRow []rows =view.Table.Select();
            if(rows.Length==0)
            {
                return;
            }
            // Only the low 16 bits are compared with the ids. For example, 0x10009 matches the
            // language with id 9.
            int value = (int)(Decimal)(rows[0]["DefaultLanguageId"])&0xffff;
            // The loop stops at the first matching id. If two items share an id, the one that
            // sorts first is selected.
            foreach(SwProgressLanguageItem lg in this.m_Combo.Items)
            { 
                // If no id matches, the combo keeps its previous selection.
                if(lg.LangId==value)
                {
                    this.m_Combo.SelectedItem= lg;
                    break;
                }
            }
        }
        
    }//SwProgressStatisticsLnaguage
}//namspce AdminAPI.Sw
