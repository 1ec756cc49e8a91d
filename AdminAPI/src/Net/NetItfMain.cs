/*
 * Main network interface window: a split container holds the interface list in a fixed-width left
 * panel and the properties view on the right. The constructor builds the layout and makes the
 * properties view a child of the list. Init gives this view's parameter to the properties view
 * before the base initialization runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
{
  /////////////////////////////////////////////////////////////////////////////
  /// <summary>
  /// Hlavní okno rozhraní
  /// </summary>
  [Description("Hlavní okno síťových rozhraní.")]
  public class NetItfMain : DbBasicView
  {
    private System.Windows.Forms.SplitContainer splitContainer;
    private NetItfList netItfList;
    private NetItfProps netItfProps1;

    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Konstruktor
    /// </summary>
    public NetItfMain()
    {
      InitializeComponent();
      // This must follow InitializeComponent, which is what creates both controls.
      netItfList.AddChildView(netItfProps1);
    }

    public override void Init()
    {
      netItfProps1.SetParameter(m_Parameter);
      base.Init();
    }
    
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.netItfList = new AdminAPI.Net.NetItfList();
      this.netItfProps1 = new AdminAPI.Net.NetItfProps();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer
      // 
      this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.splitContainer.Location = new System.Drawing.Point(0, 0);
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.netItfList);
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.netItfProps1);
      this.splitContainer.Size = new System.Drawing.Size(965, 521);
      this.splitContainer.SplitterDistance = 151;
      this.splitContainer.TabIndex = 0;
      // 
      // netItfList
      // 
      this.netItfList.AlwaysReload = false;
      this.netItfList.AutoScroll = true;
      this.netItfList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.netItfList.Initializing = false;
      this.netItfList.Location = new System.Drawing.Point(0, 0);
      this.netItfList.m_GotoParameter = null;
      this.netItfList.m_Parameter = null;
      this.netItfList.Name = "netItfList";
      this.netItfList.Size = new System.Drawing.Size(151, 521);
      this.netItfList.TabIndex = 0;
      // 
      // netItfProps1
      // 
      this.netItfProps1.AlwaysReload = false;
      this.netItfProps1.AutoScroll = true;
      this.netItfProps1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.netItfProps1.Initializing = false;
      this.netItfProps1.Location = new System.Drawing.Point(0, 0);
      this.netItfProps1.m_GotoParameter = null;
      this.netItfProps1.m_Parameter = null;
      this.netItfProps1.Name = "netItfProps1";
      this.netItfProps1.Size = new System.Drawing.Size(810, 521);
      this.netItfProps1.TabIndex = 0;
      // 
      // NetItfMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer);
      this.Name = "NetItfMain";
      this.Size = new System.Drawing.Size(965, 521);
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

  }
}
