using System;

namespace ZaldeDex.Sources.FileList
{
	/// <summary>
	/// A node of a filter expression. (uint)KeyWord &amp; 7 gives its KeywordType and (uint)KeyWord
	/// &gt;&gt; 3 gives its identifier.
	/// </summary>
	public interface IExpression
	{
		KeywordEnum KeyWord { get; }

		/**
		 * Gets the first argument.
		 * @return the first argument, if any, otherwise null.
		 */
		IExpression Argument1 { get; set; }

		/**
		 * Gets the second argument.
		 * @return the second argument, if any, otherwise null.
		 */
		IExpression Argument2 { get; set; }

		object Tag { get; set; }	// tag variable that can be used by higher level GUI for holding things

		/**
		 *  Evaluates the expression.
		 */
		String Eval();
		event ArgumentsChangedHandler ArgumentsChanged;
	}

}
