using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Global.GlobalParameters
{
	/// <summary>
	/// Warns while the call control has no global settings (no CCT_GLOBAL row): the label shows
	/// the error and the button starts the setup wizard. Both are hidden once the row exists.
	/// </summary>
	public class AssignCCGlobalError : DbAssignCommon
	{
		private Label m_Label;
		private Button m_Button;
		private int m_Par;

		public AssignCCGlobalError(DbBasicView view, Label label, Button button, int par)
			: base(view)
		{
			m_Label = label;
			m_Button = button;
			m_Par = AddPar(par, false);
			m_Button.Click += delegate { AdminMain.ShowCcWizard(); };
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			bool missing = rows != null && rows.Count == 0;
			m_Label.Text = missing ? National.GetText("CC_GLOBAL_ERROR") : "";
			m_Label.ForeColor = Color.Red;
			m_Label.Visible = missing;
			m_Button.Visible = missing;
		}
	}
}
