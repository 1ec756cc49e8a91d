/*
 * Holds the list of discovered devices and the localized labels for its columns.
 * DiscoveredListData keeps an observable collection of DiscoveredItem objects keyed by Id;
 * UpdateDevice inserts or refreshes an item and RemoveDevice drops one, so callers can replay each
 * data change into the collection. DiscoveredItem raises its own change notifications, including
 * for the derived WebSite and FactoryResetText properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace ZaldeDex.Sites
{
        /// <summary>
        /// Device item for discoverd list
        /// </summary>
        public class DiscoveredItem : System.ComponentModel.INotifyPropertyChanged
        {
                // Variables
                // Property implementation
                private string _IpAddr;
                /// <summary>
                /// Each backed setter below compares before assigning, so a notification is raised
                /// only for a real change.
                /// </summary>
                private string _MacAddr;
                private string _Type;
                private string _StringId;
                private string _Name;
                private bool _IsFactoryReset;
                // Properties
                public decimal Id { get; set; }
                
                /// <summary>
                /// SiteId is set only when the item is created; UpdateDevice never changes it
                /// afterwards.
                /// </summary>
                public decimal SiteId { get; set; }
                public string IpAddr
                {
                        get { return _IpAddr; }
                        set
                        {
                                if (_IpAddr != value)
                                {
                                        _IpAddr = value;
                                        OnPropertyChanged("IpAddr");
                                        // WebSite is derived from IpAddr, so it is reported
                                        // whenever the address changes.
                                        OnPropertyChanged("WebSite");
                                }
                        }
                }
                public string WebSite
                {
                        get
                        {
                                // Built on each read; a null address gives just the scheme prefix.
                                return "http://" + _IpAddr;
                        }
                }

                public string MacAddr
                {
                        get { return _MacAddr; }
                        set
                        {
                                if (_MacAddr != value)
                                {
                                        _MacAddr = value;
                                        OnPropertyChanged("MacAddr");
                                }
                        }
                }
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
                public string StringId
                {
                        get { return _StringId; }
                        set
                        {
                                if (_StringId != value)
                                {
                                        _StringId = value;
                                        OnPropertyChanged("StringId");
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
                public bool IsFactoryReset
                {
                        get { return _IsFactoryReset; }
                        set
                        {
                                if (_IsFactoryReset != value)
                                {
                                        _IsFactoryReset = value;
                                        OnPropertyChanged("IsFactoryReset");
                                        // FactoryResetText depends on this flag and is reported
                                        // with it.
                                        OnPropertyChanged("FactoryResetText");
                                }
                        }
                }

                public string FactoryResetText
                {
                        get
                        {
                                // Chooses one of two localized texts by the flag, looked up on
                                // each read.
                                return _IsFactoryReset ? CommonUtils.National.GetText("SITES_DEVICE_FACTORY_RESET_TRUE") :
                                        CommonUtils.National.GetText("SITES_DEVICE_FACTORY_RESET_FALSE");
                        }
                }

                public void OnPropertyChanged(string name)
                {
                        // Checks for subscribers first, since invoking an event with no handlers
                        // would throw a NullReferenceException.
                        if (PropertyChanged != null)
                        {
                                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
                        }
                }

                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        }

        /// <summary>
        /// Device discovered list data for WPF
        /// </summary>
        public class DiscoveredListData : VMBAse
        {
                // Properties
                public System.Collections.ObjectModel.ObservableCollection<DiscoveredItem> Devices { get; set; }
                /// <summary>
                /// Plain auto-property without notification, so changing it from code reports
                /// nothing.
                /// </summary>
                public DiscoveredItem SelectedDevice { get; set; }

                // Ctor

                public DiscoveredListData()
                {
                        // UpdateDevice and RemoveDevice modify this collection in place.
                        Devices = new System.Collections.ObjectModel.ObservableCollection<DiscoveredItem>();
                }

                // Properties

                [NationalProperty]
                public string IpAddrLabel
                {
                        // Each label property returns fixed localized text for its tag and holds
                        // no state.
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_IPADDR");
                        }
                }

                [NationalProperty]
                public string MacAddrLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_MACADDR");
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

                [NationalProperty]
                public string StringIdLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_STRINGID");
                        }
                }

                [NationalProperty]
                public string NameLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_NAME");
                        }
                }

                [NationalProperty]
                public string HeaderLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_HEADER");
                        }
                }

                [NationalProperty]
                public string AddToZoneLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_ADD_TO_ZONE");
                        }
                }

                [NationalProperty]
                public string FactoryResetLabel
                {
                        get
                        {
                                return CommonUtils.National.GetText("SITES_DISCOVERED_FACTORY_RES");
                        }
                }
                // Methods

                public void UpdateDevice(decimal id, decimal siteId, string ip, string mac, string type, string name, string stringId, bool factoryReset)
                {
                        // Items are keyed by Id. A known Id gets every field except SiteId
                        // overwritten, and only fields whose value changed raise notifications; an
                        // unknown Id is appended with all fields, including SiteId. Example:
                        // calling twice with the same Id and a new IP updates IpAddr and WebSite
                        // on the existing item instead of adding a second one.
                        var foundItem = Devices.FirstOrDefault((x) => x.Id == id);
                        if (foundItem != null)
                        {                               
                                foundItem.MacAddr = mac;
                                foundItem.IpAddr = ip;
                                foundItem.Name = name;
                                foundItem.StringId = stringId;
                                foundItem.Type = type;
                                foundItem.IsFactoryReset = factoryReset;
                        }
                        else
                        {
                                Devices.Add(new DiscoveredItem()
                                {
                                        Id = id,
                                        IpAddr = ip,
                                        Name = name,
                                        StringId = stringId,
                                        Type = type,
                                        MacAddr = mac,
                                        SiteId = siteId,
                                        IsFactoryReset = factoryReset
                                });
                        }
                }
                public void RemoveDevice(decimal id)
                {
                        // Unknown ids are ignored, so removing the same id twice has no effect the
                        // second time.
                        var foundItem = Devices.FirstOrDefault((x) => x.Id == id);
                        if (foundItem != null)
                        {
                                Devices.Remove(foundItem);
                        }
                }
        }
}
