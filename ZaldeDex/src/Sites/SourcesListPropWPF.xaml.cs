/*
 * Init registers the needed parameter with the given filter expression, then builds and registers
 * a SourcesListPropSource and makes it this view's data context.
 */
using System.Windows;
using System.Windows.Controls;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// SourcesListPropWPF.xaml の相互作用ロジック
    /// </summary>
    public partial class SourcesListPropWPF : DbWpfView
    {

        // コンストラクタ
        public SourcesListPropWPF()
        {
            this.InitializeComponent();
        }

        public override void Init()
        {
            base.Init();
            int sourcePar = AddNeededPar("ELLELIX_AXIS_PROP_SOURCES", "Par(PropSourceId)", "");

            SourcesListPropSource src = new SourcesListPropSource(this);
            src.Init(sourcePar);
            AddSource(src);
            src.SetDataContext(this);
        }

    }
}
