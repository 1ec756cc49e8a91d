using Xunit;
using ZaldeDex.Common;

namespace Tests.ZaldeDex
{
	public class AVLTreeTests
	{
		[Fact]
		public void AddedKeysAreFoundAndRemovedKeysAreGone()
		{
			var tree = new AVLTree<int, string>();
			foreach (int key in new[] { 50, 20, 80, 10, 30, 70, 90, 25, 5 })
				tree.Add(key, key.ToString());
			Assert.True(tree.Remove(20));
			Assert.False(tree.Contains(20));
			Assert.Equal(8, tree.Count);
			Assert.Equal("25", tree.Find(25).Value);
			Assert.InRange(tree.Root.Balance, -1, 1);
		}
	}
}
