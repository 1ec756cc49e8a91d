using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Speakers
{
	/// <summary>Shows one column of the selected row as text.</summary>
	internal class AssignText : DbAssignSingle
	{
		private readonly Label m_Text;

		public AssignText(DbBasicView view, Control caption, Label text, int par, string column, Type type)
			: base(view, caption, par, column, type)
		{
			m_Text = text;
			AddControl(m_Text);
		}

		protected override void FillControl()
		{
			m_Text.Text = Value == null || Value == DBNull.Value ? "" : Value.ToString();
		}

		protected override void ClearControl()
		{
			m_Text.Text = "";
		}
	}

	/// <summary>Base of the parts of the speaker properties: label/value rows of the speaker given by SpeakerId.</summary>
	public class SpeakerPropPart : NetSpkBasicView
	{
		private int m_Row;

		public SpeakerPropPart()
		{
			AutoScroll = true;
			BackColor = Color.White;
			Size = new Size(360, 120);
		}

		public override void Init()
		{
			base.Init();
			AddProvidedParFromParent(new string[] { "SpeakerId" });
		}

		protected Label AddCaption(string textKey)
		{
			Label caption = new Label { Tag = textKey, Text = National.GetText(textKey), Location = new Point(8, 8 + 24 * m_Row), Size = new Size(140, 20) };
			Controls.Add(caption);
			return caption;
		}

		protected T AddValue<T>(T control) where T : Control
		{
			control.Location = new Point(152, 6 + 24 * m_Row);
			if (control.Width > 200 || control is Label)
			{
				control.Width = 200;
			}
			Controls.Add(control);
			m_Row++;
			Height = 16 + 24 * m_Row;
			return control;
		}

		protected int SpeakerPar(string table)
		{
			return AddNeededPar(table, "", "", "SpeakerId=Par(SpeakerId)", "");
		}
	}

	/// <summary>Basic properties of a speaker: name, serial number, MAC address, delay.</summary>
	public class SpeakerBasic : SpeakerPropPart
	{
		public override void Init()
		{
			base.Init();
			int spk = SpeakerPar("ELLELIX_SRVT_SPEAKERS");
			AddAssign(new AssignText(this, AddCaption("SPKS_PROP_NAME"), AddValue(new Label()), spk, "pName", typeof(string)));
			AddAssign(new AssignText(this, AddCaption("SPKS_PROP_SERIAL"), AddValue(new Label()), spk, "UniKey_Serial", typeof(string)));
			AddAssign(new AssignText(this, AddCaption("SPKS_PROP_MAC"), AddValue(new Label()), spk, "UniKey_Mac", typeof(string)));
			NumericUpDown delay = AddValue(new NumericUpDown { Minimum = 0, Maximum = 10000, Width = 80 });
			AddAssign(new DbAssignNumericUpDown(this, delay, AddCaption("SPKS_PROP_DELAY"), spk, "Delay", 1));
		}
	}

	/// <summary>Audio properties of a speaker: maximal gain (chosen and shown) and the measured impedances.</summary>
	public class SpeakerAudio : SpeakerPropPart
	{
		/// <summary>The maximal gain choices (text keys), by device type.</summary>
		public enum MaxGain
		{
			SPKS_PROP_MAX_GAIN_MAX,
			SPKS_PROP_MAX_GAIN_NPOE8S4M,
			SPKS_PROP_MAX_GAIN_POE8S4M,
			SPKS_PROP_MAX_GAIN_NAPOE4S
		}

		public override void Init()
		{
			base.Init();
			int spk = SpeakerPar("ELLELIX_SRVT_SPEAKERS");
			int info = SpeakerPar("ELLELIX_SRVT_SPEAKERS_INFO");
			ComboBox maxGain = AddValue(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 });
			AddAssign(new AssignMaxGain(this, spk, info, AddCaption("SPKS_PROP_MAX_GAIN"), maxGain));
			AddAssign(new AssignGain(this, AddCaption("SPKS_PROP_GAIN"), AddValue(new Label()), spk, "MaxGain", typeof(decimal)));
			Label left = AddValue(new Label());
			Control captLeft = AddCaption("SPKS_PROP_IMPED_LEFT");
			Label right = AddValue(new Label());
			Control captRight = AddCaption("SPKS_PROP_IMPED_RIGHT");
			Label common = AddValue(new Label());
			Control captCommon = AddCaption("SPKS_PROP_IMPED_COMMON");
			AddAssign(new AssignImped(this, captLeft, captRight, captCommon, left, right, common, info));
		}
	}

	/// <summary>System properties of a speaker: its state and power supply as the server reports them.</summary>
	public class SpeakerSystem : SpeakerPropPart
	{
		public override void Init()
		{
			base.Init();
			int info = SpeakerPar("ELLELIX_SRVT_SPEAKERS_INFO");
			AddAssign(new AssignText(this, AddCaption("SPKS_PROP_STATE"), AddValue(new Label()), info, "State", typeof(string)));
			AddAssign(new AssignText(this, AddCaption("SPKS_PROP_POWER_SUPPLY"), AddValue(new Label()), info, "PowerSupply", typeof(string)));
			AddAssign(new AssignText(this, AddCaption("SPKS_PROP_SD_CARD"), AddValue(new Label()), info, "SdCardState", typeof(string)));
		}
	}

	/// <summary>List of the speakers' connections (channels); filled by AssignConnections.</summary>
	public class ConnectionList : NetSpkBasicView
	{
		public ListView listView1;

		public ConnectionList()
		{
			listView1 = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
			Controls.Add(listView1);
		}

		/// <summary>The channels of the speakers' application (AppId of the parent) with their state and client link.</summary>
		public override void Init()
		{
			base.Init();
			AddProvidedParFromParent(new string[] { "AppId" });
			int chans = AddNeededPar("MSGBT_CHAN", "", "", "AppId=Par(AppId)", "");
			int info = AddNeededPar("MSGBT_CHAN_INFO", "", "");
			int links = AddNeededPar("MSGBT_LL_TCPCLN", "", "");
			AddAssign(new AssignConnections(this, this, chans, info, links));
		}
	}
}
