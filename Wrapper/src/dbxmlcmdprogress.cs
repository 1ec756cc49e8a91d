/*
 * Progress commands for the script task. Progress_init sets the maximum and can turn on auto
 * progress. The progress command adds a step, then may defer its own completion through a
 * one-millisecond WinForms timer.
 */
using System;
using System.Windows.Forms;

namespace Wrapper
{
  class DbXmlProgressInit : DbXmlCmd
  {
    public override void Execute()
    {
      decimal dMax = (decimal)m_Task.GetAttrAsExp(m_Node, "Max", true, typeof(decimal));
      bool bAuto = (bool)m_Task.GetAttrAsExpDefault(m_Node, "Auto", false, typeof(bool));

      // The decimal Max is truncated to int, so 10.9 becomes 10.
      WrapperMain.InitProgress((int)dMax);
      if (bAuto)
        m_Task.m_AutoProgress = true;

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("progress_init Max={0} Auto={1}", dMax, bAuto);
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }
      Done();
    }
  }

  class DbXmlProgress : DbXmlCmd
  {
    public override void Execute()
    {
      // Add defaults to 1 and is truncated to int when passed on.
      decimal dAdd = (decimal)m_Task.GetAttrAsExpDefault(m_Node, "Add", 1m, typeof(decimal));
      WrapperMain.AddProgress((int)dAdd);

      if (m_Task.m_Debug)
      {
        string sBuff = string.Format("progress Add={0}", dAdd);
        m_Task.OutputText(WrapperOutputType.Debug, sBuff);
      }

      // At most once every 500 ms, Done is put off until the timer ticks. That tick comes through
      // the message loop, so queued messages run before the next command. Within the 500 ms window
      // the command completes at once.
      if (m_Task.m_LastProgress < Environment.TickCount)
      {
        m_Timer = new Timer();
        m_Timer.Interval = 1;
        m_Timer.Enabled = true;

        m_Timer.Tick += new EventHandler(this.Timer_Tick);
      }
      else Done();
    }
    
    private void Timer_Tick(Object sender, EventArgs e)
    {
      // The timer is stopped before anything else, so it fires only once per progress command.
      m_Timer.Enabled = false;
      m_Timer = null;
      m_Task.m_LastProgress = Environment.TickCount + 500;
      Done();
    }
    private Timer m_Timer;
  }
}
