/*
 * Shows a warning label and a repair button whenever the given parameter does not hold exactly one
 * row, and repairs the data on click. SetData sets visibility and the localized text. button_Click
 * inserts one SIP_PB_SOURCE record when there are no rows, or deletes every row after the first
 * when there are several.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
	{
	/// <summary>
	/// Summary description for AssignSipPbError.
	/// </summary>
	public class AssignSipPbError: DbAssignCommon
      {
		private Label m_Label;
		private Button m_Button;
      private int m_Par;

		public AssignSipPbError(DbBasicView view,Label label,Button button,int par):base(view)
			{
			m_Par = par;
			m_Label = label;
			m_Button = button;
			button.Click +=new EventHandler(button_Click);

         AddPar(par,true,"Id",typeof(Decimal));
			}
		
		public override void ClearData()
			{
			m_Label.Visible = false;
			m_Button.Visible = false;
			}

      public override void SetData(SetDataEvent e)
         {
			DataView data = GetPar(m_Par);
			if(data == null)
				{
				m_Label.Visible = true;
				m_Button.Visible = true;
				return;
				}
			else if(data.Count != 1)
				{
				// Zero rows pick the first error key and two or more pick the second. The key is
				// kept in Tag and resolved to display text through National.GetText.
				m_Label.Tag = data.Count<=0? "GLOBAL_LOCALIZATION_ERROR1": "GLOBAL_LOCALIZATION_ERROR2";
				m_Label.Text = National.GetText(m_Label.Tag.ToString());
				m_Label.Visible = true;
				m_Button.Visible = true;
				return;
				}

			m_Label.Visible = false;
			m_Button.Visible = false;
         }

		private void button_Click(object sender, EventArgs e)
			{
			DataView data = GetPar(m_Par);
			if(data == null)
				return;

			if(data.Count <= 0)
				{
            m_View.Accessor.Begin(null);
            m_View.Accessor.Insert("SIP_PB_SOURCE","0");
            m_View.Accessor.End();
				}
			else if(data.Count > 1)
				{
            m_View.Accessor.Begin(null);

				// The loop starts at index 1 so the first row survives. With three rows, rows 1
				// and 2 are deleted and one remains.
				for(int i = 1; i < data.Count; i++)
               {
               m_View.Accessor.Delete(data[i].Row);
               }

				m_View.Accessor.End();
				}
			}
		}
	}
