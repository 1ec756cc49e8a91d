/*
 * Binds scanner settings rows to WinForms controls. AssignMode maps a combo box of three server
 * modes onto two boolean flag columns. ButtonAssign enables or disables an action button depending
 * on whether the selected scanner is virtual and, for AxisSimpleWizard buttons, whether its serial
 * exists in the scanner_spk data. In both classes, SetData or FillControl pulls values from the
 * parameters registered with AddPar into the control, and user actions (a combo selection or a
 * button click) write back into DataRows. AssignMode keeps these two directions from feeding each
 * other through the m_Changing flag and by unhooking its event during SetData.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TracePrintGenerated;
using Wrapper;

namespace ZaldeDex.Speakers
{
    public class AssignMode : DbAssignCommon
    {
        private readonly ScannerProp m_ScannerView;
        private readonly ComboBox m_ComboBox;
        private DataRow m_Row;
        private readonly Label m_desc;
        private readonly ToolTip t;

        private readonly int m_ScannerPar;

        /// <summary>
        /// Set only while the combo handler writes the row. SetData returns at once while it is
        /// true, so it does not push the row back into the combo in the middle of the user's
        /// change.
        /// </summary>
        private bool m_Changing;
        public AssignMode(
            ScannerProp view,
            ComboBox combobox,
            Control caption,
            int par, 
            Label desc) : base(view)
        {
            AddControl(combobox);
            AddControl(caption);
            AddControl(desc);
            m_desc = desc;

            m_ScannerView = view;
            // Registers the parameter with the two flag columns; the returned handle is what
            // GetPar later takes to fetch the DataView holding the row.
            m_ScannerPar = AddPar(par, false, 
                new DbAssignColumn("Flags_ACTIVE_MODE", typeof(bool)),
                new DbAssignColumn("Flags_SEARCH_MODE", typeof(bool)));

            m_ComboBox = combobox;
            m_ComboBox.Items.Clear();
            // Each item is inserted at its ServerMode's integer value, so SelectedIndex casts
            // straight to ServerMode and back. Insert needs each index to be no greater than the
            // item count at that moment, so the insertion order matters.
            m_ComboBox.Items.Insert((int) ServerMode.Passive,
                                    CommonUtils.National.GetText("SPKS_SCAN_MODE_PASSIVE"));
            m_ComboBox.Items.Insert((int)ServerMode.Active,
                        CommonUtils.National.GetText("SPKS_SCAN_MODE_ACTIVE"));
            m_ComboBox.Items.Insert((int)ServerMode.Search,
                        CommonUtils.National.GetText("SPKS_SCAN_MODE_SEARCH"));

            HookEvents();

            // Balloon tooltip on the description label that appears after 1000 ms, stays for 10000
            // ms and lists all three mode descriptions on separate lines.
            t = new ToolTip
                     {
                         AutoPopDelay = 10000,
                         InitialDelay = 1000,
                         IsBalloon = true
                     };
            t.SetToolTip(m_desc,
                         CommonUtils.National.GetText("SPKS_SCAN_DESC_PASSIVE") + "\n" +
                         CommonUtils.National.GetText("SPKS_SCAN_DESC_ACT") + "\n" +
                         CommonUtils.National.GetText("SPKS_SCAN_DESC_SRCH"));
        }

        public void HookEvents()
        {
            m_ComboBox.SelectedIndexChanged += m_Combo_SelectedIndexChanged;
        }
        public void UnhookEvents()
        {
            m_ComboBox.SelectedIndexChanged -= m_Combo_SelectedIndexChanged;
        }

        private void SelectedValueChanged()
        {
            // Relies on the items sitting at their ServerMode values, so the selected index is the
            // mode itself; the result is handed to the properties view.
            var newMode = (ServerMode)m_ComboBox.SelectedIndex;
            m_ScannerView.ServerModeChanged(newMode);
        }

        void m_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No row is bound before SetData finds one or after ClearData, and a -1 selection has
            // no SelectedItem; either case leaves the row untouched.
            if (m_Row == null) return;
            if (m_ComboBox.SelectedItem == null) return;
            m_Changing = true;
            // Mode to flags: Passive gives ACTIVE false and SEARCH false, Active gives true and
            // false, and Search gives true and true, so Search also counts as active.
            m_Row["Flags_ACTIVE_MODE"] =
                m_ComboBox.SelectedIndex == (int)ServerMode.Search || m_ComboBox.SelectedIndex == (int)ServerMode.Active;
            m_Row["Flags_SEARCH_MODE"] =
                m_ComboBox.SelectedIndex == (int)ServerMode.Search;
            SelectedValueChanged();
            m_Changing = false;
        }
        public override void ClearData()
        {
            // Setting -1 while the handler is still hooked raises SelectedIndexChanged, but
            // SelectedItem is then null, so the handler writes nothing.
            m_ComboBox.SelectedIndex = -1;
            m_Row = null;
        }
        public override void SetData(SetDataEvent e)
        {
            if (m_Changing)
                return;
            // Unhooked so that setting SelectedIndex below does not run the handler and write the
            // same flags straight back into the row.
            UnhookEvents();
            DataView para;
            para = GetPar(m_ScannerPar);
            if (para != null && para.Count > 0)
            {
                m_Row = para[0].Row;
                // SEARCH is tested before ACTIVE, so a row with both flags true shows Search, the
                // reverse of what the handler writes; a row with only SEARCH true also shows
                // Search.
                if ((bool)m_Row["Flags_SEARCH_MODE"])
                    m_ComboBox.SelectedIndex = (int)ServerMode.Search;
                else
                    if ((bool)m_Row["Flags_ACTIVE_MODE"])
                        m_ComboBox.SelectedIndex = (int)ServerMode.Active;
                    else
                        m_ComboBox.SelectedIndex = (int)ServerMode.Passive;
                // Called explicitly because the handler, which normally notifies the view, is
                // unhooked at this point.
                SelectedValueChanged();
            }
            HookEvents();
        }
    }

    public class ButtonAssign : DbAssignSingle
    {
        /// <summary>
        /// Rows whose hardware revision equals this value are treated as virtual scanners by every
        /// enable and click rule below.
        /// </summary>
        private const ELLELIX_E_DEV_HW_REVISION VirtualScannerRevision = (ELLELIX_E_DEV_HW_REVISION)12;

        private readonly Button m_Btn;
        private readonly int m_ScannerSpk;
        /// <summary>
        /// Set by SetMultiselectList only while the list is in multiselect mode; while it is
        /// non-null, clicks mark every selected row instead of the single bound value.
        /// </summary>
        private ScannerList m_MultiselectList;
        private readonly ButtonType m_Type;
        private readonly int m_Bonjour;
        private readonly int m_HwRevision;
        public ButtonAssign(DbBasicView view, Button btn, int bonjour, 
            int scanner_spk, string column, ButtonType type)
            : base(view, null, bonjour, column, typeof(bool))
        {
            m_Btn = btn;
            // Only Scan and ThirdParty buttons write on click; the other types are only enabled or
            // disabled by this class.
            if (type == ButtonType.Scan || type == ButtonType.ThirdParty)
                m_Btn.Click += m_Btn_Click;
            // Three parameters: the scanner_spk serials, used to look up whether a scanner has a
            // scanner_spk row, then the bonjour serial and the bonjour hardware revision, both
            // taken from the same bonjour parameter.
            m_ScannerSpk = AddPar(scanner_spk, true,
                                  "Serial", typeof(string));
            m_Bonjour = AddPar(bonjour, true,
                                  "Serial", typeof(string));
            m_HwRevision = AddPar(bonjour, true,
                                  ZaldeDex.Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName, ZaldeDex.Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnType);
            m_Type = type;
        }
        void m_Btn_Click(object sender, EventArgs e)
        {
            // With no multiselect list the click falls through to setting the single bound column
            // through Value.
            if (m_MultiselectList != null)
            {
                DataRow[] drs = m_MultiselectList.GetMultiselectRows();
                DataTable t = GetPar(m_ScannerSpk).Table;
                if (drs == null)
                    return;
                foreach (DataRow dr in drs)
                {
                    // ThirdParty buttons mark only virtual-scanner rows; other types mark every
                    // selected row, virtual ones included.
                    if (m_Type == ButtonType.ThirdParty)
                    {
                        if (dr.GetEnum<ELLELIX_E_DEV_HW_REVISION>(ZaldeDex.Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName) !=
                            VirtualScannerRevision)
                            continue;
                        // EndEdit commits the pending change on each row as it is marked.
                        dr[m_Column] = true;
                        dr.EndEdit();
                    }
                    else
                    {
                        dr[m_Column] = true;
                        dr.EndEdit();
                    }
                }
            } else
                Value = true;
        }
        public void SetMultiselectList(ScannerList list)
        {
            if (list.Multiselect)
            {
                int bonjour_virt_scanner_cnt = 0;
                int bonjour_scanner_cnt = 0;
                int scanner_spk_cnt = 0;
                
                DataRow[] drs = list.GetMultiselectRows();
                if (drs != null)
                {
                    DataTable dt = GetPar(m_ScannerSpk).Table;
                    foreach (DataRow dr in drs)
                    {
                        // Virtual rows are only counted; the scanner_spk serial lookup runs only
                        // for physical ones.
                        if (dr.GetEnum<ELLELIX_E_DEV_HW_REVISION>(ZaldeDex.Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName) == VirtualScannerRevision)
                        {
                            bonjour_virt_scanner_cnt++;
                            continue;
                        }

                        bonjour_scanner_cnt++;
                        var ser = (string)dr["Serial"];
                        // Single quotes are doubled, so a serial such as O'1 becomes the filter
                        // Serial='O''1' and cannot end the string literal early.
                        DataRow[] selected = dt.Select("Serial='" + ser.Replace("'", "''") + "'");
                        if (selected != null && selected.Length != 0)
                            scanner_spk_cnt++;
                    }
                }

                // Enable rule by selection. Only virtual scanners enables just ThirdParty. Only
                // physical scanners disables ThirdParty, enables AxisSimpleWizard when at least
                // one of them has a scanner_spk row, and enables other types. A mixed selection or
                // no rows disables every type. Example: two physical scanners selected, one found
                // in scanner_spk, gives scanner_spk_cnt 1, so AxisSimpleWizard is enabled.
                if (bonjour_virt_scanner_cnt != 0 && bonjour_scanner_cnt == 0)
                {
                    m_Btn.Enabled = (m_Type == ButtonType.ThirdParty);
                }
                else 
                    if (bonjour_virt_scanner_cnt == 0 && bonjour_scanner_cnt != 0)
                    {
                        if (m_Type == ButtonType.ThirdParty) 
                            m_Btn.Enabled = false;
                        else
                            if (m_Type == ButtonType.AxisSimpleWizard)
                                m_Btn.Enabled = scanner_spk_cnt != 0;
                            else
                                m_Btn.Enabled = true;
                    }
                    else
                        m_Btn.Enabled = false;
                m_MultiselectList = list;
            } else
            {
                // Leaving multiselect sends clicks back to the single-value path and leaves the
                // button disabled.
                m_MultiselectList = null;
                m_Btn.Enabled = false;
            }
        }
        /// <summary>
        /// Single-selection counterpart of SetMultiselectList, using the first row of the bonjour
        /// parameter. It only ever sets Enabled to true, so when no case applies, such as a virtual
        /// scanner with a Scan button, the button keeps its current state; ClearControl is what
        /// disables it.
        /// </summary>
        protected override void FillControl()
        {
            DataView bonjour = GetPar(m_HwRevision);
            if (bonjour == null)
                return;

            var hwRev = bonjour[0].Row.GetEnum<ELLELIX_E_DEV_HW_REVISION>(
                ZaldeDex.Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName);
            if (hwRev == VirtualScannerRevision)
            {
                if (m_Type == ButtonType.ThirdParty)
                {
                    m_Btn.Enabled = true;
                    return;
                }
            }
            else
                if (m_Type != ButtonType.ThirdParty)
                { // Enable not for virtuals. Special case is AxisSimpleWizard and scanner_spk extensions
                    // AxisSimpleWizard is enabled only when the bonjour serial appears in the
                    // scanner_spk table; otherwise nothing changes.
                    if (m_Type == ButtonType.AxisSimpleWizard)
                    {
                        DataTable dt = GetPar(m_ScannerSpk).Table;
                        var data = GetPar(m_Bonjour);
                        var ser = (string) data[0]["Serial"];
                        DataRow[] selected = dt.Select("Serial='" + ser.Replace("'", "''") + "'");
                        if (selected != null && selected.Length != 0)
                        {
                            m_Btn.Enabled = true;
                            return;
                        }
                    }
                    else
                        m_Btn.Enabled = true;
                }
        }
        protected override void ClearControl()
        {
            m_Btn.Enabled = false;
        }
    }
}
