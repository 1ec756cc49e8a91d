/*
 * Lists the credit names of the tarif name chosen in the parent view, and lets the user add,
 * rename or remove them from the context menu. Init takes TarifNameId from the parent and requests
 * AOCT_CREDIT_NAMES rows filtered by it. It binds those rows to the list box through an
 * AssignBillListBox keyed by CreditId. Adding inserts a named row and then InsertDone completes
 * it; removing runs DeleteCreditName for the selected row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Bill
{
  public partial class CreditNamesList : DbBasicView
  {
    private int m_CreditNames;
    private DbAssignListBox m_CreditNamesBox;

    public CreditNamesList()
    {
      InitializeComponent();
    }

    public override void Init()
    {
      AddProvidedParFromParent(new string[] {"TarifNameId"});
      m_CreditNames = AddNeededPar("AOCT_CREDIT_NAMES", "", "", "TarifNameId=Par(TarifNameId)", "CreditName");
      m_CreditNamesBox = new AssignBillListBox(this, this.listBox1, null);
      m_CreditNamesBox.AddProvidedPars(new string[] { "CreditId" });
            m_CreditNamesBox.AddParFiller(m_CreditNames, "CreditId", "CreditName", new string[] { "CreditId" });
      AddAssign(m_CreditNamesBox);
    }



    private void toolStripMenuItem1_Click(object sender, System.EventArgs e)
    {
      AdminAPI.CC.Add.CCAddDb db = new AdminAPI.CC.Add.CCAddDb(Accessor);

      // If the parameter is missing or not a number, the parse throws, the exception is swallowed,
      // and -1 goes to the insert.
      decimal objId = -1;
      try
      {
        objId = Decimal.Parse(Accessor.FormatParam("Par(TarifNameId)"));
      }
      catch
      {
      }

      db.InsertRowWithName("AOCT_CREDIT_NAMES", "CreditName", "TarifNameId", objId, new WrapperVoidDel(InsertDone));
    }

    private void InsertDone()
    {
      // A null m_LastInserted means no row was inserted, so nothing is stamped, reloaded or
      // created.
      if (Accessor.m_LastInserted != null)
      {
        decimal objId = TarifsMain.GetParId(this.Accessor, "Par(TarifNameId)").Value;
        Accessor.m_LastInserted["TarifNameId"] = objId;
        Accessor.m_LastInserted.EndEdit();
        // The row gets its TarifNameId and is committed before the list reloads, so it passes the
        // TarifNameId filter and can be selected.
        m_CreditNamesBox.SetData(null);
        m_CreditNamesBox.SelectRow(Accessor.m_LastInserted);
        DbXmlExecutor.Execute("CreateCreditName", null,
          objId,
          Accessor.m_LastInserted["CreditId"],
          National.GetText("TF_TARIF_ALL_THE_TIME"));        
      }
    }

    private void přejmenovatToolStripMenuItem_Click(object sender, EventArgs e)
    {
      m_CreditNamesBox.Rename("CreditName", "COMMON_RENAME");
    }

    private void odebratToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // With nothing selected, no delete runs.
      DataRow row = m_CreditNamesBox.GetSelectedRow();
      if (row != null)
      {
        DbXmlExecutor.Execute("DeleteCreditName", null,
              (decimal)row["TarifNameId"],
              (decimal)row["CreditId"]);
      }

    }

  }
  class AssignBillListBox : DbAssignListBox
  {
    public AssignBillListBox(DbBasicView view, ListBox listBox, Label label)
      : base(view, listBox, label)
    {
    }

    /// <summary>
    /// Empties the item collection and resets the selection to none, with m_Change raised only
    /// while that reset happens.
    /// </summary>
    public override void ClearData()
    {
      m_Collection.Clear();
      m_Change = true;
      SelectItemInt((DbAssignEnumItem)null);
      m_Change = false;
    }
  }
}
