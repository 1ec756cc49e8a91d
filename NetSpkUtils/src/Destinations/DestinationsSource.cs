/*
 * Builds a tree of groups, speakers and common destinations from several database views, and keeps
 * its check, volume, mute and state values in step with those views. On a data change,
 * AssemblySpeakers creates, moves and drops nodes. AssemblyDests then copies the LOC_DESTS
 * Flags_ACTIVE values into the check boxes, and AssemblyStates maps the info-table states; each
 * pass needs the nodes built before it. Groups are indexed by id, and speakers and common
 * destinations by a packed key of id, parent group and type, so a speaker in several groups gets
 * one node per group. DestinationItemChanged writes user edits back to rows or inserts session
 * destination rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Xml.Serialization;

using Wrapper;

using CommonUtils;

namespace NetSpkUtils.Destinations
{
	public class DestinationsSource: DbWpfCommonSource
	{
        /// <summary>
        /// Signature of the static AssignDoneDb event. The handler receives a WrapperBoolDel
        /// callback, which this class supplies as SaveDone.
        /// </summary>
        public delegate void AssignDoneDBDel(WrapperBoolDel done);
		/// <summary>
		/// Root level of the tree, bound as Data in Init. Parentless groups, speakers and common
		/// destinations live here.
		/// </summary>
		private DbWpfCollection m_Items;
		/// <summary>
		/// Every group node by GroupId, at any depth. Used to find parents when attaching children
		/// and to detect groups that have left the GROUPS view.
		/// </summary>
		private Dictionary<decimal, DestinationItem> m_Groups;
		/// <summary>
		/// Speaker nodes keyed by ComputeHash(SpeakerId, parent GroupId, type), one entry per
		/// speaker and group pair. A speaker with no group uses parent -1.
		/// </summary>
		private Dictionary<long, DestinationItem> m_Speakers;
		/// <summary>
		/// Common destination nodes, keyed the same way as m_Speakers but from CommonDstId.
		/// </summary>
		private Dictionary<long, DestinationItem> m_CommonDests;
		/// <summary>
		/// LOC_DESTS view captured on each full rebuild in DbDataChanged. It stays null until then,
		/// and GetDest and GetLocDestRow treat null as no rows.
		/// </summary>
		private DataView m_LocDests = null;
		/// <summary>
		/// Raw session parameter from Init, resolved through Accessor.FormatParam each time
		/// SessionId is read.
		/// </summary>
		private string m_SessionIdPar;
		/// <summary>
		/// Session id parsed from the formatted parameter. Any text that does not parse as a
		/// decimal yields -1, which AssignDestsToSession treats as no session.
		/// </summary>
		private decimal SessionId
		{
			get
			{
				string p = Accessor.FormatParam(m_SessionIdPar);
				decimal id = decimal.MinusOne;
				if (decimal.TryParse(p, out id)) { return id; }
				return decimal.MinusOne;
			}
		}
		/// <summary>
		/// Raised by AssignDone with SaveDone as the callback. Because it is static, handlers hear
		/// from every instance.
		/// </summary>
		public static event AssignDoneDBDel AssignDoneDb;
		/// <summary>
		/// Creates the empty containers only; Init must be called before the views and Data are set
		/// up.
		/// </summary>
		public DestinationsSource(DbWpfView view)
			: base(view)
		{
			m_Items = new DbWpfCollection();
			m_Groups = new Dictionary<decimal, DestinationItem>();
			m_Speakers = new Dictionary<long, DestinationItem>();
			m_CommonDests = new Dictionary<long, DestinationItem>();
		}
		/// <summary>
		/// Runs the base Init first and stores the session parameter. It then registers each
		/// integer view argument with AddDataView, under the table name beside it and with the
		/// typed columns listed, and finally binds m_Items as Data. The common destination views
		/// use the class constants, so later lookups by name match.
		/// </summary>
		public void Init(string sessionIdPar, int groups, int speakers, int speakersRec, int speakersInfo, int locDests, int locDestsInfo, int dests, int destsInfo, int serverSession, int serverSessionInfo, int commonDest, int commonDestInfo)
		{
			Init();
			m_SessionIdPar = sessionIdPar;
			AddDataView(groups, "GROUPS", true, new DbAssignColumn("GroupId", typeof(decimal)), new DbAssignColumn("pName", typeof(string)), new DbAssignColumn("Flags_MUTE", typeof(bool)), new DbAssignColumn("Volume", typeof(decimal)));
			AddDataView(speakersRec, "RECS", true, new DbAssignColumn("GroupId", typeof(decimal)), new DbAssignColumn("Id", typeof(decimal)));
			AddDataView(speakers, "SPEAKERS", true, new DbAssignColumn("pName", typeof(string)), new DbAssignColumn("Flags_MUTE", typeof(bool)), new DbAssignColumn("Volume", typeof(decimal)));
			AddDataView(commonDest, TableNameCommonDest, true, new DbAssignColumn("pName", typeof(string)));
			AddDataView(commonDestInfo, TableNameCommonDestInfo, true, new DbAssignColumn("State", typeof(string)));
			AddDataView(locDests, "LOC_DESTS", true, new DbAssignColumn("DestId", typeof(decimal)), new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Type", typeof(string)), new DbAssignColumn("Flags_ACTIVE", typeof(bool)));
			AddDataView(locDestsInfo, "LOC_DESTS_INFO", true, new DbAssignColumn("SessionId", typeof(decimal)), new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Type", typeof(string)));
			AddDataView(dests, "DESTS", true, new DbAssignColumn("DestId", typeof(decimal)), new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Type", typeof(string)));
			AddDataView(destsInfo, "DESTS_INFO", true, new DbAssignColumn("SessionId", typeof(decimal)), new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Type", typeof(string)), new DbAssignColumn("State", typeof(string)));
			AddDataView(speakersInfo, "SPEAKERS_INFO", true, new DbAssignColumn("State", typeof(string)), new DbAssignColumn("pResSpkState", typeof(string)));
			AddDataView(serverSession, "SERVER_SESSION", true, new DbAssignColumn("pName", typeof(string)));
			AddDataView(serverSessionInfo, "SERVER_SESSION_INFO", true, new DbAssignColumn("State", typeof(string)));
			Data = m_Items;
		}
		/// <summary>
		/// Tags every node, children before their parent, then applies the LOC_DESTS active flags
		/// to the check boxes.
		/// </summary>
		public void Filled()
		{
			recursiveFilled(m_Items);
			AssemblyDests();
		}
		/// <summary>
		/// Depth-first walk: each item's children are tagged before SetTag runs on the item itself.
		/// Every entry is expected to be a DestinationItem.
		/// </summary>
		public void recursiveFilled(DbWpfCollection collectionItem)
		{
			for (int i = 0; i < collectionItem.Count; i++)
			{
				DestinationItem dest = collectionItem[i] as DestinationItem;
				recursiveFilled(dest.Items);
				dest.SetTag();
			}
		}
		/// <summary>
		/// There are three paths. A delete in the common destination table runs the named cleanup
		/// command and then rebuilds. An update to the local session destination table only
		/// refreshes the check boxes of matching nodes and returns. Every other change, including a
		/// null event, refreshes m_LocDests and rebuilds the tree, the check boxes and the states,
		/// in that order.
		/// </summary>
		public override void DbDataChanged(SetDataEvent e)
		{
			if (e != null && e.m_Type == SetDataEventType.Delete && e.m_Row.Table.TableName == "ELLELIX_SRVT_COMMON_DSTS")
			{
				DbXmlExecutor.Execute("DeleteObsoleteLocalCommonDestinations", null);
			}

			// An update of this table leaves the tree shape alone. UpdateActiveFlag re-reads only
			// the updated row's Flags_ACTIVE for the nodes with its Type and Id, and the rebuild
			// below is skipped.
			if (e != null && e.m_Type == SetDataEventType.Update && e.m_Row.Table.TableName == "loc_ELLELIX_SEST_SESSIONS_DESTS")
			{
				DateTime time = DateTime.Now;
				UpdateActiveFlag(e);
				DateTime newTime = DateTime.Now;
				TimeSpan span = newTime.Subtract(time);
				return;
			}

			// Captured before the rebuild so that DestinationItemChanged and AssingDests write to
			// the same view that AssemblyDests reads.
			m_LocDests = GetDataView("LOC_DESTS");
			AssemblySpeakers();
			AssemblyDests();
			AssemblyStates();
		}
		#region DATA

		private const string TableNameCommonDest = "COMMON_DEST";
		private const string TableNameCommonDestInfo = "COMMON_DEST_INFO";

		/// <summary>
		/// Reconciles the tree with GROUPS, then with SPEAKERS plus the RECS memberships, then with
		/// COMMON_DEST. Groups come first so that speakers and common destinations can find their
		/// parent nodes in m_Groups.
		/// </summary>
		private void AssemblySpeakers()
		{
			DataView groups = GetDataView("GROUPS");
			if (groups != null)
			{
				foreach (DataRowView groupRow in groups)
				{
					//to update group reference parent id
					if (m_Groups.ContainsKey((decimal)groupRow["GroupId"]))
					{
						DestinationItem item = m_Groups[(decimal)groupRow["GroupId"]];
						item.Text = (string)groupRow["pName"];
						item.Volume = Convert.ToInt32(groupRow["volume"]);
						item.Muted = (bool)groupRow["Flags_MUTE"];
						// Reparenting attaches the node under the new parent or the root first,
						// then detaches it from the old parent or the root. ParentGroupId changes
						// only when the attach succeeded.
						if ((decimal)groupRow["ParentGroupId"] != item.ParentGroupId)
						{
							decimal parentGroupId = (decimal)groupRow["ParentGroupId"];
							decimal oldGroupId = item.ParentGroupId;
							//new parent is a group
							if (parentGroupId != decimal.MinusOne)
							{
								if (AddToGroupNew(item, parentGroupId))
								{
									item.ParentGroupId = parentGroupId;
								}
							}
							else
							{
								// Example: group 7 moving from parent 3 to the root is added to
								// m_Items here, then removed from group 3's Items below.
								m_Items.Add(item);
								item.ParentGroupId = decimal.MinusOne;
							}
							//current destinatio has parent
							if (oldGroupId != decimal.MinusOne)
							{
								RemoveFromOld(item, oldGroupId);
							}
							else
							{
								m_Items.Remove(item);
							}
						}
						// Known groups are finished here, so the Type check below applies only to
						// rows not yet in m_Groups.
						continue;
					}
					// Rows of type DEST are not turned into group nodes.
					if (((string)groupRow["Type"]) == "DEST") { continue; }

					DestinationItem childGroup = null;
					// ParentGroupId -1 marks a root group. A group node's Value and DestId are
					// both its GroupId, which AddNewSpeaker and SetGroupVolume read back from
					// Value.
					if ((decimal)groupRow["ParentGroupId"] == decimal.MinusOne)
					{
						m_Items.Add(childGroup = new DestinationItem(this, DestinationItem.Type.GROUP, (decimal)groupRow["GroupId"], (string)groupRow["pName"], (decimal)groupRow["GroupId"], Convert.ToInt32(((decimal)groupRow["Volume"])), (bool)groupRow["Flags_MUTE"], decimal.MinusOne, DestinationItemChanged));
					}
					else
					{
						//root exists already
						if (m_Groups.ContainsKey((decimal)groupRow["ParentGroupId"]))
						{
							DestinationItem parent = m_Groups[(decimal)groupRow["ParentGroupId"]];
							if(AddToGroupNew(childGroup = new DestinationItem(this, DestinationItem.Type.GROUP, (decimal)groupRow["GroupId"], (string)groupRow["pName"], (decimal)groupRow["GroupId"], Convert.ToInt32((decimal)groupRow["Volume"]), (bool)groupRow["Flags_MUTE"], (decimal)groupRow["ParentGroupId"], DestinationItemChanged), (decimal)groupRow["ParentGroupId"]))
							{
								childGroup.ParentGroupId = (decimal)groupRow["ParentGroupId"];
							}
						}
					}
					// childGroup stays null when the parent was unknown, so the group is not
					// registered and is tried again on the next rebuild.
					if (childGroup != null)
					{
						m_Groups.Add((decimal)groupRow["GroupId"], childGroup);
					}
				}
				// Runs after the loop, so groups created in this pass are kept.
				DeleteObsoleteGroups(groups);
			}

			DataView speakers = GetDataView("SPEAKERS");
		      	DataView recs = GetDataView("RECS");
			if (speakers != null && recs != null)
			{
				foreach (DataRowView spekaerRow in speakers)
				{
					// A speaker with no SPEAKER membership rows hangs at the root. Otherwise any
					// old root node is dropped, and one node per membership group is created or
					// updated. Example: speaker 12 in groups 3 and 4 yields two nodes, keyed by
					// (12,3) and (12,4).
					DataRow[] speakRecs = GetSpeakerRecs(recs, (decimal)spekaerRow["SpeakerId"]);
					//there is no associated group
					if (speakRecs.Length == 0)
					{
						SolveSpeaker(spekaerRow.Row, decimal.MinusOne);
					}
					else
					{
						RemoveUnassociatedSpeaker(spekaerRow.Row);
						foreach (DataRow row in speakRecs)
						{
							SolveSpeaker(spekaerRow.Row, (decimal)row["GroupId"]);
						}
					}
				}
				// Drops nodes whose speaker row or membership row is gone.
				DeleteObsoleteSpeakers(speakers, recs);
			}
		
			DataView commonDests = GetDataView(TableNameCommonDest);
			// Common destinations follow the same rules, filtered by Type COMMON_DST in RECS.
			// Unlike speakers, a root node is not removed here when the destination gains a group.
			if (commonDests != null && recs != null)
			{
				foreach (DataRowView commonRow in commonDests)
				{
					DataRow[] commonRecs = GetCommonRecs(recs, (decimal)commonRow["CommonDstId"]);
					if (commonRecs.Length == 0)
					{
						SolveCommon(commonRow.Row, decimal.MinusOne);
					}
					else
					{
						foreach (DataRow row in commonRecs)
						{
							SolveCommon(commonRow.Row, (decimal)row["GroupId"]);
						}
					}
				}
				DeleteObsoleteCommonDests(commonDests, recs);
			}
		}
		
		/// <summary>
		/// Drops the root-level node of a speaker that now belongs to a group. This is needed
		/// because DeleteObsoleteSpeakers keeps a parentless entry as long as the speaker row
		/// exists. Only m_Items is searched, taking the first SPEAKER node with this DestId.
		/// </summary>
		private void RemoveUnassociatedSpeaker(DataRow speakerRow)
		{
			long hashKey = ComputeHash((decimal)speakerRow["SpeakerId"], decimal.MinusOne, DestinationItem.Type.SPEAKER.GetHashCode());
			if (m_Speakers.ContainsKey(hashKey))
			{
				m_Speakers.Remove(hashKey);
				DestinationItem removeSpeaker = m_Items.FirstOrDefault(d => (d as DestinationItem).DestType == DestinationItem.Type.SPEAKER && (d as DestinationItem).DestId == (decimal)speakerRow["SpeakerId"]) as DestinationItem;
				if (removeSpeaker != null)
				{
					m_Items.Remove(removeSpeaker);
				}
			}
		}

		/// <summary>
		/// Walks a snapshot of the keys so entries can be removed while iterating. A removed group
		/// is detached from the root or from its parent's Items; the parent must still be in
		/// m_Groups at that point.
		/// </summary>
		private void DeleteObsoleteGroups(DataView view)
		{
			decimal[] groupKeys = m_Groups.Keys.ToArray();
			for (int i = groupKeys.Length - 1; i > -1; i--)
			{
				if (!GroupExists(view, "GroupId", groupKeys[i]))
				{
					DestinationItem item = m_Groups[groupKeys[i]];
					m_Groups.Remove(groupKeys[i]);
					if (item.ParentGroupId == decimal.MinusOne) { m_Items.Remove(item); }
					else { m_Groups[item.ParentGroupId].Items.Remove(item); }
				}
			}
		}

		/// <summary>
		/// Linear scan comparing the id column as a decimal; returns true on the first match.
		/// </summary>
		private bool GroupExists(DataView view, String id, decimal value)
		{
			foreach (object rowObject in view)
			{
				if ((decimal)((DataRowView)rowObject)[id] == value) { return true; }
			}
			return false;
		}

		/// <summary>
		/// Returns false and leaves the item unattached when parentKey is not a known group.
		/// </summary>
		private bool AddToGroupNew(DestinationItem item, decimal parentKey)
		{
			if(m_Groups.ContainsKey(parentKey))
			{
				m_Groups[parentKey].AddChild(item);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns false without any change when the old parent is not in m_Groups.
		/// </summary>
		private bool RemoveFromOld(DestinationItem item, decimal parentKey)
		{
			if (m_Groups.ContainsKey(parentKey))
			{
				m_Groups[parentKey].Items.Remove(item);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the name, volume and mute of the node for this speaker and parent, or creates
		/// and registers one. A parentId of -1 means the root.
		/// </summary>
		private void SolveSpeaker(DataRow speakerRow, decimal parentId)
		{
			long hashKey = ComputeHash((decimal)speakerRow["SpeakerId"], parentId, DestinationItem.Type.SPEAKER.GetHashCode());
			if(m_Speakers.ContainsKey(hashKey))
			{
				DestinationItem speaker = m_Speakers[hashKey];
				speaker.Text = (string)speakerRow["pName"];
				speaker.Volume = Convert.ToInt16(speakerRow["Volume"]);
				speaker.Muted = (bool)speakerRow["Flags_MUTE"];
			}
			else
			{
				DestinationItem speaker = AddNewSpeaker(speakerRow, hashKey, parentId);
				m_Speakers.Add(hashKey, speaker);
			}
		}

        /// <summary>
        /// Same as SolveSpeaker but for common destinations, which always carry volume 0 and muted
        /// true rather than values from the row.
        /// </summary>
        private void SolveCommon(DataRow commonRow, decimal parentId)
        {
            long hashKey = ComputeHash((decimal)commonRow["CommonDstId"], parentId, DestinationItem.Type.COMMON_DST.GetHashCode());
            if (m_CommonDests.ContainsKey(hashKey))
            {
                DestinationItem common = m_CommonDests[hashKey];
                common.Text = (string)commonRow["pName"];
                common.Volume = 0;
                common.Muted = true;
            }
            else
            {
                DestinationItem common = AddNewCommon(commonRow, hashKey, parentId);
                m_CommonDests.Add(hashKey, common);
            }
        }


		/// <summary>
		/// When parentId names a group not in m_Groups, the node goes to the root with
		/// ParentGroupId -1 while its key still encodes parentId. Later removal uses ParentGroupId,
		/// so it is taken from the root. The node's Value is the packed key, which SetSpeakerVolume
		/// and SetSpeakerMuted decode.
		/// </summary>
		private DestinationItem AddNewSpeaker(DataRow speakerRow, long hash, decimal parentId)
		{
			DestinationItem parent = null;
			if (parentId != decimal.MinusOne && m_Groups.ContainsKey(parentId))
			{
				parent = m_Groups[parentId];
			}
			// A speaker without a parent group is added to m_Items here, the same way AddNewCommon
			// puts parentless common destinations at the root.
			DestinationItem item = new DestinationItem(this, DestinationItem.Type.SPEAKER, (decimal)speakerRow["SpeakerId"], (string)speakerRow["pName"],  hash, Convert.ToInt16(speakerRow["Volume"]), (bool)speakerRow["Flags_MUTE"], parent == null ? decimal.MinusOne : (decimal)parent.Value, DestinationItemChanged);
			if (parent != null)
			{
				parent.AddChild(item);
			}
			else
			{
				m_Items.Add(item);
			}
			return item;
		}

		/// <summary>
		/// Mirror of AddNewSpeaker for common destinations: fixed volume 0, muted, and placed at
		/// the root when there is no known parent.
		/// </summary>
		private DestinationItem AddNewCommon(DataRow commonRow, long hash, decimal parentId)
		{
			DestinationItem parent = null;
			if (parentId != decimal.MinusOne && m_Groups.ContainsKey(parentId))
			{
				parent = m_Groups[parentId];
			}
			DestinationItem item = new DestinationItem(this, DestinationItem.Type.COMMON_DST, (decimal)commonRow["CommonDstId"], (string)commonRow["pName"], hash, 0, true, parent == null ? decimal.MinusOne : (decimal)parent.Value, DestinationItemChanged);
			if (parent == null)
			{
				m_Items.Add(item);
			}
			else
			{
				parent.AddChild(item);
			}
			return item;
		}

		/// <summary>
		/// Returns the RECS membership rows with Type SPEAKER and Id equal to speakerId; a speaker
		/// can have several, one per group. ToTable copies the view's visible rows on each call so
		/// that Field&lt;T&gt; can be used.
		/// </summary>
		private DataRow[] GetSpeakerRecs(DataView recs, decimal speakerId)
		{
			return recs.ToTable().AsEnumerable().Where(p => p.Field<decimal>("Id") == speakerId && p.Field<string>("Type") == "SPEAKER").ToArray();
		}
		
        /// <summary>
        /// Same filter as GetSpeakerRecs, using Type COMMON_DST.
        /// </summary>
        private DataRow[] GetCommonRecs(DataView recs, decimal commonId)
        {
            return recs.ToTable().AsEnumerable().Where(p => p.Field<decimal>("Id") == commonId && p.Field<string>("Type") == "COMMON_DST").ToArray();
        }

		/// <summary>
		/// Decodes each key back into a speaker id and a parent id; a stored parent of 0 is read as
		/// -1, the root. A node survives only while SpeakerExists finds its speaker row and, for
		/// grouped nodes, its membership row.
		/// </summary>
		private void DeleteObsoleteSpeakers(DataView spekaers, DataView speakersRecs)
		{
			long[] speakerKeys = m_Speakers.Keys.ToArray();
			for (int i = speakerKeys.Length - 1; i > -1; i--)
			{
				decimal speakerId = decimal.MinusOne;
				decimal parentId = decimal.MinusOne;
				SpreadHash(speakerKeys[i], out speakerId, out parentId);
				parentId = parentId == decimal.Zero ? decimal.MinusOne : parentId;
				if (!SpeakerExists(spekaers, speakersRecs, speakerId, parentId))
				{
					DestinationItem item = m_Speakers[speakerKeys[i]];
					m_Speakers.Remove(speakerKeys[i]);
					if (item.ParentGroupId == decimal.MinusOne) { m_Items.Remove(item); }
					else { m_Groups[item.ParentGroupId].Items.Remove(item); }
				}
			}
		}

        /// <summary>
        /// Same procedure as DeleteObsoleteSpeakers, applied to the common destination keys.
        /// </summary>
        private void DeleteObsoleteCommonDests(DataView commonDests, DataView commonRecs)
        {
            long[] commonKeys = m_CommonDests.Keys.ToArray();
            for (int i = commonKeys.Length - 1; i > -1; i--)
            {
                decimal commonId = decimal.MinusOne;
                decimal parentId = decimal.MinusOne;
                SpreadHash(commonKeys[i], out commonId, out parentId);
                parentId = parentId == decimal.Zero ? decimal.MinusOne : parentId;
                if (!CommonExists(commonDests, commonRecs, commonId, parentId))
                {
                    DestinationItem item = m_CommonDests[commonKeys[i]];
                    m_CommonDests.Remove(commonKeys[i]);
                    if (item.ParentGroupId == decimal.MinusOne) { m_Items.Remove(item); }
                    else { m_Groups[item.ParentGroupId].Items.Remove(item); }
                }
            }
        }

		/// <summary>
		/// Root entries need only the SPEAKERS row; grouped entries also need a RECS row with this
		/// Id, this GroupId and Type SPEAKER. Example: key (12,3) is kept while speaker 12 exists
		/// and RECS has Id 12 with GroupId 3.
		/// </summary>
		private bool SpeakerExists(DataView speakers, DataView speakersRecs, decimal speakerId, decimal parentId)
		{
			if (speakers.ToTable().AsEnumerable().Where(p => p.Field<decimal>("SpeakerId") == speakerId).Count() == 0) { return false; }
			if (parentId == decimal.MinusOne) { return true; }
			if (speakersRecs.ToTable().AsEnumerable().Where(p => p.Field<decimal>("Id") == speakerId && p.Field<decimal>("GroupId") == parentId && p.Field<string>("Type") == "SPEAKER").Count() == 0) { return false; }
			return true;
		}

        /// <summary>
        /// Same test as SpeakerExists, run against the COMMON_DST rows and CommonDstId.
        /// </summary>
        private bool CommonExists(DataView commonDests, DataView commonRecs, decimal commonId, decimal parentId)
        {
            if (commonDests.ToTable().AsEnumerable().Where(p => p.Field<decimal>("CommonDstId") == commonId).Count() == 0) { return false; }
            if (parentId == decimal.MinusOne) { return true; }
            if (commonRecs.ToTable().AsEnumerable().Where(p => p.Field<decimal>("Id") == commonId && p.Field<decimal>("GroupId") == parentId && p.Field<string>("Type") == "COMMON_DST").Count() == 0) { return false; }
            return true;
        }

		/// <summary>
		/// Packs the id into bits 36 and up, the parent group into bits 8 to 35 with -1 stored as
		/// 0, and the type code into the low byte. Convert.ToSByte throws when the type code is
		/// outside -128..127. Example: id 5, parent 3 and type code t from 0 to 127 give
		/// 343597383680 + 768 + t.
		/// </summary>
		private long ComputeHash(decimal id, decimal parentValue, int uniqueId)
		{
			return ((long)0 + (Convert.ToInt64(id) << 36) + (Convert.ToInt64(parentValue == decimal.MinusOne ? decimal.Zero : parentValue) << 8) + Convert.ToSByte(uniqueId));
		}

		/// <summary>
		/// Reverses ComputeHash for non-negative parts. The top bits give the id, and the 28 bits
		/// above the low byte give the parent, so a parent of -1 comes back as 0 and callers map it
		/// to -1. Example: 343597384448 + t decodes to id 5 and parent 3. The type byte is
		/// discarded.
		/// </summary>
		private void SpreadHash(long hash, out decimal speakerId, out decimal parentId)
		{
			speakerId = (decimal)(hash >> 36);
			parentId = (decimal)((hash >> 8) & 0xFFFFFFF);
		}

		#endregion
		#region DATA INFO

		/// <summary>
		/// Applies the updated row's Flags_ACTIVE to every node with that Type and Id, re-derives
		/// each ancestor's tri-state check, and sets the tag text from the flag. Unlike
		/// AssemblyDests it does not clear ass, so IsChecked changes made here reach
		/// DestinationItemChanged.
		/// </summary>
		private void UpdateActiveFlag(SetDataEvent e)
		{
			DataView locDests = GetDataView("LOC_DESTS");
			DataView locDestsInfo = GetDataView("LOC_DESTS_INFO");
			if (e != null && e.m_Type == SetDataEventType.Update && e.m_Row.Table.TableName == "loc_ELLELIX_SEST_SESSIONS_DESTS")
			{
				List<DestinationItem> items = FindItem(e.m_Row["Type"].ToString(), (decimal)e.m_Row["Id"]);
				// Unknown types and unknown groups give null; speakers and common destinations
				// give a list that may be empty.
				if (items == null) return;
				foreach (DestinationItem item in items)
				{
					SetChecked(item, locDests, (bool)e.m_Row["Flags_ACTIVE"]);
					//Update parent flags
					if (item.Parent != null)
					{
						SetParentChecked(item.Parent as DestinationItem, locDests);
					}
					if (item.IsChecked != null)
						item.IsCheckedTag = National.GetText((bool)e.m_Row["Flags_ACTIVE"] ? "DESTINATION_NOT_TRANSMITT" : "DESTINATION_TRANSMITT");
				}
			}
		}

		/// <summary>
		/// While false, DestinationItemChanged ignores IsChecked changes, so copying database flags
		/// into the tree does not write them back or start an assignment.
		/// </summary>
		bool ass = true;
		/// <summary>
		/// Copies every LOC_DESTS row's Flags_ACTIVE into the matching nodes with ass cleared,
		/// updating ancestors and tag text as it goes. Rows whose Type has no node are skipped.
		/// Does nothing until LOC_DESTS exists.
		/// </summary>
		private void AssemblyDests()
		{
			DataView locDests = GetDataView("LOC_DESTS");
			DataView locDestsInfo = GetDataView("LOC_DESTS_INFO");
			DataView dests = GetDataView("DESTS");
			DataView destsInfo = GetDataView("DESTS_INFO");
			if (locDests == null) return;
			ass = false;
			foreach (DataRowView locDestRow in locDests)
			{
				List<DestinationItem> items = FindItem(locDestRow["Type"].ToString(), (decimal)locDestRow["Id"]);
				if (items == null)
					continue;
				foreach (DestinationItem item in items)
				{
					SetChecked(item, locDests, (bool)locDestRow["Flags_ACTIVE"]);
					//Update parent flags
					if (item.Parent != null)
					{
						SetParentChecked(item.Parent as DestinationItem, locDests);
					}
					if (item.IsChecked != null)
						item.IsCheckedTag = National.GetText((bool)locDestRow["Flags_ACTIVE"] ? "DESTINATION_NOT_TRANSMITT" : "DESTINATION_TRANSMITT");
				}
			}
			ass = true;
		}
		
		/// <summary>
		/// Dispatches on the Type string used in the destination tables; anything other than
		/// SPEAKER, GROUP or COMMON_DST yields null.
		/// </summary>
		private List<DestinationItem> FindItem(string type, decimal id)
		{
			if (type == "SPEAKER")
			{
				return FindSpeaker(id);
			}
			else if (type == "GROUP")
			{
				return FindGroup(id);
			}
			else if (type == "COMMON_DST")
			{
				return FindCommon(id);
			}
			return null;
		}

		/// <summary>
		/// Returns every speaker node with this id, one per group, by decoding each key and
		/// ignoring its parent part.
		/// </summary>
		private List<DestinationItem> FindSpeaker(decimal id)
		{
			List<DestinationItem> retItems = new List<DestinationItem>();
			long[] speakerKeys = m_Speakers.Keys.ToArray();
			for (int i = speakerKeys.Length - 1; i > -1; i--)
			{
				decimal speakerId = decimal.MinusOne;
				decimal parentId = decimal.MinusOne;
				SpreadHash(speakerKeys[i], out speakerId, out parentId);
				parentId = parentId == decimal.Zero ? decimal.MinusOne : parentId;
				if (speakerId == id)
				{
					retItems.Add(m_Speakers[speakerKeys[i]]);
				}			
			}
			return retItems;
		}

        /// <summary>
        /// Same as FindSpeaker, applied to the common destination keys.
        /// </summary>
        private List<DestinationItem> FindCommon(decimal id)
        {
            List<DestinationItem> retItems = new List<DestinationItem>();
            long[] commonKeys = m_CommonDests.Keys.ToArray();
            for (int i = commonKeys.Length - 1; i > -1; i--)
            {
                decimal speakerId = decimal.MinusOne;
                decimal parentId = decimal.MinusOne;
                SpreadHash(commonKeys[i], out speakerId, out parentId);
                parentId = parentId == decimal.Zero ? decimal.MinusOne : parentId;
                if (speakerId == id)
                {
                    retItems.Add(m_CommonDests[commonKeys[i]]);
                }
            }
            return retItems;
        }

		/// <summary>
		/// A group has a single node, so the list holds at most one item; returns null when the
		/// group is unknown.
		/// </summary>
		private List<DestinationItem> FindGroup(decimal id)
		{
			if(m_Groups.ContainsKey(id))return new List<DestinationItem>() { m_Groups[id] };
			return null;
		}


		/// <summary>
		/// Returns the first SPEAKERS_INFO row for the speaker, or null when the view is null or
		/// has no such row.
		/// </summary>
		private DataRow FindSpeakerInfoRow(DataView speakersInfo, decimal speakerId)
		{
			if (speakersInfo != null)
			{
				foreach (DataRowView speakersInfoRow in speakersInfo)
				{
					if ((decimal)speakersInfoRow["SpeakerId"] == speakerId)
					{
						return speakersInfoRow.Row;
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Returns the first COMMON_DEST_INFO row with this CommonDstId, or null.
        /// </summary>
        private DataRow FindCommonInfoRow(DataView commonDestsInfo, decimal commonId)
        {
            if (commonDestsInfo != null)
            {
                foreach (DataRowView commonDestInfo in commonDestsInfo)
                {
                    if ((decimal)commonDestInfo["CommonDstId"] == commonId)
                    {
                        return commonDestInfo.Row;
                    }
                }
            }
            return null;
        }

		private DataRow FindSpeakerRow(DataView speakers, decimal speakerId)
		{
			if (speakers != null)
			{
				foreach (DataRowView speakersRow in speakers)
				{
					if ((decimal)speakersRow["SpeakerId"] == speakerId)
					{
						return speakersRow.Row;
					}
				}
			}
			return null;
		}

		private DataRow FindGroupRow(DataView groups, decimal groupId)
		{
			if (groups != null)
			{
				foreach (DataRowView groupsRow in groups)
				{
					if ((decimal)groupsRow["GroupId"] == groupId)
					{
						return groupsRow.Row;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first row whose Type and Id both match; null when the view is null or
		/// nothing matches.
		/// </summary>
		private DataRow FindDestInfoRow(DataView destsInfo, string type, decimal speakerId)
		{
			if (destsInfo != null)
			{
				foreach (DataRowView speakersInfoRow in destsInfo)
				{
					if ((string)speakersInfoRow["Type"] == type && (decimal)speakersInfoRow["Id"] == speakerId)
					{
						return speakersInfoRow.Row;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A node with children ignores check and takes its state from its children. A leaf is
		/// assigned only when its value differs, and a leaf whose IsChecked is null is left
		/// unchanged.
		/// </summary>
		private static void SetChecked(DestinationItem item, DataView locDests, bool check)
		{
			if (item.Items.Count > 0)
			{
				SetParentChecked(item, locDests);
				return;
			}

			if (item.IsChecked != null)
			{
				if (item.IsChecked != check)
				{
					item.IsChecked = check;
				}
			}
		}

		/// <summary>
		/// Tri-state rule: all children true gives true, no true and no null gives false, and any
		/// null or a mix gives null. An empty Items collection counts as all checked. The same is
		/// then repeated for each ancestor up to the root. Example: children true and false give
		/// null; false and false give false.
		/// </summary>
		private static void SetParentChecked(DestinationItem parentItem, DataView locDests)
		{
			int checkedCount = (from x in parentItem.Items.Cast<DestinationItem>() where x.IsChecked == true select x).Count();
			int nullCount = (from x in parentItem.Items.Cast<DestinationItem>() where x.IsChecked == null select x).Count();
			if (checkedCount == parentItem.Items.Count)
			{
				parentItem.IsChecked = true;
			}
			else
			{
				if (nullCount > 0)
				{
					parentItem.IsChecked = null;
				}
				else if (checkedCount == 0)
				{
					parentItem.IsChecked = false;
				}
				else
				{
					parentItem.IsChecked = null;
				}
			}
			if (parentItem.Parent != null)
			{
				SetParentChecked(parentItem.Parent as DestinationItem, locDests);
			}
		}
		
		/// <summary>
		/// With check true, each node goes through SetChecked. With check false, a node is only
		/// unchecked when neither it nor any ancestor has an active LOC_DESTS row. Group nodes are
		/// handled before their children.
		/// </summary>
		private static void SetGroupChecked(DbWpfCollection items, DataView locDests, bool check)
		{
			foreach (DestinationItem item in items)
			{
				if (check)
				{
					SetChecked(item, locDests, check);
				}
				else
				{
					SetNodeChecked(item, locDests);
				}
				if (item.DestType == DestinationItem.Type.GROUP)
				{
					SetGroupChecked(item.Items, locDests, check);
				}
			}
		}

		/// <summary>
		/// Unchecks a node only if its own LOC_DESTS row is missing or inactive and no ancestor's
		/// row is active.
		/// </summary>
		private static void SetNodeChecked(DestinationItem item, DataView locDests)
		{
			DataRow dest = GetDest(locDests, item.DestType.ToString(), item.DestId);
			if ((dest == null || !(bool)dest["Flags_ACTIVE"]))
			{
				if (!GetParentChecked(item.Parent as DestinationItem, locDests))
				{
					SetChecked(item, locDests, false);
				}
			}
		}

		/// <summary>
		/// Linear search of LOC_DESTS by Type string and Id; a null view yields null.
		/// </summary>
		private static DataRow GetDest(DataView locDests, String type, decimal id)
		{
			if (locDests == null) { return null; }
			foreach (DataRowView destRow in locDests)
			{
				if (destRow["Type"].ToString() == type && (decimal)destRow["Id"] == id)
				{
					return destRow.Row;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks up from item and returns true at the first node, item included, that has an active
		/// LOC_DESTS row; returns false on passing the root.
		/// </summary>
		private static bool GetParentChecked(DestinationItem item, DataView locDests)
		{
			if (item != null)
			{
				DataRow dest = GetDest(locDests, item.DestType.ToString(), item.DestId);
				if (dest != null && (bool)dest["Flags_ACTIVE"])
				{
					return true;
				}
				return GetParentChecked(item.Parent as DestinationItem, locDests);
			}
			return false;
		}

		/// <summary>
		/// Applies SetNodeChecked to every node, depth first.
		/// </summary>
		private static void SetUnchecked(DbWpfCollection coll, DataView locDests)
		{
			foreach (DestinationItem item in coll)
			{
				SetNodeChecked(item, locDests);
				if (item.Items.Count > 0)
				{
					SetUnchecked(item.Items, locDests);
				}
			}
		}
		/// <summary>
		/// IsChecked changes are acted on only while ass is true. Checking assigns the node, or its
		/// direct children when it has any, to the session; unchecking or an indeterminate value
		/// clears Flags_ACTIVE on the node's leaves. AssemblyDests then re-reads the flags, and the
		/// tag text is set from the new value. Volume and mute changes on a speaker update its
		/// SPEAKERS row and every node of the same speaker. On a group they cascade to the group
		/// row and to all nested speakers and groups.
		/// </summary>
		private void DestinationItemChanged(DbWpfCollectionItem item, DependencyPropertyChangedEventArgs e)
		{
			if (e.Property == DestinationItem.IsCheckedProperty && ass)
			{
				if ((bool?)e.NewValue == true)
				{
					List<DestinationItem> assigns = new List<DestinationItem>();
					DestinationItem itm = item as DestinationItem;
					if (itm.Items.Count > 0)
					{
						assigns.AddRange(itm.Items.Cast<DestinationItem>());
					}
					else
					{
						assigns.Add(item as DestinationItem);
					}
					AssignDestsToSession(assigns);
				}
				else
				{
					List<DestinationItem> remove = new List<DestinationItem>();
					remove.Add((DestinationItem)item);
					RemoveDest(remove);
				}
				if (ass) AssemblyDests();
				(item as DestinationItem).IsCheckedTag = National.GetText((bool?)e.NewValue == false ? "DESTINATION_TRANSMITT" : "DESTINATION_NOT_TRANSMITT");
			}
			else if (e.Property == DestinationItem.VolumeProperty)
			{
				DestinationItem desti = item as DestinationItem;
				if (desti.DestType == DestinationItem.Type.SPEAKER)
				{
					SetSpeakerVolume(desti, (int)e.NewValue);
					// A speaker appears once per group, so all of its nodes are given the new
					// volume to keep them equal.
					UpdateSpeakerDestinationsData(m_Items, desti.DestId, delegate(DestinationItem d) { d.Volume = (int)e.NewValue; });
				}
				else
				{
					SetGroupVolume(desti, (int)e.NewValue);
				}
				DbMain.CheckSaved(false, false, null);
			}
			else if (e.Property == DestinationItem.MutedProperty)
			{
				DestinationItem desti = item as DestinationItem;
				if (desti.DestType == DestinationItem.Type.SPEAKER)
				{
					SetSpeakerMuted(desti, (bool)e.NewValue);
					UpdateSpeakerDestinationsData(m_Items, desti.DestId, delegate(DestinationItem d) { d.Muted = (bool)e.NewValue; });
				}
				else
				{
					SetGroupMuted(desti, (bool)e.NewValue);
				}
				DbMain.CheckSaved(false, false, null);
			}
		}

		/// <summary>
		/// Skipped when SessionId is -1. The flag changes and inserts are made between
		/// Accessor.Begin and End, with AssignDone passed to Begin.
		/// </summary>
		private void AssignDestsToSession(List<DestinationItem> items)
		{
			if (SessionId != decimal.MinusOne)
			{
				Accessor.Begin(AssignDone);
				AssingDests(items);
				Accessor.End();
			}
		}

		/// <summary>
		/// A leaf with a LOC_DESTS row gets Flags_ACTIVE set. A group recurses into its children. A
		/// leaf without a row gets a new session destination row with the session id, Type and Id
		/// inserted. Group nodes never get their own row here.
		/// </summary>
		private void AssingDests(List<DestinationItem> items)
		{
			foreach (DestinationItem destItem in items)
			{
				DataRow dest = GetDest(m_LocDests, destItem.DestType.ToString(), destItem.DestId);
				if (dest != null && destItem.Items.Count == 0)
				{
					dest["Flags_ACTIVE"] = true;
				}
				//My childs
				else if (destItem.Items.Count > 0)
				{
					AssingDests(destItem.Items.Cast<DestinationItem>().ToList());
				}
				else if (dest == null)
				{
					Accessor.Insert("loc_ELLELIX_SEST_SESSIONS_DESTS", SessionId.ToString(), new DbColFill("Type", destItem.DestType.ToString()), new DbColFill("Id", destItem.DestId));
				}
			}
		}
		
		/// <summary>
		/// Forwards to the static AssignDoneDb handlers, if there are any, passing SaveDone as the
		/// callback.
		/// </summary>
		private void AssignDone()
		{
			if(AssignDoneDb != null)
				AssignDoneDb(SaveDone);
		}

		/// <summary>
		/// Clears Flags_ACTIVE on each leaf that has a LOC_DESTS row, recursing through groups.
		/// Leaves without a row are left alone, and no rows are deleted.
		/// </summary>
		private void RemoveDest(List<DestinationItem> items)
		{
			foreach (DestinationItem destItem in items)
			{
				DataRow dest = GetDest(m_LocDests, destItem.DestType.ToString(), destItem.DestId);
				//My childs
				if (destItem.Items.Count == 0)
				{
					if (dest != null) dest["Flags_ACTIVE"] = false;
				}
				else
				{
					RemoveDest(destItem.Items.Cast<DestinationItem>().ToList());
				}
			}
		}

		/// <summary>
		/// True when no ancestor of item has a LOC_DESTS row, whatever its Flags_ACTIVE; a root
		/// node always returns true.
		/// </summary>
		private bool CanRemoveDest(DestinationItem item)
		{
			if (item.Parent == null)
			{
				return true;
			}
			else
			{
				return GetLocDestRow(item.Parent as DestinationItem) == null && CanRemoveDest(item.Parent as DestinationItem);
			}
		}

		private void SaveDone(bool value)
		{
		}

		
		/// <summary>
		/// Matches on Id first, then on the Type string; returns null while m_LocDests is unset or
		/// empty.
		/// </summary>
		private DataRow GetLocDestRow(DestinationItem item)
		{
			if (m_LocDests == null || m_LocDests.Count == 0)
			{
				return null;
			}
			foreach (DataRowView destRow in m_LocDests)
			{
				if ((decimal)destRow["Id"] == item.DestId)
				{
					if (destRow["Type"].ToString() == item.DestType.ToString())
					{
						return destRow.Row;
					}
				}
			}
			return null;
		}

		#endregion
		
		#region SOURCE

		/// <summary>
		/// Applies action to each SPEAKER node with this id at this level, then recurses into every
		/// group, so every node of the speaker in the tree is reached.
		/// </summary>
		private void UpdateSpeakerDestinationsData(DbWpfCollection destinations, decimal speakerId, Action<DestinationItem> action)
		{
			foreach (DestinationItem destItem in destinations.OfType<DestinationItem>().Where(d => d.DestType == DestinationItem.Type.SPEAKER && d.DestId == speakerId))
			{
					action(destItem);
			}

			foreach (DestinationItem destItem in destinations.OfType<DestinationItem>().Where(d => d.DestType == DestinationItem.Type.GROUP))
			{
				UpdateSpeakerDestinationsData(destItem.Items, speakerId, action);
			}
		}

		/// <summary>
		/// The node's Value is its packed key, so the speaker id is decoded from it to find the
		/// shared SPEAKERS row. The row stores the volume as a decimal.
		/// </summary>
		private void SetSpeakerVolume(DestinationItem item, int volume)
		{
			decimal speakerId = decimal.MinusOne;
			decimal parentId = decimal.MinusOne;
			SpreadHash((long)item.Value, out speakerId, out parentId);

			DataRow row = FindSpeakerRow(GetDataView("SPEAKERS"), speakerId);

			item.Volume = volume;
			if (row != null)
			{
				row["Volume"] = Convert.ToDecimal(volume);
			}
		}

		/// <summary>
		/// Sets the group node and its GROUPS row, then pushes the same volume to every nested
		/// speaker and group. Common destinations keep their own volume.
		/// </summary>
		private void SetGroupVolume(DestinationItem item, int volume)
		{
			item.Volume = volume;
			DataRow row = FindGroupRow(GetDataView("GROUPS"), (decimal)item.Value);
			if (row != null)
			{
				row["Volume"] = Convert.ToDecimal(volume);
			}
			if (item.Items != null && item.Items.Count > 0)
			{
				foreach (DestinationItem subItem in item.Items)
				{
					if (subItem.DestType == DestinationItem.Type.SPEAKER)
					{
						SetSpeakerVolume(subItem, volume);
					}
					else if (subItem.DestType == DestinationItem.Type.GROUP)
					{
						SetGroupVolume(subItem, volume);
					}
				}
			}
		}

		/// <summary>
		/// Same cascade as SetGroupVolume, applied to the mute flag.
		/// </summary>
		private void SetGroupMuted(DestinationItem item, bool mute)
		{
			item.Muted = mute;
			DataRow row = FindGroupRow(GetDataView("GROUPS"), (decimal)item.Value);
			if (row != null)
			{
				row["Flags_MUTE"] = mute;
			}
			if (item.Items != null && item.Items.Count > 0)
			{
				foreach (DestinationItem subItem in item.Items)
				{
					if (subItem.DestType == DestinationItem.Type.SPEAKER)
					{
						SetSpeakerMuted(subItem, mute);
					}
					else if (subItem.DestType == DestinationItem.Type.GROUP)
					{
						SetGroupMuted(subItem, mute);
					}
				}
			}
		}
		
		/// <summary>
		/// Decodes the speaker id from the packed key and writes Flags_MUTE to the shared SPEAKERS
		/// row.
		/// </summary>
		private void SetSpeakerMuted(DestinationItem item, bool muted)
		{
			decimal speakerId = decimal.MinusOne;
			decimal parentId = decimal.MinusOne;
			SpreadHash((long)item.Value, out speakerId, out parentId);
			DataRow row = FindSpeakerRow(GetDataView("SPEAKERS"), speakerId);
			item.Muted = muted;
			if (row != null)
			{
				row["Flags_MUTE"] = muted;
			}
		}

		/// <summary>
		/// Maps a SPEAKERS_INFO state to a user state. IDLE and NOT_IN_DB show an error, LOGGED and
		/// TRANSMITTING map directly, and null gives an error. Any other string, including an empty
		/// one, leaves the current state.
		/// </summary>
		private void SetSpeakerState(DestinationItem item, string speakerState)
		{
			if (speakerState != null)
			{
				switch (speakerState)
				{
					case "NOT_IN_DB": item.UserState = DestinationItem.State.Error; break;
					case "IDLE": item.UserState = DestinationItem.State.Error; break;
					case "LOGGED": item.UserState = DestinationItem.State.Logged; break;
					case "TRANSMITTING": item.UserState = DestinationItem.State.Transmitting; break;
					default: break;
				}
			}
			else
			{
				item.UserState = DestinationItem.State.Error;
			}
		}

        /// <summary>
        /// Same mapping as SetSpeakerState, except that IDLE counts as Logged for a common
        /// destination.
        /// </summary>
        private void SetCommonState(DestinationItem item, string commonState)
        {
            if (commonState != null)
            {
                switch (commonState)
                {
                    case "NOT_IN_DB": 
                        item.UserState = DestinationItem.State.Error;
                        break;
                    case "IDLE":
                        item.UserState = DestinationItem.State.Logged;
                        break;
                    case "LOGGED":
                        item.UserState = DestinationItem.State.Logged;
                        break;
                    case "TRANSMITTING":
                        item.UserState = DestinationItem.State.Transmitting;
                        break;
                    default: 
                        break;
                }
            }
            else
            {
                item.UserState = DestinationItem.State.Error;
            }
        }

		/// <summary>
		/// The destState argument is not used. With globalState false the result is Error;
		/// otherwise it depends only on the speaker or common state string.
		/// </summary>
		private void SetDestState(DestinationItem item, bool globalState, string speakerState, string destState)
		{
			if (!globalState)
			{
				item.UserState = DestinationItem.State.Error;
				return;
			}
			// Unlike SetSpeakerState, an empty string is treated as an error too.
			if (String.IsNullOrEmpty(speakerState))
			{
				item.UserState = DestinationItem.State.Error;
				return;
			}
			switch (speakerState)
			{
				case "NOT_IN_DB": item.UserState = DestinationItem.State.Error; break;
				case "IDLE": item.UserState = DestinationItem.State.Error; break;
				case "LOGGED": item.UserState = DestinationItem.State.Logged; break;
				case "TRANSMITTING": item.UserState = DestinationItem.State.Transmitting; break;
				default: break;
			}
		}

		/// <summary>
		/// Walks the tree depth first. Group nodes have no info row and get no state assigned; only
		/// their children are visited.
		/// </summary>
		private void AssemblyStates(DbWpfCollection items, bool serverSessionActive, DataView speakersInfo, DataView serverDests, DataView serverDestsInfo, DataView commonDestInfo)
		{
			foreach (DestinationItem item in items)
			{
				DataRow infoRow = null;
				String state = null;
				if (item.DestType == DestinationItem.Type.SPEAKER)
				{
					infoRow = FindSpeakerInfoRow(speakersInfo, item.DestId);
					state = infoRow == null ? null : infoRow["State"].ToString();
				}
                else if (item.DestType == DestinationItem.Type.COMMON_DST)
                {
                    infoRow = FindCommonInfoRow(commonDestInfo, item.DestId);
                    state = infoRow == null ? null : infoRow["State"].ToString();
                }
				// Checked items go through SetDestState, while unchecked items use the
				// type-specific mapping. Checked items also show an error while the server
				// session is not active; otherwise the mappings differ only for IDLE common
				// destinations.
				if (item.IsChecked == true)
				{
					if (item.DestType == DestinationItem.Type.SPEAKER)
					{
						DataRow serverInfoRow = FindDestInfoRow(serverDestsInfo, "SPEAKER", item.DestId);
						String serverState = serverInfoRow == null ? null : serverInfoRow["State"].ToString();
						SetDestState(item as DestinationItem, serverSessionActive, state, serverState);
					}
					else if (item.DestType == DestinationItem.Type.COMMON_DST)
					{
						DataRow serverInfoRow = FindDestInfoRow(serverDestsInfo, "COMMON_DST", item.DestId);
						String serverState = serverInfoRow == null ? null : serverInfoRow["State"].ToString();
						SetDestState(item as DestinationItem, serverSessionActive, state, serverState);
					}
				}
				else if (item.DestType == DestinationItem.Type.SPEAKER)
				{
					SetSpeakerState(item as DestinationItem, state);
				}
                else if (item.DestType == DestinationItem.Type.COMMON_DST)
                {
                    SetCommonState(item as DestinationItem, state);
                }
				if (item.Items.Count > 0)
				{
					AssemblyStates(item.Items, serverSessionActive, speakersInfo, serverDests, serverDestsInfo, commonDestInfo);
				}
			}
		}

		/// <summary>
		/// States are refreshed only when a SERVER_SESSION row exists. The session counts as active
		/// only when SERVER_SESSION_INFO exists and its State is ACTIVE.
		/// </summary>
		private void AssemblyStates()
		{
			DataRow serverSessionRow = GetDataRow("SERVER_SESSION");
			DataRow serverSessionInfoRow = GetDataRow("SERVER_SESSION_INFO");
			DataView speakersInfo = GetDataView("SPEAKERS_INFO");
			DataView serverDests = GetDataView("DESTS");
			DataView serverDestsInfo = GetDataView("DESTS_INFO");
            DataView commonDestInfo = GetDataView(TableNameCommonDestInfo);

			if (serverSessionRow != null)
			{
				bool serverSessionActive = false;
				if (serverSessionInfoRow != null)
				{
					serverSessionActive = serverSessionInfoRow["State"].ToString() == "ACTIVE";
				}
				AssemblyStates(m_Items, serverSessionActive, speakersInfo, serverDests, serverDestsInfo, commonDestInfo);
			}
		}

		#endregion
		
		#region EXIT

		/// <summary>
		/// Empties the tree and all three indexes so the next rebuild starts from nothing.
		/// </summary>
		protected override void Exit()
		{
			m_Items.Clear();
			m_Groups.Clear();
			m_Speakers.Clear();
			m_CommonDests.Clear();
		}

		#endregion
	}
}
