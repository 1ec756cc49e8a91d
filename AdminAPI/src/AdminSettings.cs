using System.Windows.Forms;

namespace AdminAPI
{
	/// <summary>
	/// A page of MainSettings: Init shows the current preferences (AdminMain.m_UserPref),
	/// SaveSettings writes the page's values back to them.
	/// </summary>
	public class AdminSettings : UserControl
	{
		public virtual void Init()
		{
		}

		public virtual void SaveSettings()
		{
		}
	}
}
