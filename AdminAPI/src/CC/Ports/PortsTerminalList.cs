/*
 * Lists the terminals of one port and publishes the selected entry's value as the TerminalId
 * parameter. PortsTerminalList takes PortId from its parent and binds AssignTerminalList to three
 * data sets keyed by that port: the port row, its DSS1 terminals and its SIP terminals. On each
 * data set, AssignTerminalList rebuilds the list according to the port's StackId and then selects
 * the first entry, so the parameter follows each refresh.
 */
using System;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.CC.Ports
{
  public class PortsTerminalList : DbBasicView
  {
    private System.ComponentModel.IContainer components = null;
    private ExtendedListBox listBox1;
    public PortsTerminalList()
    {
      InitializeComponent();
    }

    public override void Init()
    {
      AddAssign(new AssignTerminalList(this, listBox1,
        AddNeededPar("CCT_PORTS", "Par(PortId)", ""),
        AddNeededPar("DSS1T_TERMINALS", "Par(PortId)", "", null, "Name"),
        AddNeededPar("SIP_TERMINALS", "", "Aor_VirtAddr,Aor_User", "Aor_VirtAddr=Par(PortId)", "Aor_User")
        ));
      AddProvidedParFromParent(new string[] { "PortId" });
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.listBox1 = new CommonUtils.ExtendedListBox();
      this.SuspendLayout();
      // 
      // listBox1
      // 
      this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listBox1.FormattingEnabled = true;
      this.listBox1.IntegralHeight = false;
      this.listBox1.Location = new System.Drawing.Point(0, 0);
      this.listBox1.Name = "listBox1";
      this.listBox1.Size = new System.Drawing.Size(604, 474);
      this.listBox1.TabIndex = 0;
      // 
      // PortsTerminalList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.listBox1);
      this.Name = "PortsTerminalList";
      this.ResumeLayout(false);

    }
    #endregion

  }
  public class AssignTerminalList : DbAssignCommon
  {
    public AssignTerminalList(Wrapper.DbBasicView view, ListBox list_box, int ports, int dss1, int sip): base(view)
    {
      m_ListBox = list_box;
      m_Ports = AddPar(ports, true, "StackId", typeof(string));
      m_Dss1 = AddPar(dss1, true, "Name", typeof(string));
      m_Sip = AddPar(sip, true, "Aor_User", typeof(string));
      m_ListBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
    }

    /// <summary>
    /// Only Item entries carry a value; -1, or 0 for SOFT, stands for the default entry, and CORNET
    /// uses 0 and 1 for master and slave.
    /// </summary>
    void SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_ListBox.SelectedItem is Item)
      {
        m_View.SetProvidedPar("TerminalId", ((Item)m_ListBox.SelectedItem).m_Value);
      }

    }

    public override void SetData(SetDataEvent e)
    {
      // The list is cleared first, so if there is no port row the list stays empty and no
      // TerminalId is published; only the first port row is read.
      m_ListBox.Items.Clear();

      System.Data.DataView tab = GetPar(m_Ports);
      if (tab == null || tab.Count <= 0)
        return;

      string stack_id = (string)tab[0].Row["StackId"];
      // Example: a SIP port with users a and b lists Default (-1), a (its Id) and b (its Id). DSS1
      // uses Name and TermId_Term in the same way. CORNET gets two fixed entries, and an unknown
      // stack gets only the default.
      if (stack_id == "DSS1")
      {
        m_ListBox.Items.Add(new Item("COMMON_DEFAULT", true, -1));
        System.Data.DataView tab_dss1 = GetPar(m_Dss1);
        foreach (System.Data.DataRowView r in tab_dss1)
        {
          m_ListBox.Items.Add(new Item(r["Name"].ToString(), false, (decimal)r["TermId_Term"]));
        }
      }
      else if (stack_id == "SIP")
      {
        m_ListBox.Items.Add(new Item("COMMON_DEFAULT", true, -1));
        System.Data.DataView tab_sip = GetPar(m_Sip);
        foreach (System.Data.DataRowView r in tab_sip)
        {
          m_ListBox.Items.Add(new Item(r["Aor_User"].ToString(), false, (decimal)r["Id"]));
        }
      }
      else if (stack_id == "CORNET")
      {
        m_ListBox.Items.Add(new Item("PORTS_MASTER", true, 0));
        m_ListBox.Items.Add(new Item("PORTS_SLAVE", true, 1));
      }
      else if (stack_id == "SOFT")
      {
        m_ListBox.Items.Add(new Item("COMMON_DEFAULT", true, 0));
      }
      else
      {
        m_ListBox.Items.Add(new Item("COMMON_DEFAULT", true, -1));
      }
      // Every branch above adds at least one entry, so this selects index 0. Clear left the index
      // at -1, so the change raises SelectedIndexChanged, which publishes the first entry's value.
      if (m_ListBox.Items.Count > 0)
        m_ListBox.SelectedIndex = 0;
    }
    private ListBox m_ListBox = null;
    /// <summary>
    /// List entry. ToString is what the ListBox displays, so fixed entries pass a text key that
    /// National.GetText translates, while terminal names are shown as stored.
    /// </summary>
    protected class Item
    {
      public Item(string text, bool localize, decimal value)
      {
        m_Text = text;
        m_Localize = localize;
        m_Value = value;
      }
      public override string ToString()
      {
        if (m_Localize)
          return National.GetText(m_Text);
        else
          return m_Text;
      }
      public string m_Text;
      public bool m_Localize;
      public decimal m_Value;
    }
    private int m_Ports = 0;
    private int m_Dss1 = 0;
    private int m_Sip = 0;
  }
}
