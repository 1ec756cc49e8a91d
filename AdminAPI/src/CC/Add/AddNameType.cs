using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using AdminAPI.Helpers;

namespace AdminAPI.CC.Add
{
	/// <summary>A type offered by AddNameType; GetValue is what gets written to the type column.</summary>
	public abstract class CCAddNameTypeItem
	{
		public abstract object GetValue();
	}

	/// <summary>Type item with a text key and a string value (an enum member name of the database).</summary>
	public class CCAddNameEnumItem : CCAddNameTypeItem
	{
		public string m_Text;
		public string m_Value;

		public CCAddNameEnumItem(string text, string value)
		{
			m_Text = text;
			m_Value = value;
		}

		public override object GetValue()
		{
			return m_Value;
		}

		public override string ToString()
		{
			return National.GetText(m_Text);
		}
	}

	/// <summary>Asks for a name and a type; a type must be chosen.</summary>
	public class AddNameType : NameDialog
	{
		public ComboBox comboBox1;

		public AddNameType(List<CCAddNameTypeItem> items, string caption, string name_label, int index)
			: this(items, caption, name_label, "COMMON_TYPE", index)
		{
		}

		public AddNameType(List<CCAddNameTypeItem> items, string caption, string name_label, string type_label, int index)
			: base(caption, name_label)
		{
			comboBox1 = new ComboBox();
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox1.Items.AddRange(items.ToArray());
			if (index >= 0 && index < items.Count)
			{
				comboBox1.SelectedIndex = index;
			}
			AddRow(type_label, comboBox1);
		}

		protected override bool CheckValues()
		{
			return base.CheckValues() && comboBox1.SelectedItem != null;
		}
	}

	/// <summary>Asks for a name that must match Regexp.</summary>
	public class StdRegexpName : NameDialog
	{
		public StdRegexpName()
			: base("COMMON_TITLE", "COMMON_NAME")
		{
		}

		public string Regexp
		{
			get { return textBox1.Regexp; }
			set { textBox1.Regexp = value; }
		}
	}
}
