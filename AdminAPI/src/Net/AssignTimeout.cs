using System.Data;
using Wrapper;

namespace AdminAPI.Net
{
	public class AssignTimeout : DbAssignCommon
	{
		private int m_Par;

		public AssignTimeout(DbBasicView view, int par) : base(view)
		{
			this.m_Par = base.AddPar(par, true, new DbAssignColumn[]
			{
				new DbAssignColumn("Timed", typeof(bool))
			});
		}

		public override void SetData(SetDataEvent e)
		{
			DataView par = base.GetPar(this.m_Par);
			if (par != null)
			{
				DataRow dataRow = null;
				foreach (DataRow dataRow2 in par.Table.Select())
				{
					dataRow = dataRow2;
					// An unticked Timed row always gets PollTout 0. A ticked row still at 0 gets
					// 2500. A row is written only when it changes: each write comes back here.
					if (!(bool)dataRow["Timed"] && (decimal)dataRow["PollTout"] != 0m)
					{
						dataRow["PollTout"] = 0m;
						dataRow.EndEdit();
					}
					else if ((bool)dataRow["Timed"] && (decimal)dataRow["PollTout"] == 0m)
					{
						dataRow["PollTout"] = 2500m;
						dataRow.EndEdit();
					}
				}
			}
		}
	}
}
