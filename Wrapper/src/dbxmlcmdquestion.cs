/*
 * Asks the user a yes/no question in a modal DbYesNoForm and stores the answer as a bool in Var.
 */
using System.Windows.Forms;

namespace Wrapper
{
  class DbXmlCmdQuestion : DbXmlCmd
  {
    public override void Execute()
    {
      string sVariable = m_Task.GetAttr(m_Node, "Var", true);

      string sText = m_Task.GetAttr(m_Node, "Text", true);
      string sTitle = m_Task.GetAttr(m_Node, "Title", true);

      // Text and Title are expressions. A non-string result becomes null here.
      string sValText = m_Task.GetExpression(sText) as string;

      DbYesNoForm ynFrm = new DbYesNoForm(m_Task.GetExpression(sTitle) as string, sValText, false, DbYesNoFormImage.None);
      DialogResult dgRes = ynFrm.ShowDialog();

      // Only Yes gives true. Any other dialog result, including closing the dialog, stores false.
      m_Task.SetExpression(sVariable, dgRes == DialogResult.Yes);

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("question \"{0}\", user replied \"{1}\"", sValText, dgRes == DialogResult.Yes ? "yes" : "no");
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }
}
