/*
 * Builds the view model for one device's property page from database views and keeps it in step as
 * data changes. DevicePropSource registers the DEVS, SITES, DIS_DEVS, SOURCES, APPS and PROP views
 * in Init. On each DbDataChanged it copies the first device row into DevicePropData, then
 * reconciles the Sources and Apps collections against the current rows by adding, updating and
 * removing items. DeviceSourceItem and DeviceAppItem read and write columns of their own DataRow
 * directly, so edits made through them change the underlying table. DevicePropWPF declares the
 * needed parameters, creates the source and binds its two list views to Sources and Apps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

namespace ZaldeDex.Sites
{
        /// <summary>
        /// Device properties data for WPF
        /// </summary>
        public class DevicePropData : VMBAse
        {
                // Types
                public class DeviceSourceItem : VMBAse
                {
                        // Types
                        public class ProfileItem : VMBAse
                        {
                                // Properties

                                public string Tag { get; set; }
                                /// <summary>
                                /// Display text is looked up from Tag on every read rather than
                                /// stored, so it follows the current language.
                                /// </summary>
                                public string Name { get { return CommonUtils.National.GetText(Tag); } }
                                /// <summary>
                                /// Value is the string this entry stands for in the LatencyProfile
                                /// column; the two entries built in the DeviceSourceItem
                                /// constructor use DEFAULT and LOW.
                                /// </summary>
                                public string Value { get; set; }

                                // Methods

                                protected override void OnLanguageChanged()
                                {
                                        // Only Name depends on the language, so it is the only
                                        // property re-reported when the language switches.
                                        OnPropertyChanged("Name");
                                }
                        }

                        // Variables
                        private string _Type;
                        private string _Name;
                        /// <summary>
                        /// Row from the SOURCES view this item was built on. Enabled and Profile
                        /// read and write its columns directly, and the reference is never replaced
                        /// after construction.
                        /// </summary>
                        private DataRow _row;

                        // Properties
                        public decimal Id { get; set; }

                        public string Type
                        {
                                get { return _Type; }
                                set
                                {
                                        if (_Type != value)
                                        {
                                                _Type = value;
                                                OnPropertyChanged("Type");
                                        }
                                }
                        }
                        public string Name
                        {
                                get { return _Name; }
                                set
                                {
                                        if (_Name != value)
                                        {
                                                _Name = value;
                                                OnPropertyChanged("Name");
                                        }
                                }
                        }
                        /// <summary>
                        /// Reads the Flags_ENABLE column; with no row it reports false and ignores
                        /// writes. The setter writes the column only when the value differs, but it
                        /// reports a change either way, so a binding is refreshed even when nothing
                        /// was stored.
                        /// </summary>
                        public bool Enabled
                        {
                                get
                                {
                                        return _row != null && (bool)_row["Flags_ENABLE"];
                                }
                                set
                                {
                                        if (_row != null)
                                        {
                                                if (value != (bool)_row["Flags_ENABLE"])
                                                        _row["Flags_ENABLE"] = value;

                                                OnPropertyChanged("Enabled");
                                        }
                                }
                        }
                        /// <summary>
                        /// Bound to the LatencyProfile column; with no row it reads as DEFAULT and
                        /// writes are dropped. Values are compared as strings, so choosing LOW on a
                        /// row already holding LOW writes nothing but still reports the change.
                        /// </summary>
                        public string Profile
                        {
                                get
                                {
                                        return _row == null ? "DEFAULT" : _row["LatencyProfile"].ToString();
                                }
                                set
                                {
                                        if (_row != null)
                                        {
                                                if (value != _row["LatencyProfile"].ToString())
                                                        _row["LatencyProfile"] = value;

                                                OnPropertyChanged("Profile");
                                        }
                                }
                        }

                        /// <summary>
                        /// Fixed choices for the profile selector, built once per item and disposed
                        /// with it.
                        /// </summary>
                        public List<ProfileItem> ProfileItems { get; private set; }
                        // Ctor

                        public DeviceSourceItem(DataRow row)
                        {
                                _row = row;

                                // Every source item gets its own two entries, DEFAULT and LOW,
                                // whose Value strings are the ones Profile stores in the row.
                                ProfileItems = new List<ProfileItem>();
                                ProfileItems.Add(new ProfileItem() { Tag = "SITES_DEVICE_PROP_LIST_SOURCES_PROFILE_DEFAULT", Value = "DEFAULT" });
                                ProfileItems.Add(new ProfileItem() { Tag = "SITES_DEVICE_PROP_LIST_SOURCES_PROFILE_LOW", Value = "LOW" });
                        }

                        // Methods
                        public void Update()
                        {
                                // Called after the row changed underneath the item. Profile and
                                // Enabled keep no cached copy, so reporting them makes readers
                                // fetch the new column values.
                                OnPropertyChanged("Profile");
                                OnPropertyChanged("Enabled");
                        }

                        protected override void OnDispose()
                        {
                                // The profile entries are owned by this item, so each one is
                                // disposed with it.
                                foreach (ProfileItem item in ProfileItems)
                                {
                                        item.Dispose();
                                }
                        }
                }
                /// <summary>
                /// One application slot of the device, matched to an APPS row by DevId and Type.
                /// AAM and SYB slots exist even when no row is present; then Row is null, the text
                /// fields read empty and FlagEnable falls back to a local flag.
                /// </summary>
                public class DeviceAppItem : VMBAse
                {
                        // Variables
                        private DataRow _Row;
                        private string _Type;
                        /// <summary>
                        /// Holds the enable state while no row exists; it is reset to false
                        /// whenever Row becomes null.
                        /// </summary>
                        private bool _flagEnable = false;
                        // Properties
                        public decimal DevId { get; set; }
                        /// <summary>
                        /// Assigning a row writes nothing; it only swaps the source of every text
                        /// field and of FlagEnable. Update runs even when the same row is assigned
                        /// again, so DbDataChanged can reassign the current row to refresh all
                        /// bound properties after column values changed.
                        /// </summary>
                        public DataRow Row
                        {
                                get { return _Row; }
                                set
                                {
                                        if (_Row != value)
                                        {
                                                _Row = value;
                                                if (_Row == null)
                                                {
                                                        // Dropping the row clears the local flag, so a slot
                                                        // that lost its row reads as disabled.
                                                        _flagEnable = false;
                                                }
                                        }
                                        this.Update();
                                }
                        }

                        /// <summary>
                        /// Device row, used only by FlagEnableEnabled to check the device Type.
                        /// </summary>
                        public DataRow DeviceRow { get; set; }
                        public string Type
                        {
                                get { return _Type; }
                                set
                                {
                                        if (_Type != value)
                                        {
                                                _Type = value;
                                                OnPropertyChanged("Type");
                                                // FlagEnableEnabled depends on Type, so it is
                                                // reported together with it.
                                                OnPropertyChanged("FlagEnableEnabled");
                                        }
                                }
                        }

                        /// <summary>
                        /// Name, ShortName, Status, LicStatus and Version each read the matching
                        /// column of Row on every access and give an empty string when there is no
                        /// row. They have no setters and are refreshed through Update.
                        /// </summary>
                        public string Name
                        {
                                get
                                {
                                        return _Row == null ? "" : _Row["Name"].ToString();
                                }
                        }
                        public string ShortName
                        {
                                get
                                {
                                        return _Row == null ? "" : _Row["ShortName"].ToString();
                                }
                        }
                        public string Status
                        {
                                get
                                {
                                        return _Row == null ? "" : _Row["Status"].ToString();
                                }
                        }
                        public string LicStatus
                        {
                                get
                                {
                                        return _Row == null ? "" : _Row["LicStatus"].ToString();
                                }
                        }

                        public string Version
                        {
                                get
                                {
                                        return _Row == null ? "" : _Row["Version"].ToString();
                                }
                        }
                        /// <summary>
                        /// Reads Flags_ENABLE from Row when one is attached, otherwise the local
                        /// flag.
                        /// </summary>
                        public bool FlagEnable
                        {
                                get
                                {
                                        if (_Row != null)
                                                return (bool)_Row["Flags_ENABLE"];
                                        else
                                                return _flagEnable;
                                }
                                set
                                {
                                        // With no row the slot has no record yet, so the
                                        // AddDeviceApp command is run with this DevId and Type and
                                        // a literal true. The chosen value is kept only in the
                                        // local flag until a row arrives through Row.
                                        if (_Row == null)
                                        {
                                                Wrapper.DbXmlExecutor.Execute("AddDeviceApp", null, DevId, Type, true);
                                        }
                                        else
                                        {
                                                _Row["Flags_ENABLE"] = value;
                                        }
                                        // The local flag is updated in both branches, but
                                        // assigning a null Row later resets it to false.
                                        _flagEnable = value;
                                        OnPropertyChanged("FlagEnable");
                                }
                        }
                        /// <summary>
                        /// False for PLAYER slots, false for SYB when the device row's Type is
                        /// C3003_E, true otherwise. Example: an AAM slot on any device gives true,
                        /// and a SYB slot with DeviceRow null also gives true, because the device
                        /// check needs a row.
                        /// </summary>
                        public bool FlagEnableEnabled
                        {
                                get
                                {
                                        return (Type == "PLAYER") ? false :
                                          ((Type == "SYB" && DeviceRow != null && DeviceRow["Type"].ToString() == "C3003_E")) ? false : true;
                                }
                        }
                        // Methods
                        public void Update()
                        {
                                // Reports every row-derived property, including FlagEnableEnabled,
                                // so all bindings re-read after Row is assigned or the underlying
                                // row changed.
                                OnPropertyChanged("Type");
                                OnPropertyChanged("Name");
                                OnPropertyChanged("ShortName");
                                OnPropertyChanged("FlagEnable");
                                OnPropertyChanged("Status");
                                OnPropertyChanged("LicStatus");
                                OnPropertyChanged("LicName");
                                OnPropertyChanged("Version");
                                OnPropertyChanged("FlagEnableEnabled");
                        }

                }

                // Variables
                public ObservableCollection<DeviceSourceItem> Sources;
                /// <summary>
                /// Apps holds AAM first and, unless the device Type is C3003_E, SYB second,
                /// followed by any other app types; GetAamItem and GetSybItem depend on that order.
                /// </summary>
                public ObservableCollection<DeviceAppItem> Apps;
                // Properties

                private bool _editing = false;
                /// <summary>
                /// PROP row holding Volume; nothing is copied out of it, and Volume reads and
                /// writes it live.
                /// </summary>
                private DataRow _propRow;
                public DataRow PropRow
                {
                        get { return _propRow; }
                        set
                        {
                                if (_propRow != value)
                                {
                                        _propRow = value;
                                }

                                // Volume is reported on every assignment, even when the row is
                                // unchanged, so repeated DbDataChanged calls refresh it.
                                OnPropertyChanged("Volume");
                        }
                }

                /// <summary>
                /// Converts the decimal column to int on read, rounding halves to even (2.5 becomes
                /// 2), and converts back to decimal on write. Without a PROP row it reads 0 and
                /// ignores writes.
                /// </summary>
                public int Volume
                {
                        get
                        {
                                if (_propRow != null)
                                {
                                        return Convert.ToInt32(_propRow["Volume"]);
                                }
                                else
                                {
                                        return 0;
                                }
                        }
                        set
                        {
                                if (_propRow != null)
                                {
                                        _propRow["Volume"] = Convert.ToDecimal(value);
                                        OnPropertyChanged("Volume");
                                }
                        }
                }

                /// <summary>
                /// First DEVS row of the device; Name reads its column from here.
                /// </summary>
                private DataRow _row = null;
                public DataRow Row
                {
                        get { return _row; }
                        set
                        {
                                // Setting the same row again does nothing, so Apps is rebuilt only
                                // when the device row reference changes.
                                if (_row != value)
                                {
                                        _row = value;
                                        OnPropertyChanged("Status");
                                        OnPropertyChanged("IsLeader");
                                        OnPropertyChanged("TypeText");
                                        OnPropertyChanged("StatusText");
                                        OnPropertyChanged("Name");
                                        OnPropertyChanged("HwType");
                                        // A new device row rebuilds Apps from scratch: AAM is
                                        // always added first, then SYB unless the device Type is
                                        // C3003_E, which fixes the positions GetAamItem and
                                        // GetSybItem rely on. The new slots copy Id as it is at
                                        // this moment, so Id must be set before Row, as
                                        // DbDataChanged does. With a null row only the AAM slot is
                                        // added.
                                        Apps.Clear();
                                        Apps.Add(new DeviceAppItem() { DevId = this.Id, Type = "AAM", DeviceRow = _row });
                                        if (_row != null && _row["Type"].ToString() != "C3003_E")
                                        {
                                                Apps.Add(new DeviceAppItem() { DevId = this.Id, Type = "SYB", DeviceRow = _row });

                                        }
                                }
                        }
                }

                public decimal Id { get; set; }
                private bool _IsLeader = false;
                public bool IsLeader
                {
                        get { return _IsLeader; }
                        set
                        {
                                if (_IsLeader != value)
                                {
                                        _IsLeader = value;
                                        OnPropertyChanged("IsLeader");
                                        OnPropertyChanged("TypeText");
                                }
                        }
                }

                /// <summary>
                /// Recomputed from IsLeader on each read; IsLeader's setter reports it.
                /// </summary>
                [NationalProperty]
                public string TypeText
                {
                        get
                        {
                                return _IsLeader ? CommonUtils.National.GetText("SITES_DEVICE_PROP_TYPE_LEADER") :
                                        CommonUtils.National.GetText("SITES_DEVICE_PROP_TYPE_FOLLOWER");
                        }
                }

                /// <summary>
                /// This and the label properties that follow each return fixed localized text for
                /// one tag and hold no state.
                /// </summary>
                [NationalProperty]
                public string EnabledLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DEVICE_PROP_APP_ENABLED");
                        }
                }
                [NationalProperty]
                public string ProfileLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DEVICE_PROP_LIST_SOURCES_PROFILE");
                        }
                }

                [NationalProperty]
                public string NameLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DEVICE_PROP_APP_NAME");
                        }
                }
                [NationalProperty]
                public string SourceNameLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_SOURCE_NAME");
                        }
                }
                [NationalProperty]
                public string StatusLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DEVICE_PROP_APP_STATUS");
                        }
                }
                [NationalProperty]
                public string VersionLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DEVICE_PROP_APP_VERSION");
                        }
                }

                private string _Status;
                public string Status
                {
                        get
                        {
                                return _Status;
                        }
                        set
                        {
                                if (_Status != value)
                                {
                                        _Status = value;
                                        OnPropertyChanged("Status");
                                        OnPropertyChanged("StatusText");
                                }
                        }
                }
                /// <summary>
                /// Copied from the device row's Flags_ADD column; only StatusText depends on it.
                /// </summary>
                private bool _flagAdd = false;
                public bool FlagAdd
                {
                        get { return _flagAdd; }
                        set
                        {
                                if (value != _flagAdd)
                                {
                                        _flagAdd = value;
                                        OnPropertyChanged("StatusText");
                                }
                        }
                }
                /// <summary>
                /// An OK status is shown as OK only when FlagAdd is set; with FlagAdd false the
                /// adding text is shown instead. Any other status, including null, is returned
                /// unchanged. Example: Status OK with FlagAdd false yields the text for
                /// SITES_DEVICE_DEVICE_ADDING, and Status ERROR yields ERROR.
                /// </summary>
                public string StatusText
                {
                        get
                        {
                                if (_Status == "OK")
                                {
                                        if (_flagAdd)
                                        {
                                                return _Status;
                                        }
                                        else
                                        {
                                                return CommonUtils.National.GetText("SITES_DEVICE_DEVICE_ADDING");
                                        }
                                }

                                return _Status;
                        }
                }

                private string _Name;
                /// <summary>
                /// Reads straight from the device row, but the setter compares against the _Name
                /// cache, not the row. Between BeginDbEdit and EndDbEdit a set updates only the
                /// cache, so copying the row's own Name into the model does not write it back;
                /// outside that window the value goes into the Name column. With no row, sets are
                /// ignored.
                /// </summary>
                public string Name
                {
                        get
                        {
                                return _row == null ? "" : _row["Name"].ToString();
                        }
                        set
                        {
                                if (_row != null && _Name != value)
                                {
                                        _Name = value;
                                        if (!_editing)
                                                _row["Name"] = value;

                                        OnPropertyChanged("Name");
                                }
                        }
                }

                private string _hwType;
                /// <summary>
                /// Built from IpAddress on each read; a null address gives just the scheme prefix.
                /// </summary>
                public string WebSite
                {
                        get
                        {
                                return "http://" + this.IpAddress;
                        }
                }
                public string HwType
                {
                        get { return _hwType; }
                        set
                        {
                                if (_hwType != value)
                                {
                                        _hwType = value;
                                        OnPropertyChanged("HwType");
                                }
                        }
                }

                private string _macAddress;
                public string MacAddress
                {
                        get { return _macAddress; }
                        set
                        {
                                if (_macAddress != value)
                                {
                                        _macAddress = value;
                                        OnPropertyChanged("MacAddress");
                                }
                        }
                }

                private string _ipAddress;
                public string IpAddress
                {
                        get { return _ipAddress; }
                        set
                        {
                                if (_ipAddress != value)
                                {
                                        _ipAddress = value;
                                        OnPropertyChanged("IpAddress");
                                        OnPropertyChanged("WebSite");
                                }
                        }
                }

                [NationalProperty]
                public string TypeLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_TYPE");
                        }
                }

                /// <summary>
                /// Maximum and Minimum are fixed at 96 and -96 and do not depend on any row.
                /// </summary>
                public decimal Maximum
                {
                        get
                        {
                                return 96;
                        }
                }

                public decimal Minimum
                {
                        get
                        {
                                return -96;
                        }
                }

                // Methods
                public DevicePropData()
                {
                        Sources = new ObservableCollection<DeviceSourceItem>();
                        // Items removed from Sources are disposed through this handler.
                        Sources.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Sources_CollectionChanged);
                        Apps = new ObservableCollection<DeviceAppItem>();
                }

                void Sources_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
                {
                        // Handles Remove actions by disposing the removed item; RemoveAt, as used
                        // in DbDataChanged, reports one item per call.
                        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                        {
                                ((DeviceSourceItem)e.OldItems[0]).Dispose();
                        }
                }

                public void UpdateSource(DataRow row, decimal id)
                {
                        // Sources are matched by their SOURCES Id. A new id creates an item bound
                        // to row; a known id keeps its original row and only gets Name and Type
                        // copied, then Update re-reports Profile and Enabled.
                        DeviceSourceItem item = Sources.FirstOrDefault((x) => x.Id == id);
                        string type = row["Type"].ToString();
                        string name = row["Name"].ToString();
                        if (item == null)
                        {
                                Sources.Add(new DeviceSourceItem(row)
                                {
                                        Id = id,
                                        Name = name,
                                        Type = type
                                });
                        }
                        else
                        {
                                item.Name = name;
                                item.Type = type;
                                item.Update();
                        }
                }

                public void BeginDbEdit()
                {
                        // While this is set, the Name setter stores only its cache and leaves the
                        // row alone.
                        _editing = true;
                }

                public void EndDbEdit()
                {
                        _editing = false;
                }

                public DeviceAppItem GetAamItem()
                {
                        // AAM is always the first item the Row setter adds, so index 0 is its
                        // slot; an empty list returns null.
                        if (Apps.Count <= 0)
                        {
                                return null;
                        }
                        else
                        {
                                return Apps[0];
                        }
                }

                public DeviceAppItem GetSybItem()
                {
                        // SYB sits at index 1 when it was created; with one item or none, null is
                        // returned.
                        if (Apps.Count <= 1)
                        {
                                return null;
                        }
                        else
                        {
                                return Apps[1];
                        }
                }

                public void UpdateApp(decimal devId, string type, DataRow row, DataRow deviceRow)
                {
                        // Apps are matched by DevId and Type. A missing pair is appended with the
                        // given rows; an existing item keeps its Row and is only told to re-report
                        // its properties.
                        DeviceAppItem item = Apps.FirstOrDefault((x) => x.DevId == devId && x.Type == type);
                        if (item == null)
                        {
                                Apps.Add(new DeviceAppItem()
                                {
                                        DevId = devId,
                                        Type = type,
                                        Row = row,
                                        DeviceRow = deviceRow
                                });
                        }
                        else
                        {
                                item.Update();
                        }
                }
        }

        /// <summary>
        /// Device properties source for WPF
        /// </summary>
        public class DevicePropSource : Wrapper.DbWpfCommonSource
        {
                /// <summary>
                /// Model this source fills; the same instance is exposed as Data.
                /// </summary>
                DevicePropData _data;

                public DevicePropSource(Wrapper.DbWpfView view) : base(view)
                {
                        Data = _data = new DevicePropData();
                }

                public void Init(int devicePar, int disDevPar, int sitePar, int sourcesPar, int destsPar, int appsPar, int propPar)
                {
                        base.Init();
                        // Each view is registered under a name that DbDataChanged later looks up
                        // with GetDataView, together with the columns it expects. The integer
                        // arguments are the handles returned by AddNeededPar in
                        // DevicePropWPF.Init.
                        base.AddDataView(devicePar, "DEVS", true,
                               new Wrapper.DbAssignColumn("Name", typeof(string)),
                               new Wrapper.DbAssignColumn("Result", typeof(string)),
                               new Wrapper.DbAssignColumn("Flags_ADD", typeof(bool))
                               );
                        base.AddDataView(sitePar, "SITES", true,
                               new Wrapper.DbAssignColumn("LeaderId", typeof(decimal))
                               );
                        base.AddDataView(disDevPar, "DIS_DEVS", true,
                               new Wrapper.DbAssignColumn("MacAddr", typeof(string))
                               );
                        base.AddDataView(sourcesPar, "SOURCES", true,
                               new Wrapper.DbAssignColumn("DevId", typeof(decimal)),
                               new Wrapper.DbAssignColumn("Name", typeof(string)),
                               new Wrapper.DbAssignColumn("Type", typeof(string)),
                               new Wrapper.DbAssignColumn("LatencyProfile", typeof(string)),
                               new Wrapper.DbAssignColumn("Flags_ENABLE", typeof(bool))
                               );
                        base.AddDataView(appsPar, "APPS", true,
                               new Wrapper.DbAssignColumn("DevId", typeof(decimal)),
                               new Wrapper.DbAssignColumn("Name", typeof(string)),
                               new Wrapper.DbAssignColumn("Type", typeof(string)),
                               new Wrapper.DbAssignColumn("ShortName", typeof(string)),
                               new Wrapper.DbAssignColumn("Flags_ENABLE", typeof(bool)),
                               new Wrapper.DbAssignColumn("LicName", typeof(string)),
                               new Wrapper.DbAssignColumn("Version", typeof(string)),
                               new Wrapper.DbAssignColumn("Status", typeof(string)),
                               new Wrapper.DbAssignColumn("LicStatus", typeof(string))
                               );
                        base.AddDataView(propPar, "PROP", true,
                               new Wrapper.DbAssignColumn("Volume", typeof(decimal))
                               );
                }

                public override void DbDataChanged(Wrapper.SetDataEvent e)
                {
                        DataView devsSrc = base.GetDataView("DEVS");
                        DataView sitesSrc = base.GetDataView("SITES");
                        DataView destsSrc = base.GetDataView("DESTS");
                        DataView sourcesSrc = base.GetDataView("SOURCES");
                        DataView appsSrc = base.GetDataView("APPS");
                        DataView propSrc = base.GetDataView("PROP");
                        DataView disDev = base.GetDataView("DIS_DEVS");

                        // DataView.FindRows searches on the sort key, so the discovered-device
                        // view must be sorted by StringId before the MAC lookup below.
                        disDev.Sort = "StringId";

                        // Only the first DEVS row is used; with no device rows the model is
                        // emptied at the end of the method.
                        if (devsSrc != null && devsSrc.Count > 0)
                        {
                                // Device fields are copied inside an edit window so that setting
                                // Name from the row does not write the same value back.
                                _data.BeginDbEdit();
                                // Id is assigned before Row because the Row setter copies Id into
                                // the AAM and SYB slots it creates.
                                _data.Id = (decimal)devsSrc[0]["Id"];
                                _data.Row = devsSrc[0].Row;
                                _data.Name = devsSrc[0]["Name"].ToString();
                                _data.Status = devsSrc[0]["Result"].ToString();
                                _data.HwType = devsSrc[0]["Type"].ToString();
                                _data.IpAddress = devsSrc[0]["IpAddr"].ToString();
                                _data.FlagAdd = (bool)devsSrc[0]["Flags_ADD"];

                                // Looks up the discovered device with the same StringId; when none
                                // matches, the MAC shows N/A.
                                DataRowView[] rows = disDev.FindRows(devsSrc[0]["StringId"].ToString());
                                if (rows.Length > 0)
                                {
                                        _data.MacAddress = rows[0]["MacAddr"].ToString();
                                }
                                else
                                {
                                        _data.MacAddress = "N/A";
                                }

                                // With no PROP row, Volume reads as 0.
                                _data.PropRow = propSrc.Count > 0 ? propSrc[0].Row : null;

                                _data.EndDbEdit();

                                // Leadership is the first site's LeaderId compared with this
                                // device's Id; with no site row IsLeader keeps its previous value.
                                if (sitesSrc.Count > 0)
                                {
                                        _data.IsLeader = ((decimal)sitesSrc[0]["LeaderId"] == _data.Id);
                                }

                                // First pass adds or updates a source for every SOURCES row that
                                // belongs to this device.
                                foreach (DataRowView row in sourcesSrc)
                                {
                                        if ((decimal)row["DevId"] == _data.Id)
                                        {
                                                _data.UpdateSource(row.Row, (decimal)row["Id"]);
                                        }
                                }

                                // Second pass sorts by Id so FindRows can check each existing
                                // source. Walking backwards keeps indexes valid while RemoveAt
                                // shrinks the list, and a source whose Id no longer appears in the
                                // view is removed and, through the collection handler, disposed.
                                sourcesSrc.Sort = "Id";
                                for (int i = _data.Sources.Count - 1; i >= 0; i--)
                                {
                                        if (sourcesSrc.FindRows(_data.Sources[i].Id).Length == 0)
                                        {
                                                _data.Sources.RemoveAt(i);
                                        }
                                }

                                // The AAM slot is reattached to the APPS row with the same DevId
                                // and Type, or set to null when there is none; assigning Row also
                                // runs its Update.
                                var aamItem = _data.GetAamItem();
                                var aamRow = appsSrc.Cast<DataRowView>().Where((r) => (decimal)r["DevId"] == aamItem.DevId && r["Type"].ToString() == aamItem.Type).FirstOrDefault();
                                aamItem.Row = aamRow == null ? null : aamRow.Row;

                                // The SYB slot is only looked up when the device type made the Row
                                // setter create one, using the same C3003_E check.
                                if (devsSrc[0].Row["Type"].ToString() != "C3003_E")
                                {
                                        var sybItem = _data.GetSybItem();
                                        var sybRow = appsSrc.Cast<DataRowView>().Where((r) => (decimal)r["DevId"] == sybItem.DevId && r["Type"].ToString() == sybItem.Type).FirstOrDefault();
                                        sybItem.Row = sybRow == null ? null : sybRow.Row;
                                }

                                // Other app types of this device are added or refreshed through
                                // UpdateApp; AAM and SYB are skipped because they were handled
                                // above.
                                foreach (DataRowView row in appsSrc)
                                {
                                        if ((decimal)row["DevId"] == _data.Id && row["Type"].ToString() != "AAM" && row["Type"].ToString() != "SYB")
                                        {
                                                _data.UpdateApp(_data.Id, row["Type"].ToString(), row.Row, devsSrc[0].Row);
                                        }
                                }

                                // Final pass keeps the built-in AAM and SYB slots but detaches
                                // them when their row is gone, while any other app without a
                                // matching APPS row is removed. The backward loop keeps indexes
                                // valid after RemoveAt.
                                for (int i = _data.Apps.Count - 1; i >= 0; i--)
                                {
                                        var foundApp = appsSrc.Cast<DataRowView>().Where((r) => (decimal)r["DevId"] == _data.Apps[i].DevId && r["Type"].ToString() == _data.Apps[i].Type).FirstOrDefault();
                                        if (foundApp == null)
                                        {
                                                if (_data.Apps[i].Type == "AAM" || _data.Apps[i].Type == "SYB")
                                                {
                                                        _data.Apps[i].Row = null;
                                                }
                                                else
                                                {
                                                        _data.Apps.RemoveAt(i);
                                                }
                                        }
                                }

                                return;
                        }

                        // No device row: Row is cleared first, then both collections, which leaves
                        // the page empty.
                        _data.Row = null;
                        _data.Sources.Clear();
                        _data.Apps.Clear();
                }

                protected override void Exit()
                {
                        // Disposes the model when the source exits.
                        _data.Dispose();
                }
        }

        /// <summary>
        /// Device properties WPF
        /// </summary>
        public partial class DevicePropWPF : Wrapper.DbWpfView
        {
                // Variables
                DevicePropSource _src;

                // Ctor
                public DevicePropWPF()
                {
                        InitializeComponent();

                        // Parameters are set on the sources list before it is registered as a
                        // child view.
                        sourcesList.m_Parameter = new string[] { "DEST", "DestId", "FALSE" };
                        base.AddChildView(sourcesList);
                }

                // Wrapper.DbBaseView Methods
                public override void Init()
                {
                        base.Init();


                        // Each call returns a handle for one named source with its parameter
                        // expressions, such as the DevId=Par(DeviceId) filter. The handles are
                        // passed on to DevicePropSource.Init in the order its signature expects.
                        int devicePar = base.AddNeededPar("ELLELIX_AXIS_DEVS", "Par(DeviceId)", "");
                        int sitePar = base.AddNeededPar("ELLELIX_AXIS_SITES", "Par(SiteId)", "");
                        int sourcesPar = base.AddNeededPar("ELLELIX_AXIS_DEV_SOURCES", "", "", "DevId=Par(DeviceId)", "");
                        int destsPar = base.AddNeededPar("ELLELIX_AXIS_DEV_DESTS", "", "", "DevId=Par(DeviceId)", "");
                        int appsPar = base.AddNeededPar("ELLELIX_AXIS_DEV_APPS", "", "");
                        int propPar = base.AddNeededPar("ELLELIX_AXIS_PROPS", "", "", "ObjectType='DEST' AND ObjectId=Par(DestId)", "");
                        int disDevPar = base.AddNeededPar("ELLELIX_AXIS_DIS_DEVS", "", "");

                        // The source is created only after the parameters exist, and the list
                        // views are bound to the live collections of its model, so reconciliation
                        // in DbDataChanged shows up in the lists without rebinding.
                        _src = new DevicePropSource(this);
                        _src.Init(devicePar, disDevPar, sitePar, sourcesPar, destsPar, appsPar, propPar);
                        base.AddSource(_src);
                        _src.SetDataContext(this);
                        listView.ItemsSource = ((DevicePropData)_src.Data).Sources;

                        listViewApps.ItemsSource = ((DevicePropData)_src.Data).Apps;

                        // SiteId and DestId are taken from the parent view.
                        AddProvidedParFromParent("SiteId");
                        AddProvidedParFromParent("DestId");
                }

                private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
                {
                        // Starts a process for the link's absolute URI and marks the event
                        // handled.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                        e.Handled = true;
                }
        }
}
