using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.Scheduler
{
	/// <summary>
	/// Schedule of one task (SCHED_TASKS row of Par(TaskId)): the kind of schedule in a combo
	/// (its Sched column: NONE, ONCE, DAILY, WEEKLY, MONTHLY) and below it the SchedSpec view with
	/// the settings of that kind.
	/// </summary>
	public class Sched : DbBasicView
	{
		private ComboBox m_Type;
		private Label m_TypeLabel;
		private SchedSpec m_Spec;

		public Sched()
		{
			SuspendLayout();
			m_TypeLabel = new Label();
			m_TypeLabel.Tag = "SCHED_TYPE";
			m_TypeLabel.Text = "SCHED_TYPE";
			m_TypeLabel.Location = new Point(8, 10);
			m_TypeLabel.Size = new Size(120, 20);
			m_Type = new ComboBox();
			m_Type.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Type.Location = new Point(130, 7);
			m_Type.Size = new Size(200, 21);
			m_Spec = new SchedSpec();
			m_Spec.Location = new Point(0, 36);
			m_Spec.Size = new Size(516, 167);
			m_Spec.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			Controls.Add(m_TypeLabel);
			Controls.Add(m_Type);
			Controls.Add(m_Spec);
			Name = "Sched";
			Size = new Size(520, 205);
			ResumeLayout(false);
			AddChildView(m_Spec);
		}

		public override void Init()
		{
			AddProvidedParFromParent("TaskId");
			int par = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "Sched");
			AddAssign(new SchedTypeAssign(this, m_Type, m_TypeLabel, par));
			DbBasicView.InitView(m_Spec, null);
		}
	}

	/// <summary>Binds the Sched column of the task row to a combo of the schedule kinds.</summary>
	public class SchedTypeAssign : DbAssignCommon
	{
		public static readonly string[] Types = new string[] { "NONE", "ONCE", "DAILY", "WEEKLY", "MONTHLY" };

		private ComboBox m_Combo;
		private int m_Par;
		private DataRow m_Row;
		private bool m_Filling;

		public SchedTypeAssign(DbBasicView view, ComboBox combo, Label label, int par)
			: base(view)
		{
			m_Combo = combo;
			m_Par = AddPar(par, true, new DbAssignColumn("Sched", typeof(string)));
			foreach (string type in Types)
			{
				m_Combo.Items.Add(new CCConstComboItem("SCHED_TYPE_" + type, type));
			}
			m_Combo.SelectedIndexChanged += new EventHandler(m_Combo_SelectedIndexChanged);
			AddControl(combo);
			AddControl(label);
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Par);
			m_Row = (rows == null || rows.Count == 0) ? null : rows[0].Row;
			m_Filling = true;
			m_Combo.SelectedIndex = m_Row == null ? -1 : Array.IndexOf(Types, m_Row["Sched"].ToString());
			m_Filling = false;
		}

		/// <summary>A user choice is written to the task row; the spec view follows the new value.</summary>
		private void m_Combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_Filling || m_Row == null || m_Combo.SelectedIndex < 0)
			{
				return;
			}
			string type = Types[m_Combo.SelectedIndex];
			if (m_Row["Sched"].ToString() != type)
			{
				m_Row["Sched"] = type;
			}
		}
	}

	/// <summary>One line with the summary of the task's schedule (SchedSummary).</summary>
	public class SchedInfo : DbBasicView
	{
		private Label m_Label;

		public SchedInfo()
		{
			m_Label = new Label();
			m_Label.Dock = DockStyle.Fill;
			m_Label.TextAlign = ContentAlignment.MiddleLeft;
			Controls.Add(m_Label);
			Name = "SchedInfo";
			Size = new Size(606, 48);
		}

		public override void Init()
		{
			AddProvidedParFromParent("TaskId");
			int par = AddNeededPar("SCHED_TASKS", "Par(TaskId)", "");
			AddAssign(new SchedSummary(this, m_Label, par));
		}
	}
}
