using System.Collections.Generic;
using Wrapper;

namespace ZaldeDex.Users
{
	/// <summary>
	/// Saved state of the users tree: the selected node (base) and the ids of the expanded user
	/// groups, which ExpandGroups opens again.
	/// </summary>
	public class SummaryConfiguration : DbAssignTreeViewCfg
	{
		public List<decimal> ExpandedGroups = new List<decimal>();
	}
}
