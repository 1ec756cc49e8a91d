using System;

namespace AdminAPI.CC.RingTabs
{
	/// <summary>
	/// Represents FastDataGrid for Destination Type Column.
	/// </summary>
	public class FastDataGridRingTab1 : FastDataGridDestType
	{
		/// <summary>
		/// Constructs FastDataGridRingTab1 object.
		/// </summary>
		public FastDataGridRingTab1() : base("Dest_Id", 0x34104E8FCUL)
		{
		}

		/// <summary>
		/// Gets the string value for cell.
		/// </summary>
		/// <param name="row">Pointer to row.</param>
		/// <param name="edit">Editing mode.</param>
		/// <returns>The string.</returns>
		public override string Get(System.Data.DataRow row, bool edit)
		{
			// The Command value decides the column's role: routing commands use the destination
			// logic of the base class, wait commands use Par1 as a wait time, and all others show
			// the "none" text.
			switch ((string)row["Command"])
			{
				case "ROUT":
				case "ROUT_WITH_QUEUE":
				case "DONT_ROUT":
					return base.Get(row, edit);
				case "WAIT":
				case "WAIT_ALWAYS":
				case "WAIT_QUEUE":
					// Par1 is held in milliseconds and shown in seconds; decimal division keeps
					// fractions, so 2500 shows as 2.5.
					return ((decimal)row["Par1"] / 1000).ToString();
				default:
					return CommonUtils.National.GetText("COMMON_NONE");
			}//switch
		}//Get

		/// <summary>
		/// Begins cell editing sequence and returns true if editing of the cell is enabled.
		/// </summary>
		/// <param name="row">Pointer to row.</param>
		/// <returns>true if editing of the cell is enabled.</returns>
		public override bool BeginEdit(System.Data.DataRow row)
		{
			// Without a grid there is no editor to fill, so editing is refused.
			if (Grid == null)
				return false;

			switch ((string)row["Command"])
			{
				case "ROUT":
				case "ROUT_WITH_QUEUE":
				case "DONT_ROUT":
					return base.BeginEdit(row);
				case "WAIT":
				case "WAIT_ALWAYS":
				case "WAIT_QUEUE":
					// The text box is filled with the seconds value from Get, so the user edits
					// the same unit that is shown.
					Grid.SetTextBox(Get(row, true));
					return true;
				default:
					// Commands that neither route nor wait have no editable value in this column.
					return false;
			}//switch
		}//BeginEdit

		/// <summary>
		/// Saves the new value to the row<br>
		/// Doesn't use the tempValue, get the value and store it directly into the row.
		/// </summary>
		/// <param name="row">Pointer to row.</param>
		public override void EndEdit(System.Data.DataRow row)
		{
			if (Grid == null)
				return;

			switch ((string)row["Command"])
			{
				case "ROUT":
				case "ROUT_WITH_QUEUE":
				case "DONT_ROUT":
					base.EndEdit(row);
					break;
				case "WAIT":
				case "WAIT_ALWAYS":
				case "WAIT_QUEUE":
					try
					{
						// The typed seconds are scaled back to milliseconds, so 2.5 is stored as
						// 2500. Text that is not a number leaves Par1 unchanged because the
						// exception is swallowed.
						row["Par1"] = decimal.Parse(Grid.GetTextBox().Text)*1000;
					}
					catch{}
					break;
			}//switch
		}//EndEdit
	}//FastDataGridRingTab1

	/// <summary>
	/// Represents FastDataGrid for Destination Id Column.
	/// </summary>
	public class FastDataGridRingTab2 : FastDataGridDestId
	{
		/// <summary>
		/// Constructs FastDataGridRingTab2 object.
		/// </summary>
		/// <param name="grid">Grid object.</param>
		/// <param name="dest_par">Number of current DestId/DestType pair.</param>
		public FastDataGridRingTab2(Wrapper.DbAssignFastDataGrid grid, int dest_par)
			: base(grid, dest_par, "Dest_Type", 0x34104E8FCUL){}
		/// <summary>
		/// Gets the string value for cell.
		/// </summary>
		/// <param name="row">Pointer to row.</param>
		/// <param name="edit">Editing mode.</param>
		/// <returns>The string.</returns>
		public override string Get(System.Data.DataRow row, bool edit)
		{
			switch ((string)row["Command"])
			{
				case "ROUT":
				case "ROUT_WITH_QUEUE":
				case "DONT_ROUT":
					return base.Get(row, edit);
				case "WAIT":
				case "WAIT_ALWAYS":
				case "WAIT_QUEUE":
					// Wait commands have no destination, so a fixed caption is shown in this
					// column instead.
					return CommonUtils.National.GetText("RINGTABS_4");
				default:
					return CommonUtils.National.GetText("COMMON_NONE");
			}//switch
		}//Get

		/// <summary>
		/// Begins cell editing sequence and returns true if editing of the cell is enabled.
		/// </summary>
		/// <param name="row">Pointer to row.</param>
		/// <returns>true if editing of the cell is enabled.</returns>
		public override bool BeginEdit(System.Data.DataRow row)
		{
			if (Grid == null)
				return false;

			// Only routing commands can edit a destination; wait and other commands stay read-only
			// here.
			switch ((string)row["Command"])
			{
				case "ROUT":
				case "ROUT_WITH_QUEUE":
				case "DONT_ROUT":
					return base.BeginEdit(row);
			}//switch

			return false;
		}//BeginEdit

		/// <summary>
		/// Saves the new value to the row<br>
		/// Doesn't use the tempValue, get the value and store it directly into the row.
		/// </summary>
		/// <param name="row">Pointer to row.</param>
		public override void EndEdit(System.Data.DataRow row)
		{
			if (Grid == null)
				return;

			// Other commands never start an edit, so nothing is written back for them.
			switch ((string)row["Command"])
			{
				case "ROUT":
				case "ROUT_WITH_QUEUE":
				case "DONT_ROUT":
					base.EndEdit(row);
					break;
			}//switch
		}//EndEdit

	}//FastDataGridRingTab2
}//AdminAPI.CC.RingTabs
