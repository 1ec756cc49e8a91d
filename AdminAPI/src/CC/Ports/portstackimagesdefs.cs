/*
 * Maps each StackType to the image names of its port icon, with one name per language for some
 * stacks, and turns such a definition into an index in a WinForms ImageList. GetStackImagesDef
 * walks Defs in order and returns the first entry for the stack, or null for a stack not listed,
 * which PortTreeItem shows as image 0.
 */
namespace AdminAPI.CC.Ports
{
using System;
using System.Windows.Forms;

using AdminAPI.CC.Common;

public static class PortsStackImagesDefs
{
	public static PortStackImagesDefs GetStackImagesDef(StackType stack)
	{
		foreach (PortStackImagesDefs d in Defs)
		{
			if (d.m_Stack == stack)
			{
				return d;
			}
		}

		return null;
		
	}

	public static PortStackImagesDefs[] Defs = 
		new PortStackImagesDefs[]
		{
			new PortStackImagesDefs(StackType.Asl,			new string[]{ "port_asl_cz",	"port_asl_en" }),
			new PortStackImagesDefs(StackType.Avl,			new string[]{ "port_avl_cz",	"port_avl_en" }),
			new PortStackImagesDefs(StackType.Cornet,		new string[]{ "port_cornet" }),
			new PortStackImagesDefs(StackType.SipGateway,	new string[]{ "port_sip_g" }),
			new PortStackImagesDefs(StackType.SipProxy,		new string[]{ "port_sip_p" }),
			new PortStackImagesDefs(StackType.Pri,			new string[]{ "port_isdn_e1" }),
			new PortStackImagesDefs(StackType.Bri,			new string[]{ "port_isdn_bri" }),			
			new PortStackImagesDefs(StackType.None,			new string[]{ "port_type" }),
			new PortStackImagesDefs(StackType.Gsm,			new string[]{ "port_gsm" }),
			new PortStackImagesDefs(StackType.Smtp,			new string[]{ "port_smtp" }),
			new PortStackImagesDefs(StackType.Smtpd,		new string[]{ "port_smtpd" }),
			new PortStackImagesDefs(StackType.Soft,			new string[]{ "port_soft" }),
			new PortStackImagesDefs(StackType.Smpp,			new string[]{ "port_smpp" }),	
			new PortStackImagesDefs(StackType.RawDl,		new string[]{ "port_ext" })	
		};
}

public class PortStackImagesDefs
{
	public StackType	m_Stack;
	public string[]		m_Images;

	public PortStackImagesDefs(StackType stack, params string[] images)
	{
		m_Stack = stack;
		m_Images = images;
	}

	/// <summary>
	/// Vraci index do seznamu images (ImageList), ktery odpovida jazyku a stack.
	/// Takze naprikald. ASL & CZ vrati index pro obrazek "port_asl_cz.png".
	/// </summary>
	public int GetImageIndex(ImageList image_list, string lang)
	{
		// najdi obrazek
		string image_name = null;
		foreach (string i in m_Images)
		{
			// The last name containing "_" plus the language code wins, ignoring case; with no
			// match the first name is used, so single-name entries ignore the language. For Asl
			// and "en" this gives "port_asl_en".
			if (i.ToUpper().IndexOf("_" + lang.ToUpper()) > -1)
			{
				image_name = i;
			}
		}
		image_name = ((image_name == null) ? m_Images[0] : image_name);

		// najdi index v image listu
		for (int i = 0; i < image_list.Images.Count; i++)
		{
			// Image keys are compared upper-cased and cut at the first dot, so the key
			// "port_asl_en.png" matches "port_asl_en"; a result of -1 means no image has that
			// name.
			string key = image_list.Images.Keys[i].ToString().ToUpper();
			string[] splited = key.Split(new char[]{'.'});
			if (splited != null && splited.Length != 0)
			{
				key = splited[0];
			}

			if (key == image_name.ToUpper())
			{
				return i;
			}
		}

		return -1;
	}
}
}
