/*
 * View models for a source list. SourcesListData exposes one DataRow's Volume and multicast group
 * with validation, plus an observable list of SourceItemData sorted by Priority, highest first.
 * Callers set the row with Update and keep the list in step with UpdateSource, which adds or
 * refreshes an item by Id, and with RemoveSource. Each SourceItemData wraps its own row and reads
 * its names and enabled flag from separate source and device rows. Labels are looked up as
 * localized text on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Data;
using System.ComponentModel;
using System.Net;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sites
{
    public class SourcesListData : VMBAse, IDataErrorInfo
    {
        [NationalProperty]
        public string AddLabel { get { return National.GetText("SITES_ADD"); } }
        [NationalProperty]
        public string RemoveLabel { get { return National.GetText("SITES_REMOVE"); } }

        [NationalProperty]
        public string UpLabel { get { return National.GetText("SITES_SOURCE_PRIORITY_UP"); } }
        [NationalProperty]
        public string DownLabel { get { return National.GetText("SITES_SOURCE_PRIORITY_DOWN"); } }

        [NationalProperty]
        public string NameLabel { get { return National.GetText("SITES_SOURCE_NAME"); } }
        [NationalProperty]
        public string PriorityLabel { get { return National.GetText("SITES_SOURCE_PRIORITY"); } }

        [NationalProperty]
        public string SourceLabel { get { return National.GetText("SITES_SOURCE_SOURCE"); } }
        [NationalProperty]
        public string EnabledLabel { get { return National.GetText("SITES_DEVICE_PROP_APP_ENABLED"); } }
        [NationalProperty]
        public string VolumeLabel { get { return National.GetText("SITES_SOURCE_VOLUME"); } }
        [NationalProperty]
        public string DeviceLabel { get { return National.GetText("SITES_SOURCE_DEVICE_NAME"); } }

        public string NotSetLabel { get { return National.GetText("SITES_SOURCE_NOT_SET"); } }

        /// <summary>
        /// The row stores a decimal. Convert.ToInt32 rounds to nearest with halves to even, so 2.5
        /// reads as 2. Without a row it reads 0 and writes are ignored.
        /// </summary>
        public int Volume
        {
            get {
                if (_row == null)
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32((decimal)_row["Volume"]);
                }
            }
            set
            {
                if (_row != null && Convert.ToInt32((decimal)_row["Volume"]) != value)
                {
                    _row["Volume"] = Convert.ToDecimal(value);
                }
            }
        }

        /// <summary>
        /// Writes and notifies only when a row is set and the text differs. Validation goes through
        /// the indexer below.
        /// </summary>
        public string MulticastGroup
        {
            get
            {
                if (_row == null)
                {
                    return "";
                }
                else
                {
                    return _row["McastGroup"].ToString();
                }
            }
            set
            {
                if (_row != null && _row["McastGroup"].ToString() != value)
                {
                    _row["McastGroup"] = value;
                    OnPropertyChanged("MulticastGroup");
                }
            }
        }

        public decimal Maximum { get { return (decimal)96.0; } }

        public decimal Minimum { get { return (decimal)-96.0; } }

        /// <summary>
        /// Each is 30 (40 for ShowLine) when its constructor flag is set and 0 otherwise.
        /// </summary>
        public int ShowVolume { get; private set; }
        public int ShowMcastGroup { get; private set; }
        public int ShowLine { get; private set; }

        /// <summary>
        /// Stays null until Update is called, and until then Volume and MulticastGroup return 0 and
        /// "".
        /// </summary>
        private DataRow _row;

        // 音源と音源プロパティ
        public ObservableCollection<SourceItemData> Sources { get; set; }
        public System.ComponentModel.ICollectionView SortedSources { get; set; }

        public string Error { get { return null; } }

        /// <summary>
        /// Only MulticastGroup is validated. Empty text is accepted, and non-empty text must parse
        /// as an IP address ("abc" fails). Whether the address is in the multicast range is not
        /// checked.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                if (columnName == "MulticastGroup")
                {
                    IPAddress address = null;
                    if (!string.IsNullOrEmpty(MulticastGroup) && !IPAddress.TryParse(MulticastGroup, out address))
                    {
                        return "Invalid IP address.";
                    }
                }
                return result;
            }
        }

        public SourcesListData(bool showVolume, bool showMulticast, bool showLine)
        {
            ShowVolume = showVolume ? 30 : 0;
            ShowMcastGroup = showMulticast ? 30 : 0;
            ShowLine = showLine ? 40 : 0;
            Sources = new ObservableCollection<SourceItemData>();
            // The default view is shared by every binding to Sources, so the descending Priority
            // sort applies wherever the collection is shown.
            SortedSources = CollectionViewSource.GetDefaultView(Sources);
            SortedSources.SortDescriptions.Add(new SortDescription("Priority", ListSortDirection.Descending));
        }

        /// <summary>
        /// Switching rows raises both properties so that bindings read from the new row.
        /// </summary>
        public void Update(DataRow row)
        {
            _row = row;
            OnPropertyChanged("Volume");
            OnPropertyChanged("MulticastGroup");
        }

        /// <summary>
        /// Adds or updates by Id. A new item gets the row, PropId and every other value. An
        /// existing item keeps its original row and PropId, refreshes priority, name, source and
        /// device rows, then raises Volume again.
        /// </summary>
        public void UpdateSource(DataRow row, DataRow sourceRow, DataRow deviceRow, decimal id, decimal propId, decimal priority, string name)
        {
            SourceItemData item = Sources.FirstOrDefault((x) => (x.Id == id));
            if (item == null)
            {
                Sources.Add(new SourceItemData(row) { Id = id, PropId = propId, Priority = priority, Name = name, SourceRow = sourceRow, DeviceRow = deviceRow });
            }
            else
            {
                item.Priority = priority;
                item.Name = name;
                item.SourceRow = sourceRow;
                item.DeviceRow = deviceRow;
                item.Update();
            }
        }

        public void RemoveSource(SourceItemData item)
        {
            item.Dispose();
            Sources.Remove(item);
        }

        /// <summary>
        /// Priority and Name live in fields, Volume and Name are also written to the item's row,
        /// and SourceName, DeviceName and Enabled come from the source and device rows, giving
        /// empty or false when those rows are null.
        /// </summary>
        public class SourceItemData : VMBAse
        {

            private DataRow _row;
            private decimal _priority;
            private string _name;
            private DataRow _SourceRow;
            private DataRow _DeviceRow;

            public decimal Id { get; set; }
            public decimal PropId { get; set; }

            public decimal Priority
            {
                get { return _priority; }
                set
                {
                    if (_priority != value)
                    {
                        _priority = value;
                        OnPropertyChanged("Priority");
                    }
                }
            }
            public int Volume
            {
                get {
                    if (_row == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32((decimal)_row["Volume"]);
                    }
                }
                // Raises Volume on every set, even when the value is unchanged or there is no row.
                set {
                    if (_row != null && Convert.ToInt32((decimal)_row["Volume"]) != value)
                    {
                        _row["Volume"] = Convert.ToDecimal(value);
                    }
                    OnPropertyChanged("Volume");
                }
            }
            public string Name
            {
                get { return _name; }
                // Updates the field and writes through to the row's Name column, but raises no
                // change notification.
                set {
                    if (_name != value)
                    {
                        _name = value;
                        if (_row != null && _row["Name"].ToString() != value)
                        {
                            _row["Name"] = value;
                        }
                    }
                }
            }
            public string SourceName
            {
                get
                {
                    if (_SourceRow != null)
                    {
                        return _SourceRow["Name"].ToString();
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            public string DeviceName
            {
                get
                {
                    if (_DeviceRow != null)
                    {
                        return _DeviceRow["Name"].ToString();
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            public DataRow SourceRow {
                get
                {
                    return _SourceRow;
                }
                // Always raises SourceRow, SourceName and Enabled, even when the same row is set
                // again, so the values are re-read from the row's current content.
                set
                {
                    if (value != _SourceRow)
                    {
                        _SourceRow = value;
                    }
                    OnPropertyChanged("SourceRow");
                    OnPropertyChanged("SourceName");
                    OnPropertyChanged("Enabled");
                }
            }
            public DataRow DeviceRow
            {
                get
                {
                    return _DeviceRow;
                }
                set
                {
                    if (value != _DeviceRow)
                    {
                        _DeviceRow = value;
                        OnPropertyChanged("DeviceName");
                    }
                }
            }
            public bool Enabled
            {
                get
                {
                    if (SourceRow == null)
                    {
                        return false;
                    }
                    else
                    {
                        // The column must hold a bool, since casting DBNull this way throws.
                        return (bool)SourceRow["Flags_ENABLE"];
                    }
                }
            }
            public void Update()
            {
                OnPropertyChanged("Volume");
            }
            public SourceItemData(DataRow row)
            {
                _row = row;
            }
            /// <summary>
            /// Writes to the row's Priority column and notifies, but leaves _priority, which the
            /// Priority getter returns, as it is until UpdateSource sets it. Does nothing without a
            /// row.
            /// </summary>
            public void SetPriority(decimal priority)
            {
                if (_row != null)
                {
                    _row["Priority"] = priority;
                    OnPropertyChanged("Priority");
                }
            }
        }
    }
}
