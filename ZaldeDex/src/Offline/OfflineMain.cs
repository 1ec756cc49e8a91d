/*
 * Places the offline action list beside its property view, makes the property view a child of the
 * list, and records use of this feature.
 */
using System.Windows.Forms;
using Wrapper;


namespace ZaldeDex.Offline
{
    public partial class OfflineMain : NetSpkBasicView
    {
        public OfflineMain()
            : base()
        {
            InitializeComponent();
            offlineList1.AddChildView(offlineProp1);

            Statistic.StatisticsManager.Instance.Monitor.TrackFeature(Features.Control_Panel_Menu.MicroSD);
        }
    }
}
