/*
 * Builds and maintains the speaker tree shown in a SpeakersTreeWPF. Init registers seven data
 * views and binds the tree to a root group. A DbDataChanged call with no event runs Initialize,
 * which links group rows into a hierarchy, indexes speaker, common-destination and HTTP rows by
 * id, and turns each group record into a leaf under its group. Later insert events on the two info
 * tables push new State values into the matching leaves through a breadth-first walk from the
 * root.
 */
namespace ZaldeDex.Speakers.Source
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Wrapper;
    using ZaldeDex.Common;

    public class SpeakersTreeSource : DbWpfCommonSource
	{
		#region Public members
		#region Parameters
		public const string ParameterSpeakers = "Speakers";
        public const string ParameterSpeakersInfo = "SpeakersInfo";
		public const string ParameterGroups = "Groups";
		public const string ParameterGroupsRecs = "GroupsRecs";
		/// <summary>
		/// This constant is also the record Type value for common destinations and the Type string
		/// that SetDestinationState compares against.
		/// </summary>
		public const string ParameterDestinations = "COMMON_DST";
        public const string ParameterHttps = "HTTP_DST";
        public const string ParameterDestinationsInfo = "COMMON_DST_INFO";
        #endregion

        public SpeakersTreeSource(DbWpfView view)
			: base(view)
		{
		}

		public void Init(SpeakersTreeWPF rtvSpeakers, int spksPar, int spksInfoPar, int spksGroupPar, int spksRecsPar, int destPar, int httpPar, int destInfoPar)
		{
			base.Init();
			m_rtvSpeakers = rtvSpeakers;

            AddDataView(spksPar, ParameterSpeakers, true, new DbAssignColumn("SpeakerId", typeof(decimal)), new DbAssignColumn("pName", typeof(string)));
            AddDataView(spksInfoPar, ParameterSpeakersInfo, true, new DbAssignColumn("SpeakerId", typeof(decimal)), new DbAssignColumn("State", typeof(string)), new DbAssignColumn("SessionId", typeof(decimal)));
			AddDataView(spksGroupPar, ParameterGroups, true, new DbAssignColumn("ParentGroupId", typeof(decimal)), new DbAssignColumn("pName", typeof(string)), new DbAssignColumn("GroupId", typeof(decimal)));
			AddDataView(spksRecsPar, ParameterGroupsRecs, true, new DbAssignColumn("RecId", typeof(decimal)), new DbAssignColumn("GroupId", typeof(decimal)), new DbAssignColumn("Type", typeof(string)), new DbAssignColumn("Id", typeof(decimal)));
			AddDataView(destPar, ParameterDestinations, true, new DbAssignColumn("CommonDstId", typeof(decimal)), new DbAssignColumn("pName", typeof(string)));
            AddDataView(httpPar, ParameterHttps, true, new DbAssignColumn("HttpDestId", typeof(decimal)), new DbAssignColumn("pName", typeof(string)));
			AddDataView( destInfoPar, ParameterDestinationsInfo, true, new DbAssignColumn("CommonDstId", typeof(decimal)), new DbAssignColumn("State", typeof(string)));
            // The root group has no rows, so its Id is NoId. Its Items hold the top-level groups
            // that Initialize adds.
            rtvSpeakers.DataContext = m_rootGroup;
		}

        public event EventHandler SetDataFinished;
		#endregion

		#region Private

        
		private bool m_firstInitialization = true;

        /// <summary>
        /// The field is static, so the column-index enums are filled once per process, from the
        /// tables of whichever instance initializes first.
        /// </summary>
        private static bool s_indicesFilled;
		/// <summary>
		/// Maps a group id to its node, including placeholders for parents whose rows have not been
		/// read yet.
		/// </summary>
		private Dictionary<decimal, GroupTreeViewItem> zoneDictionary;
		private Dictionary<decimal, DataRow> spkDictionary;
		private Dictionary<decimal, DataRow> destDictionary;
        private Dictionary<decimal, DataRow> httpDictionary;
		/// <summary>
		/// Keyed by the target id from the record row, not by RecId. A target placed in several
		/// groups keeps only its last item here, while every item stays in the tree.
		/// </summary>
		private Dictionary<decimal, BasicSpeakerTreeViewItem> recDictionary;

        private GroupTreeViewItem m_rootGroup = new GroupTreeViewItem(null);
		private SpeakersTreeWPF m_rtvSpeakers;
        
		private void Initialize()
		{
			var dvSpks = GetDataView( ParameterSpeakers );
            var dvSpks2 = GetDataView(ParameterSpeakersInfo);
			var dvGroups = GetDataView( ParameterGroups );
			var dvRecords = GetDataView( ParameterGroupsRecs );
            var dvDests = GetDataView(ParameterDestinations);
            var dv_CDST_INFO = GetDataView(ParameterDestinationsInfo);
            var dvHttps = GetDataView(ParameterHttps);
			Accessor.GetEnumByName( "ELLELIX_SES_SESSION_DEST_TYPE" );

            if (!s_indicesFilled)
            {                
                IndicesFiller.Fill(dvSpks.Table, typeof(SIndices));
                IndicesFiller.Fill(dvSpks2.Table, typeof(SIIndices));
                IndicesFiller.Fill(dvGroups.Table, typeof(SGIndices));
                IndicesFiller.Fill(dvRecords.Table, typeof(SRIndices));

                s_indicesFilled = true;
            }

            // Every run after the first saves the tree's configuration before rebuilding, and
            // LoadConfiguration at the end restores it.
            if (!m_firstInitialization)
			{
				m_rtvSpeakers.SaveConfiguration();
			}
			m_firstInitialization = false;

			// Each dictionary below is built only while it is null, and none is reset here. So
			// groups, target rows and records are read on the first run only; later runs rebuild
			// the two info lookups, save and reload the configuration, and raise SetDataFinished.
			if( zoneDictionary==null )
			{
				zoneDictionary = new Dictionary<decimal,GroupTreeViewItem>( dvGroups.Count );
				foreach( DataRowView drv in dvGroups )
				{
					var name = drv[(int)SGIndices.pName];
					var id = (decimal)drv[(int)SGIndices.GroupId];
					var parentId = (decimal)drv[(int)SGIndices.ParentGroupId];

					// A group that lists itself as parent is rewritten in the row to have no
					// parent, so it becomes a top-level group rather than its own child.
					if( id==parentId )
					{
						drv[(int)SGIndices.ParentGroupId] = parentId = BasicSpeakerTreeViewItem.NoId;
					}

					GroupTreeViewItem parentItem = null;
					// Parents may arrive after their children. If group 5 with parent 2 is read
					// before group 2, a placeholder for 2 is created and 5 is added to it. When
					// the row for 2 arrives, the placeholder's Rows are filled and 2 is attached
					// to its own parent or the root. A parent id that never gets a row stays a
					// placeholder outside any Items collection.
					if( parentId!=BasicSpeakerTreeViewItem.NoId && !zoneDictionary.TryGetValue( parentId, out parentItem ) )
					{
						parentItem = new GroupTreeViewItem(null);
						zoneDictionary[parentId] = parentItem;
					}

					GroupTreeViewItem item = null;
                    // Slots 0 and 1 both hold the group row and slot 2 stays empty;
                    // GroupTreeViewItem reads slot 0.
                    var rows = new[] { drv.Row, drv.Row, null};
					if( !zoneDictionary.TryGetValue( id, out item ) )
					{
						item = new GroupTreeViewItem( rows );
						zoneDictionary[id] = item;
					}
					else
					{
						item.Rows = rows;
					}

					if( parentItem!=null )
					{
                        parentItem.Items.Add( item );
					}
					else
					{
						m_rootGroup.Items.Add( item );
					}
				}
			}

            // Speaker info rows keyed by SpeakerId; with duplicate ids, the last row wins. The
            // record loop reads State from here.
            var dictionary = new Dictionary<decimal, DataRow>(dvSpks2.Count);
            foreach( DataRowView drv in dvSpks2 )
            {
                dictionary[(decimal)drv[(int)SIIndices.SpeakerId]] = drv.Row;
            }

			if( spkDictionary==null )
			{
				// Maps SpeakerId to its speaker row so the record loop can find it.
				spkDictionary = new Dictionary<decimal,DataRow>( dvSpks.Count );
				foreach( DataRowView drv in dvSpks )
				{
					var id = (decimal)drv[(int)SIndices.SpeakerId];
                    var rows = new[] { (DataRow)null, (DataRow)null, drv.Row };
                    var item = new SpeakerTreeViewItem(rows);
                    
                    DataRow drv2;
                    if( dictionary.TryGetValue( id, out drv2 ) )
                    {
                        item.State = drv2.GetString( (int)SIIndices.State );
                    }
                    
                    spkDictionary[id] = drv.Row;
				}
			}

            // The same kind of lookup for common-destination info, read by column name rather than
            // by an index enum.
            var dictionary2 = new Dictionary<decimal, DataRow>(dv_CDST_INFO.Count);
            foreach (DataRowView drv in dv_CDST_INFO)
            {
                dictionary2[(decimal)drv["CommonDstId"]] = drv.Row;
            }

            if (destDictionary == null)
            {
                destDictionary = new Dictionary<decimal, DataRow>(dvDests.Count);
                foreach (DataRowView drv in dvDests)
                {
                    var id = (decimal)drv["CommonDstId"];
                    var rows = new[] { (DataRow)null, (DataRow)null, drv.Row };
                    var item = new CommonTreeViewItem(rows);

                    DataRow drv2;
                    if (dictionary2.TryGetValue(id, out drv2))
                    {
                        item.State = drv2.GetString("State");
                    }

                    destDictionary[id] = drv.Row;
                }
            }

            if (httpDictionary == null)
            {
                httpDictionary = new Dictionary<decimal, DataRow>(dvHttps.Count);
                foreach (DataRowView drv in dvHttps)
                {
                    var id = (decimal)drv["HttpDestId"];
                    var rows = new[] { (DataRow)null, (DataRow)null, drv.Row };
                    new HttpTreeViewItem(rows);
                    httpDictionary[id] = drv.Row;
                }
            }
			
			if( recDictionary==null )
			{
				recDictionary = new Dictionary<decimal,BasicSpeakerTreeViewItem>( dvRecords.Count );
				foreach( DataRowView drv in dvRecords )
				{
					var id = (decimal)drv[(int)SRIndices.Id];
					var groupId = (decimal)drv[(int)SRIndices.GroupId];
					var type = drv[(int)SRIndices.Type] as string;

					// Record types are compared upper-cased, so matching ignores case. Types other
					// than SPEAKER, COMMON_DST and HTTP are skipped.
					if( type.ToUpper()=="SPEAKER" )
					{
						GroupTreeViewItem parentItem;
						// A record whose group or target row is unknown is skipped without error.
						if( !zoneDictionary.TryGetValue( groupId, out parentItem ) )
						{
							continue;
						}
						DataRow spkRow;
						if( !spkDictionary.TryGetValue( id, out spkRow ) )
						{
							continue;
						}
						// Leaf slots: 0 holds the record row, 1 the parent group row, and 2 the
						// speaker row whose name and id the node shows.
						var rows = new[] { drv.Row, parentItem.Rows[0], spkRow };
						var item = new SpeakerTreeViewItem(rows);

						DataRow drv2;
						if( dictionary.TryGetValue( id, out drv2 ) )
						{
							item.State = drv2.GetString( (int)SIIndices.State );
						}

						recDictionary[id] = item;
						parentItem.Items.Add( item );
					}
                    else if (type.ToUpper() == SpeakersTreeSource.ParameterDestinations.ToUpper())
                    {
                        GroupTreeViewItem parentItem;
                        if (!zoneDictionary.TryGetValue(groupId, out parentItem))
                        {
                            continue;
                        }
                        DataRow spkRow;
                        if (!destDictionary.TryGetValue(id, out spkRow))
                        {
                            continue;
                        }
                        var rows = new[] { drv.Row, parentItem.Rows[0], spkRow };
                        var item = new CommonTreeViewItem(rows);

                        DataRow drv2;
                        if (dictionary2.TryGetValue(id, out drv2))
                        {
                            item.State = drv2.GetString("State");
                        }

                        recDictionary[id] = item;
                        parentItem.Items.Add(item);
                    }
                    else if (type.ToUpper() == "HTTP")
                    {
                        GroupTreeViewItem parentItem;
                        if (!zoneDictionary.TryGetValue(groupId, out parentItem))
                        {
                            continue;
                        }
                        DataRow httpRow;
                        if (!httpDictionary.TryGetValue(id, out httpRow))
                        {
                            continue;
                        }
                        // HTTP leaves are given no State here.
                        var rows = new[] { drv.Row, parentItem.Rows[0], httpRow };
                        var item = new HttpTreeViewItem(rows);

                        recDictionary[id] = item;
                        parentItem.Items.Add(item);
                    }
				}
			}

            m_rtvSpeakers.LoadConfiguration();
            // Raised with null arguments after every run, including runs that rebuild nothing.
            if(SetDataFinished!=null)
                SetDataFinished(this, null);
		}

        /// <summary>
        /// Breadth-first walk from the root that updates every speaker leaf with this id, so a
        /// speaker placed in several groups changes in all of them. Returns whether any leaf
        /// matched. Groups never match because their Type is GROUP.
        /// </summary>
        private bool SetStateOfSpeaker(decimal speakerId, string state)
        {
            bool result = false;
            Queue<BasicSpeakerTreeViewItem> q = new Queue<BasicSpeakerTreeViewItem>();
            q.Enqueue(m_rootGroup);

            while (q.Count > 0)
            {
                BasicSpeakerTreeViewItem item = q.Dequeue();
                if (item.IsGroup)
                {
                    foreach (BasicSpeakerTreeViewItem child in (item as GroupTreeViewItem).Items)
                    {
                        q.Enqueue(child);
                    }
                }

                if(item.Id==speakerId && item.Type.ToUpper()== "SPEAKER")
                {
                    item.State = state;
                    result = true;
                }
            }

            return result;
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            // A null event means a full load. Initialize must run before any insert event, because
            // insert handling reads the SIIndices positions that Initialize fills.
            if (e == null)
            {
                Initialize();
            }
            else
            {
                // Only inserts into the two info tables, matched by table name, are handled. Other
                // events and tables are ignored, and the boolean results of the updates are
                // discarded.
                if (e.m_Type == SetDataEventType.INSERT && e.m_Row.Table.TableName == "ELLELIX_SRVT_SPEAKERS_INFO")
                {
                    SetStateOfSpeaker(e.m_Row.GetDecimal((int)SIIndices.SpeakerId),e.m_Row.GetString((int)SIIndices.State));
                }

                if (e.m_Type == SetDataEventType.INSERT && e.m_Row.Table.TableName == "ELLELIX_SRVT_COMMON_DSTS_INFO")
                {
                    SetDestinationState(e.m_Row.GetDecimal("CommonDstId"), e.m_Row.GetString("State"));
                }
            }
        }

        private bool SetDestinationState(decimal commonDstId, string state)
        {
            bool result = false;
            Queue<BasicSpeakerTreeViewItem> q = new Queue<BasicSpeakerTreeViewItem>();
            q.Enqueue(m_rootGroup);

            while (q.Count > 0)
            {
                BasicSpeakerTreeViewItem item = q.Dequeue();
                if (item.IsGroup)
                {
                    foreach (BasicSpeakerTreeViewItem child in (item as GroupTreeViewItem).Items)
                    {
                        q.Enqueue(child);
                    }
                }

                // Comparing the upper-cased Type to COMMON_DST limits updates to
                // CommonTreeViewItem leaves; speaker and HTTP leaves with the same id are left
                // alone.
                if (item.Id == commonDstId && item.Type.ToUpper() == ParameterDestinations)
                {
                    item.State = state;
                    result = true;
                }
            }

            return result;
        }

		protected override void Exit()
		{

		}
		#endregion

	}
}
