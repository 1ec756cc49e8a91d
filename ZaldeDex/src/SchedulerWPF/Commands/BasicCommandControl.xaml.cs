/*
 * Common frame for the command editors. It hosts the commandsVariableView child and takes ActionId
 * and SchedCmd from its parent. It then registers the sequences-actions query for that action and
 * attaches a BasicCommandSource, which publishes the action's command, entity and id back down to
 * its children.
 */
using Wrapper;
using System.Windows.Controls;
using ZaldeDex.Constants;

namespace ZaldeDex.SchedulerWPF.Commands
{
    /// <summary>
    /// Interaction logic for BasicCommandControl.xaml
    /// </summary>
    public partial class BasicCommandControl : DbWpfView
    {
        public BasicCommandControl()
        {
            InitializeComponent();
            // The child is added in the constructor, before Init runs.
            AddChildView(commandsVariableView);
        }

        public override void Init()
        {
            base.Init();
            AddProvidedParFromParent("ActionId");
            this.AddProvidedParFromParent("SchedCmd");            
            int sequencesActionsPar = AddNeededPar(ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName, string.Empty, string.Empty, string.Format("{0}={1}", ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName, BasicTable.CreatePar("ActionId")), string.Empty);
            // The source lives in a local variable and is only handed to AddSource; no field holds
            // it.
            BasicCommandSource m_source = new BasicCommandSource(this);
            m_source.Init(sequencesActionsPar);
            AddSource(m_source);
        }
    }
}
