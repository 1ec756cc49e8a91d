using System.Windows.Forms;

namespace AdminAPI.CC.Summary
{
	/// <summary>Kind of a node of the users/groups summary tree.</summary>
	public enum SummaryType
	{
		Group,
		User,
		Station
	}

	/// <summary>What a summary selection looks for.</summary>
	public enum SelectType
	{
		Group,
		User,
		Station
	}

	/// <summary>Node of the summary tree: a group, user or station row by its Id.</summary>
	public class SumNode : TreeNode
	{
		public SummaryType m_Type;
		public decimal m_Id;

		public SumNode(string text, SummaryType type, decimal id, int image)
			: base(text, image, image)
		{
			m_Type = type;
			m_Id = id;
		}
	}
}
