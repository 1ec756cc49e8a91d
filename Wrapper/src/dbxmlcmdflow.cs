/*
 * Control-flow commands for the XML script task: if/else, while, foreach, switch and conditional
 * error. The loop commands call ReturnOneNode before processing their child nodes. Foreach keeps
 * its position in a task variable between runs of the same node.
 */
using System;

namespace Wrapper
{
  class DbXmlCmdIf : DbXmlCmd
  {
    public override void Execute()
    {
      string sAttrExp = m_Task.GetAttr(m_Node, "Exp", true);
      object objVal = m_Task.GetExpression(sAttrExp);
      // The expression must yield an exact bool. Any other type stops the script.
      if ((objVal is bool) == false)
        DbXmlExc.Throw(m_Task, "'{0}' is not 'bool', but '{1}'", sAttrExp, objVal.GetType());

      // An else node is used only when it directly follows. Skipping it stops it from running as a
      // separate command afterwards.
      DbXmlNode xnElse = m_Task.GetNextNode();
      if (xnElse != null && xnElse.m_Name == "else")
        m_Task.SkipNextNode();
      else xnElse = null;

      if (m_Task.m_Debug)
        m_Task.OutputText(WrapperOutputType.Debug, string.Format("Exp={0}", objVal));

      if ((bool)objVal)
        m_Task.ProcessCode(m_Node.m_Nodes);
      else if (xnElse != null)
        m_Task.ProcessCode(xnElse.m_Nodes);

      Done();
    }
  }

  class DbXmlCmdWhile : DbXmlCmd
  {
    public override void Execute()
    {
      // get expression from reapat
      string sAttrExp = m_Task.GetAttr(m_Node, "Exp", true);
      // This is the same bool check as in if.
      object objVal = m_Task.GetExpression(sAttrExp);
      if ((objVal is bool) == false)
        DbXmlExc.Throw(m_Task, "'{0}' is not 'bool', but '{1}'", sAttrExp, objVal.GetType());

      if (m_Task.m_Debug)
        m_Task.OutputText(WrapperOutputType.Debug, string.Format("Exp={0}", objVal));

      // The body runs only while Exp is true. A false value just calls Done, which ends the loop.
      if ((bool)objVal)
      {
        m_Task.ReturnOneNode();
        m_Task.ProcessCode(m_Node.m_Nodes);
      }
      Done();
    }
  }

  class DbXmlCmdForEach : DbXmlCmd
  {
    public override void Execute()
    {
      string sVar = m_Task.GetAttr(m_Node, "Var", true);
      string sIn = m_Task.GetAttr(m_Node, "In", true);

      // Var must be a single variable, since it is assigned with SetVar.
      if (m_Task.CheckSingleVar(sVar) == false)
        DbXmlExc.Throw(m_Task, "Attr Var '{0} is not single variable", sVar);

      IDbXmlArray objVal1 = m_Task.GetExpression(sIn) as IDbXmlArray;
      if (objVal1 == null)
        DbXmlExc.Throw(m_Task, "Attr In '{0}' must be 'IDbXmlArray', but is '{1}'", sIn, m_Task.GetExpression(sIn).GetType());

      // The position lives in the task variable "&"+Var, so it survives between runs of this node.
      // If it is absent, this is the first pass and the position is 0. Otherwise it is
      // incremented. With a Length of 3, the passes see 0, 1 and 2, and 3 ends the loop.
      string sVarCnt = "&" + sVar;
      decimal? dPos = m_Task.GetVar(sVarCnt, false) as decimal?;
      if (dPos == null)
        dPos = 0;
      else dPos++;

      if (m_Task.m_Debug)
        m_Task.OutputText(WrapperOutputType.Debug, string.Format("Position={0}", dPos));

      m_Task.SetVar(sVarCnt, dPos);

      if (dPos >= objVal1.Length)
      {
        // Both variables are removed at the end, so a later loop over the same Var starts at 0
        // again.
        m_Task.RemoveVar(sVarCnt);
        m_Task.RemoveVar(sVar);
      }
      else
      {
        m_Task.SetVar(sVar, objVal1.Get(dPos.Value));

        m_Task.ReturnOneNode();
        m_Task.ProcessCode(m_Node.m_Nodes);
      }

      Done();
    }
  }

  class DbXmlCmdSwitch : DbXmlCmd
  {
    public override void Execute()
    {
      object objVal = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Exp", true));
      if (m_Task.m_Debug)
        m_Task.OutputText(WrapperOutputType.Debug, string.Format("Exp={0}", m_Task.FormatObject(objVal)));

      // Children are checked in order. The first case whose value equals Exp runs, and break skips
      // the rest, including default. Default is reached only when no case matched.
      for (int iInd = 0; iInd < m_Node.m_Nodes.Count; iInd++)
      {
        DbXmlNode xnInd = m_Node.m_Nodes[iInd];
        if (xnInd.m_Name == "case")
        {
          object objCase = m_Task.GetExpression(m_Task.GetAttr(xnInd, "Val", true));
          // Types must match exactly. For example, decimal 1 against string "1" throws instead of
          // being treated as unequal, but only for cases reached before a match.
          if (objVal.GetType() != objCase.GetType())
          {
            if (m_Task.m_Debug)
              m_Task.OutputNode(xnInd, 0);
            DbXmlExc.Throw(m_Task, "Different types in switch and case. '{0}' and '{1}'", objVal, objCase);
          }

          if (objVal.Equals(objCase) == false)
            continue;

          if (m_Task.m_Debug)
            m_Task.OutputNode(xnInd, 0);
          m_Task.ProcessCode(xnInd.m_Nodes);
          break;
        }
        else if (xnInd.m_Name == "default")
        {
          if (m_Task.m_Debug)
            m_Task.OutputNode(xnInd, 0);
          // Requiring default to be last ensures every case was tried before it runs.
          if (iInd != m_Node.m_Nodes.Count - 1)
            DbXmlExc.Throw(m_Task, "Default element must be the last one");

          m_Task.ProcessCode(xnInd.m_Nodes);
        }
        else DbXmlExc.Throw(m_Task, "Unknown element in switch command '{0}'", xnInd.m_Name);
      }
      Done();
    }
  }

  class DbXmlCmdError : DbXmlCmd
  {
    public override void Execute()
    {
      // Msg is evaluated even when no error is raised.
      object objErr = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Msg", true));

      string sCond = m_Task.GetAttr(m_Node, "Exp", false);
      bool bCond = true;
      // Exp works as an assertion. The error is raised when Exp is missing or false, and
      // suppressed only when Exp is true.
      if (sCond != null)
      {
        object objCond = m_Task.GetExpression(sCond);
        if (objCond is bool == false)
          DbXmlExc.Throw(m_Task, "Exp must be bool, but is '{0}'", objCond.GetType());

        if ((bool)objCond)
          bCond = false;
      }

      if (bCond)
        DbXmlExc.Throw(m_Task, objErr.ToString());

      Done();
    }
  }
}
