/*
 * Maps address-type and field names to display colours through a static table that the static
 * constructor fills once. GetAddressColor upper-cases the name and falls back to black for a null
 * or unknown name, and GetAddressBrush wraps that colour in a brush.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;


namespace Wrapper
{
	internal class AddressBrushes
	{
		private static Dictionary<string, Color> m_BrushDefs;

		static AddressBrushes()
		{
			// Keys are stored in upper case so they match the upper-cased lookup argument.
			// Dictionary.Add throws on a duplicate key, so repeating a name here would make the
			// type initializer fail.
			m_BrushDefs = new Dictionary<string, Color>();
			
			m_BrushDefs.Add("DSS1",				Color.SteelBlue);
			m_BrushDefs.Add("CORNET",			Color.Green);
			m_BrushDefs.Add("ASL",				Color.Coral);
			m_BrushDefs.Add("AVL",				Color.Orange);
			m_BrushDefs.Add("GSM",				Color.IndianRed);
			m_BrushDefs.Add("AUX",				Color.Black);
			m_BrushDefs.Add("BIO",				Color.Black);
			m_BrushDefs.Add("SIP",				Color.Teal);
			m_BrushDefs.Add("SMTP",				Color.DarkOrange);
			m_BrushDefs.Add("SMTPD",			Color.MediumAquamarine);
			m_BrushDefs.Add("CALLED_NUMBER",	Color.Green);
			m_BrushDefs.Add("CALLED_NUMBER_TYPE",Color.Red);
			m_BrushDefs.Add("CALLING_NUMBER",	Color.Blue);
			m_BrushDefs.Add("CALLING_NUMBER_TYPE",Color.Maroon);
			m_BrushDefs.Add("IN_PORT",			Color.Lime);
			m_BrushDefs.Add("CALL_TYPE",		Color.Olive);
			m_BrushDefs.Add("TEXT",				Color.Fuchsia);
		}

		/// <summary>
		/// Lookup is case-insensitive because keys are upper case and the argument is upper-cased;
		/// an unknown name yields black, which GetAddressColor gives when TryGetValue finds no entry.
		/// </summary>
		public static SolidBrush GetAddressBrush(string Address)
		{
			// Each call allocates a new SolidBrush, which is IDisposable and is owned by the
			// caller.
			return new SolidBrush(GetAddressColor(Address));
		}

		public static System.Drawing.Color GetAddressColor(string Address)
		{
			// The null check must come before Address.ToUpper(), which would otherwise throw.
			if (Address==null)
			{
				return Color.Black;
			}

			Color c;
			if (!m_BrushDefs.TryGetValue(Address.ToUpper(), out c))
				c = Color.Black;
			return c;
		}
	}
}
