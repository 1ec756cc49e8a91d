namespace ZaldeDex.Sources.FileList
{
	/**
	 * A control that holds an expression (IExpression 
	 * implementation) and is notified when its arguments change.
	 */
	public interface IExpressionControl
	{
		IExpression Expression { get; set; }

		/// <summary>
		/// Called after the held expression's arguments change, so the control can update from
		/// Expression.
		/// </summary>
		void OnArgumentsChanged();
	}
}
