/*
 * Keeps a ListView of DHCP options in step with the rows of one database parameter. The
 * constructor registers that parameter with five columns through base.AddPar and keeps the id it
 * returns. SetData rebuilds the whole list on a null event or an unlisted event type, and changes
 * one item for INSERT, UPDATE or DELETE, matching items to rows by DataRow reference. Each row
 * passes through NetDhcpOption.Create first, so rows for which it returns null get no item.
 * NetDhcpOptionListViewItem shows the localized tag name in its first column and the option value
 * in its second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Wrapper;
using System.Data;
using CommonUtils;

namespace AdminAPI.Net {
  class AssignDhcpOptions : DbAssignCommon {
    public AssignDhcpOptions(DbBasicView view, ListView listView, Label caption, int par) : base(view) {
      m_Change = false;
      // Overwritten just below by the id that AddPar returns, which is the one GetPar uses later.
      m_Par = par;
      ListView = listView;

      // zavedení proměnné
      m_Par = base.AddPar(par, true, new DbAssignColumn[] {
        new DbAssignColumn("Subnet", typeof(decimal)),
        new DbAssignColumn("Id", typeof(decimal)),
        new DbAssignColumn("ValueInt", typeof(decimal)),
        new DbAssignColumn("ValueStr", typeof(string)),
        new DbAssignColumn("ValueBin", typeof(byte[]))
      });

      if (listView != null)
        AddControl(listView);

      if (caption != null)
        AddControl(caption);

      // zavedení callbacku na zmenu jazyka
      National.OnLanguageChanged += new National.LanguageChanged(OnLanguageChanged);
    }

    /// <summary>
    /// Only the name column depends on language, so only RefreshValue is rerun and the value column
    /// is left as it was.
    /// </summary>
    private void OnLanguageChanged(string lang_id) {
      // projdeme všechny položky seznamu a přegenerujeme nazvy parametru
      foreach (NetDhcpOptionListViewItem lbi in ListView.Items)
        lbi.RefreshValue();
    }

    public NetDhcpOption GetSelectedOption() {
      // Returns null when nothing is selected; with several selected, only the first counts.
      return ListView.SelectedItems.Count > 0 ? (ListView.SelectedItems[0] as NetDhcpOptionListViewItem).Option : null;
    }

    public DataRow GetSelectedRow() {
      NetDhcpOption opt = GetSelectedOption();
      return opt != null ? opt.Row : null;
    }

    /// <summary>
    /// Clears the selection and selects the first item whose option holds this exact DataRow; if no
    /// item matches, the selection is left untouched.
    /// </summary>
    public void SelectRow(DataRow row) {
      foreach (NetDhcpOptionListViewItem lvi in ListView.Items)
        if (lvi.Option.Row == row) {
          ListView.SelectedIndices.Clear();
          ListView.SelectedIndices.Add(lvi.Index);
          return;
        }
    }

    public ListView ListView { get; private set; }

    // zpracování událostí na vstupní proměnné
    public override void SetData(SetDataEvent e) {
      // A SetData call made while another is still running returns at once, so list changes it
      // triggers are not processed twice.
      if (m_Change)
        return;
      m_Change = true;

      if (e == null) {
        // naplníme optiony z databáze
        DataView Par = GetPar(m_Par);
        ListView.Items.Clear();
        if (Par != null)
          foreach (DataRowView row_view in Par) {
            NetDhcpOption opt = NetDhcpOption.Create(row_view.Row);
            if (opt != null)
              ListView.Items.Add(new NetDhcpOptionListViewItem(opt));
          }

      } else
        switch (e.m_Type) {
          case SetDataEventType.INSERT:
            {
              NetDhcpOption opt = NetDhcpOption.Create(e.m_Row);
              if (opt != null)
                ListView.Items.Add(new NetDhcpOptionListViewItem(opt));
            }

            break;

          case SetDataEventType.UPDATE:
            {
              // If Create returns null, or no item holds this row, the list stays as it was;
              // nothing is added for an unknown row.
              NetDhcpOption opt = NetDhcpOption.Create(e.m_Row);
              if (opt != null)
                foreach (NetDhcpOptionListViewItem item in ListView.Items)
                  if (item.Option.Row == e.m_Row) {
                    item.Option = opt;
                    break;
                  }
            }
            break;

          case SetDataEventType.DELETE:
            // Removes only the first item holding the row and stops enumerating right after the
            // removal.
            foreach (NetDhcpOptionListViewItem item in ListView.Items)
              if (item.Option.Row == e.m_Row) {
                ListView.Items.Remove(item);
                break;
              }
            break;

          // Any other event type reloads everything, as a null event does.
          default:
            {
              // naplníme optiony z databáze
              DataView Par = GetPar(m_Par);
              ListView.Items.Clear();
              if (Par != null)
                foreach (DataRowView row_view in Par) {
                  NetDhcpOption opt = NetDhcpOption.Create(row_view.Row);
                  if (opt != null)
                    ListView.Items.Add(new NetDhcpOptionListViewItem(opt));
                }

              break;
            }
      }

      m_Change = false;
    }

    bool m_Change;
    int m_Par;
  }

  class NetDhcpOptionListViewItem : ListViewItem {
    public NetDhcpOptionListViewItem(NetDhcpOption option) {
      // Creates the second column's subitem before the Option setter writes SubItems[1].
      SubItems.Add(new ListViewSubItem());
      Option = option;
    }

    public NetDhcpOption Option {
      get { return m_Option; }
      set {
        m_Option = value;
        // Tag is copied from the option, and NetDhcpOptions compares it with its add-menu keys.
        Tag = m_Option.Tag;
        SubItems[1].Text = m_Option.Value;
        RefreshValue();
      }
    }

    public void RefreshValue() {
      // Builds the text key from the tag: a tag of "ROUTER" looks up "DHCP_OPTION_TAG_ROUTER".
      Text = National.GetText("DHCP_OPTION_TAG_" + Tag);
    }

    NetDhcpOption m_Option;
  }
}
