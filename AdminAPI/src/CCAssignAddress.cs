/*
 * Binds an address stored in three columns of one parameter row to a scheme combo, a type combo
 * and an info text box. The columns are addr_name followed by _Attr_Scheme, _Attr_Type and _pInfo.
 * Every scheme change, from data or from the user, decides which of the other two controls are
 * enabled, and a change made by the user also rewrites the type column. The address default mode
 * sets how the scheme's DEFAULT item is labelled or disabled. In Preserve mode it also decides
 * whether the info box stays disabled for DEFAULT and URL.
 */
using System;
using Wrapper;
using System.Windows.Forms;
using System.Data;

namespace AdminAPI
{
    public class CCAssignAddress
    {
        protected DbAssignComboBox m_ComboBoxScheme;
        protected DbAssignComboBox m_ComboBoxType;
        protected DbAssignControl m_TextBoxInfo;

        protected DbBasicView m_View;

        protected CCAddressDefault m_AddressDefault;

        protected int m_Par;

        protected string m_AddrName;

        /// <summary>
        /// Overall enable switch. SchemeValueChange combines it with the scheme, so a control is
        /// enabled only when both allow it.
        /// </summary>
        protected bool m_Enabled;

        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;

                // valuechanged event is simulated event that enables/disables attribute type and addr info dependent on scheme selected is it external or not
                if (m_ComboBoxScheme != null)
                    SchemeValueChange(m_ComboBoxScheme.GetSelectedValue());
            }
        }

        protected CCAddressDefaultpInfo m_DisablePInfo; // enum which mode of addr info disable to apply

        // default constructor which is sufficient for majority of cases
        public CCAssignAddress(DbBasicView view,
            ComboBox combo_box_scheme, Label caption_scheme,
            ComboBox combo_box_type, Label caption_type,
            TextBox text_box_info, Label caption_info,
            CCAddressDefault address_default, int par, string addr_name)
            : this(view,
            combo_box_scheme, caption_scheme,
            combo_box_type, caption_type,
            text_box_info, caption_info,
            address_default, par, addr_name,CCAddressDefaultpInfo.DisabledPreserveUri)
        {
        }
        
        // constructor with additional parameter for Email dialogs where behaviour is different from pre existing 
        // all other cases where preserve should be used
        public CCAssignAddress(DbBasicView view,
            ComboBox combo_box_scheme, Label caption_scheme,
            ComboBox combo_box_type, Label caption_type,
            TextBox text_box_info, Label caption_info,
            CCAddressDefault address_default, int par, string addr_name, CCAddressDefaultpInfo disable_default_pinfo)
        {
            m_DisablePInfo = disable_default_pinfo;

            m_AddressDefault = address_default;

            // scheme
            string str = addr_name + "_Attr_Scheme";

            m_ComboBoxScheme = new DbAssignComboBox(view, combo_box_scheme, caption_scheme,
                par, str);

            // Fills the scheme combo from ADDRESS_-prefixed enum texts. The switch below then
            // adjusts its DEFAULT item: None disables it, and the other modes label it with their
            // matching ADDRESS_ text.
            DbAssignEnumFillerEnum fill = m_ComboBoxScheme.AddEnumFiller(null, "ADDRESS_", new DbAssignEnumFillerEnum.ProvType[0]);

            switch (address_default)
            {
                case CCAddressDefault.None:
                    fill.EnableItem("DEFAULT", false);
                    break;
                case CCAddressDefault.Default:
                    fill.DefineItemText("DEFAULT", "ADDRESS_DEFAULT", true);
                    break;
				case CCAddressDefault.Disabled:
					fill.DefineItemText("DEFAULT", "ADDRESS_DISABLED", true);
					break;
                case CCAddressDefault.Preserve:
                    fill.DefineItemText("DEFAULT", "ADDRESS_PRESERVE", true);
                    break;
            }
            view.AddAssign(m_ComboBoxScheme);
            // ValueChanged only updates which controls are enabled. UserValueChanged also writes
            // the type column.
            m_ComboBoxScheme.ValueChanged += new WrapperObjectDel(SchemeValueChange);
            m_ComboBoxScheme.UserValueChanged += new WrapperObjectDel(SchemeUserValueChange);

            // Type
            str = addr_name + "_Attr_Type";
            m_ComboBoxType = new DbAssignComboBox(view, combo_box_type, caption_type, par, str);
            
            fill = m_ComboBoxType.AddEnumFiller(null, "ADDRESS_", new DbAssignEnumFillerEnum.ProvType[0]);

            // Only Preserve relabels the type combo's DEFAULT item. In other modes it keeps the
            // filler's text.
            if (address_default == CCAddressDefault.Preserve)
            {
                fill.DefineItemText("DEFAULT", "ADDRESS_PRESERVE", true);
            }

            view.AddAssign(m_ComboBoxType);
            
            // Address Info
            str = addr_name + "_pInfo";
            // Plain text binding whose enabled state is set by SchemeValueChange.
            m_TextBoxInfo = view.Assign(text_box_info, caption_info, par, str);

            m_AddrName = addr_name;
            m_Par = par;
            m_View = view;
            // Starts enabled, so each scheme value alone decides the other controls until Enabled
            // is set.
            m_Enabled = true;
        }

        /// <summary>
        /// No scheme disables type and info. PHONE_NUMBER enables both, subject to m_Enabled. Any
        /// other scheme disables the type and enables the info, except in Preserve mode: there
        /// DEFAULT under DisabledPreserve, or DEFAULT or URL under DisabledPreserveUri, keeps the
        /// info disabled.
        /// </summary>
        private void SchemeValueChange(object val)
        {
            string scheme = (string)val;

            m_ComboBoxScheme.Enabled = m_Enabled;

            if (scheme == null)
            {
                m_ComboBoxType.Enabled = false;

                m_TextBoxInfo.Enabled = false;
            }
            else if (scheme == "PHONE_NUMBER")
            {
                m_ComboBoxType.Enabled = m_Enabled;
                m_TextBoxInfo.Enabled = m_Enabled;
            }
            else
            {
                string sch_txt = m_ComboBoxScheme.GetSelectedText(false);

                // disable type
                m_ComboBoxType.Enabled = false;

                if (m_AddressDefault == CCAddressDefault.Preserve)
                {
                    if ((m_DisablePInfo == CCAddressDefaultpInfo.DisabledPreserve && scheme == "DEFAULT") ||
                        (m_DisablePInfo == CCAddressDefaultpInfo.DisabledPreserveUri && (scheme == "DEFAULT" || scheme == "URL")))
                        m_TextBoxInfo.Enabled = false;
                    else
                        m_TextBoxInfo.Enabled = m_Enabled;

                    return;
                }

                m_TextBoxInfo.Enabled = m_Enabled;
            }
        }

        /// <summary>
        /// Ignores a cleared scheme or a missing parameter view. It writes straight into the first
        /// row of the bound parameter: choosing DEFAULT sets the type column to "DEFAULT", and any
        /// other scheme, for example URL, sets it to "UNKNOWN".
        /// </summary>
        private void SchemeUserValueChange(object val)
        {
            string scheme = (string) val;
            if(scheme == null)
                return;

            // Reads the view's bound parameter directly, so the write below changes the data the
            // type combo is bound to.
            DataView row = m_View.GetNeededPar(null, m_Par);
            if(row == null)
                return;
            
            // type
            string str = m_AddrName + "_Attr_Type";
            
            if (scheme == "DEFAULT")
                row[0].Row[str] = "DEFAULT";
            else
                row[0].Row[str] = "UNKNOWN";
            
            // info
            // special for email
            if (m_AddressDefault == CCAddressDefault.Preserve)
            {
                if ((m_DisablePInfo == CCAddressDefaultpInfo.DisabledPreserve && scheme == "DEFAULT") ||
                    (m_DisablePInfo == CCAddressDefaultpInfo.DisabledPreserveUri && (scheme == "DEFAULT" || scheme == "URL")))
                    return;
            }
        }
    }
}
