using System.Data;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Net.Msgb
{
	/// <summary>
	/// The message-broker channels (MSGBT_CHANNELS: Port, Auth, Timed, PollTout), read whole and
	/// ordered by port.
	/// </summary>
	public class NetSvcMsgbPar : DbNeededPar
	{
		public const string Table = "MSGBT_CHANNELS";

		public NetSvcMsgbPar(DbBasicView view)
			: base(view)
		{
			AddTab(Table, new string[] { "Port", "Auth", "Timed", "PollTout" });
		}

		protected override void CacheData()
		{
			Begin(new WrapperVoidDel(CacheDataDone));
			ReadRows(Table, "");
			End();
		}

		protected override void SetDataView()
		{
			DataTable table = GetTable(Table);
			m_DataView = table == null ? null : new DataView(table, "", "Port", DataViewRowState.CurrentRows);
		}
	}

	/// <summary>
	/// The poll timeout columns of the channel grid: whether the channel is polled (Timed) and
	/// the timeout in ms (PollTout), which only a polled channel may edit.
	/// </summary>
	public class Timeout
	{
		private DbAssignFastDataGrid m_Grid;

		public Timeout(DbAssignFastDataGrid grid)
		{
			m_Grid = grid;
		}

		public void AddToFastDataGrid(int position)
		{
			FastDataGridCheck timed = new FastDataGridCheck();
			timed.HeaderText = "MSGB_TIMED";
			timed.ColumnName = "Timed";
			timed.Width = 80;
			timed.Alignment = FastDataGridAlignment.Center;
			m_Grid.m_Grid.Items.Insert(position, timed);
			TimeoutNumber tout = new TimeoutNumber();
			tout.HeaderText = "MSGB_POLL_TIMEOUT";
			tout.ColumnName = "PollTout";
			tout.Width = 120;
			m_Grid.m_Grid.Items.Insert(position + 1, tout);
		}

		/// <summary>Timeout cell: empty and not editable while the channel is not polled.</summary>
		private class TimeoutNumber : FastDataGridNumber
		{
			public override string Get(DataRow row, bool edit)
			{
				if (!IsTimed(row))
				{
					return "";
				}
				return base.Get(row, edit);
			}

			public override bool BeginEdit(DataRow row)
			{
				return IsTimed(row) && base.BeginEdit(row);
			}

			private static bool IsTimed(DataRow row)
			{
				return row.Table.Columns.Contains("Timed") && row["Timed"] is bool && (bool)row["Timed"];
			}
		}
	}
}
