/*
 * The constructor turns the PBX's date and time text into the two pickers and remembers the date
 * format that text used, so the request goes back in the same form. OK builds the CTI request from
 * the pickers and the chosen zone item and sends it, keeping OK disabled until OnAnswer runs.
 * OnAnswer either re-enables OK and shows an error box, or sets DialogResult, which closes the
 * modal form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.PbxDateTime
{
	/// <summary>
	/// Sets the PBX date, time and time zone: starts from the values GetDateTime read, sends
	/// CTI_SET_DATETIME_REQ (CTI_IE_TIME in the date format the PBX used, CTI_IE_TZ_ID) and closes
	/// when the PBX answers OK; another answer is shown as an error.
	/// </summary>
	public class SetDateTime : Form
	{
		private DateTimePicker m_Date, m_Time;
		private ComboBox m_Zone;
		private TimeZoneStringsCombo m_Zones;
		private string m_DateFormat;
		private Button m_Ok;

		public SetDateTime(string date, string time, int tzid)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(360, 140);
			Text = National.GetText("TREE_DATETIME");
			// Kept for m_Ok_Click, which writes the new time in this same format.
			m_DateFormat = DateFormatOf(date);
			m_Date = new DateTimePicker();
			m_Date.Format = DateTimePickerFormat.Short;
			m_Date.SetBounds(12, 12, 160, 20);
			m_Time = new DateTimePicker();
			m_Time.Format = DateTimePickerFormat.Time;
			m_Time.ShowUpDown = true;
			m_Time.SetBounds(188, 12, 160, 20);
			DateTime value;
			// The exact parse in the detected format and the invariant culture runs first; the
			// fallback TryParse uses the current culture. For "2020-12-31" and "23:59:00" the
			// format is "yyyy-MM-dd HH:mm:ss". If both fail, the pickers keep their default
			// values.
			if (DateTime.TryParseExact(date + " " + time, m_DateFormat + " HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
				|| DateTime.TryParse(date + " " + time, out value))
			{
				// The date picker gets the date only; m_Ok_Click takes just the time of day from
				// the time picker.
				m_Date.Value = value.Date;
				m_Time.Value = value;
			}
			m_Zone = new ComboBox();
			m_Zone.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Zone.SetBounds(12, 44, 336, 21);
			m_Zones = new TimeZoneStringsCombo(m_Zone.Items);
			// If no zone ends up selected, m_Ok_Click finds no DbListEnumItem and sends nothing.
			m_Zone.SelectedItem = m_Zones.GetTimeZone((decimal)tzid);
			m_Ok = new Button();
			m_Ok.Text = National.GetText("COMMON_OK");
			m_Ok.SetBounds(192, 100, 75, 24);
			m_Ok.Click += new EventHandler(m_Ok_Click);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(273, 100, 75, 24);
			Controls.AddRange(new Control[] { m_Date, m_Time, m_Zone, m_Ok, cancel });
			AcceptButton = m_Ok;
			CancelButton = cancel;
		}

		/// <summary>The order and separator of the PBX's date text ("31.12.2020", "2020-12-31", "12/31/2020").</summary>
		public static string DateFormatOf(string date)
		{
			// The checks run in order: a dash, then a slash, otherwise dots. "31.12.2020" has
			// neither, so "dd.MM.yyyy" is used.
			if (date.IndexOf('-') > 0)
			{
				return "yyyy-MM-dd";
			}
			if (date.IndexOf('/') > 0)
			{
				return "MM/dd/yyyy";
			}
			return "dd.MM.yyyy";
		}

		private void m_Ok_Click(object sender, EventArgs e)
		{
			DbListEnumItem zone = m_Zone.SelectedItem as DbListEnumItem;
			if (zone == null)
			{
				return;
			}
			// Each picker holds a full DateTime, so the date of one is added to the time of day of
			// the other.
			DateTime when = m_Date.Value.Date + m_Time.Value.TimeOfDay;
			CtiMessage message = new CtiMessage("CTI_SET_DATETIME_REQ");
			message.AppendIE("CTI_IE_TIME").SetAttribute("Time",
				when.ToString(m_DateFormat + " HH:mm:ss", CultureInfo.InvariantCulture));
			message.AppendIE("CTI_IE_TZ_ID").SetAttribute("Id", Convert.ToString(zone.m_DbEnumItem.Value, CultureInfo.InvariantCulture));
			// This blocks a second request while the first waits for its answer; OnAnswer
			// re-enables OK on failure.
			m_Ok.Enabled = false;
			new CtiRequestGeneric(message, new CtiMsgHandler(OnAnswer)).Send();
		}

		private void OnAnswer(CtiMessage answer)
		{
			// A missing answer or a missing result element counts as a failure, the same as any
			// result other than "OK".
			XmlElement result = answer == null ? null : answer.FindIE("CTI_IE_RESULT");
			if (result == null || result.GetAttribute("Result") != "OK")
			{
				m_Ok.Enabled = true;
				new DbMessageBox("DATETIME_SET_ERR", "TREE_DATETIME", true).ShowDialog();
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
