using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI
{
	/// <summary>
	/// Shows whether the object holds a licence for a feature. The parameter's rows (Feature,
	/// Status) come from the PBX; the feature counts as licensed only when a row of that feature
	/// has Status "OK". Anything else - no row, another status, no data - is shown as not licensed
	/// and disables the guarded control (when one is given).
	/// </summary>
	public class CCAssignLicence : DbAssignCommon
	{
		private Label m_Label;
		private string m_Feature;
		private Control m_Guarded;
		private int m_Par;

		public CCAssignLicence(DbBasicView view, Control caption, Label label, int par, string feature, Control guarded)
			: base(view)
		{
			m_Label = label;
			m_Feature = feature;
			m_Guarded = guarded;
			m_Par = AddPar(par, false,
				new DbAssignColumn("Feature", typeof(string)),
				new DbAssignColumn("Status", typeof(string)));
			if (caption != null)
			{
				AddControl(caption);
			}
			AddControl(label);
		}

		/// <summary>True only for a row of this feature with Status "OK".</summary>
		public static bool IsLicensed(DataView rows, string feature)
		{
			if (rows == null)
			{
				return false;
			}
			foreach (DataRowView row in rows)
			{
				if (row["Feature"].ToString() == feature && row["Status"].ToString() == "OK")
				{
					return true;
				}
			}
			return false;
		}

		public override void SetData(SetDataEvent e)
		{
			bool licensed = IsLicensed(GetPar(m_Par), m_Feature);
			m_Label.Text = National.GetText(licensed ? "LICENCE_OK" : "LICENCE_MISSING");
			m_Label.ForeColor = licensed ? SystemColors.ControlText : Color.Red;
			if (m_Guarded != null)
			{
				m_Guarded.Enabled = licensed;
			}
		}
	}
}
