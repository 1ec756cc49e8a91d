/*
 * Sets up the station profile view. Init registers the station profile and user profile tables,
 * filtered by station and user id. It passes four parameters through from the parent and attaches
 * the AssignStationProfiles helper that fills listBox1.
 */
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Stations
{
	public partial class StationProfilesList : DbBasicView
	{
		public int m_StationProfiles;
		public int m_UserProfiles;
		private AssignStationProfiles StationProfiles;

		public StationProfilesList()
		{
			InitializeComponent();
		}

		public override void Init()
		{
			m_StationProfiles = AddNeededPar("CCT_STATION_PROFILES", "Par(StationId)", "PropertiesId");
			m_UserProfiles = AddNeededPar("CCT_USER_PROFILES", "Par(UserId)", "Name");
			AddProvidedParFromParent(new string[] { "StationId", "StationProfileId", "PropertiesId", "UserId"});
			// Argument order follows the constructor: user profiles first, then station profiles.
			StationProfiles = new AssignStationProfiles(this, listBox1, m_UserProfiles, m_StationProfiles);
			AddAssign(StationProfiles);
		}
	}
}
