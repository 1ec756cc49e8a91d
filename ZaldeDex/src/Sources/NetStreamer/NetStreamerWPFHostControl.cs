/*
 * Windows Forms wrapper that hosts the WPF properties view and passes the parent's MikeId column
 * value down to it.
 */
using System.Windows.Forms;
using ZaldeDex.Forms;
using Wrapper;
using DatabaseModel;
using NetSpeaker;

namespace ZaldeDex.Sources.NetStreamer
{
    public partial class NetStreamerWPFHostControl : DbBasicView
    {
        public NetStreamerWPFHostControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the hosted control.
            AddChildView(netStreamerPropertiesControl);
        }

        public override void Init()
        {
            base.Init();

            AddProvidedParFromParent(Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName);
        }
    }
}
