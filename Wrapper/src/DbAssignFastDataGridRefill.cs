/*
 * Repaints a wrapped FastDataGrid when a watched view parameter receives data. Each constructor
 * registers one parameter and its columns through AddPar, and SetData only invalidates the grid
 * control.
 */
using System;
using CommonUtils;

namespace Wrapper
{
    public class DbAssignFastDataGridRefill : DbAssignCommon
    {
        DbAssignFastDataGrid m_Grid;

        public DbAssignFastDataGridRefill(DbAssignFastDataGrid Grid, int Par, string Column, Type type)
            : base(Grid.GetView())
        {
            m_Grid = Grid;
            AddPar(Par, true, Column, type);
        }

        public DbAssignFastDataGridRefill(DbAssignFastDataGrid Grid, int Par, params DbAssignColumn[] columns)
            : base(Grid.GetView())
        {
            m_Grid = Grid;
            AddPar(Par, true, columns);
        }

        sealed public override void SetData(SetDataEvent e)
        {
            m_Grid.m_Grid.Invalidate();
        }
    }
}
