/*
 * Lists network interfaces in a list box bound to the NET_INTERFACE table, keeping only rows whose
 * Flags_SYSTEM is true. The constructor only builds the designer layout, and Init then creates the
 * data parameter and the list assignment and registers them with the view.
 */
#region Using Directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Wrapper;
using CommonUtils;

#endregion
namespace AdminAPI.Net
{
  /////////////////////////////////////////////////////////////////////////////
  [Description("Seznam síťových rozhraní.")]
  public class NetItfList : DbBasicView
  {
    #region m_ListBox

    private DbAssignListBox m_ListBox;			    // Seznam síťových rozhraní

    #endregion
    private IContainer components; 
    private ExtendedListBox listBox;

    /////////////////////////////////////////////////////////////////////////////
    public NetItfList()
    {
      InitializeComponent();
    }

    /////////////////////////////////////////////////////////////////////////////
    public override void Init()
    {
      int par = AddNeededPar("NET_INTERFACE", "", "", "Flags_SYSTEM=true", null);

      m_ListBox = new DbAssignListBox(this, this.listBox, null);

      // The list shows the Name column and takes Id as the item value; the selection is provided
      // to other views under the name ItfId.
      this.m_ListBox.AddProvidedPars("ItfId");
      this.m_ListBox.AddParFiller(par, null, "Name", "Id");

      AddAssign(m_ListBox);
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

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.listBox = new CommonUtils.ExtendedListBox();
      this.SuspendLayout();
      // 
      // listBox
      // 
      this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listBox.FormattingEnabled = true;
      this.listBox.IntegralHeight = false;
      this.listBox.Location = new System.Drawing.Point(0, 0);
      this.listBox.Name = "listBox";
      this.listBox.Size = new System.Drawing.Size(158, 330);
      this.listBox.TabIndex = 0;
      // 
      // NetItfList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.listBox);
      this.Name = "NetItfList";
      this.Size = new System.Drawing.Size(158, 330);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
