/*
 * Shows the synchronization state of one LDAP server in three labels: last success, next planned
 * run and a failure notice. Init registers the LDAP_SERVERS parameter and hands it to
 * AssignLdapState. That class reads LastSync, NextSync and LastResult from the last row of the
 * data and fills the labels through localized format texts. The designer texts are replaced as
 * soon as SetData or ClearData runs, and a language change redraws the labels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Wrapper;

namespace AdminAPI.Net
{
  public class NetLdapStatus : DbBasicView
  {
    #region Designer generated code
    private System.Windows.Forms.Label labelFailed;
    private System.Windows.Forms.Label labelNextSync;
    private System.Windows.Forms.Label labelSucceeded;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    #endregion

    public NetLdapStatus()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.labelFailed = new System.Windows.Forms.Label();
      this.labelNextSync = new System.Windows.Forms.Label();
      this.labelSucceeded = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // labelFailed
      // 
      this.labelFailed.AutoSize = true;
      this.labelFailed.ForeColor = System.Drawing.Color.Red;
      this.labelFailed.Location = new System.Drawing.Point(15, 24);
      this.labelFailed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.labelFailed.Name = "labelFailed";
      this.labelFailed.Size = new System.Drawing.Size(210, 17);
      this.labelFailed.TabIndex = 5;
      this.labelFailed.Text = "Poslední synchronizace selhala.";
      // 
      // labelNextSync
      // 
      this.labelNextSync.AutoSize = true;
      this.labelNextSync.Location = new System.Drawing.Point(15, 48);
      this.labelNextSync.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.labelNextSync.Name = "labelNextSync";
      this.labelNextSync.Size = new System.Drawing.Size(378, 17);
      this.labelNextSync.TabIndex = 4;
      this.labelNextSync.Text = "Další synchronizace je naplánována na 27.6.2008 v 18:00.";
      // 
      // labelSucceeded
      // 
      this.labelSucceeded.AutoSize = true;
      this.labelSucceeded.Location = new System.Drawing.Point(15, -1);
      this.labelSucceeded.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.labelSucceeded.Name = "labelSucceeded";
      this.labelSucceeded.Size = new System.Drawing.Size(386, 17);
      this.labelSucceeded.TabIndex = 3;
      this.labelSucceeded.Text = "Seznamy byly úspěšně synchronizovány 20.6.2008 v 18:00.";
      // 
      // NetLdapStatus
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelFailed);
      this.Controls.Add(this.labelNextSync);
      this.Controls.Add(this.labelSucceeded);
      this.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
      this.Name = "NetLdapStatus";
      this.Size = new System.Drawing.Size(671, 106);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    public override void Init()
    {
      base.Init();
      int par = AddNeededPar( "LDAP_SERVERS", "Par(ServerId)", "");
      AddAssign(new AssignLdapState(this, labelSucceeded, labelFailed, labelNextSync, par));
    }

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion

  }

  public class AssignLdapState : DbAssignCommon
  {
    System.Windows.Forms.Label m_Succeeded;
    System.Windows.Forms.Label m_Failed;
    System.Windows.Forms.Label m_NextSync;
    /// <summary>
    /// The zero file time marks a sync that has not happened, and a column equal to it leaves its
    /// label blank.
    /// </summary>
    System.DateTime            m_NotYet = System.DateTime.FromFileTimeUtc(0);

    public AssignLdapState(DbBasicView view
                          ,System.Windows.Forms.Label succeeded
                          ,System.Windows.Forms.Label failed
                          ,System.Windows.Forms.Label nextSync
                          ,int par)
      : base(view)
    {
      m_Succeeded = succeeded;
      m_Failed = failed;
      m_NextSync = nextSync;
      AddControl(m_Succeeded);
      AddControl(m_Failed);
      AddControl(m_NextSync);
      AddPar(par, true
            ,new DbAssignColumn("LastSync",     typeof(object))
            ,new DbAssignColumn("NextSync",     typeof(object))
            ,new DbAssignColumn("LastResult",   typeof(object))
            );
      // Subscribes to the static language event, so SetData reruns with no event and the labels
      // pick up the new language's format texts.
      CommonUtils.National.OnLanguageChanged += new CommonUtils.National.LanguageChanged(OnLanguageChanged);
    }

    private void
      OnLanguageChanged(string lang_id)
    {
      try
      {
        // Any exception from the redraw is swallowed and does not reach the language event's
        // caller.
        SetData(null);
      }
      catch{}
    }

    public override void ClearData()
    {
      m_Succeeded.Text = "";
      m_NextSync.Text = "";
      m_Failed.Text = "";
    }
    

    public override void SetData(SetDataEvent e)
    {
      System.Data.DataView table = GetPar(0);
      // With no rows the labels are cleared.
      if (table == null || table.Count == 0)
      {
        ClearData();
        RefreshEnabled();
        return;
      }
      //
      // Displayed state of tasks is the last row.
      int i = table.Count - 1;
      if (i >= 0)
      {
        // Both time columns must hold DateTime values, because a DBNull would make the cast throw
        // InvalidCastException.
        if ((System.DateTime)table[i]["LastSync"] == m_NotYet)
          m_Succeeded.Text = "";
        else
        {
          System.DateTime dt = (System.DateTime)table[i]["LastSync"];
          // The stored time is converted to local time before formatting, so a UTC 16:00 value
          // shows as 18:00 in a UTC+2 zone. The format text receives year, month, day, hour,
          // minute and second as arguments 0 to 5.
          dt = dt.ToLocalTime();
          m_Succeeded.Text = string.Format(CommonUtils.National.GetText("LDAP_SUCCEEDED"), dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
        if ((System.DateTime)table[i]["NextSync"] == m_NotYet)
          m_NextSync.Text = "";
        else
        {
          System.DateTime dt = (System.DateTime)table[i]["NextSync"];
          dt = dt.ToLocalTime();
          m_NextSync.Text = string.Format(CommonUtils.National.GetText("LDAP_NEXT_SYNC"), dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        string r = (string)table[i]["LastResult"];
        // Only SUCCESS and UNKNOWN hide the failure notice, and any other value, including null,
        // shows the LDAP_FAILED_0 text.
        if (r == "SUCCESS" || r == "UNKNOWN")
          m_Failed.Text = "";
        else
          m_Failed.Text = CommonUtils.National.GetText("LDAP_FAILED_0");
      }
      else 
      {
        ClearData();
      }
      // RefreshEnabled runs on every path, after the labels are set.
      RefreshEnabled();
    }

  }
}
