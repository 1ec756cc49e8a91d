/*
 * Holds one display color per port stack type as ARGB integers marked as XML attributes, so the
 * whole set can be written and read with XmlSerializer. StackTypeDef reads these fields to turn a
 * stack type into a Color.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace AdminAPI.CC.Common
{
   [Serializable]
   public class CCPortColors
   {
      [XmlAttribute]
      public int m_Bri;
      [XmlAttribute]
      public int m_Pri;
      [XmlAttribute]
      public int m_Cornet;
      [XmlAttribute]
      public int m_Asl;
      [XmlAttribute]
      public int m_Avl;
      [XmlAttribute]
      public int m_Gsm;
      [XmlAttribute]
      public int m_Aux;
      [XmlAttribute]
      public int m_Bio;
      [XmlAttribute]
      public int m_SipProxy;
      [XmlAttribute]
      public int m_SipGateway;
      [XmlAttribute]
      public int m_Smtp;
      [XmlAttribute]
      public int m_Smtpd;
      [XmlAttribute]
      public int m_Soft;
      [XmlAttribute]
      public int m_Smpp;
      [XmlAttribute]
      public int m_RawDl;      

      /// <summary>
      /// XmlSerializer builds the object through this parameterless constructor before it applies
      /// attributes, so any attribute missing from the XML keeps its default color.
      /// </summary>
      public CCPortColors()
      {
         SetToDefault();
      }

      /// <summary>
      /// Resets every field to its built-in color. Several types share a color: Bri, Aux and Bio
      /// are black, and Cornet and Smpp are green.
      /// </summary>
      public void SetToDefault()
      {
         m_Pri = Color.SteelBlue.ToArgb();
         m_Bri = Color.Black.ToArgb();
         m_Cornet = Color.Green.ToArgb();
         m_Asl = Color.Coral.ToArgb();
         m_Avl = Color.Orange.ToArgb();
         m_Gsm = Color.IndianRed.ToArgb();
         m_Aux = Color.Black.ToArgb();
         m_Bio = Color.Black.ToArgb();
         m_SipProxy = Color.Teal.ToArgb();
         m_SipGateway = Color.Orchid.ToArgb();
         m_Smtp = Color.DarkOrange.ToArgb();
         m_Smtpd = Color.MediumAquamarine.ToArgb();
         m_Soft = Color.Blue.ToArgb();
         m_Smpp = Color.Green.ToArgb();
         m_RawDl = Color.DarkGreen.ToArgb();
      }
   }
}
