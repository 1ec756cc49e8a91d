/*
 * Looks up a string item name in a named enum and stores its decimal value in Var. An unknown name
 * falls back to the value of the enum's first item. The optional Exists variable records whether
 * the name was found.
 */
using System.Collections.Generic;

namespace Wrapper
{
	/// <summary>
	/// Convert enum to value
	/// </summary>
	public class DbXmlCmdEnum2Val : DbXmlCmd
	{
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			string enumName = m_Task.GetAttr(m_Node, "EnumName", true);
			string var = m_Task.GetAttr(m_Node, "Var", true);
			object exp = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Exp", true));
			string varExists= m_Task.GetAttr(m_Node, "Exists", false);

			if (!(exp is string))
			{
				DbXmlExc.Throw(m_Task, "Enum2Val Exp must be 'string', but is '{0}'", exp.GetType());
			}

			DbEnum en = m_Task.GetEnumByName(enumName);
			if (en == null)
			{
				DbXmlExc.Throw(m_Task, "Enum '{0}' not found", enumName);
			}
			decimal val;
			// On a miss, an empty enum has no first item to fall back on, so it is rejected.
			// Otherwise a warning appears only when no Exists variable takes the result and debug
			// is on.
			if (!en.GetValue((string)exp, out val))
			{
				List<DbEnumItem> items = en.GetItems();
				if (items.Count == 0)
				{
					DbXmlExc.Throw(m_Task, "Enum '{0}' is empty", enumName);
				}

				val = (decimal)(items[0].Value);

				if (varExists != null)
				{
					m_Task.SetExpression(varExists, false);
				}
				else if (m_Task.m_Debug)
				{
					m_Task.OutputText(WrapperOutputType.Warning, string.Format("Item '{0}' not defined in enum '{1}'", exp, enumName));
				}
			}
			else
			{
				if (varExists != null)
				{
					m_Task.SetExpression(varExists, true);
				}
			}
			m_Task.SetExpression(var, val);
			Done();
		}
	}
}
