/*
 * Reads WrapperMain.Mode, turns it into a fixed upper-case name and stores that string in the task
 * variable named by the Var attribute. Any mode value not listed in the switch is stored as
 * "__invalid".
 */
namespace Wrapper
{
  class DbXmlCmdGetMode : DbXmlCmd
  {
    public override void Execute()
    {
      string sVariable = m_Task.GetAttr(m_Node, "Var", true);

      string sVal;
      switch (WrapperMain.Mode)
      {
        case DbMode.Login: sVal = "LOGIN"; break;
        case DbMode.Online: sVal = "ONLINE"; break;
        case DbMode.Offline: sVal = "OFFLINE"; break;
        case DbMode.OfflineConnected: sVal = "OFFLINE_CONNECTED"; break;
        case DbMode.OfflineTrace: sVal = "OFFLINE_TRACE"; break;
        default: sVal = "__invalid"; break;
      }
      m_Task.SetExpression(sVariable, sVal);

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("getmode Var={0}", sVal);
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }
}
