/*
 * Keeps an in-memory tree of Zone, Speaker and Common objects under a root zone in step with
 * database tables of groups, speakers, destinations and group membership records. Init registers
 * the data views. DbDataChanged receives database events and either patches one existing object in
 * place or rebuilds every lookup and the whole tree through ReadDatabase. The Add, Change and
 * Remove methods carry user edits the other way, through the base Accessor or stored row views,
 * and keep dictionaries from ids to row views so rows can be found again. A counter of open user
 * writes makes DbDataChanged drop events, and a flag set during a rebuild makes most write methods
 * return at once, so neither direction feeds back into the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Wrapper;

namespace ZaldeDex.Zones
{
	/// <summary>
	/// Derives from DbWpfCommonSource, whose AddDataView, GetDataView, Accessor and Data members
	/// carry all database access in this class.
	/// </summary>
	public class ZonesControlSource : DbWpfCommonSource
	{
      /// <summary>
      /// Speaker id and group id of the membership row last inserted by AddSpeakerToZoneDb, read
      /// back by AddSpeakerRelation; -1 means nothing is pending.
      /// </summary>
      private decimal speakerLastId = -1;
      private decimal speakerLastParentId = -1;
      /// <summary>
      /// Destination counterpart of the two speaker fields above, used by AddCommonToZoneDb and
      /// AddCommonRelation.
      /// </summary>
      private decimal commonLastId = -1;
      private decimal commonLastParentId = -1;

      /// <summary>
      /// Immutable pair used as the key for membership row views, always built as (item id, group
      /// id). It has no Equals or GetHashCode override, so the default struct equality compares
      /// both fields and two pairs with the same ids reach the same entry.
      /// </summary>
      public struct Tuple<T1, T2>
      {
         public readonly T1 Item1;
         public readonly T2 Item2;

         public Tuple(T1 item1, T2 item2)
         {
            this.Item1 = item1;
            this.Item2 = item2;
         }
      }

      /// <summary>
      /// The root zone's Items list, handed to the base as Data in Init.
      /// </summary>
      private IList<HierarchicalItem>             m_Items;
      /// <summary>
      /// Zones by GroupId, refilled on each full reload and used to attach items and child zones to
      /// their parents.
      /// </summary>
      private Dictionary<decimal, Zone>           m_Zones;
      /// <summary>
      /// Speakers and destinations are stored as HierarchicalItem and cast back to Speaker or
      /// Common where they are read.
      /// </summary>
      private Dictionary<decimal, HierarchicalItem> m_Speakers;
      private Dictionary<decimal, HierarchicalItem> m_Destinations;
      /// <summary>
      /// Row views per entity id, so ChangeItemDb and ExecRmItemDb can reach an entity's row
      /// without searching a view.
      /// </summary>
      private Dictionary<decimal, System.Data.DataRowView> m_speakerViews;
      private Dictionary<decimal, System.Data.DataRowView> m_destinationsViews;
      private Dictionary<decimal, System.Data.DataRowView> m_zoneViews;
      /// <summary>
      /// Membership row views keyed by (item id, group id); ChangeSpkParentDb re-keys an entry when
      /// an item moves, and the Remove...FromZone methods drop it.
      /// </summary>
      private Dictionary<Tuple<decimal, decimal>, System.Data.DataRowView> m_speakerRelationViews;
      private Dictionary<Tuple<decimal, decimal>, System.Data.DataRowView> m_destinationRelationViews;

      /// <summary>
      /// These lists belong to the caller; ReadDatabase clears and refills these same objects, so
      /// the caller sees the new content through its own references.
      /// </summary>
      private IList<Speaker> m_allSpeakers;
      private IList<Common>  m_allDestinations;
      private Zone           m_rootZone;

      /// <summary>
      /// Called after each handled event, with true only when a full reload rebuilt the tree.
      /// </summary>
      private ZonesControl.DbChangedDelegate onDbChanged;
      /// <summary>
      /// Nesting count of open user writes. While it is above zero, DbDataChanged drops every
      /// event, so the echo of a write made here causes no reload. Each increment needs a matching
      /// decrement, including AddUserChanges and RemoveUserChanges called from outside.
      /// </summary>
      private int             m_userChanges = 0;
      /// <summary>
      /// True only while ReadDatabase runs; the write methods check it and return, so any write
      /// method called during a reload writes nothing.
      /// </summary>
      private bool            m_dbChanges = false;

      /// <summary>
      /// Highest ids seen so far. Reads raise them, nothing here lowers them, not even a full
      /// reload, and the Add methods pre-increment them to make new keys. Example: if the largest
      /// GroupId read is 7, AddZoneDb gives the next zone 8.
      /// </summary>
      private decimal m_nextSpeakerId;
      private decimal m_nextZoneId;
      private decimal m_nextRecId;

      /// <summary>
      /// Raised before a full reload clears the tree and again after it is rebuilt, so a subscriber
      /// can read state from the old Speaker objects and apply it to the new ones.
      /// </summary>
      public EventHandler GetSelectedSpeakers;
      public EventHandler SetSelectedSpeakers;

		/// <summary>
		/// Only stores references and creates empty lookups; this constructor reads no data.
		/// </summary>
		public ZonesControlSource( DbWpfView view, Zone rootZone, IList<Speaker> allSpeakers, IList<Common> allDestinations
                               , ZonesControl.DbChangedDelegate onDbChanged ) : base( view )
      {
         m_allSpeakers = allSpeakers;
         m_allDestinations = allDestinations;

         m_rootZone = rootZone;
         m_Items    = rootZone.Items;
         m_Zones    = new Dictionary<decimal, Zone>();

         m_Speakers       = new Dictionary<decimal, HierarchicalItem>();
         m_Destinations   = new Dictionary<decimal, HierarchicalItem>();

         m_speakerViews       = new Dictionary<decimal, System.Data.DataRowView>();
         m_destinationsViews  = new Dictionary<decimal, System.Data.DataRowView>();
         m_zoneViews          = new Dictionary<decimal, System.Data.DataRowView>();

         m_speakerRelationViews = new Dictionary<Tuple<decimal, decimal>, System.Data.DataRowView>();
         m_destinationRelationViews = new Dictionary<Tuple<decimal, decimal>, System.Data.DataRowView>();
         this.onDbChanged = onDbChanged;
		}

      /// <summary>
      /// Calls base.Init first, then registers each data view under the name that ReadDatabase and
      /// the write methods later pass to GetDataView. Each DbAssignColumn names a column and the
      /// type it is read as, and SESSIONS_DESTS gets an empty column list. Data is set last,
      /// binding the root zone's item list.
      /// </summary>
      public void Init( int groups, int speakers, int speakersRec, int speakersInfo, int detectedSpeakers, 
                        int sessionsDests, int destinations, int destinationsInfo )
      {
         base.Init();

         base.AddDataView(groups, "GROUPS", true,
                          new DbAssignColumn[] { new DbAssignColumn( "ParentGroupId", typeof( decimal ) ),         
                                                 new DbAssignColumn( "pName", typeof( string ) ),
                                                 new DbAssignColumn( "Flags_MUTE", typeof( bool ) ),         
                                                 new DbAssignColumn( "Volume", typeof( decimal ) )
                                               } );

         base.AddDataView(speakersRec, "RECS", true,
                          new DbAssignColumn[] { new DbAssignColumn("GroupId", typeof(decimal)),     
                                                 new DbAssignColumn("Id", typeof(decimal))
                                               });

         base.AddDataView(speakers, "SPEAKERS", true,
                          new DbAssignColumn[] { new DbAssignColumn("pName", typeof(string)), 
                                                 new DbAssignColumn("Flags_MUTE", typeof(bool)),         
                                                 new DbAssignColumn("Volume", typeof(decimal))
                                               });

         base.AddDataView(speakersInfo, "SPEAKERS_INFO", true, 
                          new DbAssignColumn[] { new DbAssignColumn( "State", typeof( string ) ),         
                                                 new DbAssignColumn( "pResSpkState", typeof( string ) ),       
                                                 new DbAssignColumn( "SdSyncState", typeof( string ) ),
                                                 new DbAssignColumn( "SdSyncBytesTotal", typeof( decimal ) ),
                                                 new DbAssignColumn( "SdSyncBytesSent", typeof( decimal ) )
                                               });

         base.AddDataView(detectedSpeakers, "DETECTED_SPEAKERS", true, 
                          new DbAssignColumn[] { new DbAssignColumn( "SpeakerId", typeof( decimal ) ),     
                                                 new DbAssignColumn( "ChanId", typeof( decimal ) )
                                               });

         base.AddDataView(sessionsDests, "SESSIONS_DESTS", true,
                                        new DbAssignColumn[] { });

         base.AddDataView(destinations, "DESTINATIONS", true,
                          new DbAssignColumn[] { new DbAssignColumn("pName", typeof(string))
                                               });

         base.AddDataView(destinationsInfo, "DESTINATIONS_INFO", true,
                          new DbAssignColumn[] { new DbAssignColumn("State", typeof(string))
                                               });

         base.Data = m_Items;
      }

      /// <summary>
      /// A null event matches none of the in-place branches of ReadDatabase and so forces a full
      /// reload.
      /// </summary>
      public override void DbDataChanged( SetDataEvent e )
      {
         if ( m_userChanges > 0 )
         {
            return;
         }

         // An event on the session destinations table would match no in-place branch and would
         // trigger a full reload, so it is dropped here.
         if ( e != null && e.m_Row.Table.TableName == "ELLELIX_SEST_SESSIONS_DESTS" )
         {
            return;
         }

         // The flag brackets the read, so any write method called while objects are rebuilt
         // returns without touching the database.
         m_dbChanges = true;
         bool somethingUpdated = this.ReadDatabase( e );
         m_dbChanges = false;

         if ( this.onDbChanged != null )
         {
            this.onDbChanged( somethingUpdated );
         }
      }

      /// <summary>
      /// Returns false when an event was applied to an existing object in place and true after a
      /// full rebuild. The in-place cases are speaker info rows other than deletes, updates of
      /// speaker rows, and inserts or updates of detected speakers. Any other event, or a null one,
      /// rebuilds every dictionary and the tree from the current views.
      /// </summary>
      private bool ReadDatabase( SetDataEvent e )
      {
         if ( e != null && e.m_Row.Table.TableName == "ELLELIX_SRVT_SPEAKERS_INFO" && e.m_Type != SetDataEventType.delete )
         {
            // Direct casts need non-null values of exactly these types; a DBNull in any of these
            // columns throws InvalidCastException.
            decimal id = (decimal)e.m_Row["SpeakerId"];
            string state = (string)e.m_Row["State"];
            string syncState = (string)e.m_Row["SdSyncState"];

            Speaker speaker = this.ReadSpeakerInfo( id, state, syncState );

            // Progress is computed only for a known speaker that reports a sync in progress.
            if ( speaker != null && speaker.SyncInProgress )
            {
               decimal bytesTotal = (decimal)e.m_Row["SdSyncBytesTotal"];
               decimal bytesSent = (decimal)e.m_Row["SdSyncBytesSent"];

               // A zero total is skipped, which avoids a division by zero and keeps the previous
               // progress. Example: 250 bytes sent of 1000 gives 100 * 250 / 1000 = 25, stored as
               // 25.0.
               if ( bytesTotal != 0 )
               {
                  decimal calculatedPercent = ( new decimal( 100 ) * bytesSent ) / bytesTotal;
                  speaker.SyncProgress = (double)calculatedPercent;
               }
            }

            return false;
         }

         if ( e != null && e.m_Row.Table.TableName == "ELLELIX_SRVT_SPEAKERS" && e.m_Type == SetDataEventType.update )
         {
            decimal id = (decimal)e.m_Row["SpeakerId"];
            string title = (string)e.m_Row["pName"];
            // Volume arrives as decimal, and the int cast drops any fraction, so 40.9 becomes 40.
            int volume = (int)(decimal)e.m_Row["Volume"];
            bool muted = (bool)e.m_Row["Flags_MUTE"];

            if ( m_Speakers.ContainsKey( id ) )
            {
               Speaker speaker = (Speaker)m_Speakers[ id ];
               // Each property is set only when its value differs from the current one.
               if ( speaker.Title != title ) speaker.Title = title;
               if ( speaker.Volume != volume ) speaker.Volume = volume;
               if ( speaker.Muted != muted ) speaker.Muted = muted;
            }

            return false;
         }

         // Destination updates are patched in place, but this branch has no return. Control passes
         // the detected-speaker check and reaches the full reload, so the method returns true for
         // these events.
         if ( e != null && e.m_Row.Table.TableName == "ELLELIX_SRVT_COMMON_DSTS" && e.m_Type == SetDataEventType.update )
         {
            decimal id = (decimal)e.m_Row["CommonDstId"];
            string title = (string)e.m_Row["pName"];
            string codec = (string)e.m_Row["Codec"];
            string address = (string)e.m_Row["pAddress"];
            decimal port = (decimal)e.m_Row["Port"];

            if ( m_Destinations.ContainsKey( id ) )
            {
               Common common = (Common)m_Destinations[id];
               if ( common.Title != title ) common.Title = title;
               if ( common.Codec != codec ) common.Codec = codec;
               if ( common.IpAddress != address ) common.IpAddress = address;
               if ( common.Port != port ) common.Port = port;
            }
         }

         if ( e != null && e.m_Row.Table.TableName == "ELLELIX_SRVT_DETECTED_SPEAKERS" )
         {
            // Deletes of detected speakers change nothing, and ids missing from m_Speakers are
            // skipped.
            if ( e.m_Type == SetDataEventType.update || e.m_Type == SetDataEventType.insert )
            {
               decimal id = (decimal)e.m_Row["SpeakerId"];
               decimal chanId = (decimal)e.m_Row["ChanId"];

               if ( m_Speakers.ContainsKey( id ) )
               {
                  ( (Speaker)m_Speakers[ id ] ).ChannelId = chanId;
               }
            }

            return false;
         }

         // Full reload. The first selection event fires before anything is cleared, while the old
         // objects still exist.
         this.OnGetSelectedSpeakers();
         m_Speakers     .Clear();
         m_Destinations .Clear();
         m_Zones        .Clear();
         m_zoneViews    .Clear();
         m_speakerViews .Clear();
         m_destinationsViews.Clear();
         m_speakerRelationViews.Clear();
         m_destinationRelationViews.Clear();
         // These two lists and the root zone belong to the caller, so they stay empty from here
         // until the rebuild below refills them.
         m_allSpeakers  .Clear();
         m_allDestinations.Clear();
         m_rootZone     .Clear();

         // Each view is null-checked; a missing view leaves that part of the model empty.
         System.Data.DataView groupTable = this.GetDataView("GROUPS");
         if (groupTable != null)
         {
            foreach (System.Data.DataRowView groupView in groupTable)
            {
               decimal groupId = (decimal)groupView["GroupId"];
               decimal parentGroupId = (decimal)groupView["ParentGroupId"];
               string title = (string)groupView["pName"];
               // Convert.ToInt32 on a decimal rounds to the nearest integer with halves to even,
               // so 40.5 gives 40 and 41.5 gives 42, unlike the truncating cast used for event
               // updates.
               int volume = System.Convert.ToInt32(groupView["Volume"]);
               bool muted = (bool)groupView["Flags_MUTE"];
               // Dictionary.Add throws ArgumentException on a repeated key, so each GroupId must
               // occur once in the view.
               m_zoneViews.Add(groupId, groupView);

               // Zones are only created here; they are linked to their parents after all zones and
               // memberships are read.
               Zone zone = new Zone(title, groupId, parentGroupId, volume, muted);
               m_Zones.Add(groupId, zone);
               if (groupId > m_nextZoneId) m_nextZoneId = groupId;
            }
         }

         System.Data.DataView speakerTable = this.GetDataView("SPEAKERS");
         if (speakerTable != null)
         {
            foreach (System.Data.DataRowView speakerView in speakerTable)
            {
               decimal speakerId = (decimal)speakerView["SpeakerId"];
               string title = (string)speakerView["pName"];
               // Reads the Volume column with the same rounding as for groups and passes it as the
               // speaker's third constructor argument.
               int priority = System.Convert.ToInt32(speakerView["Volume"]);
               m_speakerViews.Add(speakerId, speakerView);

               Speaker speaker = new Speaker(title, speakerId, priority, (bool)speakerView["Flags_MUTE"]);
               m_Speakers.Add(speakerId, speaker);

               if (speakerId > m_nextSpeakerId) m_nextSpeakerId = speakerId;
            }
         }

         System.Data.DataView destinationTable = this.GetDataView("DESTINATIONS");
         if (destinationTable != null)
         {
            foreach (System.Data.DataRowView destinationView in destinationTable)
            {
               decimal destinationId = (decimal)destinationView["CommonDstId"];
               string title = (string)destinationView["pName"];
               string codec = (string)destinationView["Codec"];
               string ipAddress = (string)destinationView["pAddress"];
               decimal port = (decimal)destinationView["Port"];
               m_destinationsViews.Add(destinationId, destinationView);

               Common destination = new Common(destinationId, title, codec, ipAddress, port);
               m_Destinations.Add(destinationId, destination);

               // Destination ids also raise m_nextSpeakerId, so that counter holds the maximum
               // over speakers and destinations together.
               if (destinationId > m_nextSpeakerId) m_nextSpeakerId = destinationId;
            }
         }

         // Info rows are applied only after all destinations exist; ReadCommonDstInfo skips ids
         // with no destination.
         System.Data.DataView destinationInfoTable = this.GetDataView("DESTINATIONS_INFO");
         if (destinationInfoTable != null)
         {
            foreach (System.Data.DataRowView destinationView in destinationInfoTable)
            {
               decimal destinationId = (decimal)destinationView["CommonDstId"];
               string state = (string) destinationView["State"];
               bool licence = (bool) destinationView["Flags_LICENCE"];
               this.ReadCommonDstInfo( destinationId, state, licence );
            }
         }

         // Speaker info rows are applied the same way, with unknown speaker ids skipped.
         System.Data.DataView speakersInfoTable = this.GetDataView("SPEAKERS_INFO");
         if (speakersInfoTable != null)
         {
            foreach (System.Data.DataRowView speakerView in speakersInfoTable)
            {
               decimal speakerId = (decimal)speakerView["SpeakerId"];
               string state = (string)speakerView["State"];
               string syncState = (string)speakerView["SdSyncState"];
               this.ReadSpeakerInfo( speakerId, state, syncState );
            }
         }

         System.Data.DataView detectedSpeakersTable = this.GetDataView("DETECTED_SPEAKERS");
         if (detectedSpeakersTable != null)
         {
            foreach (System.Data.DataRowView dSpeakerView in detectedSpeakersTable)
            {
               decimal speakerId = (decimal)dSpeakerView["SpeakerId"];
               decimal chanId = (decimal)dSpeakerView["ChanId"];

               if (m_Speakers.ContainsKey(speakerId))
               {
                  ((Speaker)m_Speakers[speakerId]).ChannelId = chanId;
               }
            }
         }

         // nejderive se musi vytvorit vsechny skupiny a spekry az pote se garefuji do stromu
         System.Data.DataView recTable = this.GetDataView( "RECS" );
         if ( recTable != null )
         {
            foreach (System.Data.DataRowView recView in recTable)
            {
               decimal recId = (decimal)recView[ "RecId" ];
               decimal groupId = (decimal)recView[ "GroupId" ];
               decimal id = (decimal)recView[ "Id" ];
               // Enum.Parse is case-sensitive here and throws for Type text that is not a member
               // name, which aborts the reload. Parsed types other than SPEAKER and COMMON_DST are
               // skipped.
               HierarchicalItem.Type type = (HierarchicalItem.Type)Enum.Parse( typeof(HierarchicalItem.Type), (string)recView["Type"] );

               if ( HierarchicalItem.Type.SPEAKER.Equals( type ) )
               {
                  // The row view is recorded even when the group or speaker is missing, so the row
                  // can still be moved or removed later. Only a link with both ends present and
                  // neither id equal to -1 enters the tree. A repeated (id, group) pair makes Add
                  // throw.
                  m_speakerRelationViews.Add( new Tuple<decimal, decimal>( id, groupId ), recView );

                  if ( groupId != -1 && id != -1 && m_Zones.ContainsKey( groupId ) 
                        && m_Speakers.ContainsKey( id ) )
                  {
                     m_Zones[ groupId ].AddChild( m_Speakers[ id ], true );
                  }

                  // m_nextRecId advances only for speaker and destination rows.
                  if (recId > m_nextRecId) m_nextRecId = recId;
               }
               else if ( HierarchicalItem.Type.COMMON_DST.Equals( type ) )
               {
                  m_destinationRelationViews.Add(new Tuple<decimal, decimal>(id, groupId), recView);

                  if ( groupId != -1 && id != -1 && m_Zones.ContainsKey( groupId ) 
                        && m_Destinations.ContainsKey( id ) )
                  {
                     m_Zones[ groupId ].AddChild( m_Destinations[ id ], true );
                  }

                  if (recId > m_nextRecId) m_nextRecId = recId;
               }
            }
         }

         // A zone whose ParentId is -1 or unknown goes under the root, so orphaned groups still
         // appear; every other zone is attached to its parent. Example: zone 1 with parent -1 and
         // zone 2 with parent 1 give root, then 1, then 2.
         foreach ( Zone zone in m_Zones.Values )
         {
            if ( zone.ParentId == -1 || !m_Zones.ContainsKey( zone.ParentId ) )
            {
               m_rootZone.AddChild( zone, true );
            }
            else
            {
               m_Zones[ zone.ParentId ].AddChild( zone, true );
            }
         }

         // The flat lists are refilled from the dictionaries after the tree is built.
         foreach ( Speaker speaker in m_Speakers.Values )
         {
            m_allSpeakers.Add( speaker );
         }

         foreach ( Common destination in m_Destinations.Values )
         {
            m_allDestinations.Add( destination );
         }

         // Fires after the tree and lists are complete, so handlers see only the new objects.
         this.OnSetSelectedSpeakers();
         return true;
      }

      /// <summary>
      /// Looks up the destination by id; for an unknown id it changes nothing and returns null.
      /// Only the exact strings in the switch change the state, and any other text, including null,
      /// leaves Idle. The licence flag is copied as given.
      /// </summary>
      private Common ReadCommonDstInfo( decimal commonDstId, string stateFromDB, bool isLicensed )
      {
         HierarchicalItem common;
         m_Destinations.TryGetValue( commonDstId, out common );
         Common speacificCommon = common as Common;

         if ( speacificCommon != null )
         {
            Common.CommonState commonState = Common.CommonState.Idle;
            switch ( stateFromDB )
            {
               case "IDLE":
                  commonState = Common.CommonState.Idle;
                  break;
               case "TRANSMITTING":
                  commonState = Common.CommonState.Transmitting;
                  break;
            }
            speacificCommon.IsLicensed = isLicensed;
            speacificCommon.State = commonState;
         }

         return speacificCommon;
      }

      /// <summary>
      /// Invokes the attached handler, if there is one, with this source as sender; with no
      /// subscriber it does nothing.
      /// </summary>
      protected void OnGetSelectedSpeakers()
      {
         if ( GetSelectedSpeakers != null )
            GetSelectedSpeakers( this, EventArgs.Empty );
      }

      protected void OnSetSelectedSpeakers()
      {
         if ( SetSelectedSpeakers != null )
            SetSelectedSpeakers( this, EventArgs.Empty );
      }

      /// <summary>
      /// Uses the same lookup as ReadCommonDstInfo and returns null for an unknown id. Both
      /// switches match exactly and case-sensitively; any text not listed, including null, leaves
      /// Idle. ReadDatabase uses the returned speaker to update sync progress.
      /// </summary>
      private Speaker ReadSpeakerInfo( decimal speakerId, string speakerState, string syncState )
      {
         HierarchicalItem speaker;
         m_Speakers.TryGetValue(speakerId, out speaker);
         Speaker speacificSpeaker = speaker as Speaker;

         if ( speacificSpeaker != null )
         {
            Speaker.SpeakerState toState = Speaker.SpeakerState.Idle;
            Speaker.SpeakerSyncState toSyncState = Speaker.SpeakerSyncState.Idle;

            switch ( speakerState )
            {
               case "Idle":
                  toState = Speaker.SpeakerState.Idle;
                  break;
               case "NOT_IN_DB":
                  toState = Speaker.SpeakerState.NotInDb;
                  break;
               case "LOGGED":
                  toState = Speaker.SpeakerState.Logged;
                  break;
               case "TRANSMITTING":
                  toState = Speaker.SpeakerState.Transmitting;
                  break;
            }

            switch ( syncState )
            {
               case "Idle":
                  toSyncState = Speaker.SpeakerSyncState.Idle;
                  break;
               case "CHANGED":
                  toSyncState = Speaker.SpeakerSyncState.Changed;
                  break;
               case "PENDING":
                  toSyncState = Speaker.SpeakerSyncState.Pending;
                  break;
               case "WAITING":
                  toSyncState = Speaker.SpeakerSyncState.Waiting;
                  break;
               case "PROCESSING":
                  toSyncState = Speaker.SpeakerSyncState.Processing;
                  break;
               case "COLLECTING":
                  toSyncState = Speaker.SpeakerSyncState.Collecting;
                  break;
               case "ERROR":
                  toSyncState = Speaker.SpeakerSyncState.Error;
                  break;
               case "DONE":
                  toSyncState = Speaker.SpeakerSyncState.Done;
                  break;
               case "BUSY":
                  toSyncState = Speaker.SpeakerSyncState.Busy;
                  break;
            }

            speacificSpeaker.State          = toState;
            speacificSpeaker.SyncState      = toSyncState;
         }

         return speacificSpeaker;
      }

		/// <summary>
		/// Pre-increments m_nextZoneId to give the zone its id and inserts a GROUPS row under that
		/// key. It then records the row view in m_zoneViews, so later edits and deletes of this
		/// zone can find it. The user-change counter brackets the whole call, so the resulting
		/// event causes no reload.
		/// </summary>
		public void AddZoneDb( Zone zone )
      {
         if ( m_dbChanges )
         {
            return;
         }
         m_userChanges++;

         base.Accessor.Begin(null);

         zone.Id = ++m_nextZoneId;
         base.Accessor.Insert( "ELLELIX_SRVT_GROUPS", zone.Id.ToString(),
                              new DbColFill( "pName", zone.Title ),
                              new DbColFill( "ParentGroupId", zone.ParentId ), 
                              new DbColFill( "Volume", zone.Volume ),
                              new DbColFill( "Flags_MUTE", zone.Muted ) );

         System.Data.DataView groupTable = this.GetDataView("GROUPS");
         // A linear scan that stops at the first row whose GroupId equals the new id; if no row
         // matches, m_zoneViews gets no entry.
         foreach (System.Data.DataRowView groupView in groupTable)
         {
            decimal groupId = (decimal)groupView["GroupId"];
            if ( zone.Id == groupId )
            {
               m_zoneViews.Add(groupId, groupView);
               break;
            }
         }

         base.Accessor.End();
         m_userChanges--;
		}

      /// <summary>
      /// Inserts a destination row holding only its name. Unlike AddZoneDb it assigns no id and
      /// records no row view in m_destinationsViews.
      /// </summary>
      public void AddDestinationToDb( string name )
      {
         if ( m_dbChanges )
         {
            return;
         }
         m_userChanges++;

         base.Accessor.Begin( null );

         base.Accessor.Insert( "ELLELIX_SRVT_COMMON_DSTS", "",
                              new DbColFill( "pName", name ) );

         base.Accessor.End();
         m_userChanges--;
      }

      /// <summary>
      /// Inserts a membership row for the speaker under the given group with the next rec id; with
      /// m_nextRecId at 12 the row gets RecId 13. The two ids are stored in fields before the
      /// insert, so AddSpeakerRelation, passed to Begin as its callback, can find the new row and
      /// record it in m_speakerRelationViews.
      /// </summary>
      public void AddSpeakerToZoneDb( Speaker speaker, decimal parentId )
      {
         if ( m_dbChanges )
         {
            return;
         }
         m_userChanges++;

         base.Accessor.Begin( this.AddSpeakerRelation );

         this.speakerLastId = speaker.Id;
         this.speakerLastParentId = parentId;
         base.Accessor.Insert( "ELLELIX_SRVT_GROUPS_RECS", (++m_nextRecId).ToString(),
                              new DbColFill("GroupId", parentId ), 
                              new DbColFill("Type", speaker.ItemType ),
                              new DbColFill("Id", speaker.Id ) );


         base.Accessor.End();
         m_userChanges--;

      }

      /// <summary>
      /// Find searches on the sort columns in their order, so Sort must be set to GroupId, Id
      /// first, and the key array lists the parent before the speaker, the reverse of the
      /// dictionary key. When Find returns -1, nothing is recorded. The Sort stays on the shared
      /// RECS view, and both fields are reset to -1.
      /// </summary>
      private void AddSpeakerRelation()
      {
         System.Data.DataView recTable = this.GetDataView( "RECS" );
         recTable.Sort = "GroupId, Id";
         int index = recTable.Find(new object[] {this.speakerLastParentId, this.speakerLastId});

         if ( index != -1 )
         {
            m_speakerRelationViews.Add( new Tuple<decimal, decimal>( this.speakerLastId, this.speakerLastParentId ), 
                                        recTable[index] );
         }

         this.speakerLastId = -1;
         this.speakerLastParentId = -1;
      }

      /// <summary>
      /// Works like AddSpeakerToZoneDb for destinations, using the commonLast fields and
      /// AddCommonRelation. It draws from the same m_nextRecId, so speaker and destination
      /// membership rows share one sequence.
      /// </summary>
      internal void AddCommonToZoneDb( Common common, decimal parentId )
      {
         if ( m_dbChanges )
         {
            return;
         }
         m_userChanges++;

         base.Accessor.Begin( this.AddCommonRelation );

         this.commonLastId = common.Id;
         this.commonLastParentId = parentId;
         base.Accessor.Insert( "ELLELIX_SRVT_GROUPS_RECS", ( ++m_nextRecId ).ToString(),
                              new DbColFill("GroupId", parentId ), 
                              new DbColFill("Type", common.ItemType ),
                              new DbColFill("Id", common.Id ) );


         base.Accessor.End();
         m_userChanges--;
      }

      /// <summary>
      /// The same lookup as AddSpeakerRelation, filling m_destinationRelationViews instead.
      /// </summary>
      private void AddCommonRelation()
      {
         System.Data.DataView recTable = this.GetDataView( "RECS" );
         recTable.Sort = "GroupId, Id";
         int index = recTable.Find(new object[] { this.commonLastParentId, this.commonLastId });

         if ( index != -1 )
         {
            m_destinationRelationViews.Add( new Tuple<decimal, decimal>( this.commonLastId, this.commonLastParentId ),
                                        recTable[index] );
         }

         this.commonLastId = -1;
         this.commonLastParentId = -1;
      }

      /// <summary>
      /// Opens an Accessor transaction for callers that group several writes. The lambda always
      /// hands Begin a delegate and calls del only when one was given. Callers pair it with
      /// EndDbChange, as every method here pairs Begin with End.
      /// </summary>
      public void BeginDbChange( WrapperVoidDel del = null )
      {
         base.Accessor.Begin( () =>
         {
            if ( del != null ) del();
         } );
      }

      public void EndDbChange()
      {
         base.Accessor.End();
      }

      /// <summary>
      /// Outside callers use these two to bracket a batch of writes so DbDataChanged drops its
      /// events. Each AddUserChanges needs a matching RemoveUserChanges, or every later event is
      /// ignored.
      /// </summary>
      public void RemoveUserChanges()
      {
         m_userChanges--;
      }

      public void AddUserChanges()
      {
         m_userChanges++;
      }

      /// <summary>
      /// Writes one column of the stored row view for the item of this type and id. An unknown id
      /// does nothing, and a type other than speaker, group or destination throws. The write goes
      /// through the DataRowView indexer, not the Accessor, and the counter is raised around it so
      /// the resulting event is dropped.
      /// </summary>
      public void ChangeItemDb( HierarchicalItem.Type type, decimal id, string column, object value )
      {
         if ( m_dbChanges )
         {
            return;
         }
         m_userChanges++;

         Dictionary<decimal, System.Data.DataRowView > dictionary;

         if ( type == HierarchicalItem.Type.SPEAKER )
         {
            dictionary = this.m_speakerViews;
         }
         else if (type == HierarchicalItem.Type.GROUP)
         {
            dictionary = this.m_zoneViews;
         }
         else if (type == HierarchicalItem.Type.COMMON_DST)
         {
            dictionary = this.m_destinationsViews;
         }
         else
         {
            throw new Exception("Item type not implemented");
         }

         System.Data.DataRowView view = null;
         dictionary.TryGetValue( id, out view );
         if ( view != null )
         {
            view[column] = value;
         }

         m_userChanges--;
      }

      public void ChangeSpkParentDb( decimal id, HierarchicalItem.Type itemType, decimal oldParentId, 
                                    HierarchicalItem parent )
      {
         // Its Id is read before the m_dbChanges check, so parent must be non-null even when the
         // method returns early.
         decimal parentId = parent.Id;
         if ( m_dbChanges )
         {
            return;
         }
         m_userChanges++;

         // Moves a membership row by rewriting its GroupId and re-keying its entry. Example:
         // speaker 5 moved from group 2 to group 3 removes key (5, 2) and adds (5, 3) for the same
         // row view, and Add throws if (5, 3) already exists. An unknown old pair changes nothing,
         // and other item types are ignored.
         if ( HierarchicalItem.Type.SPEAKER.Equals( itemType ) )
         {
            System.Data.DataRowView recView = null;
            m_speakerRelationViews.TryGetValue(new Tuple<decimal, decimal>(id, oldParentId), out recView);

            if (recView != null)
            {
               recView["GroupId"] = parentId;
               m_speakerRelationViews.Remove(new Tuple<decimal, decimal>(id, oldParentId));
               m_speakerRelationViews.Add(new Tuple<decimal, decimal>(id, parentId), recView);
            }
         }
         else if( HierarchicalItem.Type.COMMON_DST.Equals( itemType ) )
         {
            System.Data.DataRowView recView = null;
            m_destinationRelationViews.TryGetValue(new Tuple<decimal, decimal>(id, oldParentId), out recView);

            if (recView != null)
            {
               recView["GroupId"] = parentId;
               m_destinationRelationViews.Remove(new Tuple<decimal, decimal>(id, oldParentId));
               m_destinationRelationViews.Add(new Tuple<decimal, decimal>(id, parentId), recView);
            }
         }

         m_userChanges--;
      }

      /// <summary>
      /// Removes each item's own row and its session destination rows, one item at a time in list
      /// order.
      /// </summary>
      public void RemoveItemsDb( IList<HierarchicalItem> items )
      {
         if ( m_dbChanges )
         {
            return;
         }

         foreach ( HierarchicalItem item in items )
         {
            this.ExecRmItemDb( item );
         }
      }

      /// <summary>
      /// Wraps one item in a list so it goes through the same m_dbChanges check and delete path.
      /// </summary>
      public void RemoveItemDb( HierarchicalItem item )
      {
         IList<HierarchicalItem> items = new List<HierarchicalItem>();
         items.Add( item );
         this.RemoveItemsDb( items );
      }

      /// <summary>
      /// Chooses the row-view dictionary by item type, as ChangeItemDb does, and throws for any
      /// other type. The row is deleted only if it is neither detached nor already deleted, so
      /// removing an item twice does not delete its row again. The dictionary entry itself is kept.
      /// </summary>
      private void ExecRmItemDb( HierarchicalItem item )
      {
         Dictionary<decimal, System.Data.DataRowView > dictionary;

         if ( item.ItemType == HierarchicalItem.Type.SPEAKER )
         {
            dictionary = this.m_speakerViews;
         }
         else if (item.ItemType == HierarchicalItem.Type.GROUP)
         {
            dictionary = this.m_zoneViews;
         }
         else if (item.ItemType == HierarchicalItem.Type.COMMON_DST)
         {
            dictionary = this.m_destinationsViews;
         }
         else
         {
            throw new Exception("Item type not implemented");
         }

         System.Data.DataRowView view = null;
         dictionary.TryGetValue( item.Id, out view );
         if ( view != null )
         {
            if ( view.Row.RowState != System.Data.DataRowState.Detached 
                  && view.Row.RowState != System.Data.DataRowState.Deleted )
            {
               base.Accessor.Delete( view.Row );
            }
         }

         // Every session destination row whose Id equals the item's id and whose Type text maps to
         // the same item type is then deleted. The type check keeps rows that belong to a
         // different kind of item with the same numeric id.
         System.Data.DataView sessionDstsTable = this.GetDataView( "SESSIONS_DESTS" );
         if ( sessionDstsTable != null )
         {
            foreach ( System.Data.DataRowView sessDestView in sessionDstsTable )
            {
               decimal id = (decimal)sessDestView["Id"];
               string type = (string)sessDestView["Type"];

               if ( id == item.Id )
               {
                  // Texts other than the three listed stay UNKNOWN and never match, because an
                  // item of UNKNOWN type has already thrown above.
                  HierarchicalItem.Type outType = HierarchicalItem.Type.UNKNOWN;
                  if ( type == "SPEAKER" )
                  {
                     outType = HierarchicalItem.Type.SPEAKER;
                  }
                  if ( type == "GROUP" )
                  {
                     outType = HierarchicalItem.Type.GROUP;
                  }
                  if ( type == "COMMON_DST" )
                  {
                     outType = HierarchicalItem.Type.COMMON_DST;
                  }

                  if ( outType == item.ItemType )
                  {
                     base.Accessor.Delete( sessDestView.Row );
                  }
               }
            }
         }
      }

      /// <summary>
      /// Scans every membership row and deletes each one that links this speaker id to this group,
      /// also dropping the matching entry from m_speakerRelationViews.
      /// </summary>
      public void RemoveSpeakerFromZone( Speaker speaker, decimal parentId )
      {
         if ( m_dbChanges )
         {
            return;
         }

         System.Data.DataView recTable = this.GetDataView( "RECS" );
         if ( recTable != null )
         {
            foreach (System.Data.DataRowView recView in recTable)
            {
               decimal recId = (decimal)recView[ "RecId" ];
               decimal groupId = (decimal)recView[ "GroupId" ];
               decimal id = (decimal)recView[ "Id" ];

               if ( speaker.Id == id && parentId == groupId )
               {
                  m_speakerRelationViews.Remove( new Tuple<decimal, decimal>( speaker.Id, parentId ) );
                  base.Accessor.Delete( recView.Row );
               }
            }
         }
      }

      /// <summary>
      /// Works like RemoveSpeakerFromZone for destinations, dropping entries from
      /// m_destinationRelationViews.
      /// </summary>
      public void RemoveCommonFromZone(Common common, decimal parentId)
      {
         if (m_dbChanges)
         {
            return;
         }

         System.Data.DataView recTable = this.GetDataView("RECS");
         if (recTable != null)
         {
            foreach (System.Data.DataRowView recView in recTable)
            {
               decimal recId = (decimal)recView["RecId"];
               decimal groupId = (decimal)recView["GroupId"];
               decimal id = (decimal)recView["Id"];

               if (common.Id == id && parentId == groupId)
               {
                  m_destinationRelationViews.Remove(new Tuple<decimal, decimal>(common.Id, parentId));
                  base.Accessor.Delete(recView.Row);
               }
            }
         }
      }

      /// <summary>
      /// Overrides the base exit hook; this source does nothing on exit.
      /// </summary>
      protected override void Exit()
      {
      }
   }
}
