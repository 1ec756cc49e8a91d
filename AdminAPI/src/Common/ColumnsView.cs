using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Common
{
	/// <summary>
	/// Property page of one database row: a label and an edit control per column, each bound to
	/// the row's column by the view's assigns (text box for values, check box for flags).
	/// Derived views call AddRow in Init after choosing their parameter.
	/// </summary>
	public class ColumnsView : DbBasicView
	{
		private int m_Y = 10;

		public ColumnsView()
		{
			AutoScroll = true;
			Size = new Size(480, 300);
		}

		/// <summary>A text column; read_only shows a value the PBX sets.</summary>
		protected TextBox AddRow(int par, string text_key, string column, bool read_only)
		{
			Label label = NewLabel(text_key);
			TextBox box = new TextBox();
			box.Location = new Point(200, m_Y);
			box.Size = new Size(240, 20);
			box.ReadOnly = read_only;
			box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(box);
			m_Y += 26;
			Assign(box, label, par, column);
			return box;
		}

		protected TextBox AddRow(int par, string text_key, string column)
		{
			return AddRow(par, text_key, column, false);
		}

		/// <summary>A flag column.</summary>
		protected CheckBox AddFlag(int par, string text_key, string column)
		{
			CheckBox box = new CheckBox();
			box.Tag = text_key;
			box.Text = National.GetText(text_key);
			box.Location = new Point(12, m_Y);
			box.AutoSize = true;
			Controls.Add(box);
			m_Y += 24;
			Assign(box, null, par, column);
			return box;
		}

		/// <summary>An enum column shown as a combo of the enum's items (texts prefix + item).</summary>
		protected ComboBox AddEnum(int par, string text_key, string column, string enum_prefix)
		{
			Label label = NewLabel(text_key);
			ComboBox combo = new ComboBox();
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.Location = new Point(200, m_Y);
			combo.Size = new Size(240, 21);
			Controls.Add(combo);
			m_Y += 26;
			Assign(combo, label, par, column, enum_prefix);
			return combo;
		}

		private Label NewLabel(string text_key)
		{
			Label label = new Label();
			label.Tag = text_key;
			label.Text = National.GetText(text_key);
			label.Location = new Point(12, m_Y + 3);
			label.Size = new Size(185, 18);
			Controls.Add(label);
			return label;
		}
	}
}
