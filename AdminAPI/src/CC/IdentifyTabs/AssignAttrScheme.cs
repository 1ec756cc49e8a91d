/*
 * Zeroes ReplaceLast and pAddBegin on every parameter row of the current parent tab whose
 * Address_Attr_Scheme is DEFAULT, so default-scheme rows hold zero in both fields. Nothing happens
 * if the parameter view is missing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using CCTracePrint;
using Wrapper;

namespace AdminAPI.CC.IdentifyTabs
{
   public class AssignAttrScheme : DbAssignCommon
   {
      private int m_Par;

      //---------------------------------------------------------
      public AssignAttrScheme(DbBasicView view, int par)
         : base(view)
      //---------------------------------------------------------
      {
         m_Par = AddPar(par, true, new DbAssignColumn("Address_Attr_Scheme", typeof(string)));
      }

      //---------------------------------------------------
      public override void SetData(SetDataEvent e)
      //---------------------------------------------------
      {
         DataView view = GetPar(m_Par);
         if (view == null)
            return;

         // The filter compares each row's IdentifyTabs_ParentTabId with the formatted
         // Par(IdentifyTabs_ParentTabId) parameter, so only the current parent's rows are touched.
         DataRow[] row = view.Table.Select("IdentifyTabs_ParentTabId=" +
                                             m_View.Accessor.FormatParam("Par(IdentifyTabs_ParentTabId)"));
         foreach (DataRow r in row)
         {
            if ((string)r["Address_Attr_Scheme"] == "DEFAULT")
            {
               r.BeginEdit();           // default scheme -> reset replace and add values to 0
               r["ReplaceLast"] = Decimal.Zero;
               r["pAddBegin"] = Decimal.Zero;
               r.EndEdit();
            }
         }
      }
   }
}
