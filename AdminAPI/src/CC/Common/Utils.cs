/*
 * Wraps common modal dialogs and turns the user's choice into a return value. It shows a notice
 * after defaults are restored, asks yes/no/cancel before a delete, and asks for confirmation only
 * when a view reports needed parameters.
 */
using Wrapper;

namespace AdminAPI.CC.Common
{
   public class Utils
   {
      public static void ShowDefaultResult(System.Windows.Forms.Form Parent)
      {
         DbMessageBox MessBox = new DbMessageBox("COMMON_DEFAULT_DONE", "COMMON_DEFAULT", true);

         // With a null parent the box is shown without an owner window.
         if (Parent == null)
            MessBox.ShowDialog();
         else
            MessBox.ShowDialog(Parent);
      }

      public static int DeleteCurrentDialog()
      {
         return DeleteCurrentDialog("COMMON_DELETE_CURRENT");
      }

      public static int DeleteCurrentDialog(string Text)
      {
         DbYesNoForm Mess = new DbYesNoForm("COMMON_APP_NAME", Text);
         Mess.ShowDialog();
         // Cancel gives -1, Yes gives 0 and No gives 1. Any other choice also falls through to 0,
         // the same as Yes.
         if (Mess.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Cancel)
            return -1;
         else if (Mess.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes)
            return 0;
         else if (Mess.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.No)
            return 1;
         return 0;
      }

      public static bool ConfirmDeleteDialog(DbBasicView view, int par)
      {
         // The question is asked only when GetNeededPar returns rows for par. A null or empty
         // result returns true at once, with no prompt.
         System.Data.DataView neededPars = view.GetNeededPar(null, par);
         if (neededPars == null || neededPars.Count == 0)
            return true;

         DbYesNoForm dbCsForm = new DbYesNoForm("COMMON_DEFAULT", "COMMON_DEFAULT_CONTINUE_QUESTION");
         dbCsForm.ShowDialog();

         // Only an explicit Yes returns true; No or closing the form (Cancel) returns false.
         if (dbCsForm.m_ChosenOption == DbYesNoForm.DbYesNoFormResult.Yes)
            return true;

         return false;
      }

   }
}
