/*
 * Combo entry pairing display text with any value; when marked national, which the two-argument
 * constructor does, its text is a key resolved through National.GetText each time it is shown.
 */
using CommonUtils;

namespace AdminAPI
{
	public class CCConstComboItem : INational
	{
		public CCConstComboItem(string text, object value, bool national)
		{
			this.m_Text			= text;
			this.m_Value		= value;
			this.m_IsNational	= national;
		}


		public CCConstComboItem(string text, object value):this(text, value, true)
		{}


		public override string ToString()
		{
			if (m_IsNational)
				return National.GetText(m_Text);
			else
				return m_Text;
		}


		public void ChangeLanguage()
		{
			ToString();
		}


		private string m_Text;
		private bool m_IsNational;


		public object m_Value;
	}

}
