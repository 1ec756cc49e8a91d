namespace Wrapper
{
	/// <summary>
	/// Minimum of column
	/// </summary>
	public class DbXmlCmdMin : DbXmlCmdMax
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DbXmlCmdMin()
		{
			// Min and max share one implementation. The only difference is the flag passed to
			// MinMax.
			m_Min = true;
		}
	}

	/// <summary>
	/// Maximum of column
	/// </summary>
	public class DbXmlCmdMax : DbXmlCmd
	{
		/// <summary>
		/// Minimum mode
		/// </summary>
		protected bool m_Min;

		/// <summary>
		/// Execute command
		/// </summary>
		public override void Execute()
		{
			// Get attrs
			string var = m_Task.GetAttr(m_Node, "Var", true);
			object columnExp = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Column", true));
			string column = columnExp as string;
			if (column == null)
			{
				DbXmlExc.Throw(m_Task, "Max/min supports only 'string' in Column atribute, but Column is '{0}'", columnExp.GetType());
			}
			object fromExp = m_Task.GetExpression(m_Task.GetAttr(m_Node, "From", true));
			DbXmlDataRow rows= fromExp as DbXmlDataRow;
			if (rows== null)
			{
				DbXmlExc.Throw(m_Task, "Max/min supports only 'DbXmlDataRow' in From atribute, but From is '{0}'", fromExp.GetType());
			}
			// Default is needed as the result when the row set has nothing to compare.
			object def = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Default", true));

			// Done
			m_Task.SetExpression(var, rows.MinMax(column, def, m_Min));
			Done();
		}
	}
}
