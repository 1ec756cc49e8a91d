/*
 * Wraps display text for list controls: CCAddComboItem pairs text with a decimal value, and
 * CCAddComboRowsItem pairs text with an array of DataRows. Both override ToString, which WinForms
 * list controls call to show an item when no display member is set. The text is shown to the user
 * while the value or the rows travel with the selected item.
 */
using System;

namespace AdminAPI.CC.Add
{
   public class CCAddComboItem
   {
      public string m_Text;
      public Decimal m_Value;

      //-------------------------------------------------------------
      public CCAddComboItem(string text, Decimal value)
      //-------------------------------------------------------------
      {
         m_Text = text;
         m_Value = value;
      }

      //-------------------------------------------------------------
      public override String ToString() { return m_Text; }
      //-------------------------------------------------------------
   }

    public class CCAddComboRowsItem
    {
        public string m_Text;
        public System.Data.DataRow[] m_Rows;
        /// <summary>
        /// When true, ToString passes m_Text through CommonUtils.National.GetText on every call
        /// instead of returning it unchanged; it is fixed at construction.
        /// </summary>
        bool m_Nationalize;

        //-------------------------------------------------------------
        public CCAddComboRowsItem(string text, System.Data.DataRow[] rows, bool nationalize)
            //-------------------------------------------------------------
        {
            m_Text = text;
            m_Rows = rows;
            m_Nationalize = nationalize;
        }
        //-------------------------------------------------------------
        public CCAddComboRowsItem(string text, System.Data.DataRow[] rows)
            //-------------------------------------------------------------
        {
            m_Text = text;
            m_Rows = rows;
            // The two-argument form shows the text exactly as given.
            m_Nationalize = false;
        }

        //-------------------------------------------------------------
        public override String ToString()
        //-------------------------------------------------------------
        {
            if (!m_Nationalize)
                return m_Text;
            else
                return CommonUtils.National.GetText(m_Text);
        }
    }
}
