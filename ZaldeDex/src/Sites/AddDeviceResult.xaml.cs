/*
 * Shows the outcome of adding a set of discovered devices to the database. Init must run after
 * ItemsToAdd is set: it registers the devices parameter and builds an AddDeviceResultSource. That
 * source adds one result row per device with an unknown status. On every database change it looks
 * up each device by StringId in the sorted "DEVS" view, then updates the row's status, the success
 * count and a summary text. AddDeviceResultData is the bound view model, and its labels come from
 * National.GetText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using System.Windows.Navigation;
using System.Diagnostics;

namespace ZaldeDex.Sites
{
    public partial class AddDeviceResult : DbWpfView
    {
        /// <summary>
        /// Must be non-null and set before Init; the source reads its Count and enumerates it.
        /// </summary>
        public List<DiscoveredItem> ItemsToAdd
        {
            get;
            set;
        }

        public AddDeviceResult()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();
            int deviceIdx = this.AddNeededPar("ELLELIX_AXIS_DEVS", "");
            var src = new AddDeviceResultSource(this);
            src.Init(deviceIdx, this.ItemsToAdd);
            this.AddSource(src);

            // The list is bound to the source's Items collection, which Init has already filled
            // with one row per device.
            this.listView.ItemsSource = (src.Data as AddDeviceResultData).Items;
            src.SetDataContext(this);
        }

        #region Source
        public class AddDeviceResultSource : DbWpfCommonSource
        {
            private List<DiscoveredItem> _itemsToAdd;
            private AddDeviceResultData _data;
            public AddDeviceResultSource(DbWpfView view)
                : base(view)
            {
                this.Data = this._data = new AddDeviceResultData();
            }
            public void Init(int devs, List<DiscoveredItem> itemsToAdd)
            {
                base.Init();
                // The "DEVS" view carries the StringId, Result and Flags_ADD columns;
                // DbDataChanged reads exactly these names.
                base.AddDataView(devs, "DEVS", true, new DbAssignColumn("StringId", typeof(string)), new DbAssignColumn("Result", typeof(string)), new DbAssignColumn("Flags_ADD", typeof(bool)));
                this._itemsToAdd = itemsToAdd;
                // This is the total requested, used as the second number in the summary text.
                this._data.AddedDevicesCount = this._itemsToAdd.Count;
                foreach (var item in itemsToAdd)
                {
                    // Each row starts with the localized unknown status until a matching database
                    // row is found.
                    this._data.Items.Add(new AddDeviceResultData.ResultItem()
                    {
                        Ip = item.IpAddr,
                        Name = item.Name,
                        Status = CommonUtils.National.GetText("COMMON_UNKNOWN"),
                    });
                }
            }
            /// <summary>
            /// Recomputes the status of each row and the summary on every data change, so the
            /// counts always reflect the latest database state.
            /// </summary>
            public override void DbDataChanged(SetDataEvent e)
            {
                var dataView = base.GetDataView("DEVS");

                if (dataView != null)
                {
                    // DataView.FindRows searches on the Sort columns, so sorting by StringId lets
                    // the lookup below match on the device's StringId.
                    dataView.Sort = "StringId";
                }

                if (dataView != null && dataView.Count > 0)
                {
                    int resultCount = 0;

                    foreach (var added_item in this._itemsToAdd)
                    {
                        var found = dataView.FindRows(added_item.StringId);
                        if (found != null && found.Length > 0)
                        {
                            // The display row is chosen by Name, taking the first row with that
                            // Name.
                            var item = this._data.Items.FirstOrDefault(x => x.Name == added_item.Name);
                            if (item != null)
                            {
                                // Example with three devices: one row has Result "OK" and
                                // Flags_ADD true, one has "OK" and Flags_ADD false, and one has an
                                // error text. The statuses become "OK", the localized adding text
                                // and the error text, and resultCount is 2.
                                if (found[0]["Result"].ToString() == "OK")
                                {
                                    // Both cases with Result "OK" count as successes, whether or
                                    // not Flags_ADD is set yet.
                                    item.Status = ((bool)found[0]["Flags_ADD"]) ? "OK" : CommonUtils.National.GetText("SITES_DEVICE_DEVICE_ADDING");
                                    resultCount++;
                                }
                                else
                                {
                                    // Any other Result value is shown as it is and is not counted.
                                    item.Status = found[0]["Result"].ToString();
                                }
                            }
                        }
                    }

                    this._data.AddedDevicesResult = resultCount;
                    // The localized format receives the success count first and the total
                    // requested second.
                    this._data.ResultText = string.Format(CommonUtils.National.GetText("SITES_DEVICE_DEVICE_RESULT"),
                        this._data.AddedDevicesResult,
                        this._data.AddedDevicesCount);
                }
                else
                {
                    // A view that is missing or empty gives zero successes, and every row keeps
                    // its previous status.
                    this._data.AddedDevicesResult = 0;
                    this._data.ResultText = string.Format(CommonUtils.National.GetText("SITES_DEVICE_DEVICE_RESULT"),
                        this._data.AddedDevicesResult,
                        this._data.AddedDevicesCount);
                }
            }

            protected override void Exit()
            {
            }
        }
        #endregion Source

        /// <summary>
        /// The view model behind the result list and its summary. Change notification comes from
        /// OnPropertyChanged on VMBAse.
        /// </summary>
        public class AddDeviceResultData : VMBAse
        {

            public ObservableCollection<ResultItem> Items
            {
                get;
                set;
            }
            #region props

            /// <summary>
            /// Backing field for AddedDevicesResult, the count of devices whose Result was "OK".
            /// </summary>
            private int _AddedDevices;
            public int AddedDevicesResult
            {
                get
                {
                    return this._AddedDevices;
                }
                set
                {
                    this._AddedDevices = value;
                    OnPropertyChanged("AddedDevicesResult");
                }
            }

            private int _AddedDevicesCount;
            public int AddedDevicesCount
            {
                get
                {
                    return this._AddedDevicesCount;
                }
                set
                {
                    this._AddedDevicesCount = value;
                    OnPropertyChanged("AddedDevicesCount");
                }
            }

            private string _ResultText;
            public string ResultText
            {
                get
                {
                    return this._ResultText;
                }
                set
                {
                    this._ResultText = value;
                    OnPropertyChanged("ResultText");
                }
            }
            #endregion props

            #region labels

            /// <summary>
            /// Each label is looked up again on every read and raises no change notification.
            /// </summary>
            public string ResultLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DEVICE_DEVICE_SUMMARY_RESULT_HEADER");
                }
            }

            public string IpLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DISCOVERED_IPADDR");
                }
            }


            public string NameLabel
            {
                get
                {
                    return CommonUtils.National.GetText("COMMON_NAME");
                }
            }

            public string StatusLabel
            {
                get
                {
                    return CommonUtils.National.GetText("SITES_DEVICE_DEVICE_STATE");
                }
            }
            #endregion labels

            public AddDeviceResultData()
            {
                this.Items = new ObservableCollection<ResultItem>();
            }



            #region item
            /// <summary>
            /// One row of the result list. Its setters raise change notifications so the row
            /// refreshes while DbDataChanged updates it.
            /// </summary>
            public class ResultItem : VMBAse
            {
                string _Name;
                public string Name
                {
                    get
                    {
                        return this._Name;
                    }
                    set
                    {
                        this._Name = value;
                        OnPropertyChanged("Name");
                    }
                }

                string _Ip;
                public string Ip
                {
                    get
                    {
                        return this._Ip;
                    }
                    set
                    {
                        this._Ip = value;
                        OnPropertyChanged("Ip");
                        // WebSite is derived from Ip, so it is announced together with Ip.
                        OnPropertyChanged("WebSite");
                    }
                }

                public string WebSite
                {
                    get
                    {
                        return "http://" + this._Ip;
                    }
                }

                string _Status;
                public string Status
                {
                    get
                    {
                        return this._Status;
                    }
                    set
                    {
                        this._Status = value;
                        OnPropertyChanged("Status");
                    }
                }
            }
            #endregion item

        }


        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
