using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Misc.TimeConditions
{
	/// <summary>
	/// List of the time conditions (DB_TIME_CONDITIONS: Id, Name, Owner_Type, Owner_Id); a
	/// condition owned by a user shows the user's name after its own. The chosen one's Id is
	/// provided as CondId; add, rename and delete come from DbAssignListBox.
	/// </summary>
	public class AssignConditionsListBox : DbAssignListBox
	{
		public AssignConditionsListBox(DbBasicView view, ListBox list, int conditions, int users, Control caption)
			: base(view, list, caption)
		{
			AddProvidedPars("CondId");
			AddFiller(new ConditionsFiller(this, conditions, users));
		}

		private class ConditionsFiller : DbAssignEnumFillerPar
		{
			private int m_Users;

			public ConditionsFiller(DbAssignEnum parent, int conditions, int users)
				: base(parent, conditions, "Id", "Name", true, new string[] { "Id" })
			{
				m_Users = parent.AddPar(users, false, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(string)));
			}

			protected override string[] TextColumns()
			{
				return new string[] { "Name", "Owner_Type", "Owner_Id" };
			}

			protected override string GetText(DataRow row)
			{
				string name = Convert.ToString(row["Name"]);
				if (Convert.ToString(row["Owner_Type"]) != "USER")
				{
					return name;
				}
				DataView users = m_Parent.GetPar(m_Users);
				if (users != null)
				{
					foreach (DataRowView user in users)
					{
						if (user["Id"].Equals(row["Owner_Id"]))
						{
							return name + " (" + user["Name"] + ")";
						}
					}
				}
				return name;
			}
		}
	}
}
