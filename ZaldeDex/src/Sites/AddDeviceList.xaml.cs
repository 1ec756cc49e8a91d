/*
 * Lists devices discovered for one site and reports which of them the user has selected. Init
 * registers four needed parameters, passing the site id only to the first one, and gives the
 * returned indices to a DiscoveredListSource. It then adds that source to the view and binds the
 * list to the source's device collection. Selection changes are gathered into one list and passed
 * on through SelectedChanged. A timer tick asks the source to reload factory-reset state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;
using System.Windows.Navigation;
using System.Diagnostics;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for AddDeviceList.xaml
    /// </summary>
    public partial class AddDeviceList : DbWpfView
    {
        private DiscoveredListData _data;
        private DiscoveredListSource _src;
        /// <summary>
        /// Holds the current selection, built from the added and removed items of each selection
        /// change. The same instance is handed to every SelectedChanged call.
        /// </summary>
        private List<DiscoveredItem> _selected = null;
        /// <summary>
        /// Must be set before Init, because Init formats it into the first parameter: SiteId 12
        /// becomes "12", and an unset SiteId becomes "0".
        /// </summary>
        public decimal SiteId
        {
            get;
            set;
        }
        public event Action<List<DiscoveredItem>> SelectedChanged;
        public AddDeviceList()
        {
            InitializeComponent();
            this._selected = new List<DiscoveredItem>();
            DataContext = _data = new DiscoveredListData();
        }
        public override void Init()
        {
            base.Init();
            int siteIdIdx = this.AddNeededPar("ELLELIX_AXIS_SITES", string.Format("{0}", this.SiteId));

            int discoveredIdx = this.AddNeededPar("ELLELIX_AXIS_DIS_DEV_SITES", "");

            int ellelixDiscoveredIdx = this.AddNeededPar("ELLELIX_AXIS_DIS_DEVS", "");

            #region add devices
            int devicesIdx = this.AddNeededPar("ELLELIX_AXIS_DEVS","");
            #endregion add devices

            this._src = new DiscoveredListSource(this);
            // The indices go to the source in this order: site, discovered-per-site, discovered
            // devices, devices.
            _src.Init(siteIdIdx, discoveredIdx, ellelixDiscoveredIdx, devicesIdx);

            this.AddSource(this._src);

            // The list shows the source's own data object, not the _data object set as DataContext
            // in the constructor. The source's Data must be a DiscoveredListData, or the cast
            // yields null and reading Devices throws.
            this.listView.ItemsSource = (this._src.Data as DiscoveredListData).Devices;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The absolute URI is passed straight to Process.Start. Marking the event handled
            // stops it from routing further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        public override void Clear()
        {
            base.Clear();
        }

        private void Tmr_Tick(object sender, EventArgs e)
        {
            this._src.ReloadFactoryReset();
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is tracked only while someone subscribes, so changes made with no
            // subscriber are not recorded in _selected.
            if (this.SelectedChanged != null)
            {
                // Example: select A and B, then deselect A. The list goes to [A, B] and then to
                // [B].
                if (e.AddedItems.Count > 0)
                {
                    foreach (var added in e.AddedItems)
                    {
                        this._selected.Add(added as DiscoveredItem);
                    }
                }
                if (e.RemovedItems.Count > 0)
                {
                    foreach (var removed in e.RemovedItems)
                    {
                        this._selected.Remove(removed as DiscoveredItem);
                    }
                }

                // A receiver that keeps this reference sees later changes, because the list is not
                // copied here.
                this.SelectedChanged.Invoke(this._selected);
            }
        }
    }
}
