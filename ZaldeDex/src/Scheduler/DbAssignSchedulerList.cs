/*
 * Fills a ListView with scheduled tasks joined to their scheduler rows, and publishes the chosen
 * task to the view's provided parameters. SetData reads the two parameter views, indexes scheduler
 * rows by SequenceId, then adds one item per task whose Reference matches a scheduler. Selection
 * changes write TaskId, SchedulerId and Sched between ProvidedUpdateBegin and ProvidedUpdateEnd.
 * The selection handler relies on the dictionary that SetData builds, so SetData has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Windows;

using CommonUtils;
using Utils = ZaldeDex.Common.Utils;

using ZaldeDex.Common;
using Wrapper;

namespace ZaldeDex.Scheduler
{
	public class DbAssignSchedulerList : DbAssignCommon
	{
		private ListView m_list;
		private ContextMenuStrip m_contextMenuStrip;

		private int m_schedTaskPar;
		private int m_schedPar;

		private bool m_listAllEvents;
		public bool ListAllEvents
		{
			get { return m_listAllEvents; }
			set
			{ 
				// Setting the flag rebuilds the list at once, and the null argument makes SetData
				// focus the list and select its first item.
				m_listAllEvents = value;
				SetData(null);
			}
		}
		internal DataRow selectedSchedulerRow;

		public event EventHandler SetDataOccured;

		// So the IndicesFiller will be just called once
		private static bool indicesNotFiled = true;
		/// <summary>
		/// Rebuilt on each SetData call; the selection handler uses it to find a task's scheduler.
		/// </summary>
		private Dictionary<decimal, DataRow> schedDict;

		public DbAssignSchedulerList( DbBasicView view, 
			ListView list, 
			ContextMenuStrip contextMenuStrip, 
			bool listAllEvents,
			int schedTaskPar,
			int schedPar )
			: base( view )
		{
			m_list = list;
			if ( m_list == null )
			{
				throw new ArgumentNullException( "Argument 'list' is null" );
			}
			m_list.SelectedIndexChanged += m_list_SelectedIndexChanged;

			m_listAllEvents = listAllEvents;

			m_contextMenuStrip = contextMenuStrip;
			m_list.ContextMenuStrip = contextMenuStrip;

			m_schedTaskPar = AddPar( schedTaskPar, false, new DbAssignColumn[]
			{ 
				new DbAssignColumn( "Id", typeof( decimal ) ),
				new DbAssignColumn( "Type", typeof( string ) ),
				new DbAssignColumn( "Name", typeof( string ) ),
				new DbAssignColumn( "Reference", typeof( decimal ) ),
				new DbAssignColumn( "Sched", typeof( string ) ),
				new DbAssignColumn( "Hour", typeof( decimal ) ),
				new DbAssignColumn( "Min", typeof( decimal ) ),
				new DbAssignColumn( "Year", typeof( decimal ) ),
				new DbAssignColumn( "Month", typeof( decimal ) ),
				new DbAssignColumn( "Day", typeof( decimal ) )
			} );

			m_schedPar = AddPar( schedPar, true, new DbAssignColumn[]
			{ 
				new DbAssignColumn( "SequenceId", typeof( decimal ) ),
				new DbAssignColumn( "pName", typeof( string ) )
			} );
		}

		void m_list_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ( m_list.SelectedIndices.Count > 0 )
			{
				// Only the first selected item counts, and its Tag is the task row that SetData
				// attached.
				DataRow r = m_list.Items[ m_list.SelectedIndices[ 0 ] ].Tag as DataRow;

				DataRow schedRow;
				decimal schedId = (decimal)r[ SCHTIndices.Reference ];
				// With no matching scheduler, selectedSchedulerRow keeps its previous value while
				// the provided parameters are still updated.
				if ( schedDict.TryGetValue( schedId, out schedRow ) )
				{
					selectedSchedulerRow = schedRow;
				}

				m_View.ProvidedUpdateBegin();
				m_View.SetProvidedPar( "TaskId", (decimal)r[ SCHTIndices.Id ] );

				SchedHow how;
				// Sched text that is not a SchedHow name falls back to NONE.
				if ( !Enum.TryParse( (string)r[ SCHTIndices.Sched ], out how ) )
				{
					how = SchedHow.NONE;
				}

				m_View.SetProvidedPar( "SchedulerId", schedId );
				m_View.SetProvidedPar( "Sched", how );

				m_View.ProvidedUpdateEnd();
			}
			else
			{
				UnselectEvent();
			}
		}

		public void UnselectEvent()
		{
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar( "TaskId", decimal.MinusOne );
			m_View.SetProvidedPar( "Sched", SchedHow.NONE );
			m_View.SetProvidedPar( "SchedulerId", (decimal)-1 );

			selectedSchedulerRow = null;

			m_View.ProvidedUpdateEnd();
		}

		public override void SetData( SetDataEvent e )
		{
			DataView schedTasks = GetPar( m_schedTaskPar );
			DataView scheds     = GetPar( m_schedPar );
			
			decimal[] taskIds = (decimal[])m_View.GetProvidedPar( "TaskIds" );

			if ( indicesNotFiled )
			{
				IndicesFiller.Fill<SCHIndices>( scheds.Table );
				IndicesFiller.Fill<SCHTIndices>( schedTasks.Table );
				indicesNotFiled = false;
			}

			DataRowVersion version = DataRowVersion.Default;

			m_list.Items.Clear();
			// On a duplicate SequenceId the later row overwrites the earlier one.
			schedDict = new Dictionary<decimal,DataRow>( scheds.Count );
			foreach ( DataRowView s in scheds )
			{
				schedDict[(decimal)s[SCHIndices.SequenceId]] = s.Row;
			}

			foreach ( DataRowView tasks in schedTasks )
			{
				DataRow taskRow = tasks.Row;

				DataRow schedRow = null;
				int nameIndex = SCHIndices.pName;

				decimal taskId = (decimal)taskRow[SCHTIndices.Id]; 
				if ( schedDict.TryGetValue( (decimal)taskRow[ SCHTIndices.Reference ], out schedRow ) )
				{
					string name = Utils.GetValueFromDBObject<string>( schedRow[nameIndex, version],
						National.GetText( "COMMON_UNTITLED" ) );

					// In all-events mode every task with a scheduler is listed, and TaskIds is
					// ignored.
					if ( m_listAllEvents )
					{
						m_list.Items.Add( name ).Tag = taskRow;
					}
					else if ( taskIds != null )
					{
						foreach ( decimal id in taskIds )
						{
							if ( id == taskId )
							{
								m_list.Items.Add( name ).Tag = taskRow;
								break;
							}
						}
					}
				}
			}

			// Only TaskId and the selected scheduler row are reset here; SchedulerId and Sched
			// keep their last values.
			if ( taskIds == null || taskIds.Length == 0 )
			{
				m_View.ProvidedUpdateBegin();
				m_View.SetProvidedPar( "TaskId", decimal.MinusOne );
				selectedSchedulerRow = null;
				m_View.ProvidedUpdateEnd();
			}

			// A null event, which the ListAllEvents setter passes, also selects the first item
			// when nothing is selected, which fires the selection handler.
			if ( e == null )
			{
				m_list.Focus();
				if ( m_list.Items.Count > 0 && m_list.SelectedIndices.Count == 0 )
				{
					m_list.Items[0].Selected = true;
				}
			}

			// Listeners receive the same event argument, which may be null.
			if ( SetDataOccured != null )
			{
				SetDataOccured( this, e );
			}
		}
	}
}
