/*
 * WPF view that synchronizes the selected offline action. Init registers the action parameter and
 * an OfflineSynchronizationSource. The button first offers to save unsaved database changes;
 * Cancel aborts, and otherwise the changes are saved before the source starts the synchronization.
 */
using System.Windows;
using ZaldeDex.Constants;
using ZaldeDex.Offline.Source;
using Wrapper;

namespace ZaldeDex.Offline
{
    public partial class OfflineSynchronizationWPF : DbWpfView
    {
        private OfflineSynchronizationSource m_source;

        public OfflineSynchronizationWPF()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            base.Init();

            int actionsPar = AddNeededPar(ELLELIX_SRVT_OFFLINE_ACTIONS.TableName, "Par(ActionId)", "");  

            m_source = new OfflineSynchronizationSource(this);
            m_source.Init(actionsPar);
            AddSource(m_source);
        }

        private void btnSynchronize_Click(object sender, RoutedEventArgs e)
        {
            // Unsaved changes are saved first so they are written before the synchronization
            // request for the current action.
            if (DbMain.HasChanges(true))
            {
                var dlg = new DbYesNoTaskDialog("COMMON_APP_NAME", "SESSIONS_NEED_SAVE_DB_HEADER",
                    "SESSIONS_NEED_SAVE_DB_TEXT1", true);
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                DbMain.Save(false, true, null);
            }

            m_source.SynchronizeCurrentAction();
        }
    }
}
