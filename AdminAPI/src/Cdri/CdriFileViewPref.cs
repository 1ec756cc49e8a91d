using System.Windows.Forms;

namespace AdminAPI.Cdri
{
	/// <summary>Layout of CdriFileView kept in the user preferences (Admin.xml).</summary>
	public class CdriFileViewPref
	{
		public View m_View = View.Details;
		public int m_NameWidth = 240;
		public int m_SizeWidth = 80;
		public int m_DateWidth = 130;
	}
}
