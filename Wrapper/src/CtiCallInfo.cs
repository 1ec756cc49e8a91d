/*
 * Builds a read-only snapshot of one call from an XML element whose child elements carry its
 * identifiers, times, addresses, state, opponents and cause. Fields start from fallback values
 * (Invalid direction and state, Cause Other, not held) and are overwritten only where the matching
 * child element exists. Addresses come from CtiCpAddress.Create, so each is null when its element
 * is absent or its scheme is unknown. The static parsers are shared with CtiGlobalState, which
 * reads direction and state from its own element.
 */
using System;
using System.Xml;

namespace Wrapper
{
   public class CtiCallInfo
   {
      public enum CallDirection
      {
         In,
         Out,
         Invalid
      }
      public enum CallState
      {
         Build,
         Alert,
         Active,
         Clearing,
         Idle,
         Queued,
         ActiveAlerting,
         Invalid
      }
      public enum CallCause
      {
         UnknownDest,
         Normal,
         Busy,
         NotResponding,
         Rejected,
         Unselected,
         NoCircuit,
         DisabledDest,
         Forwarded,
         IncompatibleDest,
         Other
      }

      public Int32 CallId { get; private set; }
      public Int32 Port { get; private set; }
      public Int32 Station { get; private set; }
      public Int32 Terminal { get; private set; }

      public CallDirection Direction { get; private set; }
      public CallState State { get; private set; }
      public Boolean Held { get; private set; }

      public CtiCpAddress CallingAddr { get; private set; }
      public CtiCpAddress CalledAddr { get; private set; }
      public CtiCpAddress OriginAddr { get; private set; }
      public CtiCpAddress ConnectedAddr { get; private set; }

      /// <summary>
      /// Never null after construction: a missing CTI_IE_OPONENT element gives an empty array.
      /// </summary>
      public Int32[] Oponents { get; private set; }

      public DateTime TimeBuild { get; private set; }
      public DateTime TimeActive { get; private set; }
      public DateTime TimeClearing { get; private set; }
      public DateTime TimeHoldChanged { get; private set; }

      public Int32 Tag { get; private set; }
      public CallCause Cause { get; private set; }
      public Int32 QueuePosition { get; private set; }

      public CtiCallInfo(XmlElement xml)
      {
         Direction = CallDirection.Invalid;
         State = CallState.Invalid;
         Cause = CallCause.Other;
         Held = false;

         CallId = CtiHelper.GetObjectId(xml, "CTI_IE_CALL_ID");
         Port = CtiHelper.GetObjectId(xml, "CTI_IE_PORT");
         Station = CtiHelper.GetObjectId(xml, "CTI_IE_STATION");
         Terminal = CtiHelper.GetObjectId(xml, "CTI_IE_TERMINAL");

         // -1 is passed as the fallback value for both Tag and QueuePosition.
         Tag = CtiHelper.GetInteger(xml, "CTI_IE_TAG", "Ref", -1);
         QueuePosition = CtiHelper.GetInteger(xml, "CTI_IE_QUEUE_POSITION", "Pos", -1);

         TimeBuild = CtiHelper.GetTime(xml, "CTI_IE_TIME_BUILD");
         TimeActive = CtiHelper.GetTime(xml, "CTI_IE_TIME_ACTIVE");
         TimeClearing = CtiHelper.GetTime(xml, "CTI_IE_TIME_CLEARING");
         TimeHoldChanged = CtiHelper.GetTime(xml, "CTI_IE_TIME_HOLD_CHANGED");

         CallingAddr = CtiCpAddress.Create(xml, "CTI_IE_CALLING_ADDRESS");
         CalledAddr = CtiCpAddress.Create(xml, "CTI_IE_CALLED_ADDRESS");
         OriginAddr = CtiCpAddress.Create(xml, "CTI_IE_ORIGIN_ADDRESS");
         ConnectedAddr = CtiCpAddress.Create(xml, "CTI_IE_CONNECTED_ADDRESS");

         GetCallState(xml);
         GetOponents(xml);
         GetCause(xml);
      }

      /// <summary>
      /// Matches exact upper-case strings only; any other value, including null, gives Invalid.
      /// </summary>
      public static CallDirection ParseDirection(string str)
      {
         switch (str)
         {
            case "IN": return CallDirection.In;
            case "OUT": return CallDirection.Out;
            default: return CallDirection.Invalid;
         }
      }
      /// <summary>
      /// Matching works as in ParseDirection. Example: "active" in lower case gives Invalid, and so
      /// does any unlisted value.
      /// </summary>
      public static CallState ParseState(string str)
      {
         switch (str)
         {
            case "BUILD": return CallState.Build;
            case "ALERT": return CallState.Alert;
            case "ACTIVE": return CallState.Active;
            case "CLEARING": return CallState.Clearing;
            case "IDLE": return CallState.Idle;
            case "QUEUED": return CallState.Queued;
            case "ACTIVE_ALERTING": return CallState.ActiveAlerting;
            default: return CallState.Invalid;
         }
      }
      /// <summary>
      /// Only the exact value HOLDED means held; anything else, including null, gives false.
      /// </summary>
      public static Boolean ParseHold(string str)
      {
         return (str == "HOLDED");
      }

      /// <summary>
      /// A missing CTI_IE_CALL_STATE element keeps the Invalid and not-held defaults; when it
      /// exists, its Direction, State and Hold attributes each go through the static parsers.
      /// </summary>
      private void GetCallState(XmlElement xml)
      {
         XmlElement baseelm = xml["CTI_IE_CALL_STATE"];
         if (baseelm == null) return;

         String direction = baseelm.GetAttribute("Direction");
         String state = baseelm.GetAttribute("State");
         String hold = baseelm.GetAttribute("Hold");

         if (direction != null) Direction = ParseDirection(direction);
         if (state != null) State = ParseState(state);
         if (hold != null) Held = ParseHold(hold);
      }
      private void GetOponents(XmlElement xml)
      {
         XmlElement baseelm = xml["CTI_IE_OPONENT"];

         Oponents = baseelm == null ? new int[] { } : CtiHelper.ParseIntegerList(baseelm.GetAttribute("Oponents"));
      }
      /// <summary>
      /// A missing CTI_IE_CAUSE element keeps Other, and unmatched values also give Other; no value
      /// here produces UnknownDest.
      /// </summary>
      private void GetCause(XmlElement xml)
      {
         XmlElement baseelm = xml["CTI_IE_CAUSE"];
         if (baseelm == null) return;

         switch (baseelm.GetAttribute("Cause"))
         {
            case "NORMAL": Cause = CallCause.Normal; break;
            case "BUSY": Cause = CallCause.Busy; break;
            case "NOT_RESPONDING": Cause = CallCause.NotResponding; break;
            case "REJECTED": Cause = CallCause.Rejected; break;
            case "UNSELECTED": Cause = CallCause.Unselected; break;
            case "NO_CIRCUIT": Cause = CallCause.NoCircuit; break;
            case "DISABLED_DEST": Cause = CallCause.DisabledDest; break;
            case "FORWARDED": Cause = CallCause.Forwarded; break;
            case "INCOMPATIBLE_DEST": Cause = CallCause.IncompatibleDest; break;
            default: Cause = CallCause.Other; break;
         }
      }
   }
}
