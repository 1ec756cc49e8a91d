/*
 * Dialogs that edit one text of a complex-router record, as a format or a prefix. The base form
 * builds the text box, the sample label and OK/Cancel, and each subclass exposes the box under its
 * own property. The caller sets m_InfoType before showing the form, because OnLoad reads it to
 * choose which of the user's sample strings to show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using AdminAPI.CC.ComplexRouters;

namespace AdminAPI.CC.Address
{
	/// <summary>
	/// Edits one text of a complex-router record (a format or a prefix); the user's sample text
	/// of that address part (Settings, tab settings) is shown beside it.
	/// </summary>
	public class ComplexRoutersText : Form
	{
		/// <summary>
		/// Read in OnLoad; left at None, no sample is shown, since Sample returns null for it.
		/// </summary>
		public ComplexRouterInfoType m_InfoType;
		protected TextBox m_Text;
		private Label m_Sample;

		/// <summary>
		/// Only subclasses build this form, each passing its caption's text key.
		/// </summary>
		protected ComplexRoutersText(string caption)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(380, 110);
			Text = National.GetText(caption);
			m_Text = new TextBox();
			m_Text.SetBounds(12, 12, 356, 20);
			m_Sample = new Label();
			m_Sample.SetBounds(12, 42, 356, 30);
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(212, 78, 75, 24);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(293, 78, 75, 24);
			Controls.AddRange(new Control[] { m_Text, m_Sample, ok, cancel });
			// Enter presses OK and Esc presses Cancel, each closing the modal dialog with its
			// DialogResult.
			AcceptButton = ok;
			CancelButton = cancel;
		}

		protected override void OnLoad(EventArgs e)
		{
			string sample = Sample(m_InfoType);
			// Without a sample the label stays empty instead of showing the caption alone.
			m_Sample.Text = sample == null ? "" : National.GetText("COMPLEX_ROUTERS_SAMPLE") + " " + sample;
			base.OnLoad(e);
		}

		/// <summary>The sample text the user keeps for the address part of the info type.</summary>
		public static string Sample(ComplexRouterInfoType type)
		{
			// Without loaded preferences there is nothing to show.
			AdminPref pref = AdminMain.m_UserPref;
			if (pref == null)
			{
				return null;
			}
			switch (type)
			{
				// The prefix and format of one address part share a sample: CalledPrefix and
				// CalledFormat both give m_CalledTestFromatString.
				case ComplexRouterInfoType.CalledFormat:
				case ComplexRouterInfoType.CalledPrefix:
					return pref.m_CalledTestFromatString;
				case ComplexRouterInfoType.CallingFormat:
				case ComplexRouterInfoType.CallingPrefix:
					return pref.m_CallingTestFromatString;
				case ComplexRouterInfoType.TextFormat:
				case ComplexRouterInfoType.TextPrefix:
					return pref.m_TextTestFromatString;
				case ComplexRouterInfoType.FacilityFormat:
				case ComplexRouterInfoType.FacilityPrefix:
					return pref.m_FacilityTestFromatString;
				case ComplexRouterInfoType.RedirectFormat:
				case ComplexRouterInfoType.RedirectPrefix:
					return pref.m_RedirectingTestFromatString;
				// NameFormat has no prefix pair; None and the section types fall through to null.
				case ComplexRouterInfoType.NameFormat:
					return pref.m_NameTestFromatString;
			}
			return null;
		}
	}

	/// <summary>Edits a change format (m_EditedFormat).</summary>
	public class ComplexRoutersFormat : ComplexRoutersText
	{
		public ComplexRoutersFormat()
			: base("COMPLEX_ROUTERS_FORMAT")
		{
		}

		/// <summary>
		/// Reads and writes the text box directly, so after OK it holds what the user typed.
		/// </summary>
		public string m_EditedFormat
		{
			get { return m_Text.Text; }
			set { m_Text.Text = value; }
		}
	}

	/// <summary>Edits a compare prefix (m_EditedPrefix).</summary>
	public class ComplexRoutersPrefix : ComplexRoutersText
	{
		public ComplexRoutersPrefix()
			: base("COMPLEX_ROUTERS_PREFIX")
		{
		}

		public string m_EditedPrefix
		{
			get { return m_Text.Text; }
			set { m_Text.Text = value; }
		}
	}
}
