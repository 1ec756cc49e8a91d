using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace AdminAPI.PS.SIP
{
	/// <summary>
	/// Tree node of one row for DbTreeHelper, which merges a sorted row list into the nodes: the
	/// node orders by the row's Id and shows its Name; node classes built by the helper need a
	/// (DataRow) constructor.
	/// </summary>
	public class DbTreeNode : TreeNode
	{
		public DataRow m_Row;

		public DbTreeNode(DataRow row)
		{
			Update(row);
		}

		/// <summary>Negative when this node's row comes before row (by Id), 0 for the same row.</summary>
		public virtual int CompareTo(DataRow row)
		{
			return Comparer.Default.Compare(m_Row["Id"], row["Id"]);
		}

		public virtual void Update(DataRow row)
		{
			m_Row = row;
			Text = Convert.ToString(row["Name"]);
		}
	}
}
