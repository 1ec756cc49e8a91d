/*
 * Interface parameter view built on NetItfParamsFull; the only thing it adds is an address
 * parameter registered in Init.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Net
{
  public class NetItfParams : NetItfParamsFull
  {
    #region Component Designer generated code

    private IContainer components;

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // NetItfParams
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "NetItfParams";
      this.Size = new System.Drawing.Size(308, 372);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    /////////////////////////////////////////////////////////////////////////////
    public NetItfParams()
    {
      InitializeComponent();
    }

    public override void Init()
    {
      // The inherited field is assigned before base.Init runs, so the base initialization already
      // finds this address parameter.
      this.m_NetItfAddrPar = AddNeededPar(NetItfAddrPar.Create(this, NetItfAddrParFlags.None, "Par(ItfAddrId)"));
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
  }
}
