/*
 * Grid column that hides a stored value: with a nonzero mask character it displays fifteen copies
 * of that character. Editing uses a password text box, and its text is written back through a
 * DbSecuredColumn conversion only when it differs from the mask.
 */
using System;
using System.Data;
using CommonUtils;

namespace Wrapper
{
    public class DbFastDataGridSecuredColumn : FastDataGridItem
    {
        private char m_Passw;
        private String m_Str;

        public DbFastDataGridSecuredColumn(char passw)
        {
            m_Passw = passw;
            // With '\0', masking is off: m_Str stays null, Get shows the cell's ToString(), and
            // the text box gets no password character.
            if (m_Passw != '\0')
            {
                for (int i = 0; i < 15; ++i)
                {
                    m_Str = m_Str + m_Passw;
                }
            }
            else
            {
                m_Str = null;
            }
        }

        public override string Get(DataRow row, bool edit)
        {
            if (ColumnPos != -1)
            {
                if (m_Str != null)
                    return m_Str;
                else
                    return row[ColumnPos].ToString();
            }
            return "invalid";
        }

        public override bool BeginEdit(DataRow row)
        {
            if (Grid == null)
                return false;

            // Editing starts from the mask text; EndEdit keeps the stored value if it is left as is.
            Grid.SetTextBox(Get(row, true));
            Grid.GetTextBox().PasswordChar = m_Passw;

            return true;
        }

        public override void EndEdit(DataRow row)
        {
            // With masking off m_Str is null, so any text is written back.
            if (ColumnPos != -1 && Grid != null && Grid.GetTextBox().Text != m_Str)
            {
                row[ColumnPos] = (DbSecuredColumn)Grid.GetTextBox().Text;
            }
        }
    }
}
