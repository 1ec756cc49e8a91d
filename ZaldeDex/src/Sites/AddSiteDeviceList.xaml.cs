/*
 * Lists network-discovered parts of a fixed set of hardware revisions that are not yet registered
 * as devices. AddSiteDeviceList registers two data parameters, the scanner parts filtered by
 * revision and the device table, and binds its list view to the ObservableCollection built by
 * AddSiteDeviceListSource. On each data change the source reconciles that collection with the part
 * rows, skipping parts whose serial already appears in a device name and removing items whose row
 * is gone. DeviceItem is the bound row, and its web-site link opens in the system's default
 * handler.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ZaldeDex.Constants;
using Wrapper;

#endregion

namespace ZaldeDex.Sites
{
    #region AddSiteDeviceList

    /// <summary>
    /// Interaction logic for AddSiteDeviceList.xaml
    /// </summary>
    public partial class AddSiteDeviceList : DbWpfView
    {

        #region AddSiteDeviceList()

        public AddSiteDeviceList()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Parameters are registered before the source is created because its Init binds each
        /// returned index to a data view key.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Requests only scanner parts whose HwRevision matches one of the seven listed
            // patterns, so other hardware does not reach the list.
            int bonjourPartsPar = AddNeededPar("ELLELIX_SRVT_SCANNER_BONJOUR_PARTS", "", "",

                @"(HwRevision LIKE 'AXIS_C8033')" +
              @" OR (HwRevision LIKE 'AXIS_C2005')" +
              @" OR (HwRevision LIKE 'AXIS_C1004_E')" +
              @" OR (HwRevision LIKE 'AXIS_C300X_E')" +
              @" OR (HwRevision LIKE 'AXIS_C1310_E')" +
              @" OR (HwRevision LIKE 'AXIS_C1410')" +
              @" OR (HwRevision LIKE 'AXIS_C8210')", "");


            // Device table read unfiltered; only Name is used, to hide parts already registered.
            int devsPar = AddNeededPar("ELLELIX_AXIS_DEVS", "", "");

            AddSiteDeviceListSource src = new AddSiteDeviceListSource(this);
            src.Init(bonjourPartsPar, devsPar);
            AddSource(src);


            // The cast matches the collection the source assigns to Data in its constructor, so
            // the view and the source share one collection.
            listView.ItemsSource = src.Data as System.Collections.ObjectModel.ObservableCollection<DeviceItem>;
        }

        /// <summary>
        /// Opens the link's absolute URI through the shell and marks the event handled so WPF does
        /// not navigate itself.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }

    #endregion

    #region DeviceItem

    /// <summary>
    /// Bindable row for one discovered part; string setters raise PropertyChanged only when the
    /// value differs, so refreshes with unchanged data cause no rebinding.
    /// </summary>
    public class DeviceItem : INotifyPropertyChanged
    {
        #region private fields

        private string _Serial;
        private string _HwRevision;
        private string _IpAddr;
        private string _Description;
        private string _Domain;
        private string _SwVer;
        private string _HwVer;
        private bool _isInFactoryReset;
        #endregion

        #region Serial

        public string Serial
        {
            get { return _Serial; }
            set
            {
                if (value != _Serial)
                {
                    _Serial = value;
                    OnPropertyChanged("Serial");
                }
            }
        }

        #endregion

        #region HwRevision

        public string HwRevision
        {
            get { return _HwRevision; }
            set
            {
                if (value != _HwRevision)
                {
                    _HwRevision = value;
                    OnPropertyChanged("HwRevision");
                }
            }
        }

        #endregion

        #region IpAddr

        public string IpAddr
        {
            get { return _IpAddr; }
            set
            {
                if (value != _IpAddr)
                {
                    _IpAddr = value;
                    OnPropertyChanged("IpAddr");
                }
            }
        }

        /// <summary>
        /// Link target formed by prefixing IpAddr with the http scheme.
        /// </summary>
        public string WebSite
        {
            get { return "http://" + IpAddr; }
        }

        #endregion

        #region Description

        public string Description
        {
            get { return _Description; }
            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        #endregion

        #region Domain

        public string Domain
        {
            get { return _Domain; }
            set
            {
                if (value != _Domain)
                {
                    _Domain = value;
                    OnPropertyChanged("Domain");
                }
            }
        }

        #endregion

        #region SwVer

        public string SwVer
        {
            get { return _SwVer; }
            set
            {
                if (value != _SwVer)
                {
                    _SwVer = value;
                    OnPropertyChanged("SwVer");
                }
            }
        }

        #endregion

        #region HwVer

        public string HwVer
        {
            get { return _HwVer; }
            set
            {
                if (value != _HwVer)
                {
                    _HwVer = value;
                    OnPropertyChanged("HwVer");
                }
            }
        }

        #endregion

        #region Id

        /// <summary>
        /// Matches the part row's Id; the reconcile step uses it to find, keep or remove items.
        /// </summary>
        public decimal Id { get; set; }
        /// <summary>
        /// Raises notifications on every set, changed or not, and also for FactoryResetText, which
        /// is derived from it.
        /// </summary>
        public bool IsInFactoryReset
        {
            get
            {
                return _isInFactoryReset;
            }
            set
            {
                _isInFactoryReset = value;
                OnPropertyChanged("IsInFactoryReset");
                OnPropertyChanged("FactoryResetText");
            }
        }

        /// <summary>
        /// Chooses between two localised texts by IsInFactoryReset, fetched fresh on every read.
        /// </summary>
        public string FactoryResetText
        {
            get
            {
                if (!IsInFactoryReset)
                    return CommonUtils.National.GetText("SITES_DEVICE_FACTORY_RESET_FALSE");
                return CommonUtils.National.GetText("SITES_DEVICE_FACTORY_RESET_TRUE");
            }
        }


        #endregion

        # region INotifyPropertyChanged
        /// <summary>
        /// Raises PropertyChanged for the named property; does nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        # endregion

    }
    #endregion

    #region AddSiteDeviceListSource

    /// <summary>
    /// Data source that turns scanner part rows into DeviceItem entries of one collection, which is
    /// kept in place so bindings to it stay valid.
    /// </summary>
    public class AddSiteDeviceListSource : DbWpfCommonSource
    {
        /// <summary>
        /// Part State value that marks a device in factory reset; any other value reads as not in
        /// reset.
        /// </summary>
        const string FACTORY_RESET = "FACTORY_RESET";

        ObservableCollection<DeviceItem> _data;

        public AddSiteDeviceListSource(DbWpfView view) : base(view)
        {
            _data = new ObservableCollection<DeviceItem>();
            Data = _data;
        }

        /// <summary>
        /// Registers the part view with the columns copied into DeviceItem, plus State for the
        /// reset flag, and the device view with Name for the serial check.
        /// </summary>
        public void Init(int bonjourParts, int devs)
        {
            base.Init();

            AddDataView(bonjourParts, "BONJOUR_PARTS", true
                , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Serial.ColumnType)
                , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.IpAddr.ColumnType)
                , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.HwRevision.ColumnType)
                , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Description.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Description.ColumnType)
                  , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Domain.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.Domain.ColumnType)
                 , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.SwVersion.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.SwVersion.ColumnType)
                  , new DbAssignColumn(ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnName, ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.State.ColumnType)
              );
            AddDataView(devs, "DEVS", true,
                new DbAssignColumn("Name", typeof(string))
            );
        }


        /// <summary>
        /// Reconciles the collection in two passes: first every part row is added, refreshed or
        /// dropped, then items whose Id has no row left are removed. With no part view nothing
        /// changes.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            DataView parts = GetDataView("BONJOUR_PARTS");
            DataView devs = GetDataView("DEVS");
            
            //update existing parts
            if (parts != null)
            {
                foreach (DataRowView partRow in parts)
                {
                    // Existing item for this row, or null; reused so a refresh updates the same
                    // object rather than replacing it.
                    DeviceItem di = _data.FirstOrDefault(x => x.Id == (decimal)partRow["Id"]);
                    {
                        //remove if devs already contain this device
                        bool inDevsTable = false;
                        // A part is skipped, and removed if listed, when any device name contains its serial as a
                        // substring. For example, serial ABC123 matches the name "Lobby ABC123".
                        foreach (DataRowView devRow in devs)
                        {
                            // An empty serial, including one from a null column, is contained in
                            // every name, so such a part is skipped whenever any device row
                            // exists.
                            if (devRow["Name"].ToString().Contains(partRow["Serial"].ToString()))
                            {
                                inDevsTable = true;
                                break;
                            }
                        }
                        if (inDevsTable)
                        {
                            if (di != null)
                                _data.Remove(di);

                            // Skips the field copy below for a hidden part.
                            continue;
                        }

                        if (di == null)
                        {
                            di = new DeviceItem() { Id = (decimal)partRow["Id"] };
                            _data.Add(di);
                        }
                    }
                    // Fields are copied on every pass; the setters suppress notifications for
                    // unchanged values.
                    di.IpAddr = NetIpAddress.ToString(partRow["IpAddr"]);
                    di.HwRevision = partRow["HwRevision"].ToString();
                    di.Serial = partRow["Serial"].ToString();
                    di.SwVer = partRow["SwVersion"].ToString();
                    di.Domain = partRow["Domain"].ToString();
                    di.Description = partRow["Description"].ToString();
                    // Exact, case-sensitive comparison with the State text.
                    di.IsInFactoryReset = partRow["State"].ToString() == FACTORY_RESET;

                }
            }
            
            if (parts == null)
                return;

            // FindRows below needs Id as the sort key.
            parts.Sort = "Id";
            
            // remove unused parts
            for (int i = _data.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so RemoveAt does not shift items not yet checked; an
                // item stays only if some part row still has its Id.
                if (parts.FindRows(_data[i].Id).Length == 0)
                    _data.RemoveAt(i);
            }


        }

        /// <summary>
        /// Nothing to release; the collection is left as is.
        /// </summary>
        protected override void Exit()
        {

        }

    }
    #endregion

}
