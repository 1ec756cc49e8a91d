/*
 * Binds the NTP settings check box, server text box and status labels to one parameter table. Each
 * row in that table holds an address, a disabled flag, a status string and two UTC timestamps.
 * SetData copies one row into the controls while m_Locked is set. EnabledChanged and ServerChanged
 * write user edits back into the rows, and the lock stops them from echoing the values SetData is
 * setting. SetEnabled greys the address and status controls when the box is unticked, and a
 * language change reruns SetData so the localized texts are rebuilt.
 */
using CommonUtils;
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Net
{
	public class AssignNtp : DbAssignCommon
	{
		/// <summary>
		/// True while SetData fills the controls, so the change handlers ignore the events it
		/// raises.
		/// </summary>
		private bool m_Locked;

		/// <summary>
		/// The UTC file-time epoch; a Succeeded or NextSync value equal to it means no time yet,
		/// and its label is left empty.
		/// </summary>
		private DateTime m_NotYet = DateTime.FromFileTimeUtc(0L);

		private CheckBox m_Enabled;

		private Label m_ServerLabel;

		private TextBox m_ServerAddr;

		private GroupBox m_Status;

		private Label m_Succeeded;

		private Label m_Failed;

		private Label m_NextSync;

		public AssignNtp(DbBasicView view, CheckBox enabled, Label serverLabel, TextBox serverAddr, GroupBox status, Label succeeded, Label failed, Label nextSync, int par) : base(view)
		{
			this.m_Enabled = enabled;
			this.m_ServerLabel = serverLabel;
			this.m_ServerAddr = serverAddr;
			this.m_Status = status;
			this.m_Succeeded = succeeded;
			this.m_Failed = failed;
			this.m_NextSync = nextSync;
			base.AddControl(this.m_Enabled);
			base.AddControl(this.m_ServerLabel);
			base.AddControl(this.m_ServerAddr);
			base.AddControl(this.m_Status);
			base.AddControl(this.m_Succeeded);
			base.AddControl(this.m_Failed);
			base.AddControl(this.m_NextSync);
			base.AddPar(par, true, new DbAssignColumn[]
			{
				new DbAssignColumn("Addr", typeof(object)),
				new DbAssignColumn("Flags_DISABLED", typeof(bool)),
				new DbAssignColumn("Status", typeof(object)),
				new DbAssignColumn("Succeeded", typeof(object)),
				new DbAssignColumn("NextSync", typeof(object))
			});
			this.m_Enabled.CheckedChanged += this.EnabledChanged;
			this.m_ServerAddr.TextChanged += this.ServerChanged;
			National.OnLanguageChanged += this.OnLanguageChanged;
		}

		private void OnLanguageChanged(string lang_id)
		{
			try
			{
				// Null makes SetData act as a full reload; exceptions are swallowed so a language
				// switch is not interrupted.
				this.SetData(null);
			}
			catch
			{
			}
		}

		public override void SetEnabled(bool value)
		{
			this.m_Enabled.Enabled = value;
			// Address and status stay disabled unless the page is enabled and synchronization is
			// ticked.
			this.m_ServerAddr.Enabled = (value && this.m_Enabled.Checked);
			this.m_Status.Enabled = (value && this.m_Enabled.Checked);
		}

		public override void ClearData()
		{
			this.m_Enabled.Checked = false;
			this.m_ServerAddr.Text = "";
			this.m_Succeeded.Text = "";
			this.m_NextSync.Text = "";
			this.m_Failed.Text = "";
		}

		public override void SetData(SetDataEvent e)
		{
			DataView par = base.GetPar(0);
			// A (re)load without rows clears the controls below; a row change that leaves none (the
			// text being retyped) keeps them.
			if (par == null || (par.Count == 0 && e != null))
			{
				return;
			}
			this.m_Locked = true;
			try
			{
				int i;
				if (par.Count > 0)
				{
					// Shows the first row not flagged disabled, or row 0 if all are; with rows
					// [disabled, enabled], i ends at 1.
					for (i = 0; i < par.Count; i++)
					{
						if (!(bool)par[i]["Flags_DISABLED"])
						{
							break;
						}
					}
					if (i >= par.Count)
					{
						i = 0;
					}
				}
				else
				{
					// Only reached when e is null, because an empty view with an event returned
					// earlier; the controls are then cleared.
					i = -1;
				}
				if (i >= 0)
				{
					this.m_Enabled.Checked = !(bool)par[i]["Flags_DISABLED"];
					this.m_ServerAddr.Text = (string)par[i]["Addr"];
					if ((DateTime)par[i]["Succeeded"] == this.m_NotYet)
					{
						this.m_Succeeded.Text = "";
					}
					else
					{
						// Stored in UTC, shown in local time, split into six numbers for the
						// localized format string.
						DateTime dateTime = ((DateTime)par[i]["Succeeded"]).ToLocalTime();
						this.m_Succeeded.Text = string.Format(National.GetText("NTP_SUCCEEDED"), new object[]
						{
							dateTime.Year,
							dateTime.Month,
							dateTime.Day,
							dateTime.Hour,
							dateTime.Minute,
							dateTime.Second
						});
					}
					if ((DateTime)par[i]["NextSync"] == this.m_NotYet)
					{
						this.m_NextSync.Text = "";
					}
					else
					{
						DateTime dateTime2 = ((DateTime)par[i]["NextSync"]).ToLocalTime();
						this.m_NextSync.Text = string.Format(National.GetText("NTP_NEXT_SYNC"), new object[]
						{
							dateTime2.Year,
							dateTime2.Month,
							dateTime2.Day,
							dateTime2.Hour,
							dateTime2.Minute,
							dateTime2.Second
						});
					}
					// OK and NOT_USED_YET show no failure; the two known failures get their own
					// text, anything else a generic one.
					switch ((string)par[i]["Status"])
					{
					case "OK":
					case "NOT_USED_YET":
						this.m_Failed.Text = "";
						break;
					case "INVALID_ADDRESS":
						this.m_Failed.Text = National.GetText("NTP_FAILED_1");
						break;
					case "NOT_ENOUGH_VALID_RESPONSES":
						this.m_Failed.Text = National.GetText("NTP_FAILED_2");
						break;
					default:
						this.m_Failed.Text = National.GetText("NTP_FAILED_0");
						break;
					}
				}
				else
				{
					this.ClearData();
				}
			}
			finally
			{
				// Released in finally so an exception while reading a row does not leave the
				// handlers muted.
				this.m_Locked = false;
			}
			base.RefreshEnabled();
		}

		private void EnabledChanged(object sender, EventArgs e)
		{
			DataView par = base.GetPar(0);
			if (!this.m_Locked && par != null)
			{
				if (par.Count > 0)
				{
					// Only row 0 gets the flag; after ServerChanged runs there is at most one row.
					par[0]["Flags_DISABLED"] = !this.m_Enabled.Checked;
				}
				base.RefreshEnabled();
			}
		}

		private void ServerChanged(object sender, EventArgs e)
		{
			DataView par = base.GetPar(0);
			if (!this.m_Locked && par != null)
			{
				// Each edit deletes every row, then for non-empty text inserts one row for the
				// typed address, marked NOT_USED_YET and carrying the check box state; clearing
				// the box leaves no rows.
				while (par.Count > 0)
				{
					par.Delete(0);
				}
				if (this.m_ServerAddr.Text.Length > 0)
				{
					this.m_View.Accessor.Begin(null);
					this.m_View.Accessor.Insert(par.Table.TableName, this.m_ServerAddr.Text, new DbColFill[]
					{
						new DbColFill("Status", "NOT_USED_YET"),
						new DbColFill("Flags_DISABLED", !this.m_Enabled.Checked)
					});
					this.m_View.Accessor.End();
				}
			}
		}
	}
}
