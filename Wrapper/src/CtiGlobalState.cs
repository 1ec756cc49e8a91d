/*
 * Reads a global call state from one XML element. The element name picks CtiObjectEx or CtiObject,
 * and the Direction and State attributes go through CtiCallInfo's parsers, where unmatched values
 * give Invalid.
 */
using System.Xml;

namespace Wrapper
{
   public class CtiGlobalState
   {
      public CtiObject Obj { get; private set; }
      public CtiCallInfo.CallDirection Direction { get; private set; }
      public CtiCallInfo.CallState State { get; private set; }

      public CtiGlobalState(XmlElement xml)
      {
         if (xml.Name == "CTI_IE_GLOBAL_STATE_EX")
            Obj = new CtiObjectEx(xml);
         else
            Obj = new CtiObject(xml);

         Direction = CtiCallInfo.ParseDirection(xml.GetAttribute("Direction"));
         State = CtiCallInfo.ParseState(xml.GetAttribute("State"));
      }
   }
}
