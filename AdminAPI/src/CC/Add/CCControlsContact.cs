/*
 * Wraps three existing form controls so a contact can be read as a scheme string, a numeric prefix
 * id and free text. The constructor fills the prefix combo with a "none" entry valued -1 followed
 * by rows of CCT_PREFIXES, fills the scheme combo with phone number and URL, selects the first of
 * each, and only then hooks change events. Each later edit to the three controls raises
 * ContactChanged, and choosing URL also disables the prefix combo.
 */
using System;
using System.Windows.Forms;
using Wrapper;
using System.Data;

namespace AdminAPI.CC.Add
{
    public class CCControlsContact
    {
        public event WrapperVoidDel ContactChanged;

        public string Scheme
        {
            get
            {
                if (m_ComboScheme.SelectedItem == null)
                    return null;
                return ((CCAddNameEnumItem)m_ComboScheme.SelectedItem).m_Value;
            }
        }
        public decimal Prefix
        {
            get
            {
                // Returns the same -1 as the "none" entry, so having no selection and choosing
                // "none" look alike to callers.
                if (m_ComboPrefix.SelectedItem == null)
                    return -1;
                return ((CCAddComboItem)m_ComboPrefix.SelectedItem).m_Value;
            }
        }

        public string pInfo { get { return m_BoxpInfo.Text; } }

        ComboBox m_ComboScheme;
        ComboBox m_ComboPrefix;
        TextBox m_BoxpInfo;
        DbAccessor m_Accessor;

        public CCControlsContact(DbAccessor acessor, ComboBox combo_scheme, ComboBox combo_prefix, TextBox text_pinfo)
        {
            m_Accessor = acessor;
            m_BoxpInfo = text_pinfo;
            m_ComboPrefix = combo_prefix;
            m_ComboScheme = combo_scheme;

            DbDataTable t = m_Accessor.GetTable("CCT_PREFIXES");
            // The "none" item is added before the table check, so index 0 exists even when
            // GetTable returns null.
            m_ComboPrefix.Items.Add(new CCAddComboItem(CommonUtils.National.GetText("COMMON_NONE"), -1));
            if (t != null)
                foreach (DataRow dr in ((DataTable)t).Rows)
                    m_ComboPrefix.Items.Add(new CCAddComboItem((string)dr["Name"], (decimal)dr["Id"]));
            m_ComboPrefix.SelectedIndex = 0;

            m_ComboScheme.Items.Add(new CCAddNameEnumItem("ADDRESS_PHONE_NUMBER", "PHONE_NUMBER"));
            m_ComboScheme.Items.Add(new CCAddNameEnumItem("ADDRESS_URL","URL"));
            m_ComboScheme.SelectedIndex = 0;

            // Handlers are attached after the initial selections, so building the object raises no
            // ContactChanged.
            m_ComboScheme.SelectedIndexChanged += new System.EventHandler(m_ComboScheme_SelectedIndexChanged);
            m_ComboPrefix.SelectedIndexChanged += new System.EventHandler(m_ComboPrefix_SelectedIndexChanged);
            m_BoxpInfo.TextChanged += new System.EventHandler(m_BoxpInfo_TextChanged);
        }

        void m_BoxpInfo_TextChanged(object sender, System.EventArgs e)
        {
            if (ContactChanged != null)
                ContactChanged();
        }

        void m_ComboPrefix_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ContactChanged != null)
                ContactChanged();
        }

        void m_ComboScheme_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_ComboScheme.SelectedItem == null)
                return;
            // The prefix keeps its selection when disabled, so Prefix still returns it under URL.
            m_ComboPrefix.Enabled = ((CCAddNameEnumItem)m_ComboScheme.SelectedItem).m_Value != "URL";
            if (ContactChanged != null)
                ContactChanged();
        }
        public void SetScheme(string Value)
        {
            if (m_ComboScheme.Items == null)
                return;
            // An unmatched Value leaves the selection as it was; a match that changes it raises
            // ContactChanged through the scheme handler.
            foreach (CCAddNameEnumItem i in m_ComboScheme.Items)
            {
                if (i.m_Value == Value)
                {
                    m_ComboScheme.SelectedItem = i;
                    break;
                }
            }
        }
    }
}
