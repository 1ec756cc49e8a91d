/*
 * PortTreeItemCfg carries a start-up selection target, None with id -1 by default, which
 * AssignPortTree applies on its first SetData. PortTreeItem is a tree node that keeps its source
 * row, kind, id, remembered expanded flag and icon definition, and takes its icon from the tree's
 * ImageList for the current language.
 */
namespace AdminAPI.CC.Ports
{
using System.Data;
using System.Windows.Forms;
using System.Drawing;

using CommonUtils;
using Wrapper;

public class PortTreeItemCfg : DbCustomItem
{
	public PortTreeType		m_Type;
	public decimal			m_Id;

	public PortTreeItemCfg()
	{
		m_Type	= PortTreeType.None;
		m_Id	= -1;
	}
}

public class PortTreeItem : TreeNode, INational
{
	public DataRow				m_Row;
	public PortTreeType			m_Type;
	public decimal				m_Id;
	public bool					m_IsExpanded;
	public PortStackImagesDefs	m_ImageDef;

	private TreeView m_Tree;

	public PortTreeItem(DataRow row, TreeView tree, decimal id, string text, PortTreeType type,Color color, PortStackImagesDefs def)
	{
		m_Row	= row;
		m_Id	= id;
		Text	= text;
		m_Type	= type;
		m_ImageDef = def;
		ForeColor= color;
			
		m_IsExpanded= false;
		m_Tree		= tree;
		// Without an icon definition or image list the node uses image 0; a -1 from GetImageIndex
		// is stored as it is.
		if ((m_ImageDef == null) || (m_Tree.ImageList == null))
		{
			ImageIndex = 0;
			SelectedImageIndex = 0;
		}
		else
		{
			ImageIndex = m_ImageDef.GetImageIndex(m_Tree.ImageList, National.TwoLetterISOLanguageName);
			SelectedImageIndex = ImageIndex;
		}
	}

	#region " INational "
	/// <summary>
	/// Reloads the icon for the current UI language. With no image definition or image list,
	/// the icon is left as it is.
	/// </summary>
	public void ChangeLanguage()
	{
		if ((m_ImageDef == null) || (m_Tree.ImageList == null))
		{
			return;
		}

		ImageIndex = m_ImageDef.GetImageIndex(m_Tree.ImageList, National.TwoLetterISOLanguageName);
		SelectedImageIndex = ImageIndex;
	}
	#endregion
}
}
