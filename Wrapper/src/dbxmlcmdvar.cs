/*
 * Variable and value commands for the script task: debug output, assignment, comparing byte arrays
 * by their tail, decimal increment and decrement, add and subtract, and text lookup through
 * CommonUtils.National. Each command reads its attributes from m_Node, evaluates them through
 * m_Task and calls Done when finished.
 */
using System;

namespace Wrapper
{
  class DbXmlCmdOutput : DbXmlCmd
  {
    public override void Execute()
    {
      // Outside debug mode nothing is evaluated, so Exp errors do not appear there.
      if (m_Task.m_Debug == false)
      {
        Done();
        return;
      }

      string sTxt = m_Task.GetAttr(m_Node, "Text", false);
      string sExp = m_Task.GetAttr(m_Node, "Exp", false);
      string sType = m_Task.GetAttr(m_Node, "Type", false);

      string sBuff = "";
      if (sTxt != null)
        sBuff += sTxt;
      if (sExp != null)
      {
        object objExp = m_Task.GetExpression(sExp);
        sBuff += objExp.ToString();
        // The type name is added only when Type is exactly "true".
        if (sType != null && sType == "true")
        {
          sBuff += " Type=";
          sBuff += objExp.GetType().ToString();
        }
      }

      m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      Done();
    }
  }

  class DbXmlCmdSet : DbXmlCmd
  {
    public override void Execute()
    {
      string sVar = m_Task.GetAttr(m_Node, "Var", true);
      string sExp = m_Task.GetAttr(m_Node, "Exp", true);
      // Exp is evaluated before assignment. Var goes through SetExpression, not SetVar.
      object objExp = m_Task.GetExpression(sExp);
      m_Task.SetExpression(sVar, objExp);
      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("{0}={1}", sVar, m_Task.FormatObject(objExp));
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }

  class DbXmlCmdCmpBytes : DbXmlCmd
  {
    public override void Execute()
    {
      string sVar = m_Task.GetAttr(m_Node, "Var", true);
      // Both arrays and Length are evaluated as expressions and must have the stated types.
      byte[] arr1 = (byte[])m_Task.GetAttrAsExp(m_Node, "Array1", true, typeof(byte[]));
      byte[] arr2 = (byte[])m_Task.GetAttrAsExp(m_Node, "Array2", true, typeof(byte[]));

      decimal len = (decimal)m_Task.GetAttrAsExp(m_Node, "Length", true, typeof(decimal));

      if (arr1.Length < len)
        DbXmlExc.Throw(m_Task, "Byte array '{0}' is shorter than '{1}'", m_Task.GetAttr(m_Node, "Array1", true), len);
      if (arr2.Length < len)
        DbXmlExc.Throw(m_Task, "Byte array '{0}' is shorter than '{1}'", m_Task.GetAttr(m_Node, "Array2", true), len);

      bool bOk = true;

      // The comparison runs backward from the end of each array, so only the last Length bytes
      // count and the arrays may differ in size. For example, {1,2,3} and {9,2,3} with Length 2
      // compare 3 with 3 and then 2 with 2, giving true. Length 0 gives true.
      int i1 = arr1.Length - 1;
      int i2 = arr2.Length - 1;
      for (int i = 0; i < len; i++)
      {
        if (arr1[i1--] != arr2[i2--])
        {
          bOk = false;
          break;
        }
      }

      m_Task.SetExpression(sVar, bOk);
      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("{0}={1}", sVar, m_Task.FormatObject(bOk));
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }

  class DbXmlCmdInc : DbXmlCmd
  {
    /// <summary>
    /// The step added by Execute. Subclasses change it, and the decrement command sets it to -1.
    /// </summary>
    protected decimal m_Inc = 1;

    public DbXmlCmdInc()
    {
    }

    public override void Execute()
    {
      string sVariable = m_Task.GetAttr(m_Node, "Var", true);

      object objVal = m_Task.GetExpression(sVariable);
      // Var must already hold a decimal. No numeric type is converted.
      if ((objVal is decimal) == false)
        DbXmlExc.Throw(m_Task, "'{0}' is not 'decimal', but '{1}'", sVariable, objVal.GetType());

      decimal dNwVal = (decimal)objVal + m_Inc;
      m_Task.SetExpression(sVariable, dNwVal);

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("{0}={1}", sVariable, m_Task.FormatObject(dNwVal));
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }

  class DbXmlCmdDec : DbXmlCmdInc
  {
    public DbXmlCmdDec()
    {
      m_Inc = -1;
    }
  }

  class DbXmlCmdAdd : DbXmlCmd
  {
    /// <summary>
    /// Set to true by the subtract subclass. Exp is then subtracted from Var instead of added.
    /// </summary>
    protected bool m_Sub = false;

    public override void Execute()
    {
      string sVariable = m_Task.GetAttr(m_Node, "Var", true);
      object objVal = m_Task.GetExpression(sVariable);
      if ((objVal is decimal) == false)
        DbXmlExc.Throw(m_Task, "'{0}' is not 'decimal', but '{1}'", sVariable, objVal.GetType());

      object objVal2 = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Exp", true));
      if ((objVal2 is decimal) == false)
        DbXmlExc.Throw(m_Task, "'{0}' is not 'decimal', but '{1}'", sVariable, objVal2.GetType());

      decimal dNwVal = (decimal)objVal;
      if (m_Sub)
        dNwVal -= (decimal)objVal2;
      else dNwVal += (decimal)objVal2;
      m_Task.SetExpression(sVariable, dNwVal);

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("{0}={1}", sVariable, m_Task.FormatObject(dNwVal));
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }

  class DbXmlCmdSub : DbXmlCmdAdd
  {
    public DbXmlCmdSub()
    {
      m_Sub = true;
    }
  }

  class DbXmlCmdNational : DbXmlCmd
  {
    public override void Execute()
    {
      string sVariable = m_Task.GetAttr(m_Node, "Var", true);
      object objVal = m_Task.GetExpression(m_Task.GetAttr(m_Node, "Exp", true));
      if ((objVal is string) == false)
        DbXmlExc.Throw(m_Task, "Exp is not 'string', but '{1}'", objVal.GetType());

      // A missing text produces a warning only in debug mode. The lookup result is stored either
      // way.
      if (m_Task.m_Debug && CommonUtils.National.TextExists(objVal.ToString()) == false)
        m_Task.OutputText(WrapperOutputType.Warning, string.Format("National text '{0}' does not exist", objVal.ToString()));

      m_Task.SetExpression(sVariable, CommonUtils.National.GetText(objVal.ToString()));
      Done();
    }
  }
}
