/*
 * Holds one entry of a destination id list with its stored value. ToString shows the main text,
 * translated through National.GetText when m_Localize is set, then appends the additional text
 * untranslated.
 */
using System;
using CommonUtils;

namespace AdminAPI
{
    public class DestIdComboItem
    {
        public String m_NationalText;
        public String m_AdditionalText;
        public Object m_Value;
        public bool m_Localize = true;

        public DestIdComboItem(String nationalText, String additionalText, Object value, bool localize)
        {
            m_NationalText = nationalText;
            m_AdditionalText = additionalText;
            m_Localize = localize;
            m_Value = value;
        }
        public override String ToString()
        {
            if (m_Localize)
                return National.GetText(m_NationalText) + m_AdditionalText;
            else
                return m_NationalText + m_AdditionalText;
        }
    }
}
