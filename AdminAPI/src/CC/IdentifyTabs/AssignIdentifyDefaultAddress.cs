/*
 * Binds an identify tab's default-address scheme, type and info controls under the "DefaultAddr"
 * name through the CCAssignAddress base. It passes the Preserve and DisabledPreserve defaults and
 * adds no behaviour of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CCTracePrint;
using Wrapper;
using CommonUtils;

namespace AdminAPI.CC.IdentifyTabs
{
   public class AssignIdentifyDefaultAddress : CCAssignAddress
   {
      //---------------------------------------------------------------------------------------
      public AssignIdentifyDefaultAddress(
            DbBasicView view, int par, ComboBox combo_box_scheme, Label caption_scheme,
                      ComboBox combo_box_type, Label caption_type,
                      TextBox text_box_info, Label caption_info)
         : base(view, combo_box_scheme, caption_scheme,
                combo_box_type, caption_type, text_box_info, caption_info,
                CCAddressDefault.Preserve, par, "DefaultAddr", CCAddressDefaultpInfo.DisabledPreserve)
      //---------------------------------------------------------------------------------------
      {
      }
   }
}
