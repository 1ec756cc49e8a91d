/*
 * Factory for IExpression objects, taking either separate parts or one CreateExpArgs value.
 */
using System;

namespace ZaldeDex.Sources.FileList
{
	/**
	 * Creates expressions.
	 */
	public interface IExpressionProvider
	{
		IExpression CreateExpression(String type, KeywordEnum keyword, IExpression argument1, IExpression argument2, String strValue);
		IExpression CreateExpression(CreateExpArgs args);
	}

}
