/*
 * View model for the selectable source list: Sources holds one SourceListItem per listed source,
 * keyed by SourceId, and SelectedSource carries the current choice, whose change notification the
 * list source relays. Label properties fetch localised text on each read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sites
{
    public class AddPropSourcesListData : VMBAse
    {
        /// <summary>
        /// One row of the list; display fields raise change notifications so an updated row
        /// refreshes in place, while SourceId is the key and does not notify.
        /// </summary>
        public class SourceListItem : VMBAse
        {
            private string _name;
            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
            private string _type;
            public string Type
            {
                get { return _type; }
                set
                {
                    _type = value;
                    OnPropertyChanged("Type");
                }
            }
            private string _device;
            public string Device
            {
                get { return _device; }
                set
                {
                    _device = value;
                    OnPropertyChanged("Device");
                }
            }
            public decimal SourceId { get; set; }
        }
        
        public ObservableCollection<SourceListItem> Sources { get; set; }
        [NationalProperty]
        public string TypeLabel { get { return National.GetText("SITES_SOURCE_TYPE"); } }
        [NationalProperty]
        public string NameLabel { get { return National.GetText("SITES_SOURCE_NAME"); } }
        [NationalProperty]
        public string DeviceLabel { get { return National.GetText("SITES_SOURCE_DEVICE_NAME"); } }

        /// <summary>
        /// Re-raises the type and name labels so bindings fetch the text in the new language.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            OnPropertyChanged("TypeLabel");
            OnPropertyChanged("NameLabel");
        }

        private SourceListItem _SelectedSource;
        public SourceListItem SelectedSource
        {
            get { return _SelectedSource; }
            set
            {
                _SelectedSource = value;
                OnPropertyChanged("SelectedSource");
            }
        }


        public AddPropSourcesListData()
        {
            Sources = new ObservableCollection<SourceListItem>();
        }

        /// <summary>
        /// Upserts by SourceId: an unknown id appends a new item, a known id keeps the same item
        /// and overwrites its text, so selection and list position survive a data refresh. Calling
        /// it twice with one id never adds a second row.
        /// </summary>
        public void UpdateSource(decimal sourceId, string name, string type, string device)
        {
            SourceListItem src = Sources.FirstOrDefault(x => x.SourceId == sourceId);
            if (src == null)
                Sources.Add(new SourceListItem() { SourceId = sourceId, Name = name, Type = type, Device = device });
            else
            {
                src.Name = name;
                src.Type = type;
                src.Device = device;
            }
        }
    }
}
