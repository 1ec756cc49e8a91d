/*
 * Marks which nodes of the speaker tree belong to a session. Init registers the destinations data
 * view. On each data change, DbDataChanged turns the view's rows into SessionDestination objects
 * keyed by a hash. SetNodes then walks the tree recursively and sets AssignedToSession on each
 * node whose hash is found.
 */
namespace ZaldeDex.Speakers.Source
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using System.Data;
	using Telerik.Windows.Controls;
	using Wrapper;
    using ZaldeDex.Sessions;

	public class SessionDestinationsSource : DbWpfCommonSource
	{
		#region Public members
		#region Parameters
		public const string ParameterDestinations = "Destinations";
		#endregion

		public SessionDestinationsSource( DbWpfView view, RadTreeView tvSpeakers )
            : base( view )
		{
			m_tvSpeakers = tvSpeakers;
		}

		public void Init( int sessionDestinations )
		{
			base.Init();
			AddDataView( sessionDestinations, ParameterDestinations, true, new DbAssignColumn( "SessionId", typeof( decimal ) ),
				new DbAssignColumn( "Id", typeof( decimal ) ), new DbAssignColumn( "Type", typeof( string ) ) );
		}
		#endregion

		#region Private members

		private RadTreeView m_tvSpeakers;

		private void SetNodes( IEnumerable nodes,  Dictionary<int, SessionDestination> destinations )
		{
            foreach( var n in nodes )
            {
                var node = n as BasicSpeakerTreeViewItem;
				// A group placeholder with an empty slot 0 keeps its flag unchanged, but its
				// children are still visited below.
				if( !node.IsGroup || node.Rows[0]!=null )
				{
					// Groups map to GROUP and leaves whose Type is SPEAKER map to SPEAKER. Any
					// other leaf, including one reporting HTTP, is looked up as COMMON_DST.
					var destType = node.IsGroup ? SessionDestinationType.GROUP : node.Type == "SPEAKER" ? SessionDestinationType.SPEAKER : SessionDestinationType.COMMON_DST;
					// The key the static overload computes from the node's Id and type must equal
					// the one the instance method gives for a matching destination row.
					int hash = SessionDestination.GetSessionInvariantHashCode( node.Id, destType );
					SessionDestination dest;
					node.AssignedToSession = destinations.TryGetValue( hash, out dest );
				}

				if( node.IsGroup )
				{
                    var group = node as GroupTreeViewItem;
					SetNodes( group.Items, destinations );
				}
			}
		}

		public override void DbDataChanged( SetDataEvent e )
		{
			var v = GetDataView( ParameterDestinations );
            if ( m_tvSpeakers.Items.Count == 0 || v == null)
            {
                return;
            }

			var destinations = new Dictionary<int,SessionDestination>( v.Count );
			// Column positions are looked up by name, so the view's column order does not matter
			// here.
			int iSession = v.Table.Columns.IndexOf( "SessionId" );
			int iDest = v.Table.Columns.IndexOf( "DestId" );
            int iId = v.Table.Columns.IndexOf("Id");
			int iType = v.Table.Columns.IndexOf( "Type" );
			foreach( DataRowView drv in v )
			{
				var dr = drv.Row;
				var dest = new SessionDestination( dr.GetDecimal( iSession ), dr.GetDecimal( iId ), dr.GetDecimal( iDest ), dr.GetString( iType ) );
				// Rows that produce the same hash overwrite each other, so the last row read is
				// kept.
				destinations[dest.GetSessionInvariantHashCode()] = dest;
			}
            
			SetNodes( m_tvSpeakers.Items, destinations );
		}

		#endregion

		protected override void Exit()
		{

		}
	}
}
