using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Xml
{
	/// <summary>
	/// Combo of the items of a script profile. An item names the script function that loads it in
	/// its Func attribute; the combo converts to the chosen item's function name, so it can be
	/// passed to DbXmlExecutor.Execute.
	/// </summary>
	public class CCProfileComboBox : ComboBox
	{
		public class Item
		{
			public string m_Text;
			public bool m_National;
			public string m_Func;

			public override string ToString()
			{
				return m_National ? National.GetText(m_Text) : m_Text;
			}
		}

		/// <summary>Lists the items of the profile (its item nodes with Text or NationalText and Func).</summary>
		public void Fill(string profile)
		{
			Items.Clear();
			DbXmlFunction func = DbXmlExecutor.GetFunc(profile);
			if (func == null || !func.m_Profile)
			{
				return;
			}
			foreach (DbXmlNode node in func.m_Nodes)
			{
				string text, name;
				if (node.m_Name != "item" || node.m_Attrs == null || !node.m_Attrs.TryGetValue("Func", out name))
				{
					continue;
				}
				Item item = new Item();
				item.m_Func = name;
				item.m_National = !node.m_Attrs.TryGetValue("Text", out text);
				if (item.m_National && !node.m_Attrs.TryGetValue("NationalText", out text))
				{
					continue;
				}
				item.m_Text = text;
				Items.Add(item);
			}
			if (Items.Count != 0)
			{
				SelectedIndex = 0;
			}
		}

		public static implicit operator string(CCProfileComboBox combo)
		{
			Item item = combo == null ? null : combo.SelectedItem as Item;
			return item == null ? null : item.m_Func;
		}
	}

	/// <summary>Chooses one item of a script profile (e.g. the holidays of a country) in comboBox1.</summary>
	public class CCInitXmlProfile : Form
	{
		public CCProfileComboBox comboBox1;

		public CCInitXmlProfile(string profile)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(320, 80);
			Text = National.GetText("COMMON_DEFAULT");
			comboBox1 = new CCProfileComboBox();
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox1.SetBounds(12, 12, 296, 21);
			comboBox1.Fill(profile);
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(152, 46, 75, 24);
			ok.Click += delegate
			{
				if (comboBox1.SelectedItem != null)
				{
					DialogResult = DialogResult.OK;
				}
			};
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(233, 46, 75, 24);
			Controls.AddRange(new Control[] { comboBox1, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}
