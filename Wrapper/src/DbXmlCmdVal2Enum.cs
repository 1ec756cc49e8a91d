/*
 * Converts a decimal to its item name in a named enum and stores the name in Var. An undefined
 * value yields the name __invalid. The optional Exists variable records whether the value was
 * found.
 */
namespace Wrapper
{
	/// <summary>
	/// Convert value to enum
	/// </summary>
	public class DbXmlCmdVal2Enum : DbXmlCmd
	{
		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			string enumName = m_Task.GetAttr(m_Node, "EnumName", true);
			string var = m_Task.GetAttr(m_Node, "Var", true);
			object exp = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Exp", true));
			string varExists = m_Task.GetAttr(m_Node, "Exists", false);

			// Only decimal values are accepted, the same type Enum2Val stores as item values.
			if (!(exp is decimal))
			{
				DbXmlExc.Throw(m_Task, "Val2Enum Exp must be 'decimal', but is '{0}'", exp.GetType());
			}

			DbEnum en = m_Task.GetEnumByName(enumName);
			if (en == null)
			{
				DbXmlExc.Throw(m_Task, "Enum '{0}' not found", enumName);
			}
			string val = en.GetName((decimal)exp);
			// When Exists is given, it takes the miss silently; otherwise debug mode warns.
			if (val == null)
			{
				val = "__invalid";
				if (varExists != null)
				{
					m_Task.SetExpression(varExists, false);
				}
				else if (m_Task.m_Debug)
				{
					m_Task.OutputText(WrapperOutputType.Warning, string.Format("Value '{0}' not defined in enum '{1}'", exp, enumName));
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
