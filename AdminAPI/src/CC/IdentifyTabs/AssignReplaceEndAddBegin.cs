/*
 * Keeps a NumericUpDown and a TextBox in two-way sync with ReplaceLast and pAddBegin on the
 * parameter row whose Id equals the current parent tab. SetData finds that row, caches it in
 * m_Row, enables the controls only when DefaultAddr_Attr_Scheme is not DEFAULT, and loads both
 * values. The change handlers then write edits straight into the cached row. m_Updating is raised
 * around each write, and any SetData call made while it is set returns without touching the
 * controls.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Data;
using CCTracePrint;
using Wrapper;

namespace AdminAPI.CC.IdentifyTabs
{
   public class AssignReplaceEndAddBegin : DbAssignCommon
   {
      private int m_Par;
      private NumericUpDown m_Box;
      private Label m_Label;
      private TextBox m_AddBeginBox;
      private Label m_AddBeginLabel;
      private bool m_Updating;
      private DataRow m_Row;

      //---------------------------------------------------------
      public AssignReplaceEndAddBegin(DbBasicView view, int par, NumericUpDown box, Label label, TextBox addBeginBox, Label addBeginLab)
         : base(view)
      //---------------------------------------------------------
      {
         m_Par = AddPar(par, true, new DbAssignColumn("ReplaceLast", typeof(Decimal)),
                                   new DbAssignColumn("pAddBegin", typeof(string)),
                                   new DbAssignColumn("DefaultAddr_Attr_Scheme", typeof(string)));
         m_Box = box;
         m_AddBeginBox = addBeginBox;
         m_AddBeginLabel = addBeginLab;
         m_Box.ValueChanged += new EventHandler(NumericUpDown_Change);
         m_AddBeginBox.TextChanged += new EventHandler(m_AddBeginBox_TextChanged);
         m_Updating = false;
         m_Row = null;
         m_Label = label;
         // The controls start disabled until SetData finds a matching row.
         SetEnabled(false);
      }

      //--------------------------------------------------------------
      private void m_AddBeginBox_TextChanged(Object sender, EventArgs e)
      //--------------------------------------------------------------
      {
         m_Updating = true;
         if (m_Row != null)
         {
            m_Row["pAddBegin"] = m_AddBeginBox.Text;
         }

         m_Updating = false;

      }

      //--------------------------------------------------------
      public override void SetEnabled(bool value)
      //--------------------------------------------------------
      {
         m_Box.Enabled = value;
         m_Label.Enabled = value;
         m_AddBeginBox.Enabled = value;
         m_AddBeginLabel.Enabled = value;
      }

      //---------------------------------------------------
      public override void SetData(SetDataEvent e)
      //---------------------------------------------------
      {
         if (m_Updating)
            return;

         DataView view = GetPar(m_Par);
         if (view == null)
         {
            SetEnabled(false);
            return;
         }

         var sql = "Id=" + m_View.Accessor.FormatParam("Par(IdentifyTabs_ParentTabId)");
         DataRow[] row = view.Table.Select(sql);
         // Zero matches and duplicate Ids both disable the controls; m_Row keeps its previous
         // value.
         if (row.Length != 1)
         {
            SetEnabled(false);
            return;
         }

         m_Row = row[0];       // keep reference to row to do not find it again during edit
         // The "as string" cast gives null for DBNull, so a row with no default scheme counts as
         // not DEFAULT and stays editable.
         bool defAddr = ((row[0]["DefaultAddr_Attr_Scheme"] as string) == "DEFAULT");

         SetEnabled(!defAddr);
         if (!row[0].IsNull("ReplaceLast"))
            m_Box.Value = Convert.ToInt32((decimal)row[0]["ReplaceLast"]);
         // Setting Text raises TextChanged when the text differs, which copies the text back into
         // pAddBegin.
         m_AddBeginBox.Text =  row[0]["pAddBegin"].ToString();;
      }

      //--------------------------------------------------------------
      private void NumericUpDown_Change(Object sender, EventArgs e)
      //--------------------------------------------------------------
      {
         m_Updating = true;
         if (m_Row != null)
         {
            m_Row["ReplaceLast"] = m_Box.Value;
         }

         m_Updating = false;

      }
   }
}
