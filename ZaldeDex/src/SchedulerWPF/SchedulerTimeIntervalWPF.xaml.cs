/*
 * Time-interval editor view that registers two data parameters, one for time conditions keyed by a
 * TimeConditionId parameter and one for time intervals. It hands their ids to a
 * SchedulerTimeIntervalSource that binds the editor's data.
 */
namespace ZaldeDex.SchedulerWPF {
    using System.Windows;
    using System.Windows.Controls;
    using Entity = Entities.DB_TIME_INTERVALS_Entity;
    using Telerik.Windows.Controls;
    using ZaldeDex.Constants;
    using ZaldeDex;
    using Wrapper;
    using CMnC = CommonUtils.National;
    using CommonUtils;
    using ZaldeDex.ErrorReporting;

    /// <summary>
    /// Interaction logic for SchedulerTimeIntervalWPF.xaml
    /// </summary>
    public partial class SchedulerTimeIntervalWPF : DbWpfView {
        SchedulerTimeIntervalSource m_source = null;

        public SchedulerTimeIntervalWPF() {
            InitializeComponent();
        }

        public override void Init() {
            base.Init();

            int condPar = AddNeededPar(DB_TIME_CONDITIONS.TableName, BasicTable.CreatePar("TimeConditionId"), string.Empty);
            int intervPar = AddNeededPar(DB_TIME_INTERVALS.TableName, string.Empty, string.Empty);

            // The source is created after both parameters exist, since its Init needs their ids,
            // and is added once initialized.
            m_source = new SchedulerTimeIntervalSource(this);
            m_source.Init(condPar, intervPar);
            AddSource(m_source);
        }
    }
}
