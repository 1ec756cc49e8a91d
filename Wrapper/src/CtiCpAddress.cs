/*
 * Reads a call-party address from a named child element and picks the class by its Scheme
 * attribute: URL gives a plain address, PHONE_NUMBER gives the number subclass with a number type,
 * and any other scheme or a missing element gives null.
 */
using System;
using System.Xml;

namespace Wrapper
{
   public class CtiCpAddress
   {
      public enum AddrScheme
      {
         PhoneNumber,
         URL
      }
      
      public AddrScheme Scheme { get; private set; }
      public String Info { get; private set; }

      public CtiCpAddress(XmlElement xml, AddrScheme scheme)
      {
         Scheme = scheme;
         Info = xml.GetAttribute("Info");
      }

      public static CtiCpAddress Create(XmlElement xml, String ieName)
      {
         XmlElement addr = xml[ieName];
         if (addr == null) return null;

         String scheme = addr.GetAttribute("Scheme");
         if (scheme == null) return null;

         switch (scheme)
         {
            case "URL": return new CtiCpAddress(addr, AddrScheme.URL);
            case "PHONE_NUMBER": return new CtiCpAddressNumber(addr);

            default: return null;
         }
      }
   }
}
