/*
 * Hosts the source list and wires it to the data layer: Init registers the needed tables, creates
 * AddPropSourcesListSource, binds its Sources collection to the list view and relays its selection
 * out through SelectedSourceChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for AddPropSourcesListWPF.xaml
    /// </summary>
    public partial class AddPropSourcesListWPF : DbWpfView
    {

        public event Action<AddPropSourcesListData.SourceListItem> SelectedSourceChanged;

        public AddPropSourcesListWPF()
        {
            InitializeComponent();
        }


        public override void Init()
        {
            base.Init();
            // m_Parameter must already hold the string array set by the owning window; index 2
            // limits devices to the site, and indices 0 and 1 pick the property's object.
            int devsPar = AddNeededPar("ELLELIX_AXIS_DEVS", "", "", string.Format("SiteId={0}", (m_Parameter as string[])[2]), "");
            int sourcesPar = AddNeededPar("ELLELIX_AXIS_DEV_SOURCES", "", "");
            int propSourcesPar = AddNeededPar("ELLELIX_AXIS_PROP_SOURCES", "", "");
            int propsPar = AddNeededPar("ELLELIX_AXIS_PROPS", "", "", string.Format("ObjectType='{0}' AND ObjectId={1}", (m_Parameter as string[])[0], (m_Parameter as string[])[1]), "");

            AddPropSourcesListSource src = new AddPropSourcesListSource(this);
            // Argument order follows the Init signature, which differs from the order in which the
            // parameters were added.
            src.Init(devsPar, sourcesPar, propsPar, propSourcesPar);
            AddSource(src);

            listView.ItemsSource = (src.Data as AddPropSourcesListData).Sources;

            src.SelecteSourceChanged += new Action<AddPropSourcesListData.SourceListItem>(Src_SelecteSourceChanged);
            src.SetDataContext(this);
        }

        void Src_SelecteSourceChanged(AddPropSourcesListData.SourceListItem obj)
        {
            if (SelectedSourceChanged != null)
                SelectedSourceChanged(obj);
        }
    }
}
