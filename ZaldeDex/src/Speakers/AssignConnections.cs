/*
 * Fills a ListView with one item per channel row. Each item shows the channel name and the remote
 * address and port from the row of the third par whose Head_ChanId matches. Its icon shows whether
 * the channel's state is READY. A full refresh (no Udp event) rebuilds every item and the
 * id-to-item map. Udp events then patch a single item in place through that map, so they depend on
 * a full refresh having run first. Selecting exactly one item publishes that item's channel id to
 * the view as the provided par ChannelId, which starts at -1.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using Wrapper;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using CommonUtils;

namespace ZaldeDex.Speakers
{
  /// <summary> Class for connection listview. Channels details are not shown there, only on properties </summary>
  public class AssignConnections : DbAssignCommon
  {
    ConnectionList m_connectionList;

    /// <summary>
    /// Handles returned by AddPar for the channels par, the channel info par and the par keyed by
    /// Head_ChanId.
    /// </summary>
    int m_chans = -1;
    int m_chansInfo = -1;
    int m_chanLLs = -1;

    /// <summary>
    /// The column positions are static, so they are looked up once, from the first tables any
    /// instance sees, and then shared by all instances.
    /// </summary>
    static int   indexOfChan_id = -1;
    static int   indexOfChan_pName = -1;
    static int   indexOfChanInfo_State = -1;

    static bool indicesNotFilled = true;

    /// <summary>
    /// Maps Head_ChanId to its address row; rebuilt on each full refresh.
    /// </summary>
    Dictionary<decimal, DataRow> llDictionary;
    /// <summary>
    /// Maps channel id to its list item; only a full refresh builds it, and Udp updates use it to
    /// find the item to patch.
    /// </summary>
    Dictionary<decimal, ListViewItem> itemsDict;
    public AssignConnections(DbBasicView view, ConnectionList connectionList, int chanPar, int chanInfoPar, int chanLLPar) : base(view)
    {
      m_connectionList = connectionList;
      m_chans = AddPar(chanPar, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("Name", typeof(String)));
      m_chansInfo = AddPar(chanInfoPar, true, new DbAssignColumn("Id", typeof(decimal)), new DbAssignColumn("State", typeof(String)));
      m_chanLLs = AddPar(chanLLPar, true, new DbAssignColumn("Head_Id", typeof(decimal)), new DbAssignColumn("Head_ChanId", typeof(decimal)), new DbAssignColumn("Cfg_RemoteAddr", typeof(String)), new DbAssignColumn("Cfg_RemotePort", typeof(decimal)));

      // -1 means no channel is selected yet; like every write to ChannelId here, it is made inside
      // a ProvidedUpdateBegin/End pair.
      m_View.ProvidedUpdateBegin();
      m_View.SetProvidedPar("ChannelId", -1M);
      m_View.ProvidedUpdateEnd();

      m_connectionList.listView1.SelectedIndexChanged += listView1_SelectedIndexChanged;
    }

    void listView1_SelectedIndexChanged(object sender, EventArgs e)
    {
      var listView = sender as ListView;
      // With zero or several items selected, ChannelId keeps its last value. Column 0 of the Tag
      // row is read as the channel id.
      if (listView.SelectedItems.Count == 1)
      {
        var row = listView.SelectedItems[0].Tag as DataRow;
        m_View.ProvidedUpdateBegin();
        m_View.SetProvidedPar("ChannelId", (decimal)row[0]);
        m_View.ProvidedUpdateEnd();
      }
    }

    public override void SetData(SetDataEvent e)
    {
      DataView channels = GetPar(m_chans);
      DataView chansInfo = GetPar(m_chansInfo);
      DataView llCliens = GetPar(m_chanLLs);

      // Nothing is drawn until all three pars have data.
      if (channels == null || chansInfo == null || llCliens == null)
        return;

      if (indicesNotFilled)
      {
        IndicesFiller.Fill<LLCIndices>(llCliens.Table);
        indexOfChan_id = channels.Table.Columns.IndexOf("Id");
        indexOfChan_pName = channels.Table.Columns.IndexOf("Name");
        indexOfChanInfo_State = chansInfo.Table.Columns.IndexOf("State");
        indicesNotFilled = false;
      }

      if (e != null && e.m_Type == SetDataEventType.Udp) // update info on connection
      {
        var row = e.m_Row;
        ListViewItem lvi = null;
        switch (row.Table.TableName)
        {
        // Rows for channels that have no list item are ignored; the item keeps the column order
        // name, address, port.
        case "MSGBT_LL_TCPCLN":
          if (itemsDict.TryGetValue((decimal)row[LLCIndices.Head_ChanId], out lvi))
          {
            string addr = "";
            string port = "";
            addr = (string)row[LLCIndices.Cfg_RemoteAddr];
            // A port of 4000 becomes the text "4000".
            decimal nport = (decimal)row[LLCIndices.Cfg_RemotePort];
            port = nport.ToString();

            string text = lvi.Text;
            // Clearing drops the item's own text, which is the first subitem, so it is saved and
            // set again before address and port.
            lvi.SubItems.Clear();
            lvi.Text = text;
            lvi.SubItems.Add(addr);
            lvi.SubItems.Add(port);
          }
          break;
        case "MSGBT_CHAN":
          if (itemsDict.TryGetValue((decimal)row[indexOfChan_id], out lvi))
          {
            // The new row replaces the Tag, so a later selection publishes from it; a DBNull name
            // shows the localized untitled text.
            lvi.Tag = row;
            string neco = row[indexOfChan_pName] is System.DBNull ? National.GetText("COMMON_UNTITLED") : ((string)row[indexOfChan_pName]);
            lvi.Text = neco;
          }
          break;
        case "MSGBT_CHAN_INFO":
          if (itemsDict.TryGetValue((decimal)row[indexOfChan_id], out lvi))
          {
            // Image 0 stands for READY and 1 for every other state, the same choice the full
            // refresh makes.
            lvi.ImageIndex = ((string)row[indexOfChanInfo_State]) == "READY" ? 0 : 1;
          }
          break;
        }
        return;
      }
      // If two rows share a Head_ChanId, the later one wins.
      llDictionary = new Dictionary<decimal, DataRow>(llCliens.Count);

      foreach (DataRowView drv in llCliens)
      {
        llDictionary[(decimal)drv[LLCIndices.Head_ChanId]] = drv.Row;
      }

      // adding new items from all channels
      itemsDict = new Dictionary<decimal, ListViewItem>(channels.Count);
      m_connectionList.listView1.Items.Clear();
      foreach (DataRowView drv in channels)
      {

        DataRow lldr;
        string addr = "";
        string port = "";
        // Channels without a matching row keep empty address and port subitems.
        if (llDictionary.TryGetValue((decimal)drv[0], out lldr))
        {
          addr = (string)lldr[LLCIndices.Cfg_RemoteAddr];
          decimal nport = (decimal)lldr[LLCIndices.Cfg_RemotePort];
          port = nport.ToString();
        }
        bool state = false;
        // make run state info
        foreach (DataRowView rvchan in chansInfo)
        {
          // The first info row with the same Id decides, found by a linear search per channel; a
          // channel with no info row counts as not ready.
          if ((decimal)rvchan["Id"] == (decimal)drv[0])
          {
            state = ((string)rvchan[indexOfChanInfo_State]) == "READY";
            break;
          }
        }

        // Place a connection icon next to the item to indicate its state
        ListViewItem item = new ListViewItem(drv[indexOfChan_pName] is System.DBNull ? National.GetText("COMMON_UNTITLED") : ((string)drv[indexOfChan_pName]));

        item.ImageIndex = state ? 0 : 1;
        // store info for further actualisation
        item.Tag = drv.Row;
        item.SubItems.Add(addr);
        item.SubItems.Add(port);

        // With duplicate channel ids only the last item stays in the map, though every item is
        // still added to the list.
        itemsDict[(decimal)drv[indexOfChan_id]] = item;

        m_connectionList.listView1.Items.Add(item);
      }

      // Column widths are refit to the new content, never below the configured minimum width.
      Utils.AutoResizeColumns(m_connectionList.listView1, AdminMain.m_localSettings.m_detailedViewMinimumColumnHeaderWidth);
    }
  }
}
