/*
 * Binds three combo boxes, for the numbering plan, screening and presentation flags of one
 * address, to columns named after addr_name, and lets an advanced check box enable or disable
 * them. The columns are registered on the parameter table given by par. SetData finds the single
 * row matching the current key and ticks the box unless all three flags are DEFAULT. Unchecking,
 * by the user or by SetData, disables the controls and writes DEFAULT into all three flags of the
 * held row, so non-default flags are kept only while the box is checked.
 */
using System;
using System.Windows.Forms;
using System.Data;

using CommonUtils;
using Wrapper;


namespace AdminAPI
{
    public class CCAssigAddressClir : DbAssignCommon
	{
        protected DbAssignComboBox m_ComboBoxPlan;
        protected DbAssignComboBox m_ComboBoxScreen;
        protected DbAssignComboBox m_ComboBoxPres;
        protected Label m_CaptionPlan;
        protected Label m_CaptionScreen;
        protected Label m_CaptionPres;
        protected CheckBox m_CheckAdvanced;
        private string m_AddrName;
        private Int32 m_Par;
        private DataRow m_Row = null;
        private string m_Key;
        private string m_Select;

        public CCAssigAddressClir(DbBasicView view, ComboBox combo_box_plan, Label caption_plan, ComboBox combo_box_screen, Label caption_screen, ComboBox combo_box_pres, Label caption_pres, CheckBox check_advanced, int par, string addr_name, string select, string key)
            :base(view)
        {
            m_AddrName = addr_name;
            m_Key = key;
            m_Select = select;

            // Keeps the index AddPar returns for GetPar in SetData. These three column names must
            // match the ones written in checkBox_CheckedChagned and read in SetData.
            m_Par = AddPar(par, true, new DbAssignColumn(addr_name + "_Attr_Flags_NumberingPlan", typeof(string)),
				new DbAssignColumn(addr_name + "_Attr_Flags_SreeeningInd", typeof(string)), 
				new DbAssignColumn(addr_name + "_Attr_Flags_PresentationInd", typeof(string)));

            m_CheckAdvanced = check_advanced;
			
			if (combo_box_plan != null)
			{
				string par_column = addr_name + "_Attr_Flags_NumberingPlan";
				m_ComboBoxPlan = new DbAssignComboBox(view, combo_box_plan, caption_plan, par, par_column);
				m_ComboBoxPlan.AddEnumFiller("CP_NUMBERING_PLAN", "ADDRESS_ATTR_");
				view.AddAssign(m_ComboBoxPlan);
                m_CaptionPlan = caption_plan;
            }
			
			if (combo_box_screen != null)
            {
				string par_column = addr_name + "_Attr_Flags_SreeeningInd";
				m_ComboBoxScreen = new DbAssignComboBox(view, combo_box_screen, caption_screen, par, par_column);
				m_ComboBoxScreen.AddEnumFiller("CP_SCREENING_IND", "ADDRESS_ATTR_");
				view.AddAssign(m_ComboBoxScreen);
                m_CaptionScreen = caption_screen;
            }
			
			if (combo_box_pres != null)
            {
				string par_column = addr_name + "_Attr_Flags_PresentationInd";
				m_ComboBoxPres = new DbAssignComboBox(view, combo_box_pres, caption_pres, par, par_column);
				m_ComboBoxPres.AddEnumFiller("CP_PRESENTATION_IND", "ADDRESS_ATTR_");
				view.AddAssign(m_ComboBoxPres);
                m_CaptionPres = caption_pres;
            }

            // Setting Checked to false raises CheckedChanged only if the value changes, so the
            // handler is also called directly to disable the controls at start. m_Row is still
            // null at this point, so no row is written.
            if (check_advanced != null)
            {
                m_CheckAdvanced = check_advanced;
                m_CheckAdvanced.CheckedChanged += new EventHandler(checkBox_CheckedChagned);
                m_CheckAdvanced.Checked = false;
                checkBox_CheckedChagned(null, null);
            }
		}

        /// <summary>
        /// This enables or disables the combo boxes and captions that were passed in. Any combo box
        /// or caption left null is skipped.
        /// </summary>
        public void checkBox_CheckedChagned(object sender, EventArgs e)
        {
            if (m_ComboBoxScreen != null) m_ComboBoxScreen.Enabled = m_CheckAdvanced.Checked;
            if (m_ComboBoxPres != null) m_ComboBoxPres.Enabled = m_CheckAdvanced.Checked;
            if (m_ComboBoxPlan != null) m_ComboBoxPlan.Enabled = m_CheckAdvanced.Checked;
            if (m_CaptionPres != null) m_CaptionPres.Enabled = m_CheckAdvanced.Checked;
            if (m_CaptionScreen != null) m_CaptionScreen.Enabled = m_CheckAdvanced.Checked;
            if (m_CaptionPlan != null) m_CaptionPlan.Enabled = m_CheckAdvanced.Checked;

            // Resets the flags only for a row that SetData found; with no row held, only the
            // enabled state changes.
            if (m_CheckAdvanced.Checked == false)
            {
                if (m_Row != null)
                {
                    m_Row.BeginEdit();
                    m_Row[m_AddrName + "_Attr_Flags_NumberingPlan"] = "DEFAULT";
                    m_Row[m_AddrName + "_Attr_Flags_SreeeningInd"] = "DEFAULT";
                    m_Row[m_AddrName + "_Attr_Flags_PresentationInd"] = "DEFAULT";
                    m_Row.EndEdit();
                }
            }
        }            

        /// <summary>
        /// m_Select is a format string whose {0} receives the key formatted by the accessor. Only
        /// exactly one match is used; zero or several matches leave the box unchecked and no row
        /// held. Example: all three flags DEFAULT gives unchecked, and any other value in any one
        /// flag gives checked.
        /// </summary>
        public override void SetData(SetDataEvent e)
        {

            m_Row = null;
            if (m_CheckAdvanced == null)
                return;

            DataView parDataView = GetPar(m_Par);
            string commIdParameter = m_View.Accessor.FormatParam(m_Key);

            if (parDataView == null || commIdParameter == null)
            {
                m_CheckAdvanced.Checked = false;
                return;
            }

            DataRow[] foundRows = parDataView.Table.Select(string.Format(m_Select, commIdParameter));
            if (foundRows.Length == 1)
            {
                m_Row = foundRows[0];
                if (foundRows[0][m_AddrName + "_Attr_Flags_NumberingPlan"].ToString() == "DEFAULT"
                    && foundRows[0][m_AddrName + "_Attr_Flags_SreeeningInd"].ToString() == "DEFAULT"
                    && foundRows[0][m_AddrName + "_Attr_Flags_PresentationInd"].ToString() == "DEFAULT")
                {
                    m_CheckAdvanced.Checked = false;
                }
                else
                    m_CheckAdvanced.Checked = true;
            }
            else
                m_CheckAdvanced.Checked = false;
        }
	}
}
