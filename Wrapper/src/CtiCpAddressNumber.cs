/*
 * Extends a phone-number address with a number type read from its Type attribute. Only the exact
 * upper-case names listed map to a type; any other value, or a missing attribute, gives Unknown,
 * so Default appears only when the text is DEFAULT.
 */
using System;
using System.Xml;

namespace Wrapper
{
   public class CtiCpAddressNumber : CtiCpAddress
   {
      public enum NumberType
      {
         Default,
         Unknown,
         Internal,
         Local,
         National,
         International
      }

      public NumberType Type {get; private set; }

      public CtiCpAddressNumber(XmlElement xml) : base(xml, AddrScheme.PhoneNumber)
      {
         String type = xml.GetAttribute("Type");
         if (type == null) { Type = NumberType.Unknown; return; }
         
         switch (type)
         {
            case "DEFAULT": Type = NumberType.Default; break;
            case "INTERNAL": Type = NumberType.Internal; break;
            case "LOCAL": Type = NumberType.Local; break;
            case "NATIONAL": Type = NumberType.National; break;
            case "INTERNATIONAL": Type = NumberType.International; break;
            default: Type = NumberType.Unknown; break;
         }
      }
   }
}
