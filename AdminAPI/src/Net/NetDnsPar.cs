/*
 * Keeps a one-row table whose byte-array columns Ns1 and Ns2 mirror the Addr values of the first
 * two rows of the DNS_NS table. The constructor gives up if DNS_NS is not available, and CacheData
 * queues the read of DNS_NS rows. SetDataView wraps DNS_NS in m_MainView, copies the two addresses
 * through SetValue and exposes the one-row table as m_DataView. Any later list change in DNS_NS
 * copies the addresses again.
 */
using System.Data;
using Wrapper;


namespace AdminAPI.Net
{
    /// <summary>
    /// Parametr dns
    /// </summary>
    internal class NetDnsPar : DbNeededPar
    {
        // Konstruktor DbNeededPar, konstruktorem instance tridy
        //
        public NetDnsPar(DbBasicView view) : base(view)
        {
            // Neni-li dostupna, koncim
            if (GetTable("DNS_NS") == null)
            {
              // When DNS_NS is not available, m_Table stays null, so SetDataView returns without
              // building a view.
              Inaccessible();
              return;
            }

            // The single row is created here, so SetValue can always write to Rows[0].
            m_Table = new DataTable();
            m_Table.Columns.Add(new DataColumn("Ns1", typeof(byte[])));
            m_Table.Columns.Add(new DataColumn("Ns2", typeof(byte[])));

            DataRow  row = m_Table.NewRow();
            // Each column starts with a zero-filled 20-byte array, the same value SetValue writes
            // when a source row is missing.
            row[0] = new byte[20];
            row[1] = new byte[20];
            m_Table.Rows.Add(row);
        }

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        // Asynchronni precteni
        protected override void CacheData()
        {
            // ReadRows is issued between Begin and End, and CacheDataDone is handed to Begin as
            // the delegate.
            Begin(new WrapperVoidDel(CacheDataDone));

            ReadRows("DNS_NS", "");

            End();
        }

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        private bool    m_Change;
        private DataTable  m_Table;
        private DataView    m_MainView;

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        protected void SetValue()
        {
            // While m_Change is true, MainViewListChanged does not start another copy.
            m_Change = true;

            // For example, with one DNS_NS row Ns1 gets its Addr and Ns2 a zeroed 20-byte array;
            // with no rows both are zeroed.
            m_Table.Rows[0][0] = m_MainView.Count>0 ? 
              m_MainView[0].Row["Addr"]  : new byte[20];
            m_Table.Rows[0][1] = m_MainView.Count>1 ? 
              m_MainView[1].Row["Addr"]  : new byte[20];

            m_Change = false;
        }

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
       protected override void SetDataView()
        {
            IDbCommonView main = m_View.GetParentView();
            DataTable mainTable = GetTable("DNS_NS");
            // Clearing m_DataView first means an early return leaves no view.
            m_DataView = null;

            if (m_Table == null ||
                mainTable == null ||
                main == null          ) return;

            m_MainView = new DataView(mainTable);

            // The copy runs once before the handler is attached, so the first values don't wait
            // for a list-change event.
            SetValue();

            m_MainView.ListChanged += new 
              System.ComponentModel.ListChangedEventHandler(MainViewListChanged) ;

            m_DataView = new DataView(m_Table);
            m_DataView.ListChanged += new System.ComponentModel.ListChangedEventHandler(
              DataViewListChanged) ;

        }

         // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        private void MainViewListChanged(object sender, 
          System.ComponentModel.ListChangedEventArgs e)
        {
          // A change in DNS_NS re-copies the addresses unless a copy is already running.
          if (!m_Change) SetValue();
        }

        // - - - - - - - - - - - - - - - - - - - - - - -
        // - - - - - - - - - - - - - - - - - - - - - - -
        private void DataViewListChanged(object sender, 
            System.ComponentModel.ListChangedEventArgs e)
        {
        }
    }
}
