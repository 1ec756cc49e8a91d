/*
 * Keeps a WPF zone tree, held in DataContext, in step with database data views. Groups become a
 * tree of ZoneItem objects, and group records attach common destinations and speakers to those
 * zones. Info rows update the destinations' states. Init registers seven data views. The first
 * DbDataChanged call with a null event builds everything once through InitializeAll. Each later
 * event is passed to every Update handler, and each handler ignores rows from tables other than
 * its own. The lookup dictionaries filled during initialization are shared with those incremental
 * handlers, and an ExternalChange event in any of them rebuilds everything. The public Create and
 * Add methods only send named commands through DbXmlExecutor and do not touch the tree themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Wrapper;
using System.Linq;
using ZaldeDex.Entities;
using ZaldeDex;
using CommonUtils;

namespace ZaldeDex.Zones
{
	public class ZonesManagerSource : DbWpfCommonSource
	{
		#region  Private Fileds

		/// <summary>
		/// Keys under which Init registers each data view and under which GetDataView later reads
		/// it back. Each key pairs with one Init argument.
		/// </summary>
		private const string GlobalParameter = "GlobalParameter";
		private const string GroupsParameter = "GroupsParameter";
		private const string GroupsDestinationsParameter = "GroupsDestinationsParameter";
		private const string SpeakersParameter = "SpeakersParameter";
		private const string SpeakersInfoParameter = "SpeakersInfoParameter";
		private const string CommonDestinationsParameter = "CommonDestinationsParameter";
		private const string CommonDestinationsInfoParameter = "CommonDestinationsInfoParameter";

		/// <summary>
		/// Set by the first null event so the full build runs only once; later null events return
		/// without doing anything.
		/// </summary>
		private bool m_initialized;
		/// <summary>
		/// Every known common destination keyed by Id, whether or not any zone holds it.
		/// Incremental handlers index into it directly, so an Id missing here makes the indexer
		/// throw KeyNotFoundException.
		/// </summary>
		private Dictionary<decimal, CommonDestination> m_commonDestinations = new Dictionary<decimal, CommonDestination>();

		#endregion

		#region Common Destinations

		/// <summary>
		/// Rebuilds m_commonDestinations in four passes: read destination rows, attach info rows by
		/// Id, attach destinations to zones through group records, then copy all into the field. It
		/// depends on InitializeGroups having already built DataContext.MainZone. The record Type
		/// is not checked here; a record attaches wherever its Id matches a key in this table.
		/// </summary>
		private void InitializeCommonDestinations()
		{
			m_commonDestinations.Clear();

			var databaseDestinations = ELLELIX_SRVT_GROUPS_RECS_Entity.GetAll(GetDataView(GroupsDestinationsParameter));
			var commonDestinations = new Dictionary<decimal, CommonDestination>();
			// read destinations
			var destinationsView = GetDataView(CommonDestinationsParameter);
			var infoView = GetDataView(CommonDestinationsInfoParameter);

			// fill destinations
			if (destinationsView != null)
			{
				foreach (DataRowView row in destinationsView)
				{
					CommonDestination d = new CommonDestination(
						new ELLELIX_SRVT_COMMON_DSTS_Entity(row.Row)
						);
					// Dictionary.Add throws if two destination rows share an Id.
					commonDestinations.Add(d.Id, d);
				}
			}

			// fill common destinations info
			if (infoView != null)
			{
				foreach (DataRowView row in infoView)
				{
					ELLELIX_SRVT_COMMON_DSTS_INFO_Entity info = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(row.Row);

					CommonDestination cd;

					// Info rows whose Id has no matching destination are dropped.
					if (commonDestinations.TryGetValue(info.Id, out cd))
					{
						cd.DestinationInfo = info;
					}
				}
			}

			// filling zones, with common destination info
			foreach (ELLELIX_SRVT_GROUPS_RECS_Entity database_zone in databaseDestinations)
			{
				CommonDestination cd;
				ZoneItem zone = DataContext.MainZone.FindZone(database_zone.GroupId);
				// A record is skipped if it names an unknown destination or a group that FindZone
				// cannot locate in the tree.
				if (commonDestinations.TryGetValue(database_zone.Id, out cd) && zone != null)
				{
					zone.Destinations.Add( cd);
				}
			}

			// full destinations concat 
			foreach (CommonDestination cd in commonDestinations.Values)
			{
				// The field was cleared at the start, so after this loop it holds exactly the
				// destinations read here, attached or not.
				m_commonDestinations.Add(cd.Id, cd);
			}

		}

		/// <summary>
		/// Handles rows of the common destinations table. CreateNew registers the destination
		/// without a zone, because zone membership comes from group record events. ForceDelete
		/// removes it from the tree. ExternalChange rebuilds everything. Other event types are
		/// ignored, and unlike the info handler this one does not recompute zone states.
		/// </summary>
		private void UpdateCommonDesinatanion(SetDataEvent e)
		{
			if (e == null || e.m_Row.Table.TableName != Constants.ELLELIX_SRVT_COMMON_DSTS.TableName)
				return;


			ELLELIX_SRVT_COMMON_DSTS_Entity commonDestination = new ELLELIX_SRVT_COMMON_DSTS_Entity( e.m_Row );

			switch (e.m_Type)
			{
				case SetDataEventType.CreateNew:
					AddUnattachedCommonDestination(commonDestination);
					break;
				case SetDataEventType.ForceDelete:
					DeleteCommonDestination(commonDestination);
					break;
				case SetDataEventType.ExternalChange:
					InitializeAll();
					break;
			}
		}

		/// <summary>
		/// Adds the destination to the map only. Add throws if the Id is already present.
		/// </summary>
		private CommonDestination AddUnattachedCommonDestination(ELLELIX_SRVT_COMMON_DSTS_Entity commonDestination)
		{
			CommonDestination cd = new CommonDestination(commonDestination);
			m_commonDestinations.Add(cd.Id, cd);
			return cd;
		}

		/// <summary>
		/// Runs for a new COMMON_DST group record. The destination must already be in
		/// m_commonDestinations and the group must be found in the tree, because neither lookup is
		/// guarded.
		/// </summary>
		private void AddCommonDestination(ELLELIX_SRVT_GROUPS_RECS_Entity zoneDestination)
		{
			CommonDestination commonDestination = m_commonDestinations[zoneDestination.Id];
			ZoneItem zone = DataContext.MainZone.FindZone(zoneDestination.GroupId);
			zone.Destinations.Add((BasicDestination)commonDestination);
		}

		/// <summary>
		/// The target half of a move between zones; it has the same unguarded preconditions as
		/// AddCommonDestination.
		/// </summary>
		private void AddCommonDestinationToZone(decimal zoneId, decimal destinationId)
		{
			CommonDestination cc = m_commonDestinations[destinationId];
			ZoneItem zone = DataContext.MainZone.FindZone(zoneId);
			zone.Destinations.Add(cc);
		}

		/// <summary>
		/// Tolerant counterpart used for moves and force deletes. An unknown destination, a missing
		/// zone, or a destination not in the zone leaves everything unchanged.
		/// </summary>
		private void DeleteCommonDestinationFromZone(decimal zoneId, decimal destinationId)
		{
			ZoneItem zone = DataContext.MainZone.FindZone(zoneId);
			CommonDestination commonDestination;
			if (m_commonDestinations.TryGetValue(destinationId, out commonDestination))
			{
				if (zone != null && zone.Destinations.Contains(commonDestination))
				{
					zone.Destinations.Remove(commonDestination);
				}
			}
		}

		/// <summary>
		/// Matches the destination by reference equality of its DataRow rather than by Id. If
		/// nothing matches, FirstOrDefault yields null and that null is passed to
		/// RemoveCommonDestination.
		/// </summary>
		private void DeleteCommonDestination(ELLELIX_SRVT_COMMON_DSTS_Entity commonDestination)
		{
			CommonDestination searchedCommonDestination = m_commonDestinations.Values.FirstOrDefault(
					(d) => d.Destination.Row == commonDestination.Row);
			DataContext.MainZone.RemoveCommonDestination(searchedCommonDestination);
		}

		/// <summary>
		/// Handles common destination info rows. CreateNew attaches the info to the destination
		/// with the same Id, which must already be registered. ExternalChange rebuilds everything.
		/// </summary>
		private void UpdateCommonDestinationInfo(SetDataEvent e)
		{
			if (e == null || e.m_Row.Table.TableName != Constants.ELLELIX_SRVT_COMMON_DSTS_INFO.TableName)
				return;

			ELLELIX_SRVT_COMMON_DSTS_INFO_Entity commonDestinationInfo = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity( e.m_Row );

			switch (e.m_Type)
			{
				case SetDataEventType.CreateNew:
					m_commonDestinations[commonDestinationInfo.Id].DestinationInfo = commonDestinationInfo;
					break;
				case SetDataEventType.Delete:
					var commonDestination = m_commonDestinations[commonDestinationInfo.Id];
					break;
				case SetDataEventType.ExternalChange:
					InitializeAll();
					break;
			}
			// Runs after every event from this table so that state carried by info rows reaches
			// the zone tree.
			UpdateZonesStates();
		}

		#endregion

		#region Zones
		/// <summary>
		/// Holds -1 when the global row names no default group; it is set by InitializeDefaultZone.
		/// </summary>
		private decimal m_defaultZoneId = decimal.MinusOne;
		/// <summary>
		/// Zones created through events whose parent was not yet in the tree. AddUnattachedZones
		/// adopts them later when a zone with a matching Id arrives.
		/// </summary>
		private List<ZoneItem> m_unattachedZones = new List<ZoneItem>();
		/// <summary>
		/// Maps each group record's RecordId to its last known GroupId. UpdateGroupRecord compares
		/// against it to detect that a destination moved to another zone.
		/// </summary>
		private Dictionary<decimal, ZoneRelation> m_zonesRelations = new Dictionary<decimal, ZoneRelation>();

		/// <summary>
		/// The same value also serves as the Id of the "all zones" root built in InitializeGroups
		/// and as the "nothing selected" marker.
		/// </summary>
		public const decimal NoDefaultZoneId = decimal.MinusOne;

		public decimal DefaultZoneId { get { return m_defaultZoneId; } }
		#endregion

		#region Speakers
		private Dictionary<decimal, SpeakerDestination> m_speakers = new Dictionary<decimal, SpeakerDestination>();
		#endregion


		#region ctor
		public ZonesManagerSource( DbWpfView view )
			: base( view )
		{
		}
		#endregion

		#region Life Cycle

		/// <summary>
		/// Calls base.Init first, then registers the seven views in a fixed order matching the
		/// parameter keys. The groups, group records, speaker info and common destination info
		/// views each pass a column list; the other three pass none.
		/// </summary>
		public void Init(int global, int groups, int groupsDestinations, int speakers, int speakersInfo, int commonDestinations, int commonDestinationsInfo)
		{
			base.Init();
			base.AddDataView(global, GlobalParameter, true );
			base.AddDataView(groups, GroupsParameter, true, new DbAssignColumn[] {
				new DbAssignColumn(Constants.ELLELIX_SRVT_GROUPS.ParentGroupId.ColumnName, Constants.ELLELIX_SRVT_GROUPS.ParentGroupId.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_GROUPS.pName.ColumnName, Constants.ELLELIX_SRVT_GROUPS.pName.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnName, Constants.ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_GROUPS.Volume.ColumnName, Constants.ELLELIX_SRVT_GROUPS.Volume.ColumnType) } );
			base.AddDataView(groupsDestinations, GroupsDestinationsParameter, true, new DbAssignColumn[] {
				new DbAssignColumn(Constants.ELLELIX_SRVT_GROUPS_RECS.GroupId.ColumnName, Constants.ELLELIX_SRVT_GROUPS_RECS.GroupId.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_GROUPS_RECS.Id.ColumnName, Constants.ELLELIX_SRVT_GROUPS_RECS.Id.ColumnType) } );
			base.AddDataView(speakers, SpeakersParameter, true);
			base.AddDataView(speakersInfo, SpeakersInfoParameter, true, new DbAssignColumn[] {
				new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS_INFO.pResSpkState.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS_INFO.pResSpkState.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnType),
				new DbAssignColumn(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnName, Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnType) } );
			base.AddDataView(commonDestinations, CommonDestinationsParameter, true);
			base.AddDataView(commonDestinationsInfo, CommonDestinationsInfoParameter, true, new DbAssignColumn[] {
				new DbAssignColumn(Constants.ELLELIX_SRVT_COMMON_DSTS_INFO.State.ColumnName, Constants.ELLELIX_SRVT_COMMON_DSTS_INFO.State.ColumnType) });
		}

		/// <summary>
		/// A null event is treated as the initial load signal. A non-null event goes to all six
		/// handlers in turn, and each one returns unless the row's table name is its own.
		/// </summary>
		public override void DbDataChanged(SetDataEvent e)
		{
			if (e == null)
			{
				if (!m_initialized)
				{
					m_initialized = true;

					InitializeAll();
				}
				return;
			}
			UpdateGroup(e);
			UpdateGroupRecord(e);
			UpdateSpeaker(e);
			UpdateSpeakerInfo(e);
			UpdateCommonDesinatanion(e);
			UpdateCommonDestinationInfo(e);
			
		}

		protected override void Exit()
		{
		}

		#region Request WR's

		/// <summary>
		/// Order matters. The default zone Id must be known before groups are built. The groups
		/// build MainZone, which the record, speaker and common destination passes look zones up
		/// in. States and selection come last, once the tree is complete.
		/// </summary>
		private void InitializeAll()
		{
			InitializeDefaultZone();
			InitializeGroups();
			InitializeGroupRecords();
			InitializeSpeakers();
			InitializeCommonDestinations();
			UpdateZonesStates();
			// Restores the externally set SelectedZoneId and falls back to the default zone.
			// Example: selected 7 is gone and the default is 3, so zone 3 is selected. If the
			// default is -1, SelectZone(-1) matches the "all zones" root.
			if (!SelectZone(SelectedZoneId))
			{
				SelectZone(m_defaultZoneId);
			}
		}

		/// <summary>
		/// Breadth-first search starting from the top-level DataContext.Zones and descending
		/// through ChildZones; the first zone with the Id wins. Returns false and leaves the
		/// selection untouched when no zone matches.
		/// </summary>
		private bool SelectZone(decimal zoneId)
		{
			Queue<ZoneItem> zonesQueue = new Queue<ZoneItem>();
			foreach (ZoneItem item in DataContext.Zones)
			{
				zonesQueue.Enqueue(item);
			}
			while (zonesQueue.Count > 0)
			{
				ZoneItem z = zonesQueue.Dequeue();
				if (z.Id == zoneId)
				{
					DataContext.SelectedZone = z;
					return true;
				}
				else
				{
					foreach (ZoneItem ch in z.ChildZones)
					{
						zonesQueue.Enqueue(ch);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only the first row of the global view is read. A missing or empty view leaves the
		/// default at -1.
		/// </summary>
		private void InitializeDefaultZone()
		{
			decimal defaultZoneId = decimal.MinusOne;
			DataView dataGlobalView = GetDataView(GlobalParameter);

			if (dataGlobalView != null && dataGlobalView.Count > 0)
			{
				ELLELIX_SRVT_GLOBAL_Entity config = new ELLELIX_SRVT_GLOBAL_Entity((DataRow)dataGlobalView[0].Row);
				defaultZoneId = config.DefultGroup;
			}
			m_defaultZoneId = defaultZoneId;
		}

		/// <summary>
		/// Rebuilds the zone tree from the groups view. Each group's parent is found by
		/// ParentGroupId. Top-level groups go under the "all zones" root, except the default zone,
		/// which sits beside the root. If the view is missing, Zones is emptied and MainZone is not
		/// replaced.
		/// </summary>
		private void InitializeGroups()
		{
			// The selection is remembered by Id, because the ZoneItem objects are recreated below.
			decimal selectedZoneId = DataContext.SelectedZone != null ? DataContext.SelectedZone.Id : decimal.MinusOne;
			DataContext.Zones.Clear();

			var dataGroupsResult = GetDataView(GroupsParameter);
			if (dataGroupsResult != null)
			{
				Dictionary<decimal, ELLELIX_SRVT_GROUPS_Entity> groups = new Dictionary<decimal, ELLELIX_SRVT_GROUPS_Entity>();
				foreach (DataRowView row in dataGroupsResult)
				{
					ELLELIX_SRVT_GROUPS_Entity group = new ELLELIX_SRVT_GROUPS_Entity(row.Row);
					// Add throws on a duplicate GroupId.
					groups.Add(group.GroupId, group);
				}
				Dictionary<decimal, ZoneItem> treeData = new Dictionary<decimal, ZoneItem>();
				foreach (ELLELIX_SRVT_GROUPS_Entity group in groups.Values)
				{
					// The second argument is true only for the default zone, and only when a
					// default exists. The third argument is false only for the zone whose Id
					// equals m_defaultZoneId.
					var zone = new ZoneItem( group,  (m_defaultZoneId != decimal.MinusOne && group.GroupId == m_defaultZoneId),( group.GroupId != m_defaultZoneId) );
					treeData.Add(zone.Id, zone);
				}
				// A hidden container with Id -2, distinct from the root's -1. It holds the
				// top-level default zone and the root, so FindZone on MainZone reaches every zone
				// in the tree.
				ZoneItem mainZone = new ZoneItem("virtual zone - not visible", new decimal(-2));
				ZoneItem rootZone = new ZoneItem(National.GetText("ZONES_ALL_ZONES"), decimal.MinusOne);
				rootZone.IsEditable = false;
				foreach (ZoneItem treeItem in treeData.Values)
				{
					ELLELIX_SRVT_GROUPS_Entity group = groups[treeItem.Id];
					ZoneItem parentTreeItem;
					if (treeData.TryGetValue(group.ParentGroupId, out parentTreeItem))
					{
						parentTreeItem.AddChildZone(treeItem);
					}
					else
					{
						// A default zone that has a parent in the data is nested under that parent
						// instead and does not appear at the top level.
						if(treeItem.Id == m_defaultZoneId)
						{
							DataContext.Zones.Insert(0, treeItem);
							mainZone.ChildZones.Add(treeItem);
						}
						else
						{
							rootZone.AddChildZone(treeItem);
						}
					}
				}
				mainZone.ChildZones.Add(rootZone);
				DataContext.RootZone = rootZone;
				DataContext.Zones.Add(rootZone);

				DataContext.MainZone = mainZone;

				// A previous zone that still exists is reselected. If the previous selection was
				// -1, either none or the root, the root is selected. If the previous zone is gone,
				// SelectedZone is left as is here and InitializeAll's SelectZone settles it.
				if (selectedZoneId != decimal.MinusOne )
				{
					ZoneItem selectedZone = DataContext.MainZone.FindZone(selectedZoneId);
					if (selectedZone != null)
					{
						DataContext.SelectedZone = selectedZone;
					}
				}
				else
				{
					DataContext.SelectedZone = rootZone;
				}
			}
		}

		/// <summary>
		/// Refills the move-detection map from all group records; Add throws on a duplicate
		/// RecordId.
		/// </summary>
		private void InitializeGroupRecords()
		{
			var groupsRecords = ELLELIX_SRVT_GROUPS_RECS_Entity.GetAll(GetDataView(GroupsDestinationsParameter));
			m_zonesRelations.Clear();
			groupsRecords.ForEach( (gd) => m_zonesRelations.Add( gd.RecordId, new ZoneRelation( gd ) ) );
		}

		/// <summary>
		/// Handles group records. CreateNew remembers the relation and attaches the destination by
		/// Type; types other than COMMON_DST and SPEAKER are only remembered. Delete acts as a move
		/// check: for example, record 5 stored in group 2 now reports group 4, so it is removed
		/// from zone 2, added to zone 4, and the stored GroupId becomes 4. The same group means
		/// nothing happens. ForceDelete finds the relation by DataRow reference and detaches it.
		/// </summary>
		private void UpdateGroupRecord(SetDataEvent e)
		{
			if (e == null || e.m_Row.Table.TableName != Constants.ELLELIX_SRVT_GROUPS_RECS.TableName)
				return;

			ELLELIX_SRVT_GROUPS_RECS_Entity zoneDestination = new ELLELIX_SRVT_GROUPS_RECS_Entity( e.m_Row );

			switch (e.m_Type)
			{
				case SetDataEventType.CreateNew:
					m_zonesRelations.Add( zoneDestination.RecordId, new ZoneRelation(zoneDestination) );
					switch (zoneDestination.Type)
					{
						case Constants.ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST:
							AddCommonDestination( zoneDestination );
							break;
						case Constants.ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER:
							AddSpeakerDestination( zoneDestination );
							break;
					}
					break;

				case SetDataEventType.Delete:
					ZoneRelation r = m_zonesRelations[zoneDestination.RecordId];

					// moving destination, first delete from last zone
					if (r.GroupId != zoneDestination.GroupId)
					{
						// delete zone destination
						switch (zoneDestination.Type)
						{
							case Constants.ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST:
								DeleteCommonDestinationFromZone(r.GroupId, r.Id);
								AddCommonDestinationToZone(zoneDestination.GroupId, zoneDestination.Id);
								break;
							case Constants.ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER:
								DeleteSpeakerDestinationFromZone(r.GroupId, r.Id);
								AddSpeakerDestinationToZone(zoneDestination.GroupId, zoneDestination.Id);
								break;
						}
						r.GroupId = zoneDestination.GroupId;
					
					}
					break;

				case SetDataEventType.ExternalChange:
					InitializeAll();
					break;
				case SetDataEventType.ForceDelete:
					ZoneRelation delR = m_zonesRelations.Values.FirstOrDefault((zr) => zr.Relation.Row == zoneDestination.Row);
					m_zonesRelations.Remove( delR.RecordId);
					switch (delR.Type)
					{
						case Constants.ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.COMMON_DST:
							DeleteCommonDestinationFromZone(delR.GroupId, delR.Id);
							break;
						case Constants.ELLELIX_SRVT_GROUPS_RECS.Type.ValueType.SPEAKER:
							DeleteSpeakerDestinationFromZone(delR.GroupId, delR.Id);
							break;
					}
					break;
			}
			UpdateZonesStates();
		}

		/// <summary>
		/// Handles group rows. CreateNew adds a zone; Delete is routed to UpdateZone, which applies
		/// rename and reparent; ExternalChange rebuilds; ForceDelete removes the zone from the
		/// tree.
		/// </summary>
		private void UpdateGroup(SetDataEvent e)
		{
			if(e == null || e.m_Row.Table.TableName != Constants.ELLELIX_SRVT_GROUPS.TableName)
				return;

			switch(e.m_Type)
			{
				case SetDataEventType.CreateNew:
					AddZone( new ELLELIX_SRVT_GROUPS_Entity(e.m_Row) );
					break;
				case SetDataEventType.Delete:
					UpdateZone( new ELLELIX_SRVT_GROUPS_Entity(e.m_Row) );
					break;
				case SetDataEventType.ExternalChange:
					InitializeAll();
					break;

				case SetDataEventType.ForceDelete:
					ELLELIX_SRVT_GROUPS_Entity group = new ELLELIX_SRVT_GROUPS_Entity( e.m_Row );
					// A DataRow in the Deleted state only exposes Original values in ADO.NET, so
					// the entity is switched to that version before DeleteZone reads its GroupId.
					if( group.Row.RowState != DataRowState.Detached)
					{
						group.RowVersion = DataRowVersion.Original;
						DeleteZone( group );
					}
					else
					{
						// zone was not created succesfully on database side
						// but UI zone tree need to be cleared
						RemoveDetachedZone( group );
					}
					break;
			}
			UpdateZonesStates();
		}

		/// <summary>
		/// Uses the FindZone overload that takes the entity, because this row never received a
		/// committed database state.
		/// </summary>
		private void RemoveDetachedZone(ELLELIX_SRVT_GROUPS_Entity group)
		{
			ZoneItem z = DataContext.MainZone.FindZone( group );
			if (z != null)
			{

				z.Remove();

			}
		}

		/// <summary>
		/// A new zone whose parent is already in the tree is attached and then adopts any waiting
		/// orphans whose ParentId equals its Id; otherwise it is queued. Example: zone 9 with
		/// parent 8 arrives first and is queued; when 8 arrives under 1, 9 moves under 8. Adoption
		/// only runs when the arriving zone itself finds a parent.
		/// </summary>
		private void AddZone( ELLELIX_SRVT_GROUPS_Entity group )
		{
			ZoneItem parentZone = DataContext.MainZone.FindZone(group.ParentGroupId);
			ZoneItem currentZone = new ZoneItem( group, false, true );
			if (parentZone != null)
			{
				parentZone.AddChildZone(currentZone);
				AddUnattachedZones(currentZone);
			}
			else
			{
				RememberUnattachedZone(currentZone);
			}
		}

		private void AddUnattachedZones(ZoneItem parentZone)
		{
			if (m_unattachedZones.Count > 0)
			{
				// ToList takes a snapshot, so removing from m_unattachedZones inside the loop does
				// not invalidate the enumeration.
				List<ZoneItem> unattached = (from z in m_unattachedZones where z.ParentId == parentZone.Id select z).ToList();
				foreach (ZoneItem z in unattached)
				{
					parentZone.AddChildZone(z);
					m_unattachedZones.Remove(z);
				}
			}
		}

		private void RememberUnattachedZone(ZoneItem zone)
		{
			m_unattachedZones.Add(zone);
		}

		private void UpdateZone(ELLELIX_SRVT_GROUPS_Entity group)
		{
			ZoneItem zone = DataContext.MainZone.FindZone(group.GroupId);
			UpdateZone(zone, group);
		}

		/// <summary>
		/// Renames the zone. When ParentGroupId differs it detaches the zone and reattaches it
		/// under the new parent, which must already be in the tree because that FindZone result is
		/// not checked.
		/// </summary>
		private void UpdateZone(ZoneItem zone, ELLELIX_SRVT_GROUPS_Entity group)
		{
			if (zone != null)
			{
				zone.Name = group.Name;
				if (zone.ParentId != group.ParentGroupId)
				{
					zone.Remove();
					DataContext.MainZone.FindZone(group.ParentGroupId).AddChildZone(zone);
				}
			}
		}

		private void DeleteZone( ELLELIX_SRVT_GROUPS_Entity group )
		{
			ZoneItem zone = DataContext.MainZone.FindZone(group.GroupId);
			if (zone != null)
			{
				zone.Remove();

			}
		}

		/// <summary>
		/// Returns the localized prefix, a space and the smallest n from 1 up whose result is
		/// unused. Example: with "P 1" and "P 2" taken it returns "P 3". Names are read from the
		/// groups table, not from the tree, and compared by exact string equality.
		/// </summary>
		private string GenerateNewZoneName()
		{
			List<string> currentNames = GetZonesNames();
			string nameBegin = National.GetText("ZONES_NEW_ZONE");
			string _testName;
			int n = 1;
			do
			{
				_testName = nameBegin + " " + n;
				n++;
			}
			while (currentNames.Contains(_testName));
			return _testName;
		}

		private List<string> GetZonesNames()
		{
			var zones = new DbAccessor().GetTable(Constants.ELLELIX_SRVT_GROUPS.TableName);
			// The as cast turns a DBNull name into null, which never equals a generated name.
			List<string> names = (from DataRow row in zones.Select() select row[Constants.ELLELIX_SRVT_GROUPS.pName.ColumnName] as string).ToList();
			return names;
		}

		/// <summary>
		/// Matches the whole name exactly, including case.
		/// </summary>
		public bool ExistsZoneWithName(string name)
		{
			var zones = new DbAccessor().GetTable(Constants.ELLELIX_SRVT_GROUPS.TableName);
			return (from DataRow row in zones.Select() where (row[Constants.ELLELIX_SRVT_GROUPS.pName.ColumnName] as string) == name select row).Any();
		}

		/// <summary>
		/// Only sends the CreateZone command. The tree in this class changes only through
		/// UpdateGroup and the initialization methods.
		/// </summary>
		public void CreateZone( decimal parentGroupId )
		{
			string generatedName = GenerateNewZoneName();
			DbXmlExecutor.Execute("CreateZone", null, generatedName, parentGroupId, default(TracePrintGenerated.ELLELIX_SRV_E_GROUP_TYPE));
		}

		public void DeleteZone(decimal id)
		{
			DbXmlExecutor.Execute("RemoveZone", null, id);
		}

		/// <summary>
		/// Requires MainZone to exist, so it must not run before InitializeGroups has produced it.
		/// </summary>
		private void UpdateZonesStates()
		{
			DataContext.MainZone.UpdateState();
		}

		#endregion

		#region Additional Common Destinations
		private List<string> GetCommonDestinationsNames()
		{
			var destination = Accessor.GetTable(Constants.ELLELIX_SRVT_COMMON_DSTS.TableName);
			List<string> names = (from DataRow row in destination.Select() select row.GetString(Constants.ELLELIX_SRVT_COMMON_DSTS.pName.ColumnName)).ToList();
			return names;
		}

		private List<string> GetHttpDestinationsNames()
		{
			var destination = Accessor.GetTable(Constants.ELLELIX_SRVT_HTTP_DESTS.TableName);
			List<string> names = (from DataRow row in destination.Select() select row.GetString(Constants.ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName)).ToList();
			return names;
		}

		/// <summary>
		/// The same numbering scheme as GenerateNewZoneName, with the prefix key and the list of
		/// existing names supplied by the caller.
		/// </summary>
		private string GenerateDestinationName(string locPrefix, List<string> names)
		{
			string nameBegin = National.GetText(locPrefix);
			string _testName;
			int n = 1;
			do
			{
				_testName = nameBegin + " " + n;
				n++;
			}
			while (names.Contains(_testName));
			return _testName;
		}
		public void AddCommonDestination(decimal zoneId)
		{
			string name = GenerateDestinationName("DEST_NEW_NAME", GetCommonDestinationsNames());
			DbXmlExecutor.Execute("CreateCommonDestination", null, name, zoneId);
		}

		public void AddHttpDestination(decimal zoneId)
		{
			string name = GenerateDestinationName("SPKS_HTTP_DEST", GetHttpDestinationsNames());
			DbXmlExecutor.Execute("CreateHttpDestination", null, name, zoneId);
		}


		#endregion

		#region properties
		/// <summary>
		/// Must be assigned before any data event arrives, because every handler dereferences
		/// DataContext.MainZone.
		/// </summary>
		public ZonesManagerDataContext DataContext { get; set; }

		/// <summary>
		/// Write-only from outside; InitializeAll reads it to restore the selection after a
		/// rebuild.
		/// </summary>
		public decimal SelectedZoneId { private get; set; }

		#endregion



		#endregion

		#region Speakers Management
		/// <summary>
		/// The same four-pass build as InitializeCommonDestinations, but for speakers, with info
		/// rows matched by SpeakerId. The local dictionary named commonDestinations holds speakers.
		/// </summary>
		private void InitializeSpeakers()
		{
			m_speakers.Clear();

			var databaseDestinations = ELLELIX_SRVT_GROUPS_RECS_Entity.GetAll(GetDataView(GroupsDestinationsParameter));
			var commonDestinations = new Dictionary<decimal, SpeakerDestination>();
			// read destinations
			var destinationsView = GetDataView(SpeakersParameter);
			DataView infoView;

			// fill destinations
			if (destinationsView != null)
			{
				foreach (DataRowView row in destinationsView)
				{
					SpeakerDestination d = new SpeakerDestination(
						new ELLELIX_SRVT_SPEAKERS_Entity(row.Row)
						);
					commonDestinations.Add(d.Id, d);
				}
			}

			// fill common destinations info
			infoView = GetDataView(SpeakersInfoParameter);
			if (infoView != null)
			{
				foreach (DataRowView row in infoView)
				{

					ELLELIX_SRVT_SPEAKERS_INFO_Entity info = new ELLELIX_SRVT_SPEAKERS_INFO_Entity(row.Row);
					SpeakerDestination cd;
					if(commonDestinations.TryGetValue(info.SpeakerId, out cd) )
					{
						commonDestinations[info.SpeakerId].SpeakerInfo = info;
					}
				}
			}

			// filling zones, with common destination info
			foreach (ELLELIX_SRVT_GROUPS_RECS_Entity database_zone in databaseDestinations)
			{
				SpeakerDestination cd;
				ZoneItem zone = DataContext.MainZone.FindZone(database_zone.GroupId);
				if (commonDestinations.TryGetValue(database_zone.Id, out cd) && zone != null)
				{
					zone.Destinations.Add( (BasicDestination)cd);
				}
			}

			// full destinations concat 
			foreach (SpeakerDestination cd in commonDestinations.Values)
			{
				m_speakers.Add(cd.Id, cd);
			}

		}

		/// <summary>
		/// Handles speaker rows: CreateNew registers without a zone, ExternalChange rebuilds, and
		/// ForceDelete removes the speaker from the tree. There is no Delete case, and zone states
		/// are not recomputed here.
		/// </summary>
		private void UpdateSpeaker(SetDataEvent e)
		{
			if(e == null || e.m_Row.Table.TableName != Constants.ELLELIX_SRVT_SPEAKERS.TableName)
				return;


			ELLELIX_SRVT_SPEAKERS_Entity speaker = new ELLELIX_SRVT_SPEAKERS_Entity(e.m_Row);

			switch(e.m_Type)
			{
				case SetDataEventType.CreateNew:
					AddUnattachedSpeakerDestination(speaker);
					break;
				case SetDataEventType.ExternalChange:
					InitializeAll();
					break;

				case SetDataEventType.ForceDelete:
					DeleteSpeakerDestination(speaker);
					break;
			}
		}

		private SpeakerDestination AddUnattachedSpeakerDestination(ELLELIX_SRVT_SPEAKERS_Entity commonDestination)
		{
			SpeakerDestination sp = new SpeakerDestination(commonDestination);
			m_speakers.Add(sp.Id, sp);
			return sp;
		}

		private void AddSpeakerDestination(ELLELIX_SRVT_GROUPS_RECS_Entity zoneDestination)
		{
			SpeakerDestination speaker = m_speakers[zoneDestination.Id];
			ZoneItem zone = DataContext.MainZone.FindZone(zoneDestination.GroupId);
			zone.Destinations.Add((BasicDestination)speaker);
		}

		/// <summary>
		/// The target half of a speaker move; both the speaker and the zone must exist, because
		/// neither lookup is guarded.
		/// </summary>
		private void AddSpeakerDestinationToZone(decimal zoneId, decimal destinationId)
		{
			SpeakerDestination sd = m_speakers[destinationId];
			ZoneItem zone = DataContext.MainZone.FindZone(zoneId);
			zone.Destinations.Add(sd);
		}

		/// <summary>
		/// Unlike the common destination version, the speaker lookup uses the indexer, so the Id
		/// must be in m_speakers or it throws; a missing zone is tolerated.
		/// </summary>
		private void DeleteSpeakerDestinationFromZone(decimal zoneId, decimal destinationId)
		{
			ZoneItem zone = DataContext.MainZone.FindZone(zoneId);
			SpeakerDestination speakerDestination = m_speakers[destinationId];
			if (zone != null && zone.Destinations.Contains(speakerDestination))
			{
				zone.Destinations.Remove(speakerDestination);
			}
		}

		/// <summary>
		/// Matches the speaker by DataRow reference; a null result from FirstOrDefault is passed on
		/// to RemoveSpeakerDestination.
		/// </summary>
		private void DeleteSpeakerDestination(ELLELIX_SRVT_SPEAKERS_Entity speakerDestination)
		{
			SpeakerDestination searchedSpeakerDestination = m_speakers.Values.FirstOrDefault(
					(d) => d.Speaker.Row == speakerDestination.Row);

			DataContext.MainZone.RemoveSpeakerDestination(searchedSpeakerDestination);
		}

		/// <summary>
		/// Handles speaker info rows. CreateNew stores the info on the speaker whose Id equals
		/// SpeakerId, which must be registered. ExternalChange rebuilds, and zone states are
		/// recomputed for every event from this table.
		/// </summary>
		private void UpdateSpeakerInfo(SetDataEvent e)
		{
			if(e == null || e.m_Row.Table.TableName != Constants.ELLELIX_SRVT_SPEAKERS_INFO.TableName)
				return;

			ELLELIX_SRVT_SPEAKERS_INFO_Entity commonDestinationInfo = new ELLELIX_SRVT_SPEAKERS_INFO_Entity(e.m_Row);

			switch(e.m_Type)
			{
				case SetDataEventType.CreateNew:
					m_speakers[commonDestinationInfo.SpeakerId].SpeakerInfo = commonDestinationInfo;
					break;
				case SetDataEventType.Delete:
					var commonDestination = m_speakers[commonDestinationInfo.SpeakerId];
					break;
				case SetDataEventType.ExternalChange:
					InitializeAll();
					break;
			}
			UpdateZonesStates();
		}
		#endregion
	}
}
