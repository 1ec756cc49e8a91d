/*
 * Builds the address columns of an identify-tabs fast data grid and adds two more columns,
 * ReplaceLast and pAddBegin, whose cells depend on the row's Address_Attr_Scheme. The constructor
 * hands the grid to the base AddToFastDataGrid setup and then inserts the two extra items at
 * positions 8 and 9. Both nested item classes block editing and show an empty cell when the row is
 * null or its scheme is DEFAULT. This matches AssignAttrScheme, which zeroes those same fields on
 * DEFAULT rows. SetReplaceAddBackColor lets callers recolour both extra columns together.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Drawing;
using CCTracePrint;
using Wrapper;
using CommonUtils;

namespace AdminAPI.CC.IdentifyTabs
{
   public class AssignIdentifyAddress : CCAddress
   {
      /// <summary>
      /// Both items are kept so SetReplaceAddBackColor can restyle the inserted columns after
      /// construction.
      /// </summary>
      FastDataGridAddBegin m_AddBeginItem;
      FastDataGridReplaceEnd m_ReplaceItem;

      //---------------------------------------------------------------------------------------
      public AssignIdentifyAddress(DbAssignFastDataGrid grid)
      //---------------------------------------------------------------------------------------
      {
         AddToFastDataGrid(grid);
      }

      //---------------------------------------------------------------------------------------
      private void AddToFastDataGrid(DbAssignFastDataGrid grid)
      //---------------------------------------------------------------------------------------
      {
         // Base setup for the scheme, type and info columns, bound to Address_Attr_Scheme,
         // Address_Attr_Type and Address_pInfo, with the grid back colour taken from the user
         // preferences.
         AddToFastDataGrid(grid, 5, 7u, "ADDRESS_SCHEME", "ADDRESS_TYPE", "ADDRESS_INFO",
                                                 null, null, null,
                                                 "Address_Attr_Scheme", "Address_Attr_Type", "Address_pInfo",
                                                 "ADDRESS_PRESERVE", null, null, null,
                                                 "ADDRESS_PRESERVE", "DEFAULT", UInt32.MaxValue,
                                                 "", "",Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor), true);

         m_ReplaceItem = new FastDataGridReplaceEnd("Address_Attr_Scheme");
         m_ReplaceItem.HeaderText = "IDENTIFY_TABS_2";
         m_ReplaceItem.ColumnName = "ReplaceLast";
         m_ReplaceItem.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
         // The order of the two inserts matters: inserting the add-begin item at 9 first would
         // push it to 10 once this item is inserted at 8.
         grid.m_Grid.Items.Insert(8, m_ReplaceItem);

         m_AddBeginItem = new FastDataGridAddBegin("Address_Attr_Scheme");
         m_AddBeginItem.HeaderText = "IDENTIFY_TABS_3";
         m_AddBeginItem.ColumnName = "pAddBegin";
         m_AddBeginItem.BackColor = Color.FromArgb(AdminMain.m_UserPref.m_FastDataGridBackColor);
         grid.m_Grid.Items.Insert(9, m_AddBeginItem);
      }

      //---------------------------------------------------
      public void SetReplaceAddBackColor(Color color)
      //---------------------------------------------------
      {
         m_ReplaceItem.BackColor = color;
         m_AddBeginItem.BackColor = color;
      }

      public override void OnSchemeUserChanged( string scheme, DataRow row)
      {}

      //---------------------------------------------------------------------------------------
      public class FastDataGridReplaceEnd : FastDataGridNumber
      //---------------------------------------------------------------------------------------
      {
         private string m_SchemeColName;

         //---------------------------------------------------------------------------
         public FastDataGridReplaceEnd(string schemeColName)
         //---------------------------------------------------------------------------
         {
            m_SchemeColName = schemeColName;
         }

         //------------------------------------------------
         public override bool BeginEdit(DataRow row)
         //------------------------------------------------
         {
            if (row == null)
               return false;

            // ToString turns a DBNull scheme into an empty string, so a row with no scheme stays
            // editable; only the exact text DEFAULT is locked.
            if (row[m_SchemeColName].ToString() == "DEFAULT")
               return false;

            return base.BeginEdit(row);
         }

         public override string Get(DataRow row, bool edit)
         {
            if (row == null)
               return "";

            if (row[m_SchemeColName].ToString() == "DEFAULT")
               return "";

            // The cell shows ReplaceLast as its ToString text, so a DBNull value shows as an empty
            // cell.
            return row["ReplaceLast"].ToString();
         }
      }

      //---------------------------------------------------------------------------------------
      public class FastDataGridAddBegin : FastDataGridItem
      //---------------------------------------------------------------------------------------
      {
         private string m_SchemeColName;

         //---------------------------------------------------------------------------
         public FastDataGridAddBegin(string schemeColName)
         //---------------------------------------------------------------------------
         {
            m_SchemeColName = schemeColName;
         }

         //------------------------------------------------
         public override bool BeginEdit(DataRow row)
         //------------------------------------------------
         {
            if (row == null)
               return false;

            // This is the same lock as in FastDataGridReplaceEnd: DEFAULT rows never enter edit
            // mode, so their pAddBegin cannot be changed from the grid.
            if (row[m_SchemeColName].ToString() == "DEFAULT")
               return false;

            return base.BeginEdit(row);
         }

         public override string Get(DataRow row, bool edit)
         {
            if (row == null)
               return "";

            if (row[m_SchemeColName].ToString() == "DEFAULT")
               return "";

            // pAddBegin is shown as its ToString text; a DBNull value shows empty, just like the
            // DEFAULT case.
            return row["pAddBegin"].ToString();
         }
      }
   }
}
