using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using CommonUtils;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Sessions.EventArg;

namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Base of the master pots (normal and freeride sessions). It follows the session row
    /// (master volume, balance, mute, activation, name), the session level row and the session's
    /// destination rows: the LOCAL_HW destination is the listening-in output (its ACTIVE flag),
    /// every other destination is listed in Destinations. Initialize takes the session row, the
    /// LOCAL_HW destination row (or null) and the session info row.
    /// </summary>
    public class BasicMasterPotWPF : SessionPotWPF
    {
        public delegate void DestinationAddedDelegate(object sender, DestinationEventArgs args);

        /// <summary>
        /// Raised for every destination put into Destinations (the receiver names it).
        /// </summary>
        public event DestinationAddedDelegate DestinationAdded;

        protected readonly MasterPotDataContext m_context = new MasterPotDataContext
        {
            VolumeMaximum = 4096,
            LevelMaximum = 4096
        };

        private bool m_enableListeningInWhenCreated;

        public BasicMasterPotWPF()
        {
            DataContext = m_context;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_hash] = SessionRowHandler;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_VOL_hash] = SessionVolRowHandler;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_DESTS_hash] = DestinationRowHandler;
        }

        public DbRowHolder SessionRowHandler { get; private set; }

        public DbRowHolder SessionVolRowHandler { get; private set; }

        public DbRowHolder DestinationRowHandler { get; private set; }

        /// <summary>
        /// Holder of the LOCAL_HW destination row (listening in); its Row is null while the
        /// session has none.
        /// </summary>
        public DbRowHolder ListeningInRowHandler { get; private set; }

        public ObservableCollection<Destination> Destinations
        {
            get { return m_context.Destinations; }
        }

        protected override void InitializeHolders()
        {
            SessionRowHandler = new DbRowHolder();
            SessionRowHandler.DataChanged += SessionRowHandler_DataChanged;
            SessionVolRowHandler = new DbRowHolder();
            SessionVolRowHandler.DataChanged += SessionVolRowHandler_DataChanged;
            DestinationRowHandler = new DbRowHolder();
            DestinationRowHandler.DataChanged += DestinationRowHandler_DataChanged;
            ListeningInRowHandler = new DbRowHolder();
            ListeningInRowHandler.DataChanged += ListeningInRowHandler_DataChanged;
        }

        /// <summary>
        /// Claims the rows of its session from the session, session level and destination tables.
        /// </summary>
        public override bool HandleDbChange(DataRow row)
        {
            if (Cfg == null || Cfg.sessionId != GetSessionId(row))
                return false;
            int tableHash = row.Table.TableName.GetHashCode();
            return tableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_hash
                || tableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_VOL_hash
                || tableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_DESTS_hash;
        }

        public override void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            SessionRowHandler.SetData(drv);
            if (drvVol != null)
                DestinationRowHandler.SetData(drvVol);
        }

        /// <summary>
        /// Puts a destination row into Destinations and raises DestinationAdded.
        /// </summary>
        public void AddDestination(DataRow row)
        {
            Destination destination = new Destination(row);
            m_context.Destinations.Add(destination);
            if (DestinationAdded != null)
                DestinationAdded(this, new DestinationEventArgs(destination));
        }

        /// <summary>
        /// Switches listening in (the session played on this computer's LOCAL_HW output): sets the
        /// ACTIVE flag of the LOCAL_HW destination, or asks for that destination first when the
        /// session has none (it is switched on when its row arrives).
        /// </summary>
        public void EnableListeningIn(bool enable)
        {
            DataRow row = ListeningInRowHandler.Row;
            if (row != null && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
            {
                ListeningInRowHandler.SafeRowSet(SDIndices.Flags_ACTIVE, enable);
                return;
            }
            if (enable && Cfg != null && Cfg.basicView != null)
            {
                m_enableListeningInWhenCreated = true;
                SessionManager.Instance.CreateHWSessionDestination(Cfg.sessionId, Cfg.basicView.Accessor);
            }
        }

        protected virtual void SessionRowHandler_DataChanged(object sender, EventArgs args)
        {
            DataRow row = SessionRowHandler.Row;
            if (row.RowState == DataRowState.Deleted)
                return;
            int volume = row.GetDecimalAndInt(SIndices.MasterVolume);
            m_context.Volume = AudioUtils.LinearToLogaritmic(volume, AudioUtils.N64, AudioUtils.lnDivider64, m_context.VolumeMaximum);
            m_context.Balance = row.GetDecimalAndInt(SIndices.MasterBalance);
            m_context.Mute = row.GetBool(SIndices.Flags_MUTED);
            m_context.Activated = row.GetBool(SIndices.Flags_ACTIVE);
            m_context.Activate = m_context.Activated;
            string name = row.GetString(SIndices.pName);
            m_context.Title = name;
            m_context.SessionLocalizedName = National.TextExists(name) ? National.GetText(name) : name;
        }

        void SessionVolRowHandler_DataChanged(object sender, EventArgs args)
        {
            DataRow row = SessionVolRowHandler.Row;
            if (row.RowState == DataRowState.Deleted)
                return;
            int level = row.GetDecimalAndInt(SVIndices.MasterLevel);
            m_context.Level = AudioUtils.LinearToLogaritmic(level, AudioUtils.N8, AudioUtils.lnDivider8, m_context.LevelMaximum);
        }

        /// <summary>
        /// A destination row was read, inserted, changed or deleted.
        /// </summary>
        void DestinationRowHandler_DataChanged(object sender, EventArgs args)
        {
            DataRow row = DestinationRowHandler.Row;
            DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
            if (row.GetString(SDIndices.Type, version) == SessionDestinationType.LOCAL_HW.ToString())
            {
                ListeningInRowHandler.SetData(row);
                return;
            }
            decimal id = row.GetDecimal(SDIndices.Id, version);
            Destination old = m_context.Destinations.FirstOrDefault(d => d.Id == id);
            if (old != null)
                m_context.Destinations.Remove(old);
            if (row.RowState != DataRowState.Deleted)
                AddDestination(row);
        }

        void ListeningInRowHandler_DataChanged(object sender, EventArgs args)
        {
            DataRow row = ListeningInRowHandler.Row;
            if (row.RowState == DataRowState.Deleted)
            {
                m_context.ListeningIn = false;
                return;
            }
            m_context.ListeningIn = row.GetBool(SDIndices.Flags_ACTIVE);
            if (m_enableListeningInWhenCreated)
            {
                m_enableListeningInWhenCreated = false;
                if (!m_context.ListeningIn)
                    Dispatcher.BeginInvoke(new Action(delegate { EnableListeningIn(true); }));
            }
        }
    }
}
