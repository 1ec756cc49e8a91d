using System.Collections.ObjectModel;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// DataContext of the WPF scheduler's actions view: the selected sessions (each with its sources
    /// and their actions) and the flat list of all actions of the scheduler (TestActions).
    /// </summary>
    public class SchedulerActionsData
    {
        public SchedulerActionsData()
        {
            Sessions = new ObservableCollection<SchedulerActionsSessionData>();
            TestActions = new ObservableCollection<SchedulerActionsActionData>();
        }

        public ObservableCollection<SchedulerActionsSessionData> Sessions { get; private set; }

        public ObservableCollection<SchedulerActionsActionData> TestActions { get; private set; }
    }

    /// <summary>
    /// One session of the actions view: its own (session-level) actions and its sources.
    /// </summary>
    public class SchedulerActionsSessionData
    {
        public SchedulerActionsSessionData()
        {
            Sources = new ObservableCollection<SchedulerActionsSourceData>();
            SessionsActions = new ObservableCollection<SchedulerActionsActionData>();
        }

        public decimal Id { get; set; }

        public string Name { get; set; }

        public ObservableCollection<SchedulerActionsSourceData> Sources { get; private set; }

        public ObservableCollection<SchedulerActionsActionData> SessionsActions { get; private set; }
    }

    /// <summary>
    /// One action (ELLELIX_SRVT_SEQUENCES_ACTIONS row) as listed in the actions view.
    /// </summary>
    public class SchedulerActionsActionData
    {
        public decimal ActionId { get; set; }

        public string Name { get; set; }

        public ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType Cmd { get; set; }
    }

    /// <summary>
    /// Data of the actions source beside the view's DataContext; the source holds one but reads
    /// nothing from it.
    /// </summary>
    public class SchedulerActionData
    {
    }

    /// <summary>
    /// A playlist the actions can play: its id and name, read from the playlist row.
    /// </summary>
    public class PlaylistInfo
    {
        public PlaylistInfo(ELLELIX_SEST_PLAY_LISTS_Entity playList)
        {
            Id = playList.PlaylistId;
            Name = playList.Name;
        }

        public decimal Id { get; private set; }

        public string Name { get; private set; }
    }
}
