/*
 * Properties view for one HTTP destination. Init reads the HttpDstId parameter from the parent,
 * registers a query on the HTTP destinations table filtered by that Id, and hands the handle to a
 * new HttpPropertiesSource, which makes its data object this view's DataContext.
 */
using Wrapper;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Interaction logic for HttpProperties.xaml
    /// </summary>
    public partial class HttpProperties : DbWpfView
    {
        public HttpProperties()
        {
            InitializeComponent();
        }


        public override void Init()
        {
            base.Init();

            base.GetProvidedParFromParent("HttpDstId");

            int httpDestsPar = base.AddNeededPar("ELLELIX_SRVT_HTTP_DESTS", "", "",
                                                               "HttpDestId = Par(HttpDstId)", "");

            HttpPropertiesSource httpPropertiesSource = new HttpPropertiesSource(this);

            httpPropertiesSource.Init(httpDestsPar);
            AddSource(httpPropertiesSource);

        }
    }
}
