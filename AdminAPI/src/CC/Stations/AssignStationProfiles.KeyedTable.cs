/*
 * Lists the station profiles that belong to the current station and user in a list box, and
 * publishes the selected one's keys as provided parameters. The constructor registers the station
 * profile and user profile tables with AddPar and hooks the selection event. SetData rebuilds the
 * list each time data arrives, joining the two tables, and then restores the earlier selection by
 * its key values. Every selection change, including ones triggered from SetData, either writes the
 * selected row's three keys or clears them.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Wrapper;

namespace AdminAPI.CC.Stations
{
    public class AssignStationProfiles : DbAssignCommon
    {
        /// <summary>
        /// Table indexes returned by AddPar; GetPar uses them to fetch the matching DataView in
        /// SetData.
        /// </summary>
        private int m_StationProfilesPar = -1;
        private int m_UserProfilesPar = -1;

        private ListBox m_Listbox;

        /// <summary>
        /// The user profile index comes before the station profile index, so callers must pass them
        /// in that order.
        /// </summary>
        public AssignStationProfiles(StationProfilesList station_profiles_list, ListBox list, int userProfile, int stationProfile)
            : base(station_profiles_list)
        {
            m_StationProfilesPar = AddPar(stationProfile, true,
                new DbAssignColumn("Stations_ParentTabId", typeof(decimal)),
                new DbAssignColumn("Stations_KeyId", typeof(decimal)),
                new DbAssignColumn("PropertiesId", typeof(decimal)));

            m_UserProfilesPar = AddPar(userProfile, true,
                new DbAssignColumn("Users_ParentTabId", typeof(decimal)),
                new DbAssignColumn("Users_KeyId", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string)));

            m_Listbox = list;
            this.m_Listbox.SelectedIndexChanged += new EventHandler(m_Listbox_SelectedIndexChanged);
            m_Listbox.Items.Clear();
        }

        private void m_Listbox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRow row = GetSelectedRow();
            if (row == null)
            {
                ClearProvided();
                return;
            }
            SetProvided(row);
        }
        /// <summary>
        /// Nulls all three provided parameters inside one begin/end bracket, so a missing selection
        /// never leaves keys from an earlier one behind.
        /// </summary>
        private void ClearProvided()
        {
            m_View.ProvidedUpdateBegin();
            m_View.SetProvidedPar("StationProfileId", null);
            m_View.SetProvidedPar("StationId", null);
            m_View.SetProvidedPar("PropertiesId", null);
            m_View.ProvidedUpdateEnd();
        }

        private void SetProvided(DataRow row)
        {
            m_View.ProvidedUpdateBegin();
            // Station row columns map to parameter names: Stations_KeyId becomes StationProfileId
            // and Stations_ParentTabId becomes StationId; the decimal casts match the column types
            // declared in the constructor.
            m_View.SetProvidedPar("StationProfileId", (decimal)row["Stations_KeyId"]);
            m_View.SetProvidedPar("StationId", (decimal)row["Stations_ParentTabId"]);
            m_View.SetProvidedPar("PropertiesId", (decimal)row["PropertiesId"]);
            m_View.ProvidedUpdateEnd();
        }

        public DataRow GetSelectedRow()
        {
            if (m_Listbox.SelectedItem == null) return null;
            // Each item is a StationListItem carrying the station profile row it was built from.
            return ((StationListItem)m_Listbox.SelectedItem).m_Row;
        }

        public override void SetData(SetDataEvent e)
        {
            StationListItem oldSelection = null;
            if (m_Listbox.SelectedItem != null)
            {
                oldSelection = (StationListItem)m_Listbox.SelectedItem;
            }
            // The list is rebuilt from scratch, so the old item is only kept for comparing key
            // values further down.
            m_Listbox.Items.Clear();
            if (string.IsNullOrEmpty(m_View.Accessor.FormatParam("Par(StationId)")))
            {
                // The list was just emptied, so the handler finds no selected row and clears the
                // provided parameters.
                this.m_Listbox_SelectedIndexChanged(null, null);
                return;
            }

            string stationId = m_View.Accessor.FormatParam("Par(StationId)");
            string userId = m_View.Accessor.FormatParam("Par(UserId)");
            DataView parTable = GetPar(m_StationProfilesPar);
            DataView parTable2 = GetPar(m_UserProfilesPar);
            if (parTable == null || parTable2==null || stationId == null || userId == null)
            {
                this.m_Listbox_SelectedIndexChanged(null, null);
                return;
            }
            foreach (DataRow row in parTable.Table.Select("Stations_ParentTabId=" + System.Convert.ToString(stationId)))
            {
                // Inner join: a station row appears once for each matching user row, labelled with
                // that row's Name. For example, with station 5 and user 7, a row with
                // Stations_ParentTabId 5 and Stations_KeyId 12 is listed once for each user row
                // where Users_KeyId is 12 and Users_ParentTabId is 7. If no user row matches, the
                // station row is not listed.
                foreach (DataRow row2 in parTable2.Table.Select("Users_KeyId=" + System.Convert.ToString(row["Stations_KeyId"]) + " AND Users_ParentTabId=" + System.Convert.ToString(userId)))
                {
                    this.m_Listbox.Items.Add(new StationListItem((String)row2["Name"], row));
                }
            }
            if (oldSelection != null)
            {
                foreach (StationListItem item in m_Listbox.Items)
                {
                    // Matches by column values, because the old item holds a row from before the
                    // reload.
                    if (item.m_Row["Stations_ParentTabId"].Equals(oldSelection.m_Row["Stations_ParentTabId"]) && 
                        item.m_Row["Stations_KeyId"].Equals(oldSelection.m_Row["Stations_KeyId"]))
                    {
                        // Setting SelectedItem on the emptied and refilled list raises
                        // SelectedIndexChanged, which publishes this row's keys.
                        this.m_Listbox.SelectedItem = item;
                        break;
                    }
                }
            }

            // No match means no event fired, so the provided parameters are cleared explicitly.
            if (this.m_Listbox.SelectedIndex < 0) this.m_Listbox_SelectedIndexChanged(null, null);
        }
    }
}
