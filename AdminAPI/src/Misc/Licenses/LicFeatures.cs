using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.Licenses
{
	/// <summary>
	/// The features the loaded licences grant, as the PBX reports them (LIC_FEATURES rows: Id_Type,
	/// Qty, RequestedQty). Read only: the PBX decides what is licensed, this view only shows it.
	/// </summary>
	public class LicFeatures : DbBasicView
	{
		private FastDataGrid m_Grid;

		public LicFeatures()
		{
			m_Grid = new FastDataGrid();
			m_Grid.Dock = DockStyle.Fill;
			Controls.Add(m_Grid);
		}

		public override void Init()
		{
			int par = AddNeededPar("LIC_FEATURES", "", "Id_Type,Qty,RequestedQty", "", "Id_Type");
			DbAssignFastDataGrid grid = Assign(m_Grid, null, par);
			grid.m_Grid.Items.Add(Column("LIC_FEATURE_TYPE", "Id_Type", 200));
			grid.m_Grid.Items.Add(Column("LIC_FEATURE_QTY", "Qty", 100));
			grid.m_Grid.Items.Add(Column("LIC_FEATURE_REQUESTED_QTY", "RequestedQty", 120));
			base.Init();
		}

		private static FastDataGridItem Column(string header, string column, int width)
		{
			FastDataGridItem item = new FastDataGridItem();
			item.HeaderText = header;
			item.ColumnName = column;
			item.Width = width;
			item.ReadOnly = true;
			return item;
		}
	}
}
