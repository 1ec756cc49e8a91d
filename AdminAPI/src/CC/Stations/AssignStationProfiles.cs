/*
 * Fills a list box with the current user's profiles for the current station, and turns the
 * selected entry into the view's provided StationProfileId, StationId and PropertiesId values.
 * SetData rebuilds the list from two parameter tables. It keeps rows of the station-profile table
 * whose StationId matches and pairs each with the user-profile rows of the same Id and the current
 * UserId. After a rebuild the old selection is restored by key, and the selection handler keeps
 * the provided values in step with whatever is selected.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Data;
using Wrapper;

#endregion

namespace AdminAPI.CC.Stations
{
	public class AssignStationProfiles : DbAssignCommon
	{
		#region Constructors

		/// <summary>
		/// Registers the two parameter tables with their expected columns, keeps the index of each
		/// for GetPar, hooks the selection handler and starts with an empty list.
		/// </summary>
		public AssignStationProfiles(StationProfilesList station_profiles_list, ListBox list, int userProfile, int stationProfile)
			: base(station_profiles_list)
		{

			//Add needed params
			m_StationProfilesPar = base.AddPar(stationProfile, true,
					  new DbAssignColumn("StationId", typeof(decimal)),
					  new DbAssignColumn("Id", typeof(decimal)),
					  new DbAssignColumn("PropertiesId", typeof(decimal)));

			m_UserProfilesPar = base.AddPar(userProfile, true,
					  new DbAssignColumn("UserId", typeof(decimal)),
					  new DbAssignColumn("Id", typeof(decimal)),
					  new DbAssignColumn("Name", typeof(string)));

			m_Listbox = list;
			m_Listbox.SelectedIndexChanged += new EventHandler(m_Listbox_SelectedIndexChanged);

			m_Listbox.Items.Clear();
		}

		/// <summary>
		/// The provided values follow the selection. With no row selected they are cleared, but for
		/// StationId, which keeps the parent's station the list is filtered by; with a row selected
		/// they take its Id, StationId and PropertiesId.
		/// </summary>
		private void m_Listbox_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataRow curRow;

			curRow = this.GetSelectedRow();
			if (curRow == null)
			{
				this.ClearProvided();
				return;
			}

			this.SetProvided(curRow);
		}

		#endregion

		#region ClearProvided

		private void ClearProvided()
		{
			// The three values are set inside one Begin/End pair, and any new provided value
			// should be set inside it too.
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar("StationProfileId", null);
			m_View.SetProvidedPar("StationId", m_View.GetProvidedParFromParent("StationId"));
			m_View.SetProvidedPar("PropertiesId", null);
			m_View.ProvidedUpdateEnd();
		}

		#endregion

		#region SetProvided

		private void SetProvided(System.Data.DataRow row)
		{
			m_View.ProvidedUpdateBegin();
			// The casts rely on these columns being decimal, as declared in the constructor's
			// AddPar calls.
			m_View.SetProvidedPar("StationProfileId", (decimal)row["Id"]);
			m_View.SetProvidedPar("StationId", (decimal)row["StationId"]);
			m_View.SetProvidedPar("PropertiesId", (decimal)row["PropertiesId"]);
			m_View.ProvidedUpdateEnd();
		}

		#endregion

		#region GetSelectedRow

		public DataRow GetSelectedRow()
		{
			if (m_Listbox.SelectedItem == null)
			{
				return null;
			}

			// Every item is added as a StationListItem, so the cast holds only while nothing else
			// is put in the list.
			return ((StationListItem)m_Listbox.SelectedItem).m_Row;
		}

		#endregion

		#region Overridden Methods

		public override void SetData(SetDataEvent e)
		{
			// The selection is saved first because clearing the items drops it.
			StationListItem selectedStationListItem = null;
			if (m_Listbox.SelectedItem != null)
			{
				selectedStationListItem = (StationListItem)m_Listbox.SelectedItem;
			}

			m_Listbox.Items.Clear();


			// With no StationId the list stays empty and the provided values are cleared.
			if (String.IsNullOrEmpty(m_View.Accessor.FormatParam("Par(StationId)")))
			{
				this.m_Listbox_SelectedIndexChanged(null, null);
				return;
			}


			string stationId = m_View.Accessor.FormatParam("Par(StationId)");
			string userId = m_View.Accessor.FormatParam("Par(UserId)"); ;
			DataView stationProfileView = base.GetPar(m_StationProfilesPar);
			DataView userProfileView = base.GetPar(m_UserProfilesPar);

			if (stationProfileView == null || userProfileView == null || stationId == null || userId == null)
			{
				this.m_Listbox_SelectedIndexChanged(null, null);
				return;
			}

			// Each match adds one item, labelled with the user profile's Name, that holds the
			// station-profile row. For example, stationId "5" and userId "2" select StationId=5,
			// and a profile row with Id 7 then looks up Id=7 AND UserId=2.
			foreach (DataRow stationProfileRow in stationProfileView.Table.Select("StationId=" + Convert.ToString(stationId)))
			{
				foreach (DataRow userProfileRow in userProfileView.Table.Select("Id=" + Convert.ToString(stationProfileRow["Id"]) + " AND UserId=" + Convert.ToString(userId)))
				{
					m_Listbox.Items.Add(new StationListItem(((string)userProfileRow["Name"]), stationProfileRow));
				}
			}

			// The items are new objects, so the old selection is found by comparing StationId and
			// Id rather than by reference.
			if (selectedStationListItem != null)
			{
				foreach (StationListItem rowData in m_Listbox.Items)
				{
					if (rowData.m_Row["StationId"].Equals(selectedStationListItem.m_Row["StationId"]) && rowData.m_Row["Id"].Equals(selectedStationListItem.m_Row["Id"]))
					{
						m_Listbox.SelectedItem = rowData;
						break;
					}
				}
			}

			// If the old row is gone or nothing was selected, the handler is called directly so
			// the provided values are reset.
			if (m_Listbox.SelectedIndex < 0)
			{
				this.m_Listbox_SelectedIndexChanged(null, null);
			}
		}

		#endregion

		#region Members

		/// <summary>
		/// Indexes returned by AddPar and passed to GetPar in SetData.
		/// </summary>
		private int m_StationProfilesPar;
		private int m_UserProfilesPar;
		private ListBox m_Listbox;

		#endregion
	}
}
