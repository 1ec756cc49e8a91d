/*
 * Maps each StackType to three things used to present port stacks: a display color from the shared
 * CCPortColors instance, a localized name looked up through National.GetText, and a protocol
 * identifier string. The three methods are independent, and only GetColor reads state, the static
 * m_PortColors. That field must be assigned before GetColor is called for any listed stack type.
 * Unlisted values fall back to black, the COMMON_NONE text, or null.
 */
using CommonUtils;
using System.Drawing;

namespace AdminAPI.CC.Common
{
   public static class StackTypeDef
   {
      /// <summary>
      /// Shared color settings read by GetColor. They are not initialized here, so GetColor throws
      /// NullReferenceException for a listed type until this is set. Nothing is cached, so a
      /// replaced or edited instance takes effect on the next call.
      /// </summary>
      public static CCPortColors m_PortColors;

      public static Color GetColor(StackType stack)
      {
         // FromArgb turns each stored int back into a Color and keeps the alpha saved by ToArgb.
         // The default branch returns black without reading m_PortColors.
         switch (stack)
         {
            case StackType.Pri:
               return Color.FromArgb(m_PortColors.m_Pri);
            case StackType.Bri:
               return Color.FromArgb(m_PortColors.m_Bri);
            case StackType.Cornet:
               return Color.FromArgb(m_PortColors.m_Cornet);
            case StackType.Asl:
               return Color.FromArgb(m_PortColors.m_Asl);
            case StackType.Avl:
               return Color.FromArgb(m_PortColors.m_Avl);
            case StackType.Gsm:
               return Color.FromArgb(m_PortColors.m_Gsm);
            case StackType.Aux:
               return Color.FromArgb(m_PortColors.m_Aux);
            case StackType.Bio:
               return Color.FromArgb(m_PortColors.m_Bio);
            case StackType.SipProxy:
               return Color.FromArgb(m_PortColors.m_SipProxy);
            case StackType.SipGateway:
               return Color.FromArgb(m_PortColors.m_SipGateway);
            case StackType.Smtp:
               return Color.FromArgb(m_PortColors.m_Smtp);
            case StackType.Smtpd:
               return Color.FromArgb(m_PortColors.m_Smtpd);
            case StackType.Soft:
               return Color.FromArgb(m_PortColors.m_Soft);
            case StackType.Smpp:
               return Color.FromArgb(m_PortColors.m_Smpp);
            case StackType.RawDl:
               return Color.FromArgb(m_PortColors.m_RawDl);
            default:
               return Color.Black;
         }
      }
      public static string GetText(StackType stack)
      {
         string Result;
         // Picks a resource key rather than the text itself, and the key is translated once at the
         // end. A new stack type therefore needs both a case here and a key that National.GetText
         // can resolve.
         switch (stack)
         {
            case StackType.Pri:
               Result = "COMMON_PS_PRI";
               break;
            case StackType.Bri:
               Result = "COMMON_PS_BRI";
               break;
            case StackType.Cornet:
               Result = "COMMON_PS_CORNET";
               break;
            case StackType.Asl:
               Result = "COMMON_PS_ASL";
               break;
            case StackType.Avl:
               Result = "COMMON_PS_AVL";
               break;
            case StackType.Gsm:
               Result = "COMMON_PS_GSM";
               break;
            case StackType.Aux:
               Result = "COMMON_PS_AUX";
               break;
            case StackType.Bio:
               Result = "COMMON_PS_BIO";
               break;
            case StackType.SipProxy:
               Result = "COMMON_PS_SIP_PROXY";
               break;
            case StackType.SipGateway:
               Result = "COMMON_PS_SIP_GATEWAY";
               break;
            case StackType.Smtp:
               Result = "COMMON_PS_SMTP";
               break;
            case StackType.Smtpd:
               Result = "COMMON_PS_SMTPD";
               break;
            case StackType.Soft:
               Result = "COMMON_PS_SOFT";
               break;
            case StackType.Smpp:
               Result = "COMMON_PS_SMPP";
               break;
            case StackType.RawDl:
               Result = "COMMON_PS_RAWDL";
               break;
            default:
               Result = "COMMON_NONE";
               break;
         }
         return National.GetText(Result);
      }
      public static string GetStackId(StackType stack)
      {
         // Stack types that share a protocol return the same id: Pri and Bri both give DSS1, and
         // SipProxy and SipGateway both give SIP. An id therefore cannot be mapped back to a
         // single StackType.
         switch (stack)
         {
            case StackType.Pri:
            case StackType.Bri: return "DSS1";
            case StackType.Cornet: return "CORNET";
            case StackType.Asl: return "ASL";
            case StackType.Avl: return "AVL";
            case StackType.Gsm: return "GSM";
            case StackType.Aux: return "AUX";
            case StackType.Bio: return "BIO";
            case StackType.SipProxy:
            case StackType.SipGateway: return "SIP";
            case StackType.Smtp: return "SMTP";
            case StackType.Smtpd: return "SMTPD";
            case StackType.Soft: return "SOFT";
            case StackType.Smpp: return "SMPP";
            case StackType.RawDl: return "RAWDL";
            // Unlisted types return null, not an empty string, so callers must check the result
            // before using it.
            default:
               return null;
         }
      }
   }
}
