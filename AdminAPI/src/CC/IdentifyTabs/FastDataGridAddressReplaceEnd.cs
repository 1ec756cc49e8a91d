/*
 * Grid column for a decimal field that is forced to zero when the row's scheme column holds
 * DEFAULT. Get formats the cell. EndEdit parses the grid's edit text back into the row, stores
 * zero on any parse failure, and then commits the row edit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Data;
using CCTracePrint;
using Wrapper;
using CommonUtils;

namespace AdminAPI.CC.IdentifyTabs
{
   public class FastDataGridAddressReplaceEnd : FastDataGridItem
   {
      private string m_Scheme;

      //---------------------------------------------------------------------------
      public FastDataGridAddressReplaceEnd(string adrress_scheme)
      //---------------------------------------------------------------------------
      {
         m_Scheme = adrress_scheme;
      }

      public override string Get( [ SuppressMessage( "Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands",
             MessageId = "System.Data.DataRow.set_Item(System.Data.DataColumn,System.Object)" ) ]
                                  DataRow row, bool edit)
      //---------------------------------------------------------------------------
      {
         // A ColumnPos of -1, or a scheme that is not a string (DBNull included), gives an empty
         // cell.
         if ((ColumnPos != -1) && (row[m_Scheme] is string))
         {
            if ((string)row[m_Scheme] == "DEFAULT") {
               return "0";
            }
            else {
               if (row[ColumnPos] is Decimal) {
                  return Convert.ToString((Decimal)row[ColumnPos]);
               }
               else {
                  // A DBNull or non-decimal cell value shows as 0.
                  return "0";
               }
            }
         }
         else
            return "";
      }

      //---------------------------------------------------------------------------
      public override void EndEdit( [ SuppressMessage( "Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands",
                                        MessageId = "System.Data.DataRow.set_Item(System.Data.DataColumn,System.Object)" ) ]
                                    DataRow row)
      //---------------------------------------------------------------------------
      {
         if ((ColumnPos != -1) && (Grid != null))
         {
            if (row[m_Scheme] is string)
            {
               if ((string)row[m_Scheme] == "DEFAULT") {
                  row[ColumnPos] = Decimal.Zero;
               }
               else
               {
                  try
                  {
                     // An empty box or non-numeric text such as "x" throws, and the catch stores
                     // 0; "12" is stored as 12.
                     row[ColumnPos] = Decimal.Parse(Grid.GetTextBox().Text);
                  }
                  catch
                  {
                     row[ColumnPos] = Decimal.Zero;
                  }
               }
            }

            // This runs whenever ColumnPos and Grid are set, even when the scheme is not a string
            // and no value was written, so the pending row edit is committed in every case of this
            // branch.
            row.EndEdit();
         }
      }
   }
}
