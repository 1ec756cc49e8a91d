/*
 * Unit tests for CommonUtils controls that need no device. They cover IpAddress text
 * normalisation, a cell edit in a FastDataGrid that goes through a FastDataGridItem subclass, and
 * ThreeStateButtonsManager acting as a radio group whose change a handler can refuse.
 */
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Xunit;

namespace Tests.CommonUtils
{
	public class ControlsTests
	{
		[Fact]
		public void IpAddressParsesAndFormatsDottedQuads()
		{
			var ip = new IpAddress();
			// Surrounding spaces and leading zeros are dropped, while an octet above 255 or only
			// three parts clears the text.
			ip.Text = " 010.0.200.1 ";
			Assert.Equal("10.0.200.1", ip.Text);
			ip.Text = "256.1.1.1";
			Assert.Equal("", ip.Text);
			ip.Text = "1.2.3";
			Assert.Equal("", ip.Text);
		}

		// A column subclass that shows and edits a number stored in tenths.
		private class TenthsItem : FastDataGridItem
		{
			public override string Get(DataRow row, bool edit)
			{
				// Integer division: a stored 70 shows as "7", and 75 would also show as "7".
				return ((int)row[ColumnPos] / 10).ToString();
			}

			public override bool BeginEdit(DataRow row)
			{
				Grid.SetTextBox(Get(row, true));
				return true;
			}

			public override void EndEdit(DataRow row)
			{
				// "9" is stored as 90; EditDone then raises UserValueChanged with that value.
				row[ColumnPos] = int.Parse(Grid.GetTextBox().Text) * 10;
				EditDone(row[ColumnPos], row);
			}
		}

		[Fact]
		public void FastDataGridEditWritesBackThroughItem()
		{
			var table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Value", typeof(int));
			table.Rows.Add("a", 50);
			table.Rows.Add("b", 70);
			var grid = new FastDataGrid();
			var item = new TenthsItem { ColumnName = "Value" };
			object reported = null;
			item.UserValueChanged += (value, row) => reported = value;
			grid.Items.Add(new FastDataGridItem { ColumnName = "Name", ReadOnly = true });
			grid.Items.Add(item);
			grid.DataView = new DataView(table);

			Assert.Equal(1, item.ColumnPos);
			// Column 0 is ReadOnly, so editing it is refused.
			Assert.False(grid.BeginEditCell(1, 0));
			Assert.True(grid.BeginEditCell(1, 1));
			Assert.Equal("7", grid.GetTextBox().Text);
			grid.GetTextBox().Text = "9";
			grid.EndEditing(true);
			Assert.Equal(90, table.Rows[1]["Value"]);
			Assert.Equal(90, reported);
			Assert.False(grid.GetTextBox().Visible);

			// After the edit row "b" holds 90, above 50, so this sort puts it first.
			grid.SortBy(1, false);
			Assert.Same(table.Rows[1], grid.GetRow(0));
		}

		[Fact]
		public void ThreeStateButtonsActAsRadioGroupByTag()
		{
			var a = new ThreeStateButton { Tag = "A" };
			var b = new ThreeStateButton { Tag = "B" };
			var manager = new ThreeStateButtonsManager(new[] { a, b });
			Control changed = null;
			manager.SelectedButtonChanged += button => changed = button;

			manager.InvokeButtonClickByTag("A");
			manager.InvokeButtonClickByTag("B");
			Assert.Same(b, changed);
			Assert.True(b.Checked);
			Assert.False(a.Checked);

			// The handler refuses every change: a cannot be checked, and b, the selected button,
			// cannot be unchecked.
			manager.BeforeSelectedButtonChanged += (ref bool abort, Control before, Control after) => abort = true;
			a.Checked = true;
			Assert.False(a.Checked);
			Assert.Same(b, manager.SelectedButton);
			b.Checked = false;
			Assert.True(b.Checked);
		}
	}
}
