/*
 * Switches the property pane on SelectedNodeType: SITE shows SitePropWPF, DEVICE shows
 * DevicePropWPF and any other value the null view. Site, device and destination ids are taken from
 * the parent and passed on to the active view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Wrapper;

namespace ZaldeDex.Sites
{
	/// <summary>
	/// SitesVariablePropWPF.xaml の相互作用ロジック
	/// </summary>
	public partial class SitesVariablePropWPF : DbWpfVariableView
	{

		// コンストラクタ
		public SitesVariablePropWPF()
		{
			this.InitializeComponent();
		}

        public override void Init()
        {
            base.Init();
            AddView("SITE", typeof(SitePropWPF));
            AddView("DEVICE", typeof(DevicePropWPF));
            SetDefaultView(typeof(SitesVariablePropNullWPF));
            AddProvidedParFromParent("SiteId");
            AddProvidedParFromParent("DeviceId");
            AddProvidedParFromParent("DestId");
            SetVariablePar("SelectedNodeType");
        }
    }
}
