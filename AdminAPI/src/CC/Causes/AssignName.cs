using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.CC.Causes
{
	/// <summary>Shows the Name of the parameter's row in a label (with its caption label).</summary>
	public class AssignName : DbAssignCommon
	{
		private Label m_Label;
		private int m_Par;

		public AssignName(DbBasicView view, int par, Label label, Label caption)
			: base(view)
		{
			m_Label = label;
			m_Par = AddPar(par, true, new DbAssignColumn("Name", typeof(string)));
			AddControl(label);
			AddControl(caption);
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			m_Label.Text = rows == null || rows.Count == 0 ? "" : rows[0]["Name"].ToString();
		}
	}
}
