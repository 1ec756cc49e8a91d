/*
 * Keeps the NET_INTERFACE_BIND rows for one parameter type and name in step with a combo box of
 * network interface addresses. The constructor registers an address parameter and a binding
 * parameter, and fills the box with a default entry of -1 followed by the address names. When the
 * data change, OnValueChanged selects the address named by the first binding row. When the user
 * picks an entry, OnUserValueChanged replaces the bindings between Begin and End calls on a
 * DbAccessor, and it queues any pick made while that round is still open. A grid item class
 * returns empty text for every row.
 */
using System;
using System.Data;
using System.Linq;
using Wrapper;
using CommonUtils;
using System.Windows.Forms;
using AdminAPI.Common;

namespace AdminAPI.Net
{
  /// <summary>
  /// Vazba na adresu síťového rozhraní, která je navázaná na určitý parametr.
  /// </summary>
  public class NetItfAddrBindComboBoxAssign : DbAssignComboBox
  {
    private const string m_NameOfNetInterfaceBindTable = "NET_INTERFACE_BIND";
    private DbAccessor m_Accessor;
    private string m_ParamType;
    private string m_ParamName;
    /// <summary>
    /// Indexes returned by AddPar for the address view and the binding view, both read back through
    /// GetPar; they stay -1 until the constructor sets them.
    /// </summary>
    private int m_AddrPar = -1;
    private int m_AddrBindPar = -1;
    /// <summary>
    /// Set while OnValueChanged is selecting an item, so any ValueChanged raised during that
    /// selection returns at once.
    /// </summary>
    private bool m_ValueChangedLock = false;
    /// <summary>
    /// Set from Begin until On_AccessorDone runs; m_ValueToUpdate keeps only the latest pick made
    /// meanwhile, so earlier queued picks are overwritten.
    /// </summary>
    private bool m_AccesorLock = false;
    private object m_ValueToUpdate = null;

    public NetItfAddrBindComboBoxAssign(DbBasicView view, ComboBox comboBox, Label caption, string paramType, string paramName, int addresses) :
      base(view, comboBox, caption)
    {
      m_Accessor = new DbAccessor(view);
      // -1 means the caller supplies no address parameter, so one is created on this view.
      if (addresses == -1)
        addresses = view.AddNeededPar(NetItfAddrPar.Create(view, NetItfAddrParFlags.None));
      // The -1 entry comes before the address names, and OnValueChanged falls back to it when no
      // binding matches.
      base.AddConstFiller(decimal.MinusOne, "COMMON_DEFAULT", true);
      base.AddParFiller(addresses, "AddrId", "Name");
      base.ValueChanged += new WrapperObjectDel(OnValueChanged);
      base.UserValueChanged += new WrapperObjectDel(OnUserValueChanged);
      m_ParamType = paramType;
      m_ParamName = paramName;
      m_AddrPar = AddPar(addresses, true, new DbAssignColumn("AddrId", typeof(Object)), 
                                          new DbAssignColumn("ItfId", typeof(Object)));
      // Binding rows are filtered to this parameter: paramType is quoted as text, and paramName is
      // inserted as it stands.
      int parIndex = view.AddNeededPar(m_NameOfNetInterfaceBindTable, "",
        "AddrKey_ItfId,AddrKey_Id,Id,BindKey_ParamType,BindKey_ParamId",
        "BindKey_ParamType='" + paramType + "' AND BindKey_ParamId=" + paramName, "");
      m_AddrBindPar = AddPar(parIndex, true, new DbAssignColumn("AddrKey_ItfId", typeof(decimal)), new DbAssignColumn("AddrKey_Id", typeof(decimal)));
    }

    /// <summary>
    /// Callback given to Begin: it releases the lock and replays a queued pick, which starts a
    /// fresh Begin/End round.
    /// </summary>
    private void On_AccessorDone()
    {
      m_AccesorLock = false;
      if(m_ValueToUpdate != null)
      {
        Object obj = m_ValueToUpdate;
        m_ValueToUpdate = null;
        OnUserValueChanged(obj);
      }
    }

    private void OnUserValueChanged(Object val)
    {
      if (val == null)
        return;
      DataView addr_view = GetPar(m_AddrPar);
      if (addr_view == null)
        return;
      DataView bind_view = GetPar(m_AddrBindPar);
      if (bind_view == null)
        return;
      if (m_AccesorLock)
      {
        m_ValueToUpdate = val;
        return;
      }
      m_AccesorLock = true;
      m_Accessor.Begin(On_AccessorDone);
      // Every live binding row is deleted first, so the chosen address replaces earlier bindings
      // rather than adding to them.
      if (bind_view.Count > 0)
      {
        foreach (DataRowView row_view in bind_view)
        {
          if (row_view.Row.RowState == DataRowState.Deleted || row_view.Row.RowState == DataRowState.Detached)
            continue;
          m_Accessor.Delete(row_view.Row);
        }
      }
      // Example: picking the default entry gives val -1; unless some address row has AddrId -1,
      // nothing is inserted and the parameter is left with no binding.
      DataRow[] rows = addr_view.Table.Select("AddrId=" + val);
      if (rows.Length > 0)
      {
        DataRow row = rows[0];
        if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
          m_Accessor.Insert(m_NameOfNetInterfaceBindTable,string.Empty,
            new DbColFill("AddrKey_ItfId", row["ItfId"]),
            new DbColFill("AddrKey_Id", row["AddrId"]),
            new DbColFill("BindKey_ParamType", m_ParamType),
            new DbColFill("BindKey_ParamId", m_Accessor.FormatParam(m_ParamName)));
      }
      m_Accessor.End();
    }

    private void OnValueChanged(Object val)
    {
      if(m_ValueChangedLock)
        return;
      DataView addr_view = GetPar(m_AddrPar);
      if (addr_view == null)
        return;
      DataView bind_view = GetPar(m_AddrBindPar);
      if (bind_view == null)
        return;
      m_ValueChangedLock = true;
      if (bind_view.Count > 0)
      {
        // Only the first binding row is used, and it is matched on both AddrId and ItfId because
        // the row carries both keys.
        DataRow row = bind_view[0].Row;
        DataRow[] rows = addr_view.Table.Select("AddrId=" + row["AddrKey_Id"] + " AND ItfId=" + row["AddrKey_ItfId"]);
        if(rows.Length > 0)
          SelectRow(rows[0]);
      }
      // If nothing is selected, because no binding exists or its address is missing, the -1
      // default entry is shown.
      if (SelectedItem == null)
        SelectValue(decimal.MinusOne);
      m_ValueChangedLock = false;
    }
  }

  /// <summary>
  /// Pomocná položka datové mřížky pro výpis provázaných adres na síťová rozhraní.
  /// </summary>
  public class NetItfAddrBindDataGridItem : FastDataGridItem
  {
    public NetItfAddrBindDataGridItem()
    {
    }

    /// <summary>
    /// Editing changes nothing and Get returns empty text for every row, so this column displays no
    /// value.
    /// </summary>
    public override void EndEdit(DataRow row)
    {            
    }
    
    public override void ViewChanged(DataView data_view)
    {
      base.ViewChanged(data_view);
    }
   
    public override string Get(DataRow row, bool edit)
    {
      return String.Empty;
    }
   
    public override bool BeginEdit(DataRow row)
    {
      return base.BeginEdit(row);
    } 
  } 
}
