/*
 * A list view row for one scanned device, keyed by serial, whose eight columns are filled from a
 * NNLIB row, a Bonjour row or both. The hardware revision is read once in the constructor and then
 * steers later lookups: the three mike revisions go to the mike tables, every other revision to
 * the speaker tables. SetDeviceId has to run before SetImageIndex, because the image stays
 * disconnected while the device id is -1; SetDeviceDefaults returns both to that start state.
 * UpdateSubitems and ClearSubitems rewrite columns in place, but only on rows holding exactly
 * eight sub-items.
 */
using System;
using System.Windows.Forms;
using System.Data;
using TracePrintGenerated;
using Wrapper;

namespace ZaldeDex.Speakers
{
	/// <summary>
	/// Type help for collection app
	/// </summary>
	public class ScannerListItem : ListViewItem
	{
		private string m_Serial;
		/// <summary>
		/// Id found in the speaker or mike table; -1 means no match has been found yet.
		/// </summary>
		private decimal m_DeviceId;
		/// <summary>
		/// Set only in the constructor; it keeps the enum's default value when both rows are null.
		/// </summary>
		private ELLELIX_E_DEV_HW_REVISION m_HwRevision;

		/// <summary>
		/// Serial of device
		/// </summary>
		public string Serial { get { return m_Serial; } }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serial">serial</param>
		/// <param name="nnlib">NNLIB data row</param>
		/// <param name="bonjour">Bonjour data row</param>
		public ScannerListItem(string serial, DataRow nnlib, DataRow bonjour)
		{
			ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.DISCONNECTED;
			m_DeviceId = -1;
			m_Serial = serial;
			// A new ListViewItem already has one sub-item, so column 0 holds the serial without an
			// Add.
			SubItems[0].Text = m_Serial;

			// The NNLIB row wins when both rows are present. Column order is 1 hw revision, 2 IP,
			// 3 state, 4 domain, 5 description, 6 sw version, 7 hw version; UpdateSubitems,
			// ClearSubitems and GetUrl index by these positions.
			if (nnlib != null)
			{
				m_HwRevision = nnlib.GetEnum<ELLELIX_E_DEV_HW_REVISION>(Constants.ELLELIX_SRVT_SCANNER_PARTS.HwRevision.ColumnName);
				SubItems.Add((string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.HwRevision.ColumnName]);
				SubItems.Add(NetIpAddress.ToString(nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.IpAddr.ColumnName]));
				// The state column is only ever read from Bonjour; without a Bonjour row it shows
				// the name of the unknown state.
				if (bonjour != null)
				{
					SubItems.Add((string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnName]);
				}
				else
				{
					SubItems.Add(ELLELIX_SRV_E_SCANNER_AXIS_STATE.ELLELIX_SRV_E_SCANNER_AXIS_STATE_UNKNOWN.ToString());
				}
				SubItems.Add((string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.Domain.ColumnName]);
				SubItems.Add((string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.Description.ColumnName]);
				SubItems.Add((string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.SwVersion.ColumnName]);
				SubItems.Add((string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.HwVersion.ColumnName]);
			}
			else if (bonjour != null)
			{
				m_HwRevision = bonjour.GetEnum<ELLELIX_E_DEV_HW_REVISION>(Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName);
				SubItems.Add((string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName]);
				SubItems.Add(NetIpAddress.ToString(bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnName]));
				SubItems.Add((string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnName]);
				// Empty placeholders stand in for domain and hw version, which come only from
				// NNLIB, so the row still has eight columns.
				SubItems.Add(string.Empty);
				SubItems.Add((string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Description.ColumnName]);
				SubItems.Add((string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.SwVersion.ColumnName]);
				SubItems.Add(string.Empty);
			}
		}

		/// <summary>
		/// Set device id
		/// </summary>
		/// <param name="Speakers">Table with speakers-doman</param>
		/// <param name="Mikes">Tabel with mikes-doman</param>
		public void SetDeviceId(DataTable Speakers, DataTable Mikes)
		{
			// Doubles single quotes so the serial stays inside the quoted filter literal, e.g. O'K
			// becomes O''K.
			string serial = (m_Serial ?? string.Empty).Replace("'", "''");
			switch (m_HwRevision)
			{
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_KOULIBIAKA:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_POHJANHAMI:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_PIGEON:
					{
						// The first matching row is used; with no match the id keeps its earlier
						// value, which may be -1 or an id from a previous call.
						DataRow[] rows = Mikes.Select(Constants.ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnName + "='" + serial + "'");
						if (rows.Length > 0)
						{
							m_DeviceId = (decimal)rows[0][Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName];
						}
					}
					break;
				default:
					{
						DataRow[] rows = Speakers.Select(Constants.ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName + "='" + serial + "'");
						if (rows.Length > 0)
						{
							m_DeviceId = (decimal)rows[0][Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName];
						}
					}
					break;
			}
		}

		/// <summary>
		/// Set image index
		/// </summary>
		/// <param name="SpeakersInfo">Speakers info</param>
		/// <param name="MikesInfo">Mikes info</param>
		public void SetImageIndex(DataTable SpeakersInfo, DataTable MikesInfo)
		{
			// Reset first, so a device with no info row or with a state other than the three known
			// ones shows as disconnected.
			ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.DISCONNECTED;
			if (m_DeviceId == -1)
			{
				return;
			}

			switch (m_HwRevision)
			{
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_KOULIBIAKA:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_POHJANHAMI:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_PIGEON:
					{
						DataRow[] rows = MikesInfo.Select(Constants.ELLELIX_SRVT_MIKES_INFO.MikeId.ColumnName + "=" + m_DeviceId.ToString());
						if (rows.Length > 0)
						{
							// IDLE gives the idle image, LOGGED or TRANSMITTING the not-idle
							// image; any other state keeps the disconnected image set above.
							if ((string)rows[0][Constants.ELLELIX_SRVT_MIKES_INFO.State.ColumnName] == "IDLE")
							{
								ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.IDLE;
							}
							else if (((string)rows[0][Constants.ELLELIX_SRVT_MIKES_INFO.State.ColumnName] == "LOGGED") ||
								((string)rows[0][Constants.ELLELIX_SRVT_MIKES_INFO.State.ColumnName] == "TRANSMITTING"))
							{
								ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.NOT_IDLE;
							}
						}
					}
					break;
				default:
					{
						DataRow[] rows = SpeakersInfo.Select(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName + "=" + m_DeviceId.ToString());
						if (rows.Length > 0)
						{
							if ((string)rows[0][Constants.ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName] == "IDLE")
							{
								ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.IDLE;
							}
							else if (((string)rows[0][Constants.ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName] == "LOGGED") ||
								((string)rows[0][Constants.ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName] == "TRANSMITTING"))
							{
								ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.NOT_IDLE;
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Set device default values
		/// </summary>
		public void SetDeviceDefaults()
		{
			// After this, SetDeviceId has to find the device again before SetImageIndex can show
			// anything but disconnected.
			ImageIndex = (int)Constants.LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES.DISCONNECTED;
			m_DeviceId = -1;
		}

		/// <summary>
		/// Update subitemvalues
		/// </summary>
		/// <param name="nnlib">nnlib data row</param>
		/// <param name="bonjour">bonjour data row</param>
		public void UpdateSubitems(DataRow nnlib, DataRow bonjour)
		{
			// A row built with both data rows null holds only the serial column, so it is skipped
			// instead of being indexed out of range.
			if(SubItems.Count != 8)
			{
				return;
			}
			// Column 3 is left as it is here, so a state written earlier from Bonjour or by
			// ClearSubitems stays in place.
			if (nnlib != null)
			{
				SubItems[1].Text = (string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.HwRevision.ColumnName];
				SubItems[2].Text = NetIpAddress.ToString(nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.IpAddr.ColumnName]);
				SubItems[4].Text = (string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.Domain.ColumnName];
				SubItems[5].Text = (string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.Description.ColumnName];
				SubItems[6].Text = (string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.SwVersion.ColumnName];
				SubItems[7].Text = (string)nnlib[Constants.ELLELIX_SRVT_SCANNER_PARTS.HwVersion.ColumnName];
			}
			else if (bonjour != null)
			{
				SubItems[1].Text = (string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName];
				SubItems[2].Text = NetIpAddress.ToString(bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnName]);
				SubItems[3].Text = (string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnName];
				// Only for this one mike revision does the Bonjour description overwrite column 5;
				// for other devices the column is not written here.
				if (m_HwRevision == ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_KOULIBIAKA)
				{
					SubItems[5].Text = (string)bonjour[Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Description.ColumnName];
				}
			}
		}

		/// <summary>
		/// Clear sub item values
		/// </summary>
		/// <param name="nnlib">clear nnlib values</param>
		/// <param name="bonjour">clear bonjour values</param>
		public void ClearSubitems(bool nnlib, bool bonjour)
		{
			if (SubItems.Count != 8)
			{
				return;
			}
			// Columns 1 and 2 are kept, so hw revision and IP stay visible after the NNLIB values
			// are cleared.
			if (nnlib)
			{
				SubItems[4].Text = string.Empty;
				SubItems[5].Text = string.Empty;
				SubItems[6].Text = string.Empty;
				SubItems[7].Text = string.Empty;
			}
			if (bonjour)
			{
				// Writes the same unknown state text the constructor uses when no Bonjour row is
				// given.
				SubItems[3].Text = ELLELIX_SRV_E_SCANNER_AXIS_STATE.ELLELIX_SRV_E_SCANNER_AXIS_STATE_UNKNOWN.ToString();
			}
		}

		/// <summary>
		/// Contains specific text
		/// </summary>
		/// <param name="text">text</param>
		/// <returns>true when contains</returns>
		public bool ContainText(string text)
		{
			// Case-insensitive match over every column, serial included; an empty text matches any
			// row because every string contains the empty string.
			string find = text.ToLowerInvariant();
			for (int i = 0; i < SubItems.Count; ++i)
			{
				if (SubItems[i].Text.ToLowerInvariant().Contains(find))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Get url for web interface
		/// </summary>
		/// <returns>url, or null when the device has no web interface</returns>
		public string GetUrl()
		{
			// Only the listed revisions have a web interface; the other two mike revisions and any
			// unlisted revision get null.
			switch (m_HwRevision)
			{
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_PIN_SPEAKER:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_NOTEBOOK_SPEAKER:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_BOOK_SPEAKER:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_BALL_SPEAKER:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_MIKE_PIGEON:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_BALL_PLATE_SPEAKER:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_LAMP_SPEAKER:
				case ELLELIX_E_DEV_HW_REVISION.ELLELIX_V1_DEV_HW_REVISION_READING_LAMP_SPEAKER:
					return "http://" + SubItems[2].Text;
				default:
					return null;
			}
		}
	}
}
