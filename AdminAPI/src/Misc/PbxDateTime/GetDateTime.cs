/*
 * Shows the PBX's date, time and time zone and opens a dialog to change them. Init clears the
 * labels, disables the set button and sends CTI_GET_DATETIME_REQ. OnGetDateTimeXmlResp fills the
 * labels from the reply and enables the button. The label texts and m_TZID are passed to
 * SetDateTime, so the labels also hold the values the dialog starts from. After that dialog
 * closes, a one-shot timer calls Init again to re-read everything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Wrapper;
using System.Xml;
using CommonUtils;


namespace AdminAPI.Misc.PbxDateTime
{
	[Description("Zobrazení data a času.")]
	public class GetDateTime : DbBasicView
	{
		/// <summary>
		/// Zone id handed to SetDateTime; reset to the default in Init and whenever reading the
		/// reply's zone fails.
		/// </summary>
		private int					m_TZID;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonSetDateTime;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelZoneStatus;
		private System.Windows.Forms.Label labelZoneData;
		private System.Windows.Forms.Label labelZone;
		private System.Windows.Forms.Label labelTimeData;
		private System.Windows.Forms.Label labelTime;
		private System.Windows.Forms.Label labelDateData;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.Timer timer1;
		private Wrapper.CtiHelper ctiHelper;

		public GetDateTime()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public override void Init()
		{
			// výchozí stav
			buttonSetDateTime.Enabled = false;
			labelDateData.Text = "";
			labelTimeData.Text = "";
			labelZoneData.Text = "";
			labelZoneStatus.Text = "";
			m_TZID = 90;	// GMT
			
			// The reply arrives in OnGetDateTimeXmlResp; until then the button stays disabled, so
			// the dialog can't open with cleared labels.
			ctiHelper.Request(new CtiMessage("CTI_GET_DATETIME_REQ"), new CtiMsgHandler(OnGetDateTimeXmlResp));
		}

		
		private void OnGetDateTimeXmlResp(CtiMessage resp)
		{
			//kontrola, že dostal odpověď od PBXu
			XmlElement result = resp.FindIE("CTI_IE_RESULT");
			if( result == null)
			{
				Enabled = false;
				return;
			}
	
			//test, že PBX odpověděl "OK"
			if(result.Attributes["Result"].Value != "OK")
			{
                // A non-OK result leaves the button disabled from Init.
                DbMessageBox mb = new DbMessageBox("DATETIME_GET_ERR", "TREE_DATETIME", true);
				mb.ShowDialog();
				return;
			}

			//průchod datumem a časem
			XmlElement xmlTime = resp.FindIE("CTI_IE_TIME");
			if( xmlTime == null) 
			{
				Enabled = false;
				return;
			}

			// vstupní test na prázdný IE element
			if (xmlTime.Attributes.Count > 0 && xmlTime.Attributes["Time"].Value != "")
			{
				// The Time attribute holds date and time separated by a space, e.g. "2009/2/12
				// 11:46:05" gives "2009/2/12" and "11:46:05"; GetPcZoneStatus parses the date text
				// again.
				string[] dateAndTime = xmlTime.Attributes["Time"].Value.Split(' ');
				labelDateData.Text = dateAndTime[0];
				labelTimeData.Text = dateAndTime[1];
			}
			
			//průchod časovým pásmem
			XmlElement xmlTZ = resp.FindIE("CTI_IE_TZ_ID");
			if( (xmlTZ != null) && (xmlTZ.Attributes.Count > 0) )
			{
				// Any failure here, such as a non-numeric Id or a missing TZStatus attribute,
				// resets m_TZID to the default; labels set before the failure keep their text.
				try 
				{
					// PBX reflektuje TimeZoneId z pole TIME_ZONE_TABLE (DB) a reaguje na něj.
					m_TZID = Int32.Parse(xmlTZ.Attributes["Id"].Value);
					
					// from enum TIME_ZONE get $name by $id
					DbEnum tzTab = DbMain.GetEnumByName("TIME_ZONE");
					if( tzTab!= null)
					{
						string tzName = tzTab.GetName(m_TZID);
						// name of time zone translation (example UTC, ECT, PST )
						labelZoneData.Text = National.GetText("TZ_"+tzName);
					
						// status of zone info
						switch(xmlTZ.Attributes["TZStatus"].Value)
						{
							case "STANDARD":
								labelZoneStatus.Text = National.GetText("TZ_"+tzName+"_STD");
								break;
							case "DAYLIGHT":
								labelZoneStatus.Text = National.GetText("TZ_"+tzName+"_DST");
								break;
							default:
								// failed on XML which is sent by PBX
								labelZoneStatus.Text = GetPcZoneStatus(tzName);
								break;
						}
					}
				}
				catch	// vstup na TypeInitial z ints.csv
				{
					m_TZID = 90;
				}
			}

			// víceméně je teď o co stát - tak povolím button buttonSetDateTime
			buttonSetDateTime.Enabled = true;
		}

		// metoda vrací status aktuální timezone - podle classy DateTime
		private string GetPcZoneStatus(string name)
		{
			// DateTime.Parse uses the current culture, so the date label must be in a form it
			// accepts; the DST rules come from the PC's zone, not the PBX zone given by name.
			DateTime dt = DateTime.Parse(labelDateData.Text);
			// zjistitm jestli by měl v této timezone být DST nebo STD
			DaylightTime dl = TimeZone.CurrentTimeZone.GetDaylightChanges(dt.Year);
			string endString = "_STD";
			//  pokud by šel v tento čas nastavit DST tak ho nastvím, jinak
			// chyba toho je že rok dopředu všude bude STD - chyba v ints.csv
			if( (TimeZone.IsDaylightSavingTime( dt, dl)) && (!National.GetText("TZ_"+name+"_DST").StartsWith("err("))) 
				endString = "_DST";
			// translation of status and timezone name
			return National.GetText("TZ_"+name+endString);
		}
		
		private void buttonSetDateTime_Click(object sender, System.EventArgs e)
		{
			if((labelDateData.Text!="") && (labelTimeData.Text!=""))
			{
				SetDateTime setDateTimeForm = new SetDateTime(labelDateData.Text, labelTimeData.Text, m_TZID);
				setDateTimeForm.ShowDialog();
				// Once the modal dialog closes, the timer re-reads the values from the PBX after
				// its 1.5 s interval.
				timer1.Enabled = true;	// da se spustit re-keys
			}
			else
            {
                DbMessageBox mb = new DbMessageBox("DATETIME_GET_ERR", "TREE_DATETIME", true);
				mb.ShowDialog();
            }
		}


		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disabling first makes the timer one-shot, so Init runs once per dialog close.
			timer1.Enabled = false;

			// zavolej to znovu
			Init();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonSetDateTime = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelZoneStatus = new System.Windows.Forms.Label();
			this.labelZoneData = new System.Windows.Forms.Label();
			this.labelZone = new System.Windows.Forms.Label();
			this.labelTimeData = new System.Windows.Forms.Label();
			this.labelTime = new System.Windows.Forms.Label();
			this.labelDateData = new System.Windows.Forms.Label();
			this.labelDate = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.ctiHelper = new Wrapper.CtiHelper(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonSetDateTime
			// 
			this.buttonSetDateTime.Location = new System.Drawing.Point(34, 230);
			this.buttonSetDateTime.Name = "buttonSetDateTime";
			this.buttonSetDateTime.Size = new System.Drawing.Size(174, 23);
			this.buttonSetDateTime.TabIndex = 0;
			this.buttonSetDateTime.Tag = "DATETIME_SET";
			this.buttonSetDateTime.Text = "Nastavit datum a čas";
			this.buttonSetDateTime.UseVisualStyleBackColor = true;
			this.buttonSetDateTime.Click += new System.EventHandler(this.buttonSetDateTime_Click);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.labelZoneStatus);
			this.panel1.Controls.Add(this.labelZoneData);
			this.panel1.Controls.Add(this.labelZone);
			this.panel1.Controls.Add(this.labelTimeData);
			this.panel1.Controls.Add(this.labelTime);
			this.panel1.Controls.Add(this.labelDateData);
			this.panel1.Controls.Add(this.labelDate);
			this.panel1.Location = new System.Drawing.Point(34, 32);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(486, 159);
			this.panel1.TabIndex = 8;
			// 
			// labelZoneStatus
			// 
			this.labelZoneStatus.AutoSize = true;
			this.labelZoneStatus.Location = new System.Drawing.Point(124, 121);
			this.labelZoneStatus.Name = "labelZoneStatus";
			this.labelZoneStatus.Size = new System.Drawing.Size(149, 13);
			this.labelZoneStatus.TabIndex = 8;
			this.labelZoneStatus.Text = "Central Europe Standard Time";
			// 
			// labelZoneData
			// 
			this.labelZoneData.AutoSize = true;
			this.labelZoneData.Location = new System.Drawing.Point(124, 87);
			this.labelZoneData.Name = "labelZoneData";
			this.labelZoneData.Size = new System.Drawing.Size(306, 13);
			this.labelZoneData.TabIndex = 7;
			this.labelZoneData.Text = "(GMT+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague";
			// 
			// labelZone
			// 
			this.labelZone.AutoSize = true;
			this.labelZone.Location = new System.Drawing.Point(14, 87);
			this.labelZone.Name = "labelZone";
			this.labelZone.Size = new System.Drawing.Size(69, 13);
			this.labelZone.TabIndex = 6;
			this.labelZone.Tag = "DATETIME_ZONE";
			this.labelZone.Text = "Časová zóna";
			// 
			// labelTimeData
			// 
			this.labelTimeData.AutoSize = true;
			this.labelTimeData.Location = new System.Drawing.Point(124, 53);
			this.labelTimeData.Name = "labelTimeData";
			this.labelTimeData.Size = new System.Drawing.Size(49, 13);
			this.labelTimeData.TabIndex = 5;
			this.labelTimeData.Text = "11:46:05";
			// 
			// labelTime
			// 
			this.labelTime.AutoSize = true;
			this.labelTime.Location = new System.Drawing.Point(14, 53);
			this.labelTime.Name = "labelTime";
			this.labelTime.Size = new System.Drawing.Size(25, 13);
			this.labelTime.TabIndex = 4;
			this.labelTime.Tag = "DATETIME_TIME";
			this.labelTime.Text = "Čas";
			// 
			// labelDateData
			// 
			this.labelDateData.AutoSize = true;
			this.labelDateData.Location = new System.Drawing.Point(124, 19);
			this.labelDateData.Name = "labelDateData";
			this.labelDateData.Size = new System.Drawing.Size(59, 13);
			this.labelDateData.TabIndex = 3;
			this.labelDateData.Text = "2009/2/12";
			// 
			// labelDate
			// 
			this.labelDate.AutoSize = true;
			this.labelDate.Location = new System.Drawing.Point(14, 19);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(38, 13);
			this.labelDate.TabIndex = 2;
			this.labelDate.Tag = "DATETIME_DATE";
			this.labelDate.Text = "Datum";
			// 
			// timer1
			// 
			this.timer1.Interval = 1500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// GetDateTime
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonSetDateTime);
			this.Name = "GetDateTime";
			this.Size = new System.Drawing.Size(555, 371);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}

}
