/*
 * Binds a contact's scheme combo box, prefix combo box and info text box to columns named
 * contact_name plus _Scheme, _Prefix and _pInfo. The prefix and info controls are enabled
 * according to the chosen scheme and the Enabled property. The scheme list comes from an enum
 * filler whose DEFAULT entry is turned off or relabelled according to address_default. An optional
 * warning label is shown while the info text is empty.
 */
using System;
using System.Windows.Forms;

using Wrapper;
using CommonUtils;


namespace AdminAPI
{
    public class CCAssignContact
    {
        protected DbAssignComboBox m_ComboBoxScheme;
        protected DbAssignComboBox m_ComboBoxPrefix;
        protected DbAssignControl m_TextBoxInfo;

        protected DbBasicView m_View;
        protected Int32 m_Par;
        protected string m_AddrName;
        protected int m_PrefixesPar;
        protected Label m_ContactpInfoEmpty;
        protected bool m_Enabled;

        /// <summary>
        /// Setting Enabled re-runs SchemeValueChange with the current scheme, so all three controls
        /// pick up the new state at once.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (m_ComboBoxScheme != null)
                    SchemeValueChange(m_ComboBoxScheme.GetSelectedValue());
            }
        }

        public CCAssignContact(DbBasicView view, ComboBox combo_box_scheme, Label caption_scheme, 
            ComboBox combo_box_prefix, Label caption_prefix, TextBox text_box_info, Label caption_info, Label contactInfoWarningLabel,
            CCAddressDefault address_default, int par, string contact_name, int prefixes_par)
        {
            m_PrefixesPar = prefixes_par;
            m_ContactpInfoEmpty = contactInfoWarningLabel;

            string columnName = contact_name + "_Scheme";
            m_ComboBoxScheme = new DbAssignComboBox(view, combo_box_scheme, caption_scheme, par, columnName);
            DbAssignEnumFiller filler = m_ComboBoxScheme.AddEnumFiller(null, "ADDRESS_");
            // None passes false to EnableItem for DEFAULT; the other three cases keep the DEFAULT
            // item and only change its text key.
            switch (address_default)
            {
                case CCAddressDefault.None:
                    filler.EnableItem("DEFAULT", false);
                    break;
                case CCAddressDefault.Default:
                    filler.DefineItemText("DEFAULT", "ADDRESS_DEFAULT");
                    break;
                case CCAddressDefault.Disabled:
                    filler.DefineItemText("DEFAULT", "ADDRESS_DISABLED");
                    break;
                case CCAddressDefault.Preserve:
                    filler.DefineItemText("DEFAULT", "ADDRESS_PRESERVE");
                    break;
            }
            view.AddAssign(m_ComboBoxScheme);
            m_ComboBoxScheme.ValueChanged += new WrapperObjectDel(SchemeValueChange);


            columnName = contact_name + "_Prefix";
            m_ComboBoxPrefix = new DbAssignComboBox(view, combo_box_prefix, caption_prefix, par, columnName);
            // A constant -1 entry with the none text is added before the prefixes taken from the
            // Id and Name columns of prefixes_par.
            m_ComboBoxPrefix.AddConstFiller(Decimal.MinusOne, "COMMON_NONE");
            m_ComboBoxPrefix.AddParFiller(prefixes_par, "Id", "Name");
            view.AddAssign(m_ComboBoxPrefix);

            columnName = contact_name + "_pInfo";
            if (m_ContactpInfoEmpty != null)
                text_box_info.TextChanged += new EventHandler(text_box_info_TextChanged);

            // The label starts hidden. After Assign, Filled shows it when the loaded value is null
            // or empty, and Cleared hides it again.
            SetContactInfoWarningVisible(false);
            m_TextBoxInfo = view.Assign(text_box_info, caption_info, par, columnName, typeof(string), false, false);
            m_TextBoxInfo.Filled += new WrapperStringDel(m_TextBoxInfo_Filled);
            m_TextBoxInfo.Cleared += new WrapperVoidDel(m_TextBoxInfo_Cleared);

            m_AddrName = contact_name;
            m_Par = par;
            m_View = view;
            m_Enabled = true;
        }

        void m_TextBoxInfo_Cleared()
        {
            SetContactInfoWarningVisible(false);
        }

        void m_TextBoxInfo_Filled(string str)
        {
            SetContactInfoWarningVisible(String.IsNullOrEmpty(str));
        }

        private void SetContactInfoWarningVisible(bool value)
        {
            if (m_ContactpInfoEmpty != null)
                m_ContactpInfoEmpty.Visible = value;
        }

        private void text_box_info_TextChanged(object sender, EventArgs e)
        {
            SetContactInfoWarningVisible(String.IsNullOrEmpty(m_TextBoxInfo.Control.Text));
        }

        /// <summary>
        /// A null or DEFAULT scheme disables both prefix and info. PHONE_NUMBER enables both when
        /// Enabled is true. Any other scheme, such as URL, enables only the info box. Example: with
        /// Enabled false and PHONE_NUMBER, all three controls end up disabled.
        /// </summary>
        private void SchemeValueChange(object val)
        {
            string scheme = (string)val;
            m_ComboBoxScheme.Enabled = m_Enabled;
            if (scheme == null || scheme == "DEFAULT")
            {
                m_ComboBoxPrefix.Enabled = false;
                m_TextBoxInfo.Enabled = false;
            }
            else if (scheme == "PHONE_NUMBER")
            {
                m_ComboBoxPrefix.Enabled = m_Enabled;
                m_TextBoxInfo.Enabled = m_Enabled;
            }
            else
            {
                m_ComboBoxPrefix.Enabled = false;
                m_TextBoxInfo.Enabled = m_Enabled;
            }
        }
    }
}
