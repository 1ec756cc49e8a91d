using System;
using System.Data;
using System.Reflection;
using Wrapper;

namespace AdminAPI.Net
{
    /// <summary>
    /// Parametr pro tabulky rozhrani a adres rozhrani.
    /// </summary>
    public class NetItfAddrPar : DbNeededPar
    {
        // Konstruktor DbNeededPar, konstruktorem instance tridy
        //
        private static ConstructorInfo m_Constructor;
        /// <summary>
        /// Builds an instance of the class given to RegisterClass, or of this class if none was
        /// registered.
        /// </summary>
        public static DbNeededPar Create(DbBasicView view, 
          NetItfAddrParFlags Flags)
        {
          if (m_Constructor == null)
            return new NetItfAddrPar(view, Flags, null);

          return (DbNeededPar) m_Constructor.Invoke(
            new object[] { view, Flags, null });
        }

        public static DbNeededPar Create(DbBasicView view, 
          NetItfAddrParFlags Flags, String ItfAddr)
        {
          if (m_Constructor == null)
            return new NetItfAddrPar(view, Flags, ItfAddr);

          return (DbNeededPar) m_Constructor.Invoke(
            new object[] { view, Flags, ItfAddr });
        }

        /// <summary>
        /// The type must have a constructor taking (DbBasicView, NetItfAddrParFlags, String).
        /// Otherwise GetConstructor returns null and Create silently falls back to NetItfAddrPar.
        /// The field is static, so the last registration applies to every later Create.
        /// </summary>
        public static void RegisterClass(Type parClass)
        {
          m_Constructor = parClass.
            GetConstructor(new Type[] {typeof(DbBasicView), typeof(NetItfAddrParFlags), typeof(String)});
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------

        // Flagy definujici chovani filtru
        private NetItfAddrParFlags m_Flags;

        // Nazev tabulky rozhrani a tabulky adres
        private const string m_NameOfNetInterfaceTable = "NET_INTERFACE";
        private const string m_NameOfNetInterfaceAddrTable = 
            "NET_INTERFACE_ADDR";

        // Priznak, ze probiha naplneni tabulky (DataViews)
        private bool m_SetDataView;

        // Sloupce pozadovane tabulky
        int m_AddrIdColumn, m_ItfIdColumn;
        int m_ItfNameColumn, m_NameColumn, m_MacAddrColumn;
        int m_SystemColumn, m_LoopbackColumn, m_AnyColumn, m_DhcpColumn;
        int m_IpAddrColumn, m_IpAddrMaskColumn, m_IpGatewayAddrColumn; 

        // Neformatovana data tabulek adres a rozhrani
        protected DataTable m_AddrTable;
        protected DataTable m_ItfTable;
        protected DataTable m_ItfAddrTable;
        
        // Pohled na tabulku formatovanych adres
        protected DataView  m_AddrDataView;

        // Id rozhrani, pokud je definovano
        protected string   m_InterfaceId;

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public NetItfAddrPar(DbBasicView view, 
          NetItfAddrParFlags Flags, String itfId) : base(view)
        {
            // Nastaveni zakladnich parametru tridy 
            m_Flags       = Flags;
            // A null id lists addresses of all interfaces selected by the flags; a non-null id
            // limits the list to that one interface.
            m_InterfaceId = itfId;

            // Priprava tabulek, ktere jsou potreba pro sestaveni seznamu
            base.AddTab(m_NameOfNetInterfaceTable, new string[]{
                "Id", "SystemId", "Name", "MacAddr", 
                "Flags_SYSTEM", "Flags_LOOPBACK", "Flags_DHCP", "Flags_ANY" });
            base.AddTab(m_NameOfNetInterfaceAddrTable, new string[]{
                "Key_ItfId", "Key_Id", 
                "IpPrefixLength", "IpAddr", "IpGatewayAddr" });

            // Tabulka formatovanych adres
            m_AddrTable = new DataTable();
            // Edits made through the view are copied back to the source tables by TableRowChanged;
            // m_SetDataView keeps the rows added during filling from being copied back.
            m_AddrTable.RowChanged += new DataRowChangeEventHandler(
                TableRowChanged);

            // Priprava sloupcu
            m_AddrIdColumn        = m_AddrTable.Columns.Add("AddrId", 
                typeof(Decimal)).Ordinal;
            m_ItfIdColumn         = m_AddrTable.Columns.Add("ItfId", 
                typeof(Decimal)).Ordinal;
            m_ItfNameColumn       = m_AddrTable.Columns.Add("ItfName", 
              typeof(string)).Ordinal;

            m_NameColumn          = m_AddrTable.Columns.Add("Name", 
                typeof(string)).Ordinal;
            m_MacAddrColumn       = m_AddrTable.Columns.Add("MacAddr", 
                typeof(string)).Ordinal;

            m_SystemColumn        = m_AddrTable.Columns.Add("System", 
              typeof(Boolean)).Ordinal;
            m_LoopbackColumn      = m_AddrTable.Columns.Add("Loopback", 
              typeof(Boolean)).Ordinal;
            m_AnyColumn           = m_AddrTable.Columns.Add("Any", 
              typeof(Boolean)).Ordinal;
            m_DhcpColumn          = m_AddrTable.Columns.Add("Dhcp",
                typeof(Boolean)).Ordinal;

            m_IpAddrColumn        = m_AddrTable.Columns.Add("IpAddr", 
                typeof(byte[])).Ordinal;
            // The mask is whatever FromPrefixLength makes of the stored prefix length;
            // TableRowChanged converts it back with ToPrefixLength, so the two must round-trip.
            m_IpAddrMaskColumn    = m_AddrTable.Columns.Add("IpAddrMask", 
                typeof(byte[])).Ordinal;
            m_IpGatewayAddrColumn = m_AddrTable.Columns.Add("IpGatewayAddr", 
                typeof(byte[])).Ordinal;

            // Tabulka pohledu
            m_AddrDataView = new DataView(m_AddrTable, 
                string.Empty, string.Empty, DataViewRowState.CurrentRows);

            // Neformatovana zdrojova data
            m_ItfTable    = GetTable(m_NameOfNetInterfaceTable);
            m_ItfAddrTable= GetTable(m_NameOfNetInterfaceAddrTable);
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        // Vraci filtrovane (pohledem) pole pro zpracovani z tabulky rozhrani,
        // obsahujici pouze zadane rozhrani specifikovane flagem a parametrem
        protected virtual DataRow[] SelectInterfaces(DataTable table)
        {
          // Id rozhrani neni zadano v parametru - tj. ziskavam dvojice,
          // (IP-adresa a rozhrani)
          //
          if (m_InterfaceId == null)
          {
            // Conditions are joined with AND: with both flags the filter is "Flags_SYSTEM=true AND
            // Flags_ANY=false". With no flags it stays empty, and Select returns all current rows.
            string _filter = string.Empty;

            // Adresy systemovych rozhrani (loopback, ...)
            if ( (m_Flags & NetItfAddrParFlags.System) != 0 )
            {
              if (_filter.Length != 0) _filter += " AND ";
                _filter += "Flags_SYSTEM=true";
            }

            // Filtrovat bez uzlu s adresou z rozsahu Any
            if ( (m_Flags & NetItfAddrParFlags.NotAny) != 0 )
            {
              if (_filter.Length != 0) _filter += " AND ";
                _filter += "Flags_ANY=false";
            }

            return table.Select(_filter);
          }

          // Definovane id rozhrani - ziskavam tedy jen fyzickou adresu daneho
          // rozhrani - tj. 1 radek v exportovane tabulce
          //
          string param = m_View.Accessor.FormatParam(m_InterfaceId);
          // A null from FormatParam ends the fill with an empty address table and no view.
          if (param == null) return null;
 
          return table.Select("Id=" + param);
        }

        // --------------------------------------------------------------------
        // Vraci filtruje (pohledem) pole pro zpracovani z tabulky rozhrani
        //
        protected virtual bool FilterInterface(DataRow itf)
        {
          // Override point for subclasses: returning true drops the interface and all its
          // addresses.
          return false;
        }

        // --------------------------------------------------------------------
        // Vraci filtruje (pohledem) pole pro zpracovani z tabulky adres
        //
        protected virtual bool FilterAddress(DataRow itf, DataRow addr)
        {
            // Returning true drops just this address row.
            return false;
        }

        // --------------------------------------------------------------------
        // Metoda, ze tahuje data a ulozi zpracovane data do tabulky s pohledem
        // --------------------------------------------------------------------
        protected override void SetDataView()
        {
            m_AddrTable.Rows.Clear();
            // The view stays null until the fill completes, so an early return leaves the
            // parameter with no view.
            m_DataView = null;

            // Pokud zadne rozhrani neexistuje, koncim
            DataRow[] itfArray = SelectInterfaces(m_ItfTable);
            if (itfArray == null) return;

            // Naplnim tabulku s formatovanymi adresami
            m_SetDataView = true;

            // Projdu vsechna rozhrani, cyklem urcim uzly pro danou IP-adresu
            // a pridam zaznamy (format: konkretni uzel)
            foreach(DataRow itf in itfArray)
            {
              // Reading columns of a deleted row throws, so such rows are skipped before anything
              // is read.
              if (itf.RowState == DataRowState.Deleted || 
                  itf.RowState == DataRowState.Detached) continue;
              if (FilterInterface(itf)) continue;

              // Ve vsech zaznamech v tabulce adres najdu dany uzel - ziskam
              // tak IP adresy pripojene k danemu uzlu
              foreach(DataRow addr in m_ItfAddrTable.Select("Key_ItfId=" + 
                              itf["Id"]))
              {
                // Pokud je zaznam ready-for-delete, nezpracovavam jej
                if (addr.RowState == DataRowState.Deleted || 
                  addr.RowState == DataRowState.Detached) continue;
                if (FilterAddress(itf, addr)) continue;

                // Vytvorim novy zaznam, vyplnim a pridam do tabulky
                DataRow newRow = m_AddrTable.NewRow();
                newRow[m_AddrIdColumn]        = addr["Key_Id"];
                newRow[m_ItfIdColumn]         = addr["Key_ItfId"];                
                newRow[m_ItfNameColumn]       = itf["Name"];
                // Example: interface "eth0" gives "eth0 (" + address text + ")".
                newRow[m_NameColumn]          = newRow[m_ItfNameColumn] + 
                    " (" + NetIpAddress.ToString(addr["IpAddr"]) + ")";
                newRow[m_MacAddrColumn]       = NetMacAddress.ToString(
                    itf["MacAddr"]);
                newRow[m_SystemColumn]        = itf["Flags_SYSTEM"];
                newRow[m_LoopbackColumn]      = itf["Flags_LOOPBACK"];
                newRow[m_AnyColumn]           = itf["Flags_ANY"];
                newRow[m_DhcpColumn]          = itf["Flags_DHCP"];
                newRow[m_IpAddrColumn]        = addr["IpAddr"];
                newRow[m_IpAddrMaskColumn]    = NetIpAddress.FromPrefixLength(
                    addr["IpAddr"], (decimal) addr["IpPrefixLength"]);
                newRow[m_IpGatewayAddrColumn] = addr["IpGatewayAddr"];
                // Rows.Add raises RowChanged; because m_SetDataView is true here, TableRowChanged
                // ignores it instead of writing the row back.
                m_AddrTable.Rows.Add(newRow);
              }
            }

            // Nastavim pohled na tabulku, nabindovani na widgety
            m_DataView = m_AddrDataView;

            SetEvents();
            // Cleared only after SetEvents, so nothing raised up to this point triggers a refill
            // or a write-back.
            m_SetDataView = false;
        }

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        public override void TablesChanged(ChangedEvent ch_event)
        {
            // Probiha plneni pohledu - nereaguji na zmenu, jinak by jsem se
            // zacyklil
            if (m_SetDataView) return;

            // Prenastavim pohled na data
            SetDataView();
        }

        // Kontrola zmeny radku v datech - je treba aktualizovat data,
        // ktera nektere widget zmenili - nutne dopropagovat
        private void TableRowChanged(
            object sender, DataRowChangeEventArgs e)
        {
            // Row adds made while filling are ignored; only user edits reach the source tables.
            if (m_SetDataView) return;

            DataRow newRow = e.Row;

            // Rows are matched by their keys; if no source row is found, that half of the write-back
            // is skipped without error.
            DataRow[] itf  = m_ItfTable.Select(
                "Id=" + newRow[m_ItfIdColumn]);

            DataRow[] addr = m_ItfAddrTable.Select(
                "Key_ItfId=" + newRow[m_ItfIdColumn] +
                " AND Key_Id=" + newRow[m_AddrIdColumn]);

            // Every path reaches the SetEvents call at the end, so events are always switched back
            // on.
            DisposeEvents();

            if (itf.Length != 0 && itf[0].RowState != DataRowState.Deleted &&
                itf[0].RowState != DataRowState.Detached)
            {
                // The MAC column must hold a string, because a DBNull fails the cast; the text is
                // parsed back into stored form.
                itf[0]["MacAddr"]      = NetMacAddress.Parse((string)
                    newRow[m_MacAddrColumn]);
                itf[0]["Flags_SYSTEM"] = newRow[m_SystemColumn];
                itf[0]["Flags_LOOPBACK"] = newRow[m_LoopbackColumn];
                itf[0]["Flags_ANY"]    = newRow[m_AnyColumn];
                itf[0]["Flags_DHCP"]   = newRow[m_DhcpColumn];
            }

            if (addr.Length != 0 && addr[0].RowState != DataRowState.Deleted &&
                addr[0].RowState != DataRowState.Detached)
            {
                addr[0]["IpAddr"]          = newRow[m_IpAddrColumn];
                // The mask column is turned back into a prefix length before it is stored.
                addr[0]["IpPrefixLength"]  = NetIpAddress.ToPrefixLength(
                    newRow[m_IpAddrMaskColumn]);
                addr[0]["IpGatewayAddr"]   = newRow[m_IpGatewayAddrColumn];
            }

            SetEvents();
        }
    }
}
