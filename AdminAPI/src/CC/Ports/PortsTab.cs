/*
 * Shows one port's settings as a tab control of child views, and the set of visible pages follows
 * the port's stack type. The constructor registers each child view, hooks the properties and
 * credits views, and opens the page last chosen in any PortsTab. Init binds AssignPortTabs to the
 * port's StackId. For the value RAWDL, AssignPortTabs strips every page except Stack; for any
 * other value, or when the data is cleared, it restores all the pages. When properties are created
 * or deleted, the port's Fs tables are created or deleted to match. Before credits are set, the
 * tab asks for confirmation if the port's SIM already has a credit object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Wrapper;
using System.Data;
using CommonUtils;
using AdminAPI.CC.Common;

namespace AdminAPI.CC.Ports
{
  public class PortsTab : DbBasicView
  {
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// AssignPortTabs reads these tab page fields directly to remove and reinsert them; tabPage6 is
    /// the one page it never moves.
    /// </summary>
    private TabPage tabPage6;
    public PortsStack portsStack1;
    private TabPage tabPage5;
    public AdminAPI.CC.Properties.PropertiesMain propertiesMain1;
    private TabPage tabPage4;
    public PortsStations portsStations1;
    private TabPage tabPage3;
    public PortsOverlap portsOverlap1;
    private TabPage tabPage2;
    public PortsProgress portsProgress1;
    private TabPage tabPage1;
    public PortsBasic portsBasic1;
    private TabControl tabControl1;
    private TabPage tabPage7;
    private AdminAPI.Bill.CreditsMain creditsMain1;
    private TabPage tabPage8;
    private AdminAPI.CC.Common.OwnFiles fsOwnFiles1;
    public PortsTab()
    {
      InitializeComponent();
      propertiesMain1.PropertiesEvent += new AdminAPI.CC.Properties.PropertiesEventHandler(propertiesMain1_PropertiesCreated);
      AddChildView(portsBasic1, "PORT");
      AddChildView(portsOverlap1, "PORT");
      AddChildView(portsProgress1, "PORT");
      AddChildView(portsStations1);
      AddChildView(portsStack1);
      AddChildView(propertiesMain1, "PORT");
      // The credits view reads the port id through this parameter expression, and the bool that
      // BeforeSet returns comes from creditsMain1_BeforeSet.
      creditsMain1.Par = "Par(PortId)";
      creditsMain1.BeforeSet = new WrapperRetBoolDel(creditsMain1_BeforeSet);
      AddChildView(creditsMain1, "PORT");
      AddChildView(fsOwnFiles1, "PORT");
      // FirstTabId is shared across instances: the first PortsTab seeds it with its first page's
      // Tag (COMMON_BASIC), and each later instance opens on the page the user last selected.
      if (CCActualTab.FirstTabId == "")
      {
        CCActualTab.FirstTabId = (string)tabControl1.TabPages[0].Tag;
      }
      CCActualTab.Select(tabControl1, CCActualTab.FirstTabId);
    }

    /// <summary>
    /// On Created, the new properties are assigned to the current port in CCT_PORTS, and the Fs
    /// tables are created only when that task completes, in properties_created. On Deleted, the
    /// port's Fs tables are dropped. Any other event type is ignored.
    /// </summary>
    private void propertiesMain1_PropertiesCreated(AdminAPI.CC.Properties.PropertiesEventType EventType, decimal Id)
    {
      if (EventType == AdminAPI.CC.Properties.PropertiesEventType.Created)
      {
        AdminAPI.CC.Properties.PropertiesMain.AssignPropertiesCommon(Accessor.FormatParam("Par(PortId)"), Id, "CCT_PORTS", new DbXmlTaskDone(properties_created));
      }
      else if (EventType == AdminAPI.CC.Properties.PropertiesEventType.Deleted)
      {
        AdminAPI.CC.Properties.PropertiesMain.DeleteFsTables("PORT", Accessor.FormatParam("Par(PortId)"), null);
      }
    }

    /// <summary>
    /// Completion callback of the AssignPropertiesCommon task; it ignores the task and creates the
    /// Fs tables for the current port.
    /// </summary>
    void properties_created(DbXmlTask task)
    {
      AdminAPI.CC.Properties.PropertiesMain.CreateFsTables("PORT", Accessor.FormatParam("Par(PortId)"), null);
    }

    /// <summary>
    /// The ReadColumns calls between Begin and End load the SIM and credit tables that
    /// creditsMain1_BeforeSet later fetches with GetTable. base.Init runs last, after the assigns
    /// and parameters are registered.
    /// </summary>
    public override void Init()
    {
      portsStack1.SetParameter(m_Parameter);
      AddProvidedParFromParent(new string[] { "PortId", "PropertiesId" });
      AddAssign(new AssignPortTabs(this, null, this, tabControl1, AddNeededPar("CCT_PORTS", "Par(PortId)", "StackId"), "StackId", typeof(string)));
      Accessor.Begin();
      Accessor.ReadColumns("GSMT_INFO", "SimNum");
      Accessor.ReadColumns("GSMT_SIM", "SimNum");
      Accessor.ReadColumns("AOCT_CREDIT_OBJS", "ObjType,ObjId");
      Accessor.End();
      base.Init();
    }

    private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Stores the chosen page's Tag so that the next PortsTab opens on the same page; the null
      // check skips the case where no page is selected.
      if (tabControl1.SelectedTab != null)
        CCActualTab.FirstTabId = (string)tabControl1.SelectedTab.Tag;
    }

    /// <summary>
    /// Follows a chain: port, then its GSMT_INFO row, then that row's SimNum, then the GSMT_SIM
    /// row, then its Id, then an AOCT_CREDIT_OBJS row of type SIM. If any link is missing it
    /// returns true without asking. Only when a credit object already exists does it ask, and it
    /// returns the user's yes/no answer. At each step only the first matching row is used.
    /// </summary>
    private bool creditsMain1_BeforeSet()
    {
      DataTable sim_tab = Accessor.GetTable("GSMT_SIM");
      if (sim_tab == null) 
        return true;
        
      DataTable info_tab = Accessor.GetTable("GSMT_INFO");
      if (info_tab == null) 
        return true;

      DataRow[] info_ids = info_tab.Select("Port="+Accessor.FormatParam("Par(PortId)"));
      if (info_ids == null || info_ids.Length == 0) 
        return true;

      if (info_ids[0]["SimNum"] == DBNull.Value)
        return true;

      DataRow[] sim_ids = sim_tab.Select("SimNum='"+info_ids[0]["SimNum"].ToString()+"'");
      if (sim_ids == null || sim_ids.Length == 0) 
        return true;
            
      DataTable cr_table = Accessor.GetTable("AOCT_CREDIT_OBJS");
      if (cr_table == null) 
        return true;

      DataRow[] r = cr_table.Select("ObjType='SIM' AND ObjId="+sim_ids[0]["Id"].ToString());
      if (r == null || r.Length == 0)
        return true;

      string num = sim_ids[0]["SimNum"].ToString();
      return DbYesNoForm.Question(National.GetText("PORTS_FREE_MINUTES"), String.Format(National.GetText("TF_CREDIT_PORT_SIM_ALREADY_CREATED"), num));
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabPage6 = new System.Windows.Forms.TabPage();
      this.portsStack1 = new AdminAPI.CC.Ports.PortsStack();
      this.tabPage5 = new System.Windows.Forms.TabPage();
      this.propertiesMain1 = new AdminAPI.CC.Properties.PropertiesMain();
      this.tabPage4 = new System.Windows.Forms.TabPage();
      this.portsStations1 = new AdminAPI.CC.Ports.PortsStations();
      this.tabPage3 = new System.Windows.Forms.TabPage();
      this.portsOverlap1 = new AdminAPI.CC.Ports.PortsOverlap();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.portsProgress1 = new AdminAPI.CC.Ports.PortsProgress();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.portsBasic1 = new AdminAPI.CC.Ports.PortsBasic();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage7 = new System.Windows.Forms.TabPage();
      this.creditsMain1 = new AdminAPI.Bill.CreditsMain();
      this.tabPage8 = new System.Windows.Forms.TabPage();
      this.fsOwnFiles1 = new AdminAPI.CC.Common.OwnFiles();
      this.tabPage6.SuspendLayout();
      this.tabPage5.SuspendLayout();
      this.tabPage4.SuspendLayout();
      this.tabPage3.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabPage7.SuspendLayout();
      this.tabPage8.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabPage6
      // 
      this.tabPage6.Controls.Add(this.portsStack1);
      this.tabPage6.Location = new System.Drawing.Point(4, 4);
      this.tabPage6.Name = "tabPage6";
      this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage6.Size = new System.Drawing.Size(596, 448);
      this.tabPage6.TabIndex = 5;
      this.tabPage6.Tag = "PORTS_4";
      this.tabPage6.Text = "Stack";
      this.tabPage6.UseVisualStyleBackColor = true;
      // 
      // portsStack1
      // 
      this.portsStack1.AutoScroll = true;
      this.portsStack1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.portsStack1.Location = new System.Drawing.Point(3, 3);
      this.portsStack1.Name = "portsStack1";
      this.portsStack1.Size = new System.Drawing.Size(590, 442);
      this.portsStack1.TabIndex = 0;
      // 
      // tabPage5
      // 
      this.tabPage5.Controls.Add(this.propertiesMain1);
      this.tabPage5.Location = new System.Drawing.Point(4, 4);
      this.tabPage5.Name = "tabPage5";
      this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage5.Size = new System.Drawing.Size(596, 448);
      this.tabPage5.TabIndex = 4;
      this.tabPage5.Tag = "COMMON_PROPERTIES";
      this.tabPage5.Text = "Vlastnosti";
      this.tabPage5.UseVisualStyleBackColor = true;
      // 
      // propertiesMain1
      // 
      this.propertiesMain1.AutoScroll = true;
      this.propertiesMain1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertiesMain1.Location = new System.Drawing.Point(3, 3);
      this.propertiesMain1.Name = "propertiesMain1";
      this.propertiesMain1.Size = new System.Drawing.Size(590, 442);
      this.propertiesMain1.TabIndex = 0;
      // 
      // tabPage4
      // 
      this.tabPage4.Controls.Add(this.portsStations1);
      this.tabPage4.Location = new System.Drawing.Point(4, 4);
      this.tabPage4.Name = "tabPage4";
      this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage4.Size = new System.Drawing.Size(596, 448);
      this.tabPage4.TabIndex = 3;
      this.tabPage4.Tag = "PORTS_3";
      this.tabPage4.Text = "Stanice";
      this.tabPage4.UseVisualStyleBackColor = true;
      // 
      // portsStations1
      // 
      this.portsStations1.AutoScroll = true;
      this.portsStations1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.portsStations1.Location = new System.Drawing.Point(3, 3);
      this.portsStations1.Name = "portsStations1";
      this.portsStations1.Size = new System.Drawing.Size(590, 442);
      this.portsStations1.TabIndex = 0;
      // 
      // tabPage3
      // 
      this.tabPage3.Controls.Add(this.portsOverlap1);
      this.tabPage3.Location = new System.Drawing.Point(4, 4);
      this.tabPage3.Name = "tabPage3";
      this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage3.Size = new System.Drawing.Size(596, 448);
      this.tabPage3.TabIndex = 2;
      this.tabPage3.Tag = "PORTS_2";
      this.tabPage3.Text = "Overlap";
      this.tabPage3.UseVisualStyleBackColor = true;
      // 
      // portsOverlap1
      // 
      this.portsOverlap1.AutoScroll = true;
      this.portsOverlap1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.portsOverlap1.Location = new System.Drawing.Point(3, 3);
      this.portsOverlap1.Name = "portsOverlap1";
      this.portsOverlap1.Size = new System.Drawing.Size(590, 442);
      this.portsOverlap1.TabIndex = 0;
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.portsProgress1);
      this.tabPage2.Location = new System.Drawing.Point(4, 4);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage2.Size = new System.Drawing.Size(596, 448);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Tag = "PORTS_1";
      this.tabPage2.Text = "Progress Info";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // portsProgress1
      // 
      this.portsProgress1.AutoScroll = true;
      this.portsProgress1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.portsProgress1.Location = new System.Drawing.Point(3, 3);
      this.portsProgress1.Name = "portsProgress1";
      this.portsProgress1.Size = new System.Drawing.Size(590, 442);
      this.portsProgress1.TabIndex = 0;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.portsBasic1);
      this.tabPage1.Location = new System.Drawing.Point(4, 4);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage1.Size = new System.Drawing.Size(596, 448);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Tag = "COMMON_BASIC";
      this.tabPage1.Text = "Základní";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // portsBasic1
      // 
      this.portsBasic1.AutoScroll = true;
      this.portsBasic1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.portsBasic1.Location = new System.Drawing.Point(3, 3);
      this.portsBasic1.Name = "portsBasic1";
      this.portsBasic1.Size = new System.Drawing.Size(590, 442);
      this.portsBasic1.TabIndex = 0;
      // 
      // tabControl1
      // 
      this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage5);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Controls.Add(this.tabPage3);
      this.tabControl1.Controls.Add(this.tabPage4);
      this.tabControl1.Controls.Add(this.tabPage7);
      this.tabControl1.Controls.Add(this.tabPage8);
      this.tabControl1.Controls.Add(this.tabPage6);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(604, 474);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
      // 
      // tabPage7
      // 
      this.tabPage7.Controls.Add(this.creditsMain1);
      this.tabPage7.Location = new System.Drawing.Point(4, 4);
      this.tabPage7.Name = "tabPage7";
      this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage7.Size = new System.Drawing.Size(596, 448);
      this.tabPage7.TabIndex = 6;
      this.tabPage7.Tag = "PORTS_FREE_MINUTES";
      this.tabPage7.Text = "Volné minuty";
      this.tabPage7.UseVisualStyleBackColor = true;
      // 
      // creditsMain1
      // 
      this.creditsMain1.AutoScroll = true;
      this.creditsMain1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.creditsMain1.Location = new System.Drawing.Point(3, 3);
      this.creditsMain1.Name = "creditsMain1";
      this.creditsMain1.Par = null;
      this.creditsMain1.Size = new System.Drawing.Size(590, 442);
      this.creditsMain1.TabIndex = 0;
      // 
      // tabPage8
      // 
      this.tabPage8.Controls.Add(this.fsOwnFiles1);
      this.tabPage8.Location = new System.Drawing.Point(4, 4);
      this.tabPage8.Name = "tabPage8";
      this.tabPage8.Size = new System.Drawing.Size(596, 448);
      this.tabPage8.TabIndex = 7;
      this.tabPage8.Tag = "FS_OWN_FILES";
      this.tabPage8.Text = "Files";
      this.tabPage8.UseVisualStyleBackColor = true;
      // 
      // fsOwnFiles1
      // 
      this.fsOwnFiles1.AutoScroll = true;
      this.fsOwnFiles1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.fsOwnFiles1.Location = new System.Drawing.Point(0, 0);
      this.fsOwnFiles1.Name = "fsOwnFiles1";
      this.fsOwnFiles1.Size = new System.Drawing.Size(596, 448);
      this.fsOwnFiles1.TabIndex = 0;
      // 
      // PortsTab
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.tabControl1);
      this.Name = "PortsTab";
      this.tabPage6.ResumeLayout(false);
      this.tabPage5.ResumeLayout(false);
      this.tabPage4.ResumeLayout(false);
      this.tabPage3.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabControl1.ResumeLayout(false);
      this.tabPage7.ResumeLayout(false);
      this.tabPage8.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
    /// <summary>
    /// Bound to the port's StackId column. The value RAWDL leaves only the Stack page; every other
    /// value, and a cleared value, shows all eight pages.
    /// </summary>
    public class AssignPortTabs : DbAssignSingle
    {
      TabControl _tabControl;
      PortsTab _view;

      public AssignPortTabs(Wrapper.IDbCommonView view, Label Caption, PortsTab tab, TabControl tabControl, int par, string column, Type type) : base(view, Caption, par, column, type)
      {
        _tabControl = tabControl;
        _view = tab;
      }

      void SetTabs()
      {
        // This only acts when the Stack page is the only one left. Inserting each page at index 0
        // in reverse rebuilds the designer order 1,5,2,3,4,7,8 in front of page 6. If all pages
        // are already present, it does nothing.
        if (_tabControl.TabPages.Count == 1)
        {
          _tabControl.TabPages.Insert(0, _view.tabPage8);
          _tabControl.TabPages.Insert(0, _view.tabPage7);
          _tabControl.TabPages.Insert(0, _view.tabPage4);
          _tabControl.TabPages.Insert(0, _view.tabPage3);
          _tabControl.TabPages.Insert(0, _view.tabPage2);
          _tabControl.TabPages.Insert(0, _view.tabPage5);
          _tabControl.TabPages.Insert(0, _view.tabPage1);
        }
      }

      override protected void FillControl()
      {
        if (Value.ToString() == "RAWDL")
        {
          // Example: with all eight pages, index 0 is removed seven times, which leaves tabPage6.
          // The Count check stops a repeated RAWDL value from removing that last page.
          if (_tabControl.TabPages.Count > 1)
          {
            for (int i = 0; i < 7; i++)
            {
              _tabControl.TabPages.RemoveAt(0);
            }
          }
        }
        else
        {
          SetTabs();
        }
      }

      protected override void ClearControl()
      {
        SetTabs();
      }
    }
  }
}
