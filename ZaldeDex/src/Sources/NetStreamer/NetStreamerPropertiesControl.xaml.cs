/*
 * WPF properties view for one streamer: it asks its parent for a mike id, registers mike and
 * mike-info queries filtered on the MikeId column and passes them to a NetStreamerSource.
 */
using System;
using Wrapper;
using NetSpeaker;
using ZaldeDex.Entities;
using ZaldeDex.Common;

namespace ZaldeDex.Sources.NetStreamer
{
    /// <summary>
    /// Interaction logic for NetStreamerPropertiesControl.xaml
    /// </summary>
    public partial class NetStreamerPropertiesControl : DbWpfView
    {
        const string StreamerIdProvidedParameter = "MikeId";
        NetStreamerSource m_source;

        public NetStreamerPropertiesControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();

            AddProvidedParFromParent(StreamerIdProvidedParameter);

            int netMikePar = AddNeededPar(Constants.ELLELIX_SRVT_MIKES.TableName, "", "", String.Format("{0}=Par({0})", Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName), "");
            // The info table is filtered on the column name from ELLELIX_SRVT_MIKES, so it must share
            // that MikeId column name.
            int netMikeInfoPar = AddNeededPar(Constants.ELLELIX_SRVT_MIKES_INFO.TableName, "", "", String.Format("{0}=Par({0})", Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName), "");

            // The source's constructor replaces this view's DataContext with its own data object.
            m_source = new NetStreamerSource(this);
            m_source.Init(netMikePar, netMikeInfoPar);
            AddSource(m_source);
        }

        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            elNetMike.Edit();
        }

        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Recorded on mouse down, before the click can move keyboard focus, so elNetMike has
            // the element that was focused when Edit runs on mouse up.
            elNetMike.LastFocusedElement = System.Windows.Input.Keyboard.FocusedElement;
        }
    }
}
