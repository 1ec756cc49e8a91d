/*
 * Decides at startup whether to run the setup wizard. CheckCCWizard reads two tables; ReadDone
 * marks the wizard as needed when CCT_GLOBAL has no rows, and first inserts a row into
 * GSMT_GLOBAL_CFG if that table exists but is empty. When SwPbx.IsSw() is true, CdriDefaults is
 * applied before the wizard runs. All state lives in static fields shared by one check at a time.
 */
using Wrapper;
using SwDataAccess;
using AdminAPI.CC.Wizards;
using CommonUtils;
using AdminAPI.Cdri;
using System.Windows.Forms;

namespace AdminAPI
{
  static public class CCWizardChecker
  {
    static private DbAccessor m_Accessor;
    static private WizardButtons m_Buttons;
    static private bool m_RunWizard;

    static public void CheckCCWizard(WizardButtons buttons)
    {
      m_Accessor = new DbAccessor();
      m_RunWizard = false;
      m_Buttons = buttons;
      // ReadDone runs once both reads have finished.
      m_Accessor.Begin(new WrapperVoidDel(ReadDone));
      m_Accessor.ReadRows("CCT_GLOBAL", "");
      m_Accessor.ReadRows("GSMT_GLOBAL_CFG", "");
      m_Accessor.End(); 
    }

    static public void CheckCCWizard()
    {
      CheckCCWizard(WizardButtons.NextCancel);
    }

    static public void ReadDone()
    {
      System.Data.DataTable glob_table = m_Accessor.GetTable("CCT_GLOBAL");
      // A missing table stops the check, and the wizard never runs.
      if (glob_table == null)
      {
        return;
      }
      System.Data.DataTable gsmt_global_cfg_table = m_Accessor.GetTable("GSMT_GLOBAL_CFG");

      m_RunWizard = glob_table.Rows.Count == 0;
      if (gsmt_global_cfg_table != null && gsmt_global_cfg_table.Rows.Count == 0)
      {
        // The insert is finished before ChcekRunWizard is called as its callback.
        m_Accessor.Begin(new WrapperVoidDel(ChcekRunWizard));
        m_Accessor.Insert("GSMT_GLOBAL_CFG", "0");
        m_Accessor.End();
        return;
      }
      ChcekRunWizard();
    }

    static private void ChcekRunWizard()
    {
      if (!m_RunWizard)
      {
        return;
      }
      if (SwPbx.IsSw())
      {
        CdriDefaults default_by_cdri = new CdriDefaults(m_Accessor);
        default_by_cdri.Default(new CdriDefaults.CdriDefaultsDoneDelegate(RunWizard));
      }
      else
      {
        RunWizard();
      }
    }

    static private void RunWizard()
    {
      if (m_RunWizard)
      {
        TWizard cc_wizard = new TWizard();
        cc_wizard.SetButtons(m_Buttons);
        cc_wizard.ShowDialog();
      }
    }
  }
}
