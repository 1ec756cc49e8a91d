/*
 * WPF view listing speakers for an offline action, with a checkbox per row that assigns or
 * unassigns the speaker. The constructor localizes the column headers. Init registers four needed
 * parameters and passes their indices to an OfflineActionSpeakersSource, which supplies the rows.
 * Each checkbox toggle runs a named database command with the row's speaker and action ids.
 */
using System.Windows;
using System.Windows.Controls;
using ZaldeDex.Offline.Source;
using Wrapper;
using ZaldeDex.Constants;
using CommonUtils;

namespace ZaldeDex.Offline
{
    /// <summary>
    /// Interaction logic for OfflineActionSpeakersWPF.xaml
    /// </summary>
    public partial class OfflineActionSpeakersWPF : DbWpfView
    {
        /// <summary>
        /// Row provider built in Init; it is created only after the needed parameters exist.
        /// </summary>
        private OfflineActionSpeakersSource m_source;

        public OfflineActionSpeakersWPF()
        {
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
            // Headers come from the localization table, so changing a key changes the visible
            // text.
            gvcSpeaker.Header = National.GetText("OFFLINE_ACTION_SPEAKER");
            gvcProgress.Header = National.GetText("OFFLINE_ACTION_SYNCHRONIZATION_PROGRESS");
            gvcStatus.Header = National.GetText("SPKS_PROP_SYNC_STATE");
        }

        public override void Init()
        {
            // The base setup runs before any parameter is registered.
            base.Init();

            // The filter refers to the ActionId parameter, the same name AssignOfflineList
            // publishes with SetProvidedPar.
            int n_actions = AddNeededPar(ELLELIX_SRVT_OFFLINE_ACTIONS.TableName,
                "Par(ActionId)", "");

            int n_spks = AddNeededPar(ELLELIX_SRVT_SPEAKERS.TableName,
                "", ELLELIX_SRVT_SPEAKERS.pName.ColumnName, "", ELLELIX_SRVT_SPEAKERS.pName.ColumnName);

            int n_sync_action_spks = AddNeededPar(ELLELIX_SRVT_OFFLINE_ACTIONS_SPKS.TableName, 
                "Par(ActionId)", "", "", "");

            int n_spk_info = AddNeededPar(ELLELIX_SRVT_SPEAKERS_INFO.TableName, "", "", "", "");

            // Receives the four indices in this fixed order, so a new parameter must also be added
            // to the Init call.
            m_source = new OfflineActionSpeakersSource(this);
            m_source.Init(n_actions, n_spks, n_sync_action_spks, n_spk_info);

            // Registered only after Init has received its parameter indices.
            AddSource(m_source);
        }

        private void AssignSpeaker(decimal speakerId, decimal actionId)
        {
            // No completion callback is given, so the result of the insert is not handled here.
            // The arguments go in the order speaker id, then action id.
            DbXmlExecutor.Execute(
                "InsertOfflineActionSpeaker",
                null,
                speakerId, actionId
            );
        }

        private void UnassignSpeaker(decimal speakerId, decimal actionId)
        {
            // Mirrors AssignSpeaker with the remove command and the same argument order.
            DbXmlExecutor.Execute(
                "RemoveOfflineActionSpeaker",
                null,
                speakerId, actionId
            ); 
        }

        private void chbSpeakerAssigned_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                // The row object is the checkbox's DataContext; a sender or context of another
                // type is ignored.
                OfflineActionSpeakersItemSourceData speakerData = (sender as CheckBox).DataContext as OfflineActionSpeakersItemSourceData;

                if (speakerData != null)
                {
                    UnassignSpeaker(
                        speakerData.SpeakerId,
                        speakerData.ActionId
                    );
                }
            }
        }

        private void chbSpeakerAssigned_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                // Same lookup as the Unchecked handler, leading to the insert command instead.
                OfflineActionSpeakersItemSourceData speakerData = (sender as CheckBox).DataContext as OfflineActionSpeakersItemSourceData;

                if (speakerData != null)
                {
                    AssignSpeaker(
                        speakerData.SpeakerId,
                        speakerData.ActionId
                    );
                }
            }
        }
    }
}
