/*
 * Keeps a WinForms ListView of scanner entries in step with six tables that the view supplies: two
 * scanner tables (parts and bonjour parts), plus speakers, mikes and their info tables. Each list
 * item is keyed by serial in m_Items and can hold data from either scanner table or from both.
 * SetData either rebuilds the whole list (for a null or CLEAR event) or applies one added, updated
 * or deleted row, choosing the branch by the row's table name. The speaker and mike tables supply
 * each item's device id and image index, matched through the serial. Selection changes pass the
 * selected serial back to the view and switch multiselect mode, and m_DataSet silences that
 * handler while SetData runs.
 */
using System;
using System.Collections.Generic;
using Wrapper;
using System.Windows.Forms;
using System.Data;
using System.Text;
using ZaldeDex.Constants;

namespace ZaldeDex.Speakers
{
  /// <summary>
  /// Adapter between the view's parameter tables and the list control; the base class owns the
  /// parameter registry behind AddPar and GetPar.
  /// </summary>
  public class ScannerListAssign : DbAssignCommon
  {
    private ListView m_listView;
    /// <summary>
    /// Mirror of the ListView contents by serial; every add or remove touches both this and
    /// m_listView.Items so they stay equal.
    /// </summary>
    private Dictionary<string, ScannerListItem> m_Items;
    /// <summary>
    /// Scratch buffer so items can be removed after, not during, the enumeration of
    /// m_listView.Items; it is emptied after each use.
    /// </summary>
    private List<ScannerListItem> m_RemoveItems;

    /// <summary>
    /// Handles returned by AddPar, later passed to GetPar to fetch the matching DataView.
    /// </summary>
    private int m_ScannerPar, m_ScannerBonjourPar, m_SpeakerPar, m_SpeakerInfoPar, m_netMikesPar, m_netMikesInfoPar;
    /// <summary>
    /// True only while SetData runs, so selection events raised by list changes do not reach the
    /// view.
    /// </summary>
    private bool m_DataSet;
    /// <summary>
    /// Active search text; null means no search is running, and FindFrom resets it once the list is
    /// exhausted.
    /// </summary>
    private String m_FindText;

    public ScannerListAssign(DbBasicView view, ListView listView)
      : base(view)
    {
      m_listView = listView;
      // Case-insensitive keys, so serials "ab12" and "AB12" map to one list item.
      m_Items = new Dictionary<string, ScannerListItem>(StringComparer.CurrentCultureIgnoreCase);
      m_RemoveItems = new List<ScannerListItem>();
      // Each table is first registered with the view; the returned index is what AddPar needs
      // next, so these calls must come first.
      int parIndex = view.AddNeededPar(ELLELIX_SRVT_SCANNER_PARTS.TableName, "", "");
      int parIndexLink = view.AddNeededPar(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.TableName, "", "");
      int parIndexSpeakers = view.AddNeededPar(ELLELIX_SRVT_SPEAKERS.TableName, "", "");
      int parIndexSpeakersInfo = view.AddNeededPar(ELLELIX_SRVT_SPEAKERS_INFO.TableName, "", "");
      int parIndexNetMike = view.AddNeededPar(ELLELIX_SRVT_MIKES.TableName, "", "");
      int parIndexNetMikeInfo = view.AddNeededPar(ELLELIX_SRVT_MIKES_INFO.TableName, "", "");
      // The true flag and column lists name the columns read later: Serial is the dictionary key,
      // and the rest feed ScannerListItem.
      m_ScannerPar = AddPar(parIndex, true, new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnType),
                                            new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.IpAddr.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.IpAddr.ColumnType),
                                            new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.HwRevision.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.HwRevision.ColumnType),
                                            new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.Domain.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.Domain.ColumnType),
                                            new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.Description.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.Description.ColumnType),
                                            new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.HwVersion.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.HwVersion.ColumnType),
                                            new DbAssignColumn(ELLELIX_SRVT_SCANNER_PARTS.SwVersion.ColumnName, ELLELIX_SRVT_SCANNER_PARTS.SwVersion.ColumnType));
      m_ScannerBonjourPar = AddPar(parIndexLink, true, new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnType),
                                                       new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnType),
                                                       new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnType),
                                                       new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnType));
      m_SpeakerPar = AddPar(parIndexSpeakers, true, new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName, ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnType),
                                                                       new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName, ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnType),
                                                                       new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.UniKey_Mac.ColumnName, ELLELIX_SRVT_SPEAKERS.UniKey_Mac.ColumnType));
      m_SpeakerInfoPar = AddPar(parIndexSpeakersInfo, true, new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnType),
                                                            new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName, ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnType));
      m_netMikesPar = AddPar(parIndexNetMike, true, new DbAssignColumn(ELLELIX_SRVT_MIKES.MikeId.ColumnName, ELLELIX_SRVT_MIKES.MikeId.ColumnType),
                                                    new DbAssignColumn(ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnName, ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnType),
                                                    new DbAssignColumn(ELLELIX_SRVT_MIKES.UniKey_Mac.ColumnName, ELLELIX_SRVT_MIKES.UniKey_Mac.ColumnType));
      m_netMikesInfoPar = AddPar(parIndexNetMikeInfo, true, new DbAssignColumn(ELLELIX_SRVT_MIKES_INFO.MikeId.ColumnName, ELLELIX_SRVT_MIKES_INFO.MikeId.ColumnType),
                                                            new DbAssignColumn(ELLELIX_SRVT_MIKES_INFO.State.ColumnName, ELLELIX_SRVT_MIKES_INFO.State.ColumnType));

      // Selection drives the view's ListItemSerial parameter, so the handler is wired once, after
      // all parameters exist.
      m_listView.SelectedIndexChanged += new EventHandler(m_listView_SelectedIndexChanged);
    }

    /// <summary>
    /// Runs on every selection change made by the user, by FindFrom, or by list edits (the last are
    /// ignored via m_DataSet).
    /// </summary>
    private void m_listView_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_DataSet)
        return;

      // neprechadzit na vieworder modu
      if (m_listView.SelectedItems.Count <= 1)
        ((ScannerList)m_View).SetMultiselect(false);


      // One selected item passes its serial; none or several pass null. With three selected,
      // multiselect is left on, the serial becomes null, then multiselect is set on again.
      if (m_listView.SelectedItems.Count == 1)
      {
        // The as-cast with a null check skips any item that is not a ScannerListItem.
        ScannerListItem item = m_listView.SelectedItems[0] as ScannerListItem;
        if (item != null)
          m_View.SetProvidedPar("ListItemSerial", item.Serial);
      }
      else
        m_View.SetProvidedPar("ListItemSerial", null);  // nastavime null, aby se nezmenil selected row, kdyz se lisi

      // prejit na vieworder mod
      if (m_listView.SelectedItems.Count > 1)
        ((ScannerList)m_View).SetMultiselect(true);
    }

    /// <summary>
    /// Returns the bonjour-table rows for all selected serials, or null when nothing is selected or
    /// that table is unavailable; rows from the scanner parts table are not included.
    /// </summary>
    public DataRow[] GetMultiselectRows()
    {
      if (m_listView.SelectedItems.Count < 1)
        return null;

      DataView dv = GetPar(m_ScannerBonjourPar);
      if (dv == null)
        return null;

      // Capacity guess of about 30 characters per selected serial; the builder grows if needed.
      StringBuilder sb = new StringBuilder(30 * m_listView.SelectedItems.Count);
      sb.Append("Serial IN (");
      for (int i = 0; i < m_listView.SelectedItems.Count; i ++)
      {
        // Serials A1 and O'K yield the filter Serial IN ('A1', 'O''K'); the column name here is
        // the literal "Serial".
        sb.AppendFormat("'{0}'", EscapeFilter(((ScannerListItem)m_listView.SelectedItems[i]).Serial));
        // Adds a separator between entries only, never after the last.
        if (i + 1 != m_listView.SelectedItems.Count)
          sb.Append(", ");
      }
      
      sb.Append(')');
      return dv.Table.Select(sb.ToString());
    }

    /// <summary>
    /// Doubles single quotes so a value fits inside a quoted DataTable.Select literal; null comes
    /// back unchanged.
    /// </summary>
    private static string EscapeFilter(string value)
    {
      if (value == null)
        return value;
      return value.Replace("'", "''");
    }

    /// <summary>
    /// Scans from the given index to the end without wrapping and selects the first item whose text
    /// matches; returns whether a match was found.
    /// </summary>
    private bool FindFrom(int from)
    {
      if (m_FindText == null)
        return false;

      for (int i = from; i < m_listView.Items.Count; i ++)
      {
        ScannerListItem item = (ScannerListItem)m_listView.Items[i];

        if (item.ContainText(m_FindText))
        {
          // Clearing first leaves exactly one selection, which raises SelectedIndexChanged and
          // updates ListItemSerial.
          m_listView.SelectedItems.Clear();
          item.Selected = true;
          // Gives focus to the list so the selection is visible.
          m_listView.Select();
          return true;
        }
      }

      // No further match ends the search; later FindItemNext calls then return at once.
      m_FindText = null;
      return false;
    }

    /// <summary>
    /// Starts a new search from the top; on an empty list the earlier search text is kept.
    /// </summary>
    public void FindItem(string text)
    {
      if (m_listView.Items.Count == 0)
        return;

      m_FindText = text;
      FindFrom(0);
    }

    /// <summary>
    /// Continues only from a single selection, starting just after it: a match selected at index 4
    /// resumes at index 5.
    /// </summary>
    public void FindItemNext()
    {
      if (m_listView.SelectedItems.Count != 1)
        return;

      FindFrom(m_listView.SelectedItems[0].Index + 1);
    }

    /// <summary>
    /// A null event takes the full resync path in SetData.
    /// </summary>
    public void Update()
    {
      SetData(null);
    }

    /// <summary>
    /// Existing items only get their scanner-parts subitems refreshed; new items also get their
    /// device id and join both the dictionary and the list. The serial column is cast to string, so
    /// it must hold a string.
    /// </summary>
    private ScannerListItem GetListItem(DataRow row, DataTable Speakers, DataTable Mikes)
    {
      string serial = (string)row[ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnName];
      ScannerListItem item;

      if (m_Items.TryGetValue(serial, out item))
      {
        item.UpdateSubitems(row, null);
        return item;
      }

      item = new ScannerListItem(serial, row, null);
      item.SetDeviceId(Speakers, Mikes);

      m_Items.Add(serial, item);
      m_listView.Items.Add(item);
      return item;
    }

    /// <summary>
    /// Same as GetListItem, but the row fills the bonjour slot of the item instead of the
    /// scanner-parts slot.
    /// </summary>
    private ScannerListItem GetListItemByBonjour(DataRow row, DataTable Speakers, DataTable Mikes)
    {
      string serial = (string)row[ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName];
      ScannerListItem item;

      if (m_Items.TryGetValue(serial, out item))
      {
        item.UpdateSubitems(null, row);
        return item;
      }

      item = new ScannerListItem(serial, null, row);
      item.SetDeviceId(Speakers, Mikes);

      m_Items.Add(serial, item);
      m_listView.Items.Add(item);
      return item;
    }

    /// <summary>
    /// Removes the item from both collections so they stay in step.
    /// </summary>
    private void RemoveListItem(ScannerListItem item)
    {
      m_Items.Remove(item.Serial);
      m_listView.Items.Remove(item);
    }

    /// <summary>
    /// Returns the removed item, or null when the serial is unknown.
    /// </summary>
    private ScannerListItem RemoveListItem(string serial)
    {
      ScannerListItem item;

      if (!m_Items.TryGetValue(serial, out item))
        return null;

      RemoveListItem(item);
      return item;
    }

    /// <summary>
    /// Empties the list and the dictionary together.
    /// </summary>
    private void RemoveAllListItem()
    {
      m_listView.Items.Clear();
      m_Items.Clear();
    }

    private ScannerListItem FindListItem(string serial)
    {
      ScannerListItem item;

      if (m_Items.TryGetValue(serial, out item))
        return item;
      return null;
    }

    /// <summary>
    /// Wipes only the subitems of the named source(s) and keeps the item; returns null for an
    /// unknown serial.
    /// </summary>
    private ScannerListItem ClearListItem(string serial, bool nnlib, bool bonjour)
    {
      ScannerListItem item;

      if (!m_Items.TryGetValue(serial, out item))
        return null;

      item.ClearSubitems(nnlib, bonjour);
      return item;
    }

    /// <summary>
    /// Each call reads all six views afresh, since any of them may have changed.
    /// </summary>
    public override void SetData(SetDataEvent e)
    {
      DataView dv = GetPar(m_ScannerPar);
      DataView dvLink = GetPar(m_ScannerBonjourPar);
      DataView dvSpeakers = GetPar(m_SpeakerPar);
      DataView dvSpeakersInfo = GetPar(m_SpeakerInfoPar);
      DataView dvNetMike = GetPar(m_netMikesPar);
      DataView dvNetMikeInfo = GetPar(m_netMikesInfoPar);      
      
      // Cleared again at the end; in between, list edits do not push selection to the view.
      m_DataSet = true;
      if (e == null || e.m_Type == SetDataEventType.CLEAR)
      {
        foreach (ScannerListItem i in m_listView.Items)
        {
          // An item is dropped only when its serial appears in neither scanner table; a null view
          // counts as having no rows.
          if ((dv == null || dv.Table.Select(ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnName + "='" + EscapeFilter(i.Serial) + "'").Length == 0) &&
              (dvLink == null || dvLink.Table.Select(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName + "='" + EscapeFilter(i.Serial) + "'").Length == 0))
          {
            m_RemoveItems.Add(i);
          }
        }
        // Removal happens here, outside the enumeration above, because the ListView collection
        // cannot change while it is being walked.
        foreach (ScannerListItem i in m_RemoveItems)
          RemoveListItem(i);
        m_RemoveItems.Clear();

        // Suspends redrawing during the bulk add; EndUpdate repaints once.
        m_listView.BeginUpdate();

        if (dv != null)
        {
          // The removal check looks at whole tables, while this pass walks the view's rows; a
          // serial in both tables is built here and then extended in the bonjour pass.
          foreach (DataRowView i in dv)
            GetListItem(i.Row, dvSpeakers.Table, dvNetMike.Table).SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
        }

        if (dvLink != null)
        {
          foreach (DataRowView i in dvLink)
            GetListItemByBonjour(i.Row, dvSpeakers.Table, dvNetMike.Table).SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
        }

        m_listView.EndUpdate();
      }
      else if (e.m_Type == SetDataEventType.ADD)
      {
        // Scanner rows create or refresh an item. Speaker and mike rows find the item by
        // UniKey_Serial and recompute its device id and image. Info rows reach the item through
        // their parent row.
        if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SCANNER_PARTS.TableName))
          GetListItem(e.m_Row, dvSpeakers.Table, dvNetMike.Table).SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.TableName))
          GetListItemByBonjour(e.m_Row, dvSpeakers.Table, dvNetMike.Table).SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SPEAKERS.TableName))
        {
          ScannerListItem item = FindListItem((string)e.m_Row[ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName]);

          if (item != null)
          {
            item.SetDeviceId(dvSpeakers.Table, dvNetMike.Table);
            item.SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
          }
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SPEAKERS_INFO.TableName))
        {
          // Numeric id comparison without quotes; the first matching speaker supplies the serial.
          DataRow[] r = dvSpeakers.Table.Select(ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName + "=" + e.m_Row[ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName]);
          if (r.Length > 0)
          {
            ScannerListItem item = FindListItem((string)r[0][ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName]);
            if (item != null)
              item.SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
          }
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_MIKES.TableName))
        {
          ScannerListItem item = FindListItem((string)e.m_Row[ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnName]);

          if (item != null)
          {
            item.SetDeviceId(dvSpeakers.Table, dvNetMike.Table);
            item.SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
          }
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_MIKES_INFO.TableName))
        {
          DataRow[] r = dvNetMike.Table.Select(ELLELIX_SRVT_MIKES.MikeId.ColumnName + "=" + e.m_Row[ELLELIX_SRVT_MIKES_INFO.MikeId.ColumnName]);
          if (r.Length > 0)
          {
            ScannerListItem item = FindListItem((string)r[0][ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnName]);
            if (item != null)
              item.SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
          }
        }
      }
      else if (e.m_Type == SetDataEventType.UPDATE)
      {
        // Scanner rows only refresh subitems here, without recomputing the image; updates to
        // SPEAKERS or MIKES rows take no action.
        if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SCANNER_PARTS.TableName))
          GetListItem(e.m_Row, dvSpeakers.Table, dvNetMike.Table);
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.TableName))
          GetListItemByBonjour(e.m_Row, dvSpeakers.Table, dvNetMike.Table);
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SPEAKERS_INFO.TableName))
        {
          DataRow[] r = dvSpeakers.Table.Select(ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName + "=" + e.m_Row[ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName]);
          if (r.Length > 0)
          {
            ScannerListItem item = FindListItem((string)r[0][ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName]);
            if (item != null)
              item.SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
          }
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_MIKES_INFO.TableName))
        {
          DataRow[] r = dvNetMike.Table.Select(ELLELIX_SRVT_MIKES.MikeId.ColumnName + "=" + e.m_Row[ELLELIX_SRVT_MIKES_INFO.MikeId.ColumnName]);
          if (r.Length > 0)
          {
            ScannerListItem item = FindListItem((string)r[0][ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnName]);
            if (item != null)
              item.SetImageIndex(dvSpeakersInfo.Table, dvNetMikeInfo.Table);
          }
        }
      }
      else if (e.m_Type == SetDataEventType.DELETE)
      {
       // Deleted rows are read through DataRowVersion.Original, since their current values cannot
       // be read after deletion.
       if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SCANNER_PARTS.TableName))
        {
          string serial = e.m_Row[ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnName, DataRowVersion.Original].ToString();
          // If the serial is still in the bonjour table, only the scanner-parts subitems are
          // cleared. Serial S in both tables keeps its item with bonjour data.
          if (dvLink.Table.Select(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName + "='" + EscapeFilter(serial) + "'").Length == 0)
            RemoveListItem(serial);
          else
            ClearListItem(serial, true, false);
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.TableName))
        {
          string serial = e.m_Row[ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName, DataRowVersion.Original].ToString();
          // The mirror case: the item goes only when the scanner parts table no longer holds the
          // serial.
          if (dv.Table.Select(ELLELIX_SRVT_SCANNER_PARTS.Serial.ColumnName + "='" + EscapeFilter(serial) + "'").Length == 0)
            RemoveListItem(serial);
          else
            ClearListItem(serial, false, true);
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_SPEAKERS.TableName))
        {
          // A deleted speaker resets the matching item's device fields to defaults rather than
          // removing it.
          ScannerListItem item = FindListItem(e.m_Row[ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName, DataRowVersion.Original].ToString());

          if (item != null)
            item.SetDeviceDefaults();
        }
        else if (e.m_Row.Table.TableName.Equals(ELLELIX_SRVT_MIKES.TableName))
        {
          // A deleted mike resets the matching item's device fields in the same way.
          ScannerListItem item = FindListItem(e.m_Row[ELLELIX_SRVT_MIKES.UniKey_Serial.ColumnName, DataRowVersion.Original].ToString());

          if (item != null)
            item.SetDeviceDefaults();
        }
      }

      m_DataSet = false;
    }
  }
}
