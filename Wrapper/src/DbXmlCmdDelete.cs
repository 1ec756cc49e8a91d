/*
 * Deletes the rows held in a DbXmlDataRow variable through the task, skipping detached rows. The
 * deletes are issued between Begin and End, and Done is handed to Begin as the callback instead of
 * being called directly.
 */
using System.Data;

namespace Wrapper
{
	/// <summary>
	/// Deletes data
	/// </summary>
	public class DbXmlCmdDelete : DbXmlCmd
	{
		/// <summary>
		/// Execute delete
		/// </summary>
		public override void Execute()
		{
			// Get attrs
			object exp = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Var", true));
			DbXmlDataRow rows = exp as DbXmlDataRow;
			if (rows== null)
			{
				DbXmlExc.Throw(m_Task, "Var in delete must be of type 'DbXmlDataRow', but is '{0}'", exp.GetType());
			}

			// Do
			m_Task.Begin(Done);
			for (int iRow= 0; iRow < rows.Length; iRow++)
			{
				DataRow row = rows.GetRow(iRow);
				// A detached row belongs to no table, so there is nothing to delete for it.
				if (row.RowState != DataRowState.Detached)
				{
					m_Task.Delete(row);
				}
			}
			m_Task.End();
			if (m_Task.m_Debug)
			{
				m_Task.OutputText(WrapperOutputType.Debug, rows.Length.ToString() + " row(s) deleted");
			}
		}
	}
}
