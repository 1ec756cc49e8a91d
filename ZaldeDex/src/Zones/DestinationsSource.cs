/*
 * Keeps an observable list of a zone's destinations (speakers, common destinations and HTTP
 * destinations) in step with several registered data views, and issues database commands that
 * create, delete or unlink them. After Init has registered the views and InitControls has supplied
 * the grid, a null change event rebuilds the whole list for the zone read from the parent view. A
 * non-null event first applies group-membership changes, then goes to the handler for the changed
 * row's table, which edits matching entries in place. Entries are found by type plus Id, or by
 * DataRow reference once a row is detached. Speaker entries gather status, playing files and proxy
 * names from the info, session-source, detected-speaker and proxy tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommonUtils;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Telerik.Windows.Controls;
using Wrapper;
using DataView = System.Data.DataView;

namespace ZaldeDex.Zones
{
	public class DestinationsSource : DbWpfCommonSource
	{
		#region parametres
		/// <summary>
		/// Keys under which Init registers each data view; every GetDataView call below looks a
		/// view up by one of these keys.
		/// </summary>
		private const String GlobalParameter = "GlobalParameter";
		private const String GroupsRecordsParameter = "GroupsRecordsParameter";
		private const String DetectedSpeakresParameter = "DetectedSpeakresParameter";
		private const String SpeakersParameter = "SpeakersParameter";
		private const String SpeakersInfoParameter = "SpeakersInfoParameter";
		private const String CommonsParameter = "CommonsParameter";
		private const String HttpsParameter = "HttpsParameter";
		private const String CommonsInfoParameter = "CommonsInfoParameter";
		private const String SessionsSourcesParameter = "SessionsSourcesParameter";
		private const String ProxiesInfoParameter = "ProxiesInfo";
		/// <summary>
		/// Public key for the selected zone id, which ReadDestinations asks the parent view to
		/// provide.
		/// </summary>
		public const String SelectedZoneIdParameter = "SelectedZoneId";
		#endregion
		/// <summary>
		/// The grid is rebound after every handled change, so InitControls must run before the
		/// first DbDataChanged call.
		/// </summary>
		private RadGridView m_rgvDestinations;
		/// <summary>
		/// Holds -1 until ReadDestinations reads the selected zone. Group-record deletes and the
		/// zone commands below use it.
		/// </summary>
		private Decimal m_currentZoneId = -1;
		/// <summary>
		/// Also starts at -1, so DefaultZoneSelected is true until the first reload sets both ids.
		/// </summary>
		private Decimal m_defaultZoneId = -1;

		public DestinationsSource(DbWpfView view)
			: base(view)
		{
		}

		/// <summary>
		/// Must be set before any change event arrives: it holds the Destinations collection and
		/// the Total/Filtered counters that every handler writes.
		/// </summary>
		public DestinationsDataContext DestinationsDataContext { get; set; }

		public void InitControls(RadGridView rgvDestinations)
		{
			m_rgvDestinations = rgvDestinations;
		}

		/// <summary>
		/// Registers one data view per source table, each under its parameter key. It has to run
		/// before DbDataChanged or any Read method, because those dereference the views they get
		/// back. The DbAssignColumn lists name the columns given for the speakers, speaker info,
		/// commons, HTTP, commons info and session-source views; the global, group-record,
		/// detected-speaker and proxy-info views get none.
		/// </summary>
		public void Init(int global, int groupsRecords, int detectedSpeakers, int speakers, int speakersInfo, int commons, int https, int commonsInfo, int sessionsSourcesInfo, int proxiesInfo)
		{
			Init();
			AddDataView(global, GlobalParameter, true);
			AddDataView(groupsRecords, GroupsRecordsParameter, true);
			AddDataView(detectedSpeakers, DetectedSpeakresParameter, true);
			AddDataView(speakers, SpeakersParameter, true,
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.pName.ColumnName, ELLELIX_SRVT_SPEAKERS.pName.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Flags_MUTE.ColumnName, ELLELIX_SRVT_SPEAKERS.Flags_MUTE.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Volume.ColumnName, ELLELIX_SRVT_SPEAKERS.Volume.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Delay.ColumnName, ELLELIX_SRVT_SPEAKERS.Delay.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.ConParams_BitRate.ColumnName, ELLELIX_SRVT_SPEAKERS.ConParams_BitRate.ColumnType));
			AddDataView(speakersInfo, SpeakersInfoParameter, true,
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SessionId.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SessionId.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.pResSpkState.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.pResSpkState.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.MulticastPort.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.MulticastPort.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.pMulticastAddress.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.pMulticastAddress.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnType)
				);
			AddDataView(commons, CommonsParameter, true,
				new DbAssignColumn(ELLELIX_SRVT_COMMON_DSTS.pName.ColumnName, ELLELIX_SRVT_COMMON_DSTS.pName.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_COMMON_DSTS.Codec.ColumnName, ELLELIX_SRVT_COMMON_DSTS.Codec.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_COMMON_DSTS.pAddress.ColumnName, ELLELIX_SRVT_COMMON_DSTS.pAddress.ColumnType),
				new DbAssignColumn(ELLELIX_SRVT_COMMON_DSTS.Port.ColumnName, ELLELIX_SRVT_COMMON_DSTS.Port.ColumnType));
			AddDataView(https, HttpsParameter, true,new DbAssignColumn(ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName, ELLELIX_SRVT_HTTP_DESTS.pName.ColumnType));
			AddDataView(commonsInfo, CommonsInfoParameter, true,
				new DbAssignColumn(ELLELIX_SRVT_COMMON_DSTS_INFO.State.ColumnName, ELLELIX_SRVT_COMMON_DSTS_INFO.State.ColumnType));
			AddDataView(sessionsSourcesInfo, SessionsSourcesParameter, true,
				new DbAssignColumn(ELLELIX_SEST_SESSIONS_SOURCES_INFO.pActFile.ColumnName, ELLELIX_SEST_SESSIONS_SOURCES_INFO.pActFile.ColumnType));
			AddDataView(proxiesInfo, ProxiesInfoParameter, true);
		}

		/// <summary>
		/// Total counts every row in the speaker, common and HTTP views, and Filtered counts the
		/// entries actually listed. Filtered is set last so it includes the changes made by this
		/// event.
		/// </summary>
		public override void DbDataChanged(SetDataEvent e)
		{
			DestinationsDataContext.Information.Total = GetDataView(SpeakersParameter).Count + GetDataView(CommonsParameter).Count + GetDataView(HttpsParameter).Count;
			// A null event means a full reload. Both the zone-removal command callback and the
			// view pass null this way.
			if (e == null)
			{
				ReadDestinations();
				m_rgvDestinations.Rebind();
			}
			else
			{
				// Membership changes run before the table handlers, so a handler that checks group
				// records sees entries already added for the current event.
				UpdateRelations(e);
				// The checks are separate ifs instead of else-ifs, but a row belongs to one table,
				// so at most one branch runs per event.
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_SPEAKERS.TableName)
				{
					UpdateSpeaker(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_SPEAKERS_INFO.TableName)
				{
					UpdateSpeakerInfo(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_COMMON_DSTS.TableName)
				{
					UpdateCommonDestination(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_HTTP_DESTS.TableName)
				{
					UpdateHttpDestination(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_COMMON_DSTS_INFO.TableName)
				{
					UpdateCommonDestinationInfo(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SEST_SESSIONS_SOURCES_INFO.TableName)
				{
					UpdateSessionsSourcesInfo(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_DETECTED_SPEAKERS.TableName)
				{
					UpdateDetectedSpeakers(e);
					m_rgvDestinations.Rebind();
				}
				if (e.m_Row.Table.TableName == ELLELIX_SRVT_PROXIES_INFO.TableName)
				{
					UpdateProxiesInfo(e);
					m_rgvDestinations.Rebind();
				}
			}
			DestinationsDataContext.Information.Filtered = DestinationsDataContext.Destinations.Count;
		}

		/// <summary>
		/// Reacts to group-record rows, which link a destination Id of a given type to a group.
		/// </summary>
		private void UpdateRelations(SetDataEvent e)
		{
			if (e.m_Row.IsFromTable(ELLELIX_SRVT_GROUPS_RECS.TableName))
			{
				var groupsRecord = new ELLELIX_SRVT_GROUPS_RECS_Entity(e.m_Row);
				switch (e.m_Type)
				{
					// Both inserts and updates add the linked destination. Each Add method returns
					// early when an entry of that type and Id is already listed, so repeated
					// events add no duplicates.
					case SetDataEventType.SDT_INSERT:
					case SetDataEventType.SDT_UPDATE:
						if (groupsRecord.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST)
						{
							AddCommonDestination(groupsRecord.Id);
						}
						if (groupsRecord.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER)
						{
							AddSpeakerDestination(groupsRecord.Id);
						}
						if (groupsRecord.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.HTTP)
						{
							AddHttpDestination(groupsRecord.Id);
						}
						break;
					case SetDataEventType.SDT_CLEAR:
						ReadDestinations();
						break;
					// A detached row is not matched field by field; the whole list is rebuilt
					// instead.
					case SetDataEventType.SDT_DELETE:
						if (e.m_Row.IsDetached())
						{
							ReadDestinations();
						}
						else
						{
							// A deleted row's current values cannot be read in ADO.NET, so the
							// entity switches to the original version before GroupId, Type and Id
							// are read.
							groupsRecord.RowVersion = DataRowVersion.Original;
							// Only links belonging to the zone on screen remove an entry.
							if (groupsRecord.GroupId == m_currentZoneId)
							{
								switch (groupsRecord.Type)
								{
									case ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST:
										Destination commonDestination = GetCommonDestination(groupsRecord.Id);
										if (commonDestination != null)
										{
											DestinationsDataContext.Destinations.Remove(commonDestination);
										}
										break;
									case ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER:
										Destination speaker = GetSpeakerDestination(groupsRecord.Id);
										if (speaker != null)
										{
											DestinationsDataContext.Destinations.Remove(speaker);
										}
										break;
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Inserts at a position found by a linear scan from the start of the list, with a
		/// different stop rule for each type; any other type is appended.
		/// </summary>
		private void AddDestination(Destination destination)
		{
			switch (destination.Type)
			{
				case DestinationType.Speaker:
					// For a speaker the scan stops at the first Common entry or at the first entry
					// whose Id is not less than the new one. Example: with [Speaker 3, Speaker 7,
					// Common 2], adding Speaker 5 stops at Speaker 7 and inserts at index 1.
					int indexSpeaker = 0;
					foreach (Destination dest in DestinationsDataContext.Destinations)
					{
						if (dest.Type == DestinationType.Common || dest.Id >= destination.Id)
						{
							break;
						}
						indexSpeaker++;
					}
					DestinationsDataContext.Destinations.Insert(indexSpeaker, destination);
					break;
				case DestinationType.Common:
					// For a common destination, Speaker entries never stop the scan. It stops at
					// the first other entry with an Id not less than the new one. Example: with
					// [Speaker 3, Speaker 7, Common 2, Common 9], adding Common 4 passes three
					// entries and inserts at index 3.
					int indexCommon = 0;
					for (int i = 0; i < DestinationsDataContext.Destinations.Count; i++)
					{
						if (DestinationsDataContext.Destinations[i].Type != DestinationType.Speaker && DestinationsDataContext.Destinations[i].Id >= destination.Id)
						{
							break;
						}
						indexCommon++;
					}
					DestinationsDataContext.Destinations.Insert(indexCommon, destination);
					break;
				case DestinationType.Http:
					// For HTTP, Http entries never stop the scan. It stops at the first non-Http
					// entry whose Id is not less than the new one.
					int indexHttp = 0;
					for (int i = 0; i < DestinationsDataContext.Destinations.Count; i++)
					{
						if (DestinationsDataContext.Destinations[i].Type != DestinationType.Http && DestinationsDataContext.Destinations[i].Id >= destination.Id)
						{
							break;
						}
						indexHttp++;
					}
					DestinationsDataContext.Destinations.Insert(indexHttp, destination);
					break;
				default:
					DestinationsDataContext.Destinations.Add(destination);
					break;
			}
		}

		/// <summary>
		/// Lists the common destination with this Id if it is not already present, then copies its
		/// state from the info view. The info step also runs for an entry that was already present.
		/// </summary>
		private void AddCommonDestination(Decimal id)
		{
			if (DestinationsDataContext.Destinations.FirstOrDefault(d => d.Id == id && d.Type == DestinationType.Common) != null)
			{
				return;
			}
			DataView dv = this.GetDataView(CommonsParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var common = new ELLELIX_SRVT_COMMON_DSTS_Entity(view.Row);
					if (common.Id == id)
					{
						Destination destination = Destination.CreateCommon(common);
						AddDestination(destination);
						// Only the first matching row is used.
						break;
					}
				}
			}

			// The info rows are applied after the entry exists, because GetCommonDestination only
			// finds listed entries.
			DataView commonsInfo = GetDataView(CommonsInfoParameter);
			if (commonsInfo != null)
			{
				foreach (DataRowView view in commonsInfo)
				{
					var commonInfo = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(view.Row);
					if (commonInfo.Id == id)
					{
						Destination destination = GetCommonDestination(commonInfo.Id);
						if (destination != null)
						{
							destination.State = commonInfo.State.ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the HTTP destination built from the first matching row of the HTTP view, unless an
		/// Http entry with this Id is already present. No info table is consulted for this type.
		/// </summary>
		public void AddHttpDestination(Decimal id)
		{
			if (DestinationsDataContext.Destinations.FirstOrDefault(d => d.Id == id && d.Type == DestinationType.Http) != null)
			{
				return;
			}
			DataView dv = this.GetDataView(HttpsParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var common = new ELLELIX_SRVT_HTTP_DESTS_Entity(view.Row);
					if (common.Id == id)
					{
						Destination destination = Destination.CreateHttp(common);
						AddDestination(destination);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Speakers match on SpeakerId. After the entry is listed, session, state, capture state
		/// and synchronization fields come from the speaker-info row with the same SpeakerId.
		/// </summary>
		private void AddSpeakerDestination(Decimal id)
		{
			if (DestinationsDataContext.Destinations.FirstOrDefault(d => d.Id == id && d.Type == DestinationType.Speaker) != null)
			{
				return;
			}
			DataView dv = this.GetDataView(SpeakersParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var speaker = new ELLELIX_SRVT_SPEAKERS_Entity(view.Row);
					if (speaker.SpeakerId == id)
					{
						Destination destination = Destination.CreateSpeaker(speaker);
						AddDestination(destination);
					}
				}
			}

			DataView speakersInfo = GetDataView(SpeakersInfoParameter);
			if (speakersInfo != null)
			{
				foreach (DataRowView view in speakersInfo)
				{
					var speakerInfo = new ELLELIX_SRVT_SPEAKERS_INFO_Entity(view.Row);
					if (speakerInfo.SpeakerId == id)
					{
						Destination destination = GetSpeakerDestination(speakerInfo.SpeakerId);
						if (destination != null)
						{
							destination.SessionId = speakerInfo.SessionId;
							destination.State = speakerInfo.State.ToString();
							destination.CaptState = speakerInfo.CaptState.ToString();
							destination.SynchronizationProgress = speakerInfo.SynchronizationProgress;							
							destination.IsSynchronizing = speakerInfo.IsSynchronizing;
							destination.ShowSynchronizationProgress =  speakerInfo.SynchronizationProgressAvailable;
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies a change to a speaker row. Existing entries are updated in place, and a missing
		/// entry is created only when a SPEAKER group record links its Id.
		/// </summary>
		private void UpdateSpeaker(SetDataEvent e)
		{
			var speaker = new ELLELIX_SRVT_SPEAKERS_Entity(e.m_Row);

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
					if (GetSpeakerDestination(speaker.SpeakerId) == null)
					{
						Destination.CreateSpeaker(speaker);
					}
					break;
				case SetDataEventType.SDT_UPDATE:
				case SetDataEventType.SDT_CLEAR:
					// A detached row cannot be looked up by its values, so it is removed by
					// DataRow reference instead.
					if (speaker.Row.RowState != DataRowState.Detached)
					{
						var oldSpeaker = GetSpeakerDestination(speaker.SpeakerId);
						if (oldSpeaker != null)
						{
							oldSpeaker.Update(speaker);
						}
						else if (
								GetDataView(GroupsRecordsParameter).CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>().Any(
									gr => gr.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER && gr.Id == speaker.SpeakerId))
						{
							var destination = Destination.CreateSpeaker(speaker);
							AddDestination(destination);
							DataView speakersInfoDataView = GetDataView(SpeakersInfoParameter);
							ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfo = speakersInfoDataView.CreateEntities<ELLELIX_SRVT_SPEAKERS_INFO_Entity>().FirstOrDefault(si => si.SpeakerId == destination.Id);
							if (speakerInfo != null)
							{
								destination.SessionId = speakerInfo.SessionId;
								destination.State = speakerInfo.State.ToString();
								destination.CaptState = speakerInfo.CaptState.ToString();
								destination.SynchronizationProgress = speakerInfo.SynchronizationProgress;
								destination.IsSynchronizing = speakerInfo.IsSynchronizing;
								destination.ShowSynchronizationProgress =  speakerInfo.SynchronizationProgressAvailable;
							}
						}
					}
					else
					{
						RemoveDetachedDestination(speaker);
					}
					break;
				case SetDataEventType.SDT_DELETE:
					if (speaker.Row.RowState == DataRowState.Detached)
					{
						RemoveDetachedDestination(speaker);
					}
					else
					{
						// Reads the original values so that SpeakerId is available for a deleted
						// row.
						speaker.RowVersion = DataRowVersion.Original;
						Destination destinationToRemove = GetSpeakerDestination(speaker.SpeakerId);
						if (destinationToRemove != null)
						{
							DestinationsDataContext.Destinations.Remove(destinationToRemove);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Recomputes a listed speaker's status from its info row. Insert and delete events change
		/// nothing here.
		/// </summary>
		private void UpdateSpeakerInfo(SetDataEvent e)
		{
			var speakerInfo = new ELLELIX_SRVT_SPEAKERS_INFO_Entity(e.m_Row);

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_UPDATE:
				case SetDataEventType.SDT_CLEAR:
					{
						Destination destination = GetSpeakerDestination(speakerInfo.SpeakerId);
						if (destination != null)
						{
							destination.State = speakerInfo.State.ToString();
							destination.CaptState = speakerInfo.CaptState.ToString();
							destination.Licence = speakerInfo.Licence;
							// Any non-empty multicast address or non-zero port counts as
							// multicast. Example: an empty address with port 5000 gives
							// IsMulticast true and the text ":5000". An empty address with port 0
							// gives false and an empty string.
							destination.IsMulticast = !string.IsNullOrEmpty(speakerInfo.MulticastAddress) ||
													  speakerInfo.MulticastPort != 0;
							destination.MulticastAddressPort =
								destination.IsMulticast ? string.Format("{0}:{1}", speakerInfo.MulticastAddress, speakerInfo.MulticastPort) : string.Empty;
							destination.SynchronizationProgress = speakerInfo.SynchronizationProgress;
							destination.ShowSynchronizationProgress = speakerInfo.SynchronizationProgressAvailable;
							destination.IsSynchronizing = speakerInfo.IsSynchronizing;
							// The playing-file lists are rebuilt only when the session changes;
							// later changes to session-source rows arrive through
							// UpdateSessionsSourcesInfo.
							if (destination.SessionId != speakerInfo.SessionId)
							{
								destination.SessionId = speakerInfo.SessionId;
								List<String> playingFiles = GetPlayingFiles(destination.SessionId);								
								destination.PlayingFiles = string.Join(", ", playingFiles);
								destination.PlayingFilesToolTip = string.Join(Environment.NewLine, playingFiles);
							}

							var detectedSpeakersDV = GetDataView(DetectedSpeakresParameter);
							var proxyInfoDV = GetDataView(ProxiesInfoParameter);
							// The expander fields are touched only when both views exist;
							// otherwise they keep their previous values.
							if (proxyInfoDV != null && detectedSpeakersDV != null)
							{
								var detectedSpeakers = detectedSpeakersDV.CreateEntities<ELLELIX_SRVT_DETECTED_SPEAKERS_Entity>();
								var proxiesInfo = proxyInfoDV.CreateEntities<ELLELIX_SRVT_PROXIES_INFO_Entity>();

								// The MAC is compared case-insensitively by upper-casing both
								// sides, and the serial number exactly. No detected row or no
								// matching proxy clears Expander and sets ExpanderId to -2.
								ELLELIX_SRVT_DETECTED_SPEAKERS_Entity detectedSpeaker = detectedSpeakers.FirstOrDefault(x => x.MAC.ToUpper() == destination.MAC.ToUpper() && x.SerialNumber == destination.SerialNumber);
								ELLELIX_SRVT_PROXIES_INFO_Entity proxyInfo = null;
								if (detectedSpeaker != null)
									proxyInfo = proxiesInfo.FirstOrDefault(x => x.ProxyId == detectedSpeaker.ProxyId);
								if (proxyInfo != null)
								{
									destination.Expander = proxyInfo.Name;
									destination.ExpanderId = proxyInfo.ProxyId;
								}
								else
								{
									destination.Expander = string.Empty;
									destination.ExpanderId = -2;
								}
							}
						}
						break;
					}
				case SetDataEventType.SDT_INSERT:
				case SetDataEventType.SDT_DELETE:
					break;
			}
		}

		/// <summary>
		/// Same pattern as UpdateSpeaker, keyed on the common destination Id and COMMON_DST group
		/// records, without the info step.
		/// </summary>
		private void UpdateCommonDestination(SetDataEvent e)
		{
			var common = new ELLELIX_SRVT_COMMON_DSTS_Entity(e.m_Row);

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
					if (GetCommonDestination(common.Id) == null)
					{
						Destination.CreateCommon(common);
					}
					break;
				case SetDataEventType.SDT_UPDATE:
				case SetDataEventType.SDT_CLEAR:
					if (common.Row.RowState != DataRowState.Detached)
					{
						Destination oldCommon = GetCommonDestination(common.Id);
						if (oldCommon != null)
						{
							oldCommon.Update(common);
						}
						else if (GetDataView(GroupsRecordsParameter).CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>().Any(gr => gr.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST && gr.Id == common.Id))
						{
							oldCommon = Destination.CreateCommon(common);
							AddDestination(oldCommon);
						}
					}
					else
					{
						RemoveDetachedDestination(common);
					}
					break;
				case SetDataEventType.SDT_DELETE:
					if (common.Row.RowState == DataRowState.Detached)
					{
						RemoveDetachedDestination(common);
					}
					else
					{
						common.RowVersion = DataRowVersion.Original;
						Destination destination = GetCommonDestination(common.Id);
						if (destination != null)
						{
							DestinationsDataContext.Destinations.Remove(destination);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Same pattern again for HTTP destinations, using HTTP group records.
		/// </summary>
		private void UpdateHttpDestination(SetDataEvent e)
		{
			var common = new ELLELIX_SRVT_HTTP_DESTS_Entity(e.m_Row);

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
					if (GetHttpDestination(common.Id) == null)
					{
						Destination.CreateHttp(common);
					}
					break;
				case SetDataEventType.SDT_UPDATE:
				case SetDataEventType.SDT_CLEAR:
					if (common.Row.RowState != DataRowState.Detached)
					{
						Destination old = GetHttpDestination(common.Id);
						if (old != null)
						{
							old.Update(common);
						}
						else if (GetDataView(GroupsRecordsParameter).CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>().Any(gr => gr.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.HTTP && gr.Id == common.Id))
						{
							old = Destination.CreateHttp(common);
							AddDestination(old);
						}
					}
					else
					{
						RemoveDetachedDestination(common);
					}
					break;
				case SetDataEventType.SDT_DELETE:
					if (common.Row.RowState == DataRowState.Detached)
					{
						RemoveDetachedDestination(common);
					}
					else
					{
						common.RowVersion = DataRowVersion.Original;
						Destination destination = GetHttpDestination(common.Id);
						if (destination != null)
						{
							DestinationsDataContext.Destinations.Remove(destination);
						}
					}
					break;
			}
		}

		/// <summary>
		/// These three overloads remove the entry whose entity wraps the very same DataRow
		/// instance, so no field of the detached row needs reading.
		/// </summary>
		private void RemoveDetachedDestination(ELLELIX_SRVT_COMMON_DSTS_Entity common)
		{
			Destination destination = GetDestinationByReference(common);
			if (destination != null)
			{
				DestinationsDataContext.Destinations.Remove(destination);
			}
		}

		private void RemoveDetachedDestination(ELLELIX_SRVT_HTTP_DESTS_Entity common)
		{
			Destination destination = GetDestinationByReference(common);
			if (destination != null)
			{
				DestinationsDataContext.Destinations.Remove(destination);
			}
		}

		private void RemoveDetachedDestination(ELLELIX_SRVT_SPEAKERS_Entity speaker)
		{
			Destination destination = GetDestinationByReference(speaker);
			if (destination != null)
			{
				DestinationsDataContext.Destinations.Remove(destination);
			}
		}

		/// <summary>
		/// Copies the state text to the matching common entry. A delete leaves the last state
		/// shown.
		/// </summary>
		private void UpdateCommonDestinationInfo(SetDataEvent e)
		{
			var commonInfo = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(e.m_Row);
			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
				case SetDataEventType.SDT_UPDATE:
				case SetDataEventType.SDT_CLEAR:
					Destination destination = GetCommonDestination(commonInfo.Id);
					if (destination != null)
					{
						destination.State = commonInfo.State.ToString();
					}
					break;
				case SetDataEventType.SDT_DELETE:
					break;
			}
		}

		/// <summary>
		/// Marks speaker entries found on the network and resolves the proxy that detected them.
		/// </summary>
		private void UpdateDetectedSpeakers(SetDataEvent e)
		{
			var detectedSpeaker = new ELLELIX_SRVT_DETECTED_SPEAKERS_Entity(e.m_Row);

			var proxyInfoDV = GetDataView(ProxiesInfoParameter);

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
				case SetDataEventType.SDT_UPDATE:
					List<ELLELIX_SRVT_PROXIES_INFO_Entity> proxiesInfo = null;
					if (proxyInfoDV != null)
					{
						proxiesInfo = proxyInfoDV.CreateEntities<ELLELIX_SRVT_PROXIES_INFO_Entity>();
					}

					foreach (var destination in DestinationsDataContext.Destinations)
					{
						// The match needs both MAC and serial number; here the MAC is compared
						// as-is, without upper-casing.
						if (destination.Type == DestinationType.Speaker && destination.MAC == detectedSpeaker.MAC &&
						    destination.SerialNumber == detectedSpeaker.SerialNumber)
						{
							destination.Address = detectedSpeaker.Address;
							destination.Detected = true;
							// Without a proxy-info view the expander fields keep their old values;
							// with one, a missing proxy clears them and sets ExpanderId to -2.
							if (proxiesInfo != null)
							{
								ELLELIX_SRVT_PROXIES_INFO_Entity proxyInfo =
									proxiesInfo.FirstOrDefault(x => x.ProxyId == detectedSpeaker.ProxyId);
								if (proxyInfo != null)
								{
									destination.Expander = proxyInfo.Name;
									destination.ExpanderId = proxyInfo.ProxyId;
								}
								else
								{
									destination.Expander = String.Empty;
									destination.ExpanderId = -2;
								}
							}
						}
					}
					break;
				case SetDataEventType.SDT_DELETE:
					// The original version supplies the MAC and serial number of the deleted row.
					// Only the first matching speaker is reset.
					detectedSpeaker.RowVersion = DataRowVersion.Original;
					Destination destinationDetected = DestinationsDataContext.Destinations.FirstOrDefault(d => d.Type == DestinationType.Speaker && d.MAC == detectedSpeaker.MAC && d.SerialNumber == detectedSpeaker.SerialNumber);
					if (destinationDetected != null)
					{
						destinationDetected.Detected = false;
						destinationDetected.Expander = String.Empty;
						destinationDetected.ExpanderId = -2;
					}
					break;
			}
		}

		/// <summary>
		/// Only proxy deletion has an effect: every entry showing that proxy has its expander
		/// cleared and its id set to -2. The method returns early when the detected-speaker view is
		/// missing.
		/// </summary>
		private void UpdateProxiesInfo(SetDataEvent e)
		{
			var proxyInfo = new ELLELIX_SRVT_PROXIES_INFO_Entity(e.m_Row);

			var detectedSpeakersDV = GetDataView(DetectedSpeakresParameter);
			if (detectedSpeakersDV == null)
			{
				return;
			}

			var detectedSpeakers = detectedSpeakersDV.CreateEntities<ELLELIX_SRVT_DETECTED_SPEAKERS_Entity>();

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
				case SetDataEventType.SDT_UPDATE:
				case SetDataEventType.SDT_CLEAR:
					break;
				case SetDataEventType.SDT_DELETE:
					proxyInfo.RowVersion = DataRowVersion.Original;
					foreach (Destination destination in
						DestinationsDataContext.Destinations.Where(x => x.ExpanderId == proxyInfo.ProxyId))
					{
						destination.Expander = String.Empty;
						destination.ExpanderId = -2;
					}
					break;
			}
		}

		private Destination GetCommonDestination(Decimal id)
		{
			return DestinationsDataContext.Destinations.FirstOrDefault(d => d.Type == DestinationType.Common && d.Id == id);
		}

		private Destination GetHttpDestination(Decimal id)
		{
			return DestinationsDataContext.Destinations.FirstOrDefault(d => d.Type == DestinationType.Http && d.Id == id);
		}

		private Destination GetSpeakerDestination(Decimal id)
		{
			return DestinationsDataContext.Destinations.FirstOrDefault(d => d.Type == DestinationType.Speaker && d.Id == id);
		}

		/// <summary>
		/// Compares DataRow references, so only the entry built from that exact row object matches.
		/// </summary>
		private Destination GetDestinationByReference(AEntity destinationEntity)
		{
			return DestinationsDataContext.Destinations.FirstOrDefault(d => d.Entity.Row == destinationEntity.Row);
		}

		/// <summary>
		/// Full rebuild for the zone supplied by the parent. The order matters: info, state and
		/// detection passes only update entries that the earlier passes already listed, so speakers
		/// precede their info and detection, and commons precede their info.
		/// </summary>
		private void ReadDestinations()
		{
			m_currentZoneId = (Decimal)m_View.GetProvidedParFromParent(SelectedZoneIdParameter);
			m_defaultZoneId = GetDefaultGroupId();
			Clear();
			ReadSpeakers();
			ReadSpeakersInfo();
			ReadCommonDestinations();
			ReadCommonDestinationsInfo();
			ReadDetectedSpeakers();
			ReadHttpDestinations();
		}

		/// <summary>
		/// Returns the global default group only when the global view holds exactly one row. With
		/// zero or several rows it returns -1.
		/// </summary>
		private decimal GetDefaultGroupId()
		{
			Decimal defaultGroupId = -1;
			DataView dv = this.GetDataView(GlobalParameter);
			if (dv.Count == 1)
			{
				var globalParam = new ELLELIX_SRVT_GLOBAL_Entity(dv[0].Row);
				defaultGroupId = globalParam.DefultGroup;
			}
			return defaultGroupId;
		}

		private void Clear()
		{
			DestinationsDataContext.Destinations.Clear();
		}

		/// <summary>
		/// Sets address, the detected flag and the expander for listed speakers. The lookup key is
		/// the upper-cased MAC paired with the serial number as stored on the entry.
		/// </summary>
		private void ReadDetectedSpeakers()
		{
			var dvDetectedSpeakers = GetDataView(DetectedSpeakresParameter);
			var speakersInfoDV = GetDataView(SpeakersInfoParameter);
			var proxiesInfoDV = GetDataView(ProxiesInfoParameter);
			if (dvDetectedSpeakers != null)
			{
				Dictionary<KeyValuePair<String, String>, ELLELIX_SRVT_DETECTED_SPEAKERS_Entity> detectedSpeakers =
					ELLELIX_SRVT_DETECTED_SPEAKERS_Entity.GetAll(dvDetectedSpeakers);
				List<ELLELIX_SRVT_SPEAKERS_INFO_Entity> speakersInfo = ELLELIX_SRVT_SPEAKERS_INFO_Entity.GetAll(speakersInfoDV);
				List<ELLELIX_SRVT_PROXIES_INFO_Entity> proxiesInfo = null;
				if (proxiesInfoDV != null)
				{
					proxiesInfo = proxiesInfoDV.CreateEntities<ELLELIX_SRVT_PROXIES_INFO_Entity>();
				}
				foreach (var destination in DestinationsDataContext.Destinations)
				{
					if (destination.Type == DestinationType.Speaker)
					{
						ELLELIX_SRVT_DETECTED_SPEAKERS_Entity detectedSpeaker;
						if (detectedSpeakers.TryGetValue(new KeyValuePair<string, string>(destination.MAC.ToUpper(), destination.SerialNumber), out detectedSpeaker))
						{
							speakersInfo.FirstOrDefault(si => si.SpeakerId == destination.Id);
							destination.Address = detectedSpeaker.Address;
							destination.Detected = true;
							// Unlike the event handlers, this pass leaves the expander fields
							// unset when no proxy matches, so they keep whatever the new entry
							// started with.
							if (proxiesInfo != null)
							{
								ELLELIX_SRVT_PROXIES_INFO_Entity proxyInfo = proxiesInfo.FirstOrDefault(pi => pi.ProxyId == detectedSpeaker.ProxyId);
								if (proxyInfo != null)
								{
									destination.Expander = proxyInfo.Name;
									destination.ExpanderId = proxyInfo.ProxyId;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists every speaker row that a SPEAKER group record in the group-records view refers to.
		/// </summary>
		private void ReadSpeakers()
		{
			DataView dvGroupsRecords = GetDataView(GroupsRecordsParameter);
			var list = dvGroupsRecords.CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>();
			DataView dv = this.GetDataView(SpeakersParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var speaker = new ELLELIX_SRVT_SPEAKERS_Entity(view.Row);
					if (list.Any(gr => gr.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER && gr.Id == speaker.SpeakerId))
					{
						Destination destination = Destination.CreateSpeaker(speaker);
						AddDestination(destination);
					}
				}
			}
		}

		/// <summary>
		/// Copies speaker-info fields onto listed speakers. It builds the playing-file text from
		/// the session-source rows of the speaker's session; a SessionId of -1 gives empty text.
		/// </summary>
		private void ReadSpeakersInfo()
		{
			List<ELLELIX_SRVT_SPEAKERS_INFO_Entity> speakersInfo = GetDataView(SpeakersInfoParameter).CreateEntities<ELLELIX_SRVT_SPEAKERS_INFO_Entity>();
			List<ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity> sessionsSourcesInfo = GetDataView(SessionsSourcesParameter).CreateEntities<ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity>();
			foreach (var speakerInfo in speakersInfo)
			{
				Destination destination = GetSpeakerDestination(speakerInfo.SpeakerId);
				if (destination != null)
				{
					destination.SessionId = speakerInfo.SessionId;
					destination.State = speakerInfo.State.ToString();
					destination.CaptState = speakerInfo.CaptState.ToString();
					destination.Licence = speakerInfo.Licence;
					destination.SynchronizationProgress = speakerInfo.SynchronizationProgress;					
					destination.ShowSynchronizationProgress = speakerInfo.SynchronizationProgressAvailable;
					destination.IsSynchronizing = speakerInfo.IsSynchronizing;
					destination.IsMulticast = !string.IsNullOrEmpty(speakerInfo.MulticastAddress) || speakerInfo.MulticastPort != 0;
					destination.MulticastAddressPort = destination.IsMulticast ? string.Format("{0}:{1}", speakerInfo.MulticastAddress, speakerInfo.MulticastPort) : string.Empty;
					if (speakerInfo.SessionId != -1)
					{
						// Example: session rows with files a and b plus one with an empty file
						// give "a, b" for the column and a and b on separate lines for the
						// tooltip.
						var playingFiles = sessionsSourcesInfo.Where(si => si.SessionId == speakerInfo.SessionId && !string.IsNullOrEmpty(si.ActFile)).Select(si => si.ActFile).ToList();
						destination.PlayingFiles = string.Join(", ", playingFiles);
						destination.PlayingFilesToolTip = string.Join(Environment.NewLine, playingFiles);
					}
					else
					{
						destination.PlayingFiles = string.Empty;
						destination.PlayingFilesToolTip = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Non-empty active-file names of every session-source row with this session id, in view
		/// order.
		/// </summary>
		private List<String> GetPlayingFiles(Decimal sessionId)
		{
			List<String> playingFiles =
				GetDataView(SessionsSourcesParameter).CreateEntities<ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity>().Where(
					si => si.SessionId == sessionId && !string.IsNullOrEmpty(si.ActFile)).Select(si=>si.ActFile).ToList();
			return playingFiles;
		}

		/// <summary>
		/// Lists every common destination that a COMMON_DST group record refers to.
		/// </summary>
		private void ReadCommonDestinations()
		{
			DataView dvGroupsRecords = GetDataView(GroupsRecordsParameter);
			var list = dvGroupsRecords.CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>();
			DataView dv = this.GetDataView(CommonsParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var common = new ELLELIX_SRVT_COMMON_DSTS_Entity(view.Row);
					if (list.Any(gr => gr.Type ==ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST && gr.Id == common.Id))
					{
						Destination destination = Destination.CreateCommon(common);
						AddDestination(destination);
					}
				}
			}
		}

		/// <summary>
		/// Lists every HTTP destination that an HTTP group record refers to.
		/// </summary>
		private void ReadHttpDestinations()
		{
			DataView dvGroupsRecords = GetDataView(GroupsRecordsParameter);
			var list = dvGroupsRecords.CreateEntities<ELLELIX_SRVT_GROUPS_RECS_Entity>();
			DataView dv = this.GetDataView(HttpsParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var http = new ELLELIX_SRVT_HTTP_DESTS_Entity(view.Row);
					if (list.Any(gr => gr.Type == ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.HTTP && gr.Id == http.Id))
					{
						Destination destination = Destination.CreateHttp(http);
						AddDestination(destination);
					}
				}
			}
		}

		/// <summary>
		/// Copies the state text from each info row onto the common entry with the same Id, if
		/// listed.
		/// </summary>
		private void ReadCommonDestinationsInfo()
		{
			DataView dv = this.GetDataView(CommonsInfoParameter);
			if (dv != null)
			{
				foreach (DataRowView view in dv)
				{
					var commonInfo = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(view.Row);
					Destination destination = GetCommonDestination(commonInfo.Id);
					if (destination != null)
					{
						destination.State = commonInfo.State.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Appends the first free number to the localized base text. Example: with base P and
		/// existing names "P 1" and "P 2", the loop tries 1 and 2, then returns "P 3".
		/// </summary>
		private String GenerateCommonDestinationName()
		{
			List<String> names = GetCommonDestinationsNames();
			String namePattern = CommonUtils.National.GetText("DEST_NEW_NAME");
			String name;
			int num = 1;
			do
			{
				name = namePattern+" "+num;
				++num;
			} while (names.Contains(name));
			return name;
		}

		/// <summary>
		/// Same numbering scheme with the HTTP base text and HTTP names.
		/// </summary>
		private String GenerateHttpDestinationName()
		{
			List<String> names = GetHttpDestinationsNames();
			String namePattern = CommonUtils.National.GetText("HTTP_DEST_NEW_NAME");
			String name;
			int num = 1;
			do
			{
				name = namePattern + " " + num;
				++num;
			} while (names.Contains(name));
			return name;
		}

		private List<String> GetHttpDestinationsNames()
		{
			// Reads every row of the table held by Accessor, not the registered view, so names of
			// destinations outside the displayed zone count as taken too.
			DataTable httpsTable = (DataTable) Accessor.GetTable(ELLELIX_SRVT_HTTP_DESTS.TableName);
			return httpsTable.Select().Select(row => row.GetString(ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName)).ToList();
		}

		private List<String> GetCommonDestinationsNames()
		{
			DataTable commonsTable = (DataTable)Accessor.GetTable(ELLELIX_SRVT_COMMON_DSTS.TableName);
			return
				commonsTable.Select().Select(row => row.GetString(ELLELIX_SRVT_COMMON_DSTS.pName.ColumnName)).ToList();
		}

		/// <summary>
		/// Asks the database command to create a named common destination in the current zone. The
		/// list changes only through the data events that follow.
		/// </summary>
		public void AddCommonDestination()
		{
			string name = GenerateCommonDestinationName();
			DbXmlExecutor.Execute("CreateCommonDestination", null, name, m_currentZoneId);
		}

		/// <summary>
		/// Same as above for an HTTP destination.
		/// </summary>
		public void AddHttpDestination()
		{
			string name = GenerateHttpDestinationName();
			DbXmlExecutor.Execute("CreateHttpDestination", null, name, m_currentZoneId);
		}

		public void DeleteCommonDestination(Decimal id)
		{
			DbXmlExecutor.Execute("DeleteCommonDestination", null, id);
		}

		public void DeleteHttpDestination(Decimal id)
		{
			DbXmlExecutor.Execute("DeleteHttpDestination", null, id);
		}

		public void DeleteSpeakerDestination(Decimal id)
		{
			DbXmlExecutor.Execute("DeleteSpeakerDestination", null, id);
		}

		/// <summary>
		/// True when the displayed zone is the global default group. Both ids are -1 before the
		/// first reload, which also makes it true.
		/// </summary>
		public bool DefaultZoneSelected {get { return m_defaultZoneId == m_currentZoneId; }}

		/// <summary>
		/// Unlinks each given destination from the current zone, one command per destination.
		/// </summary>
		public void RemovedestinationsFromZone(List<Destination> destinations)
		{
			ELLELIX_SRVT_GROUPS_RECS.Type.ValueType destinationType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST;
			foreach (var destination in destinations)
			{
				// In the default zone, speakers are skipped and stay linked.
				if (m_defaultZoneId == m_currentZoneId && destination.Type == DestinationType.Speaker)
				{
					continue;
				}

				switch (destination.Type)
				{
					case DestinationType.Common:
						destinationType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST;
						break;
					case DestinationType.Speaker:
						destinationType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER;
						break;
					case DestinationType.Http:
						destinationType = ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.HTTP;
						break;
					default:
						continue;
				}

				// Each command's callback triggers a full rebuild through DbDataChanged(null), so
				// the list is rebuilt once per removed destination.
				DbXmlExecutor.Execute("RemoveDestinationFromZone", a => DbDataChanged(null),
				                      destination.Id, destinationType.ToString(), m_currentZoneId);
			}
		}
		
		/// <summary>
		/// Keeps each speaker's playing-file text in step with session-source rows.
		/// </summary>
		private void UpdateSessionsSourcesInfo(SetDataEvent e)
		{
			var sourceInfo = new ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity(e.m_Row);

			switch (e.m_Type)
			{
				case SetDataEventType.SDT_INSERT:
					if (!string.IsNullOrEmpty(sourceInfo.ActFile))
					{
						foreach (var speaker in GetSpeakerDestinations(sourceInfo.SessionId))
						{
							// The separator is added only when the speaker already shows some
							// files. Example: "a.wav" plus a new "b.wav" gives "a.wav, b.wav",
							// while an empty list gives just "b.wav".
							bool isFirstFile = !string.IsNullOrEmpty(speaker.PlayingFiles);
							speaker.PlayingFiles = speaker.PlayingFiles + (isFirstFile ? ", " : "") + sourceInfo.ActFile;
							speaker.PlayingFilesToolTip = speaker.PlayingFilesToolTip + (isFirstFile ? Environment.NewLine : "") + sourceInfo.ActFile;
						}
					}
					break;
				case SetDataEventType.SDT_UPDATE:

					// An update rebuilds the text from the whole view for every speaker on that
					// session instead of editing strings, because the changed row's old file name
					// is not at hand.
					var sessionsSourcesInfo = GetDataView(SessionsSourcesParameter).CreateEntities<ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity>();
					List<Destination> speakers = GetSpeakerDestinations(sourceInfo.SessionId);
					if (speakers.Count > 0)
					{
						var playingFiles = sessionsSourcesInfo.Where(si => si.SessionId == sourceInfo.SessionId && !string.IsNullOrEmpty(si.ActFile)).Select(si => si.ActFile).ToList();
						String playingFilesString = string.Join(", ", playingFiles);
						String playingFilesToolTipString = string.Join(Environment.NewLine, playingFiles);
						foreach (var speaker in speakers)
						{
							speaker.PlayingFiles = playingFilesString;
							speaker.PlayingFilesToolTip = playingFilesToolTipString;
						}
					}
					break;
				case SetDataEventType.SDT_DELETE:
				case SetDataEventType.SDT_CLEAR:
					// A delete or clear does not say which session lost a file, so every speaker
					// with a session has its text rebuilt.
					var sessionsSResourcesInfo = GetDataView(SessionsSourcesParameter).CreateEntities<ELLELIX_SEST_SESSIONS_SOURCES_INFO_Entity>();
					foreach (var speaker in DestinationsDataContext.Destinations.Where(speaker => speaker.Type == DestinationType.Speaker && speaker.SessionId != -1))
					{
						var playingFiles = sessionsSResourcesInfo.Where(si => si.SessionId == speaker.SessionId && !string.IsNullOrEmpty(si.ActFile)).Select(si => si.ActFile).ToList();
						speaker.PlayingFiles = string.Join(", ", playingFiles);
						speaker.PlayingFilesToolTip = string.Join(Environment.NewLine, playingFiles);
					}
					break;
			}
		}

		/// <summary>
		/// Speakers on the given session. Entries with SessionId -1 are excluded, so asking for
		/// session -1 returns an empty list.
		/// </summary>
		private List<Destination> GetSpeakerDestinations(Decimal sessionId)
		{
			return DestinationsDataContext.Destinations.Where(speaker => speaker.SessionId != -1 && speaker.Type == DestinationType.Speaker && speaker.SessionId == sessionId).ToList();
		}

		/// <summary>
		/// Nothing is held that needs releasing on exit.
		/// </summary>
		protected override void Exit()
		{
		}
	}
}
