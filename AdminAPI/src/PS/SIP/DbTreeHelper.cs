using System;
using System.Reflection;
using System.Data;
using System.Windows.Forms;

namespace AdminAPI.PS.SIP
{
	/// <summary>
	/// Merges a sorted row set into a tree level in one pass, so matching nodes keep their identity
	/// instead of being rebuilt.
	/// </summary>
	public class DbTreeHelper
	{
		private static void ProcessRow(TreeNodeCollection nodes, DataRow row, 
			ConstructorInfo nodeConstructor, ref int j)
		{
			bool rowAdded = false;
			
			// Remove nodes until current node in tree
			// is equal or greater than row to be added ...
			while ( j < nodes.Count )
			{
				// The cast fails if the collection holds any node that is not a DbTreeNode.
				DbTreeNode node = (DbTreeNode)(nodes[j]);
				int compareRes = node.CompareTo(row);	
				
				// Removing at j shifts the next node into slot j, so j stays put.
				if( compareRes < 0 )
					node.Remove(); // <DbTreeNode>.Row < row
				else
				{
					if( compareRes > 0 )
					{
						nodes.Insert(j, (TreeNode)nodeConstructor.Invoke(
							new Object[] { row } )); // <DbTreeNode>.Row > row

					}
					else
						node.Update(row); // <DbTreeNode>.Row == Row

					// Exactly one node now sits at j for this row, so j advances past it.
					rowAdded = true;
					++j;
					break;
				}
			}

			// No nodes left => row is greater than all nodes in tree
			// => Insert row and move to next iteration ...
			if ( !rowAdded )
			{
				nodes.Add((TreeNode)nodeConstructor.Invoke(
					new Object[] { row } ));
				++j;
			}
		}

		public static void Update(TreeNodeCollection nodes, DataView rows, Type nodeClass)
		{
			int i = 0;	// Index for rows
			int j = 0;  // Index for nodes

			// Empty or null input clears the whole level.
			if (rows == null || rows.Count == 0 )
			{
				nodes.Clear();
				return;
			}
						
			// Returns null when nodeClass lacks a public constructor taking a DataRow, and the
			// first insert then throws.
			ConstructorInfo nodeConstructor =
				nodeClass.GetConstructor(new Type[] { typeof(DataRow) });

			// Note that the DataView must be
			// sorted in the same order as the tree!
			for( ; i<rows.Count; ++i )
				ProcessRow(nodes, rows[i].Row, nodeConstructor, ref j);

			// Remove trailing nodes, if any ...
			while ( j < nodes.Count )
				nodes[j].Remove();
		}

		public static void Update(TreeNodeCollection nodes, DataRow[] rows, Type nodeClass)
		{
			int i = 0;	// Index for rows
			int j = 0;  // Index for nodes

			if (rows == null || rows.Length == 0 )
			{
				nodes.Clear();
				return;
			}
						
			ConstructorInfo nodeConstructor =
				nodeClass.GetConstructor(new Type[] { typeof(DataRow) });

			// Note that the DataRow[] must be
			// sorted in the same order as the tree!
			for( ; i<rows.Length; ++i )
				ProcessRow(nodes, rows[i], nodeConstructor, ref j);

			// Remove trailing nodes, if any ...
			while ( j < nodes.Count )
				nodes[j].Remove();
		}
	}
}
