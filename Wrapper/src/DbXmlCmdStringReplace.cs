/*
 * Replaces every occurrence of the Old text with the New text in the value of the Var variable,
 * then writes the result back to Var.
 */
using System;
using System.Windows.Forms;

namespace Wrapper
{
  class DbXmlCmdStringReplace : DbXmlCmd
  {
    public override void Execute()
    {
      string sVariable = m_Task.GetAttr(m_Node, "Var", true);
      // Old and New are taken as literal attribute text and are not evaluated as expressions.
      string sOld = m_Task.GetAttr(m_Node, "Old", true);
      string sNew = m_Task.GetAttr(m_Node, "New", true);

      // A value that is not a string becomes null here, so Var is then overwritten with null.
      string sValOld = m_Task.GetExpression(sVariable) as string;
      string sValNew = sValOld;
      if (sValOld != null)
        sValNew = sValOld.Replace(sOld, sNew);
      m_Task.SetExpression(sVariable, sValNew);

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("{0}->{1}", sValOld, sValNew);
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }
}
