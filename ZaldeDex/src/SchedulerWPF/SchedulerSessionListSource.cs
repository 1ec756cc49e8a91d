/*
 * Supplies the scheduler's session list. On each data change it rebuilds a SchedulerSessionData
 * collection from the session rows, keeping only rows flagged as not free ride, and restores each
 * session's checked state from an XML configuration file. The configuration path is resolved at
 * construction and loaded by Init after the data view is registered. The configuration is written
 * back from the current session list when the view raises BeforeDispose. After each rebuild it
 * raises InitializeSelectedSession so listeners can read the new selection.
 */
namespace ZaldeDex.SchedulerWPF {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using ZaldeDex;
    using ZaldeDex.Configuration;
    using Wrapper;
    using Con = ZaldeDex.Constants.ELLELIX_SEST_SESSIONS;
    using Entity = ZaldeDex.Entities.ELLELIX_SEST_SESSIONS_Entity;
    using ZaldeDex.ConfigurationWPF;
    using CommonUtils;

    public class SchedulerSessionListSource: DbWpfCommonSource {
        public const string SessionsParameter = "Sessions";

        public event EventHandler SelectedSessionChanged;
        public event EventHandler InitializeSelectedSession;   

        SchedulerSessionData m_data = new SchedulerSessionData();
        string m_configurationPath = string.Empty;
        ZaldeDex.Scheduler.SessionListCfg m_cfg = new ZaldeDex.Scheduler.SessionListCfg();

        public SchedulerSessionListSource(DbWpfView view): base(view) {
            // Ties saving of the configuration to the view's BeforeDispose notification.
            view.BeforeDispose += new WrapperVoidDel(view_BeforeDispose);
            InitializeConfiguration();
        }

        void view_BeforeDispose() {
            SaveConfiguration();
        }

        private void InitializeConfiguration() {
            try {
                // If the lookup throws, the path stays empty.
                m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath(@"SchedSessionList.xml");
            } catch (Exception) {
                //Все ок если отсутствует файл
            }
        }

        public void Init(int sessionsPar) {
            base.Init();

            // Registers the sessions data view under the Sessions name with the id and name
            // columns; DbDataChanged reads it back by that name.
            AddDataView(sessionsPar, SessionsParameter, true,
                new DbAssignColumn(Con.SessionId.ColumnName, Con.SessionId.ColumnType),
                new DbAssignColumn(Con.pName.ColumnName, Con.pName.ColumnType)
                );

            // Runs only after the view is registered. m_cfg is passed by reference, so
            // deserialization may replace the default instance.
            LoadConfiguration();
        }

        private void LoadConfiguration() {
            Serializer.Deserialize(this.m_configurationPath, ref m_cfg);
            m_cfg.Deserialize();
        }

        private void SaveConfiguration() {
            // The stored list is rebuilt only from sessions currently in m_data, so entries for
            // sessions no longer listed are dropped on save.
            m_cfg.SessionList.Clear();
            foreach (SchedulerSessionItemData tmpSession in m_data.Sessions) {
                ZaldeDex.Scheduler.SessionListCfg.Item tmpCfg = 
                    new ZaldeDex.Scheduler.SessionListCfg.Item((int)(tmpSession.SessionId), tmpSession.IsSelected);

                m_cfg.SessionList.Add(tmpCfg);
            }
            Serializer.Serialize(m_cfg.GetType(), this.m_configurationPath, m_cfg);
        }


        public override void DbDataChanged(SetDataEvent e) {
            List<Entity> sessionEntities = Entity.GetAll(GetDataView(SessionsParameter));
            m_data.Sessions.Clear();

            foreach (Entity entity in sessionEntities) {
                string name = ZaldeDex.Common.Utils.GetValueFromDBObject<string>(entity.pName, CommonUtils.National.GetText("COMMON_UNTITLED"));
                bool isChecked = m_cfg.IsChecked((int)(entity.SessionId), entity.IsNotFreeRide);
                // Only not-free-ride sessions are listed; others are skipped after the lookup.
                if (entity.IsNotFreeRide) {
                    SchedulerSessionItemData sessionData = new SchedulerSessionItemData(entity.SessionId) { Name = name, IsSelected = isChecked };
                    m_data.Sessions.Add(sessionData);
                }
            }
            // Raised once per rebuild, after the list is complete.
            OnInitializeSelectedSessions();
        }


        protected override void Exit() {
        }

        protected void OnInitializeSelectedSessions() {
            if (InitializeSelectedSession != null) {
                this.InitializeSelectedSession(this, EventArgs.Empty);
            }
        }

        protected void OnSelectedSessionChanged() {
            if (SelectedSessionChanged != null) {
                this.SelectedSessionChanged(this, EventArgs.Empty);
            }
        }

        public SchedulerSessionData ControlDataContext {
            get {
                return m_data;
            }
            // Replacing the data also rebinds the view's DataContext to the new instance.
            set {
                m_data = value;
                ((FrameworkElement)this.m_View).DataContext = m_data;
            }
        }

        public SchedulerSessionData Sessions {
            get {
                return m_data;
            }
        }




    }
}
