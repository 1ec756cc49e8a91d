/*
 * Shows the credit rows of one object for its chosen tarif name, and lets the user create, remove
 * or edit them. Init registers requests on AOCT_CREDIT_OBJS and AOCT_CREDITS, filtered by
 * m_Parameter joined to Par, plus lookup tables, and binds them to assign objects. AssignCreditObj
 * drives the create/remove button, AssignWarningLabel shows label3, a combo picks the tarif name,
 * and a read-only grid lists the credits. Picking another tarif in the combo makes AssignCreditObj
 * delete the credits and recreate them once the delete completes. Double-clicking a row opens
 * CreditEdit and writes its values back, turning minutes into seconds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.CC.Add;

namespace AdminAPI.Bill
{
    public partial class CreditsMain : DbBasicView
    {
        /// <summary>
        /// Filter text placed after m_Parameter and a comma in both object and credit requests;
        /// AssignCreditObj also resolves it to the object id. Set it before Init.
        /// </summary>
        public string Par
        {
            get
            {
                return _Par;
            }
            set
            {
                _Par = value;
            }
        }

        private AssignCreditObj m_AssignObj = null;
        private string _Par;
        /// <summary>
        /// Optional check run before the add dialog opens; returning false cancels the add. Init
        /// reads it once, so assign it first.
        /// </summary>
        public WrapperRetBoolDel BeforeSet = null;

        public CreditsMain()
        {
            InitializeComponent();
        }

        public override void Init()
        {
                  
            int tarif = AddNeededPar("AOCT_CREDIT_OBJS",
                  m_Parameter + "," + Par, "");
            int creditnames = AddNeededPar("AOCT_CREDIT_NAMES", "", "CreditName");
            int names = AddNeededPar("AOCT_TARIFS", "", "Name");
            int credit = AddNeededPar("AOCT_CREDITS",
                m_Parameter + "," + Par, "");
            // Rows from AllowedTarifIds become the tarif list that AssignCreditObj offers in the
            // add dialog.
            int allowedtariffs = AddNeededPar(new AllowedTarifIds(this));

            int tarifnames = AddNeededPar("AOCT_TARIF_NAMES", "", "");

            // Kept in a field because combo_UserValueChanged calls ReCreate on it.
            m_AssignObj = new AssignCreditObj(this, Accessor, button1, tarif,allowedtariffs,
                                     (string)m_Parameter, Par, BeforeSet);
            AddAssign(m_AssignObj);

            fastDataGrid1.ReadOnly = true;
            // label3 shows only when the object has a tarif row but no credit rows.
            AddAssign(new AssignWarningLabel(this, tarif, credit, label3));

            // The combo edits TarifNameId of the object's tarif row and shows names from
            // AOCT_TARIF_NAMES by Id.
            DbAssignComboBox combo = new DbAssignComboBox(this, comboBox1, label1, tarif, "TarifNameId");
            combo.AddParFiller(tarifnames, "Id", "Name");
            combo.UserValueChanged += new WrapperObjectDel(combo_UserValueChanged);
            AddAssign(combo);

            DbAssignFastDataGrid assign =
                    Assign(fastDataGrid1, null, credit);
            assign.m_Grid.AllowSort = false;


            DbFastDataGridComboBox combocredit =
                      new DbFastDataGridComboBox(assign);
            // A constant 0 entry labelled COMMON_NONE covers credit rows with no credit name.
            combocredit.AddConstFiller(0m, "COMMON_NONE", true);
            combocredit.AddParFiller(creditnames, "CreditName", "CreditId");
            combocredit.HeaderText = "TF_CREDIT_NAME";
            combocredit.ColumnName = "CreditId";
            combocredit.Width = 100;
            combocredit.ReadOnly = true;
            assign.m_Grid.Items.Add(combocredit); 

            FastDataGridNumber limitsec = new FastDataGridNumber();
            limitsec.HeaderText = "TF_CREDIT_LIMIT_SEC_MON";
            limitsec.ColumnName = "LimitSecMon";
            limitsec.DefaultNumber = -1;
            limitsec.DefaultNumberText = "TF_CREDIT_ACT_UNLIMITED";
            limitsec.IsDefaultNumberTextNational = true;
            limitsec.Width = 100;
            // Seconds are stored; the edit handler multiplies entered minutes by 60, so 90 is
            // saved as 5400. -1 shows the unlimited text.
            limitsec.Divider = 60;
            limitsec.MinNumber = 0;
            fastDataGrid1.Items.Add(limitsec);

            limitsec = new FastDataGridNumber();
            limitsec.HeaderText = "TF_CREDIT_LIMIT_SEC_THIS_MON";
            limitsec.ColumnName = "LimitSec";
            limitsec.DefaultNumber = -1;
            limitsec.DefaultNumberText = "TF_CREDIT_ACT_UNLIMITED";
            limitsec.IsDefaultNumberTextNational = true;
            limitsec.Width = 140;
            limitsec.ReadOnly = true;
            limitsec.Divider = 60;
            limitsec.MinNumber = 0;
            fastDataGrid1.Items.Add(limitsec);

            // A computed column built from LimitSec and SpentSec.
            FastDataGridActualFreeMinutes spent =
              new FastDataGridActualFreeMinutes("LimitSec", "SpentSec");
            spent.ColumnName = "LimitSec";
            spent.HeaderText = "TF_CREDIT_ACT_FREE_MINUTES";
            spent.Width = 150;
            spent.ReadOnly = true;
            fastDataGrid1.Items.Add(spent);

            // SMS limits have no divider because the edit handler stores SMS counts unscaled.
            FastDataGridNumber limitsms = new FastDataGridNumber();
            limitsms.HeaderText = "TF_CREDIT_LIMIT_SMS_MON";
            limitsms.ColumnName = "LimitSmsMon";
            limitsms.DefaultNumber = -1;
            limitsms.DefaultNumberText = "TF_CREDIT_ACT_UNLIMITED";
            limitsms.IsDefaultNumberTextNational = true;
            limitsms.Width = 100;
            fastDataGrid1.Items.Add(limitsms);

            limitsms = new FastDataGridNumber();
            limitsms.HeaderText = "TF_CREDIT_LIMIT_SMS_THIS_MON";
            limitsms.ColumnName = "LimitSms";
            limitsms.DefaultNumber = -1;
            limitsms.DefaultNumberText = "TF_CREDIT_ACT_UNLIMITED";
            limitsms.IsDefaultNumberTextNational = true;
            limitsms.Width = 140;
            limitsms.ReadOnly = true;
            fastDataGrid1.Items.Add(limitsms);

            FastDataGridActualFreeSMS spentsms =
              new FastDataGridActualFreeSMS("LimitSms", "SpentSms");
            spentsms.ColumnName = "LimitSms";
            spentsms.HeaderText = "TF_CREDIT_ACT_FREE_SMS";
            spentsms.Width = 150;
            spentsms.ReadOnly = true;
            fastDataGrid1.Items.Add(spentsms);

            FastDataGridReloadMonthDay rdm = new FastDataGridReloadMonthDay();
            rdm.HeaderText = "TF_CREDIT_LIMIT_JUDGMENT";
            rdm.ColumnName = "ReloadMonthDay";
            rdm.Width = 160;
            fastDataGrid1.Items.Add(rdm);

            DbFastDataGridComboBox combo2 = new DbFastDataGridComboBox(assign);
            // Choices come from the AOC_TARIF_CREDIT_MODE_ENUM values, named with the
            // AOC_TARIF_CREDIT_MODE_ prefix.
            combo2.AddConstFillersFromEnum("AOC_TARIF_CREDIT_MODE_ENUM", true,
              "AOC_TARIF_CREDIT_MODE_");
            combo2.ColumnName = "Mode";
            combo2.HeaderText = "TF_CREDIT_MODE";
            combo2.Width = 140;
            fastDataGrid1.Items.Add(combo2);

            // Between Begin and End the accessor is given the AOCT_CREDITS and CCT_PORTS columns
            // to read.
            Accessor.Begin(null);
            Accessor.ReadColumns("AOCT_CREDITS", "Mode,ReloadMonthDay,TarifNameId,CreditId,LimitSecMon,LimitSmsMon");
            Accessor.ReadColumns("CCT_PORTS", "Name");
            Accessor.End();
        }

        private void combo_UserValueChanged(object val)
        {
            // val is the TarifNameId picked in the combo.
            m_AssignObj.ReCreate((decimal)val);
        }

        private void fastDataGrid1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            DataRow row = fastDataGrid1.GetSelectedRow();
            if (row != null)
            {
                CreditEdit cedit = new CreditEdit(Accessor, row);
                if (cedit.ShowDialog() == DialogResult.OK)
                {
                    row.BeginEdit();
                    // Negative values such as the -1 unlimited marker are kept as is, and minutes
                    // become seconds: 90 gives 5400, -1 stays -1.
                    row["LimitSecMon"] = cedit.LimitSecMon < 0 ? cedit.LimitSecMon : cedit.LimitSecMon*60;
                    row["LimitSec"] = cedit.LimitSecThisMon < 0 ? cedit.LimitSecThisMon : cedit.LimitSecThisMon * 60;
                    row["LimitSmsMon"] = cedit.LimitSmsMon;
                    row["LimitSms"] = cedit.LimitSmsThisMon;
                    row["ReloadMonthDay"] = cedit.ReloadMonthDay;
                    // A null Mode from the dialog leaves the row's current mode unchanged.
                    if (cedit.Mode != null) 
                      row["Mode"] = cedit.Mode;
                    row["MaxSecReload"] = cedit.MaxSecReload < 0 ? cedit.MaxSecReload : cedit.MaxSecReload*60;
                    row["MaxSmsReload"] = cedit.MaxSmsReload;
                    row["MinSecToNewCall"] = cedit.MinSecToNewCall < 0 ? cedit.MinSecToNewCall : cedit.MinSecToNewCall*60;
                    row.EndEdit();
                }
            }
        }
    }


    /// <summary>
    /// Drives one button that toggles between creating and deleting an object's credits. SetData
    /// picks the state from the object's tarif rows: with no row it is Add, and with a row it is
    /// Remove, and that row's TarifNameId is kept in m_OldTarifId.
    /// </summary>
    public class AssignCreditObj : DbAssignCommon
    {

        int m_Par = -1;
        int m_Tarifs = -1;
        Button m_Button = null;
        ButtonState m_ButtonState = ButtonState.Add;
        decimal m_TarifId = -1;
        decimal m_OldTarifId = -1;
        string m_ObjType = null;
        decimal m_ObjId = -1;
        DataRow[] m_ExemplaryCredit = null;
        decimal m_TarifNameId = -1;
        DbAccessor m_Accessor = null;
        string m_ParDef = null;
        /// <summary>
        /// Static, so shared by every instance; each constructor overwrites m_LastObjType.
        /// </summary>
        private static decimal m_LastObjId = -1;
        private static string m_LastObjType = null;
        WrapperRetBoolDel m_BeforeAdd = null;

        enum ButtonState
        {
            Add,
            Remove
        }

        public AssignCreditObj(DbBasicView view, DbAccessor Accessor, Button button, int par, int tarifnamespar,
                               string objtype, string pardef, WrapperRetBoolDel beforeadd)
            : base(view)
        {
            // AddPar returns an index that GetPar later uses to fetch the matching rows.
            m_Par = AddPar(par, true,
                new DbAssignColumn("TarifNameId", typeof(Decimal))
                );
            m_Tarifs = AddPar(tarifnamespar, true,
                new DbAssignColumn("Name", typeof(String))
                );
            m_Button = button;
            m_ButtonState = ButtonState.Add;
            m_Button.Click += new EventHandler(m_Button_Click);
            m_ExemplaryCredit = null;
            m_Accessor = Accessor;
            m_ObjType = objtype;
            m_LastObjType = objtype;
            // Relabels the button in the new language according to its current state.
            National.OnLanguageChanged += new National.LanguageChanged(National_OnLanguageChanged);
            m_ParDef = pardef;
            m_BeforeAdd = beforeadd;
            // Stays disabled until SetData finds the tarif parameter.
            m_Button.Enabled = false;
        }

        private void National_OnLanguageChanged(string lang_id)
        {
            if (m_ButtonState == ButtonState.Add)
            {
                m_Button.Text = National.GetText("TF_CREDIT_CREATE");
            }
            else
            {
                m_Button.Text = National.GetText("TF_CREDIT_REMOVE");
            }
        }

        void m_Button_Click(object sender, EventArgs e)
        {
            if (m_ButtonState == ButtonState.Add)
            {
                if (m_BeforeAdd != null && !m_BeforeAdd())
                    return;
                DataView objs = GetPar(m_Tarifs);
                // With no allowed tarifs the dialog is not shown.
                if (objs == null || objs.Count == 0)
                    return;
                CreditAdd dlg = new CreditAdd(base.m_View.Accessor, objs, m_ObjType);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    CCAddComboItem tarifit = dlg.SelectedTarif;
                    m_ExemplaryCredit = dlg.ExemplaryCredit;
                    // Keeps the ObjId of the first template credit, or -1 when the dialog returned
                    // none or an empty array.
                    if ((m_ExemplaryCredit != null) && (dlg.ExemplaryCredit.Length != 0))
                        m_LastObjId = (decimal)dlg.ExemplaryCredit[0]["ObjId"];
                    else
                        m_LastObjId = -1;
                    if (tarifit != null)
                    {
                        m_TarifNameId = tarifit.m_Value;
                        // With template credits, SetExemplaryCredits copies their limits once
                        // CreateCredits completes.
                        if (dlg.ExemplaryCredit == null)
                            Create(m_TarifNameId, null);
                        else
                            Create(m_TarifNameId, new DbXmlTaskDone(SetExemplaryCredits));
                    }
                }
            }
            else
                Delete(null);
        }

        /// <summary>
        /// Nothing happens if the tarif is unchanged. For example, with old 3 and new 5,
        /// DeleteCredits runs first, then DeleteDone creates credits for 5.
        /// </summary>
        public void ReCreate(decimal TarifId)
        {
            m_TarifId = TarifId;
            if (m_TarifId == m_OldTarifId)
                return;
            Delete(new DbXmlTaskDone(DeleteDone));
        }


        void DeleteDone(DbXmlTask task)
        {
            Create(m_TarifId, null);
        }

        private void Create(decimal ObjId, DbXmlTaskDone done)
        {
            // The ObjId argument carries a tarif name id. If m_ParDef does not resolve to an
            // object id, nothing runs and done is never called.
            decimal? objId = TarifsMain.GetParId(base.m_View.Accessor, m_ParDef);
            if (objId == null)
                return;
            // Saved for the row filter in SetExemplaryCredits.
            m_ObjId = (decimal)objId;
            Wrapper.DbXmlExecutor.Execute("CreateCredits",
               done, base.m_View.m_Parameter, objId, ObjId);
        }

        private void SetExemplaryCredits(DbXmlTask task)
        {
            DbDataTable dataTable = m_Accessor.GetTable("AOCT_CREDITS");
            if (dataTable == null)
                return;
            // Selects the credit rows just created for this object type, object and tarif name.
            string filter = String.Format("ObjType='{0}' AND ObjId={1} AND TarifNameId={2}",
                                          m_ObjType, m_ObjId, m_TarifNameId);
            foreach (DataRow row in dataTable.Select(filter))
            {
                DataRow c = null;
                // Finds the template credit with the same CreditId by a linear scan.
                for (int i = 0; i < m_ExemplaryCredit.Length; i++)
                {
                    if ((decimal)m_ExemplaryCredit[i]["CreditId"] == (decimal)row["CreditId"])
                    {
                        c = m_ExemplaryCredit[i];
                        break;
                    }
                }
                row.BeginEdit();
                row["ReloadMonthDay"] = c["ReloadMonthDay"];
                row["LimitSecMon"] = c["LimitSecMon"];
                row["LimitSmsMon"] = c["LimitSmsMon"];
                row["LimitSec"] = c["LimitSec"];
                row["LimitSms"] = c["LimitSms"];
                row["MaxSecReload"] = c["MaxSecReload"];
                row["MaxSmsReload"] = c["MaxSmsReload"];
                row["MinSecToNewCall"] = c["MinSecToNewCall"];
                row["Mode"] = c["Mode"];
                row.EndEdit();
            }
        }

        /// <summary>
        /// Also returns without running anything when the object id does not resolve, so a ReCreate
        /// chain stops there.
        /// </summary>
        private void Delete(DbXmlTaskDone done)
        {
            decimal? objId = TarifsMain.GetParId(base.m_View.Accessor, m_ParDef);
            if (objId == null)
                return;
            Wrapper.DbXmlExecutor.Execute("DeleteCredits",
                   done, base.m_View.m_Parameter, objId);
        }

        public override void SetData(SetDataEvent e)
        {
            DataView view = GetPar(m_Par);
            if (view == null)
            {
                m_Button.Enabled = false;
                return;
            }
            m_Button.Enabled = true;
            // No tarif row means the object has no credits, so the button offers creation and
            // m_OldTarifId resets to -1.
            if (view.Count < 1)
            {
                m_OldTarifId = -1;
                m_Button.Text = National.GetText("TF_CREDIT_CREATE");
                m_ButtonState = ButtonState.Add;
            }
            else
            {
                // Only the first row is read; its TarifNameId lets ReCreate skip an unchanged
                // tarif.
                m_OldTarifId = (decimal)view[0]["TarifNameId"];
                m_Button.Text = National.GetText("TF_CREDIT_REMOVE");
                m_ButtonState = ButtonState.Remove;
            }
        }
    }

    /// <summary>
    /// Shows a warning label when the object has a tarif row but no credit rows, and hides it
    /// otherwise.
    /// </summary>
    public class AssignWarningLabel : DbAssignCommon
    {
        private Label m_Label;
        int m_ObjPar = -1;
        int m_CreditsPar = -1;

        public AssignWarningLabel(DbBasicView View, int ObjPar, int CreditPar, Label Label)
            : base(View)
        {
            m_CreditsPar = AddPar(CreditPar, true,
                new DbAssignColumn("TarifNameId", typeof(Decimal)),
                new DbAssignColumn("ObjType", typeof(String)),
                new DbAssignColumn("ObjId", typeof(Decimal))
                );
            m_ObjPar = AddPar(ObjPar, true,
                new DbAssignColumn("TarifNameId", typeof(Decimal)),
                new DbAssignColumn("ObjType", typeof(String)),
                new DbAssignColumn("ObjId", typeof(Decimal))
                );
            m_Label = Label;
            m_Label.Visible = false;
        }

        public override void SetData(SetDataEvent e)
        {
            DataView CreditView = GetPar(m_CreditsPar);
            DataView ObjView = GetPar(m_ObjPar);
            // Hidden first, so it stays hidden when either parameter has no data.
            m_Label.Visible = false;
            if (CreditView == null || ObjView == null)
                return;
            m_Label.Visible = ObjView.Count > 0 && CreditView.Count == 0;
        }
    }
}
