/*
 * Shows one check box for each scheduler session and each site coming from two query parameters,
 * and keeps which ones are checked in an XML config file. Init loads the saved config, registers
 * the two parameters and hands them, the shared SessionList and the config to
 * DbAssignSchedulerSessionList. Its SetData rebuilds the boxes whenever data arrives and stores
 * them in the SessionList by id. Toggling any box raises SessionList.SelectionChanged, and on
 * Disposed the checked state of every stored id is written back to the file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using Utils = ZaldeDex.Common.Utils;
using ZaldeDex.Common;
using Wrapper;
using CommonAppAPI;

using System.Xml.Serialization;
using System.Drawing;
using System.Data;

namespace ZaldeDex.Scheduler
{
    public partial class SchedulerSessionList : NetSpkBasicView
    {
        private string m_configurationPath = string.Empty;
        /// <summary>
        /// The same instance is passed to the assign object, so SetData reads the check states
        /// loaded in Init.
        /// </summary>
        private SessionListCfg m_cfg = new SessionListCfg();

        public SchedulerSessionList()
            : base()
        {
            InitializeComponent();
            m_sessionList = new SessionList();

            try
            {
                m_configurationPath = AdminMain.m_ConfigStorage.GetConfigFilePath("SchedSessionList.xml");
            }
            catch
            {

            }
        }

        public override void Init()
        {
            base.Init();
            // Must run before the assign object is created below: Deserialize gets m_cfg by ref
            // and may replace it, and the assign keeps whatever reference exists at that point.
            LoadConfiguration();
            BeforeDispose += SchedulerSessionList_BeforeDispose;
            this.Disposed += SchedulerSessionList_Disposed;

            // The returned indexes identify the two parameters inside the assign object; sessions
            // come first, sites second.
            int sessionParIndex = AddNeededPar("ELLELIX_SEST_SESSIONS", "", "");
            int sitesParIndex = AddNeededPar("ELLELIX_AXIS_SITES", "", "");

            DbAssignSchedulerSessionList assigns = new DbAssignSchedulerSessionList(this, this.Controls, m_sessionList, sessionParIndex, sitesParIndex, m_cfg);
            AddAssign(assigns);

        }

        void SchedulerSessionList_Disposed(object sender, EventArgs e)
        {
            SaveConfiguration();
        }

        private void LoadConfiguration()
        {
           // The ref argument lets the loaded object replace m_cfg; the config's own Deserialize
           // step runs afterwards on that object.
           Serializer.Deserialize<SessionListCfg>(m_configurationPath, ref m_cfg);
           m_cfg.Deserialize();
        }

        private void SaveConfiguration()
        {
            // Clearing first means the file holds exactly the ids of the last load, each with its
            // current state; ids no longer listed are dropped.
            m_cfg.SessionList.Clear();
            foreach (int keyValue in m_sessionList.SessionCheckBoxes.Keys)
                m_cfg.SessionList.Add( new SessionListCfg.Item(keyValue,m_sessionList.IsSessionSelected(keyValue)));

            Serializer.Serialize(m_cfg.GetType(), m_configurationPath, m_cfg);
        }

        void SchedulerSessionList_BeforeDispose()
        {

        }
    }
    
    /// <summary>
    /// A Sessionok helyének beállítását végző osztály.
    /// </summary>
    public class DbAssignSchedulerSessionList : DbAssignCommon
    {
        private int m_sessionsPar;
        private int m_sitesPar;
        private Control.ControlCollection m_controlCollection;
        private SessionList m_sessionList;
        private SessionListCfg m_cfg;

        public DbAssignSchedulerSessionList(DbBasicView view, Control.ControlCollection controlCollection, SessionList sessionList, int sessionsPar, int sitesPar, SessionListCfg cfg)
            : base(view)
        {
            m_controlCollection = controlCollection;
            m_sessionList = sessionList;
            m_cfg = cfg;

            // AddPar returns the index that SetData later passes to GetPar.
            m_sessionsPar = AddPar(sessionsPar, true, new DbAssignColumn[] 
                {
                   new DbAssignColumn("SessionId", typeof(decimal)), 
                   new DbAssignColumn("pName", typeof(string))
                });

            m_sitesPar = AddPar(sitesPar, true, new DbAssignColumn[]
                {
                   new DbAssignColumn("Name", typeof(string))
                });

        }
        
        public override void SetData(SetDataEvent e)
        {
            // Each data set rebuilds everything: old boxes leave the panel and the id map, so Add
            // below does not collide with keys from the previous load, though an id repeated
            // within one result makes Add throw.
            m_controlCollection.Clear();

            m_sessionList.Clear();
            DataView dw = GetPar(m_sessionsPar);
            // Every box, shown or not, advances h by its height, so the next box is placed below
            // the slot of a hidden one.
            int h = 0;
            foreach (object o in dw)
            {
                DataRow row = ((DataRowView)o).Row;
                decimal sessionId = (decimal)row["SessionId"];
                string sessionName = Utils.GetValueFromDBObject<string>(row["pName"], CommonUtils.National.GetText("COMMON_UNTITLED"));

                // A row with FreeRideId above -1, such as 3, is a free-ride session: its box is
                // kept in the map but not shown, and IsChecked gets false as its second argument;
                // a row with -1 is shown and gets true.
                bool freeRideSession = (decimal)row["FreeRideId"] > -1;
                bool checkStatus = m_cfg.IsChecked((int)sessionId,!freeRideSession) ;

                CheckBox checkbox = new CheckBox();
                checkbox.Text = sessionName;
                checkbox.Tag = sessionId;
                checkbox.Checked = checkStatus;
                checkbox.Location = new Point(0, h);
                checkbox.AutoEllipsis = true;
                checkbox.AutoSize = true;
                checkbox.CheckedChanged += new EventHandler(checkbox_CheckedChanged);
                
                h += checkbox.Size.Height;
                if (!freeRideSession)
                    m_controlCollection.Add(checkbox);
                
                m_sessionList.Add((int)sessionId, checkbox);
            }

            foreach (object o in GetPar(m_sitesPar))
            {
                DataRow row = ((DataRowView)o).Row;
                // Site ids share the map and config with session ids, so they are offset by
                // 1000000: site Id 5 becomes key 1000005.
                decimal sessionId = 1000000 + (decimal)row["Id"]; //hogy ne akadjanak össze az azonosítók
                string sessionName = Utils.GetValueFromDBObject<string>(row["Name"], CommonUtils.National.GetText("COMMON_UNTITLED"));

                // Sites always pass true, like regular sessions.
                bool checkStatus = m_cfg.IsChecked((int)sessionId, true);



                CheckBox checkbox = new CheckBox();
                checkbox.Text = sessionName;
                checkbox.Tag = sessionId;
                checkbox.Checked = checkStatus;
                checkbox.Location = new Point(0, h);
                checkbox.AutoEllipsis = true;
                checkbox.AutoSize = true;
                checkbox.CheckedChanged += new EventHandler(checkbox_CheckedChanged);

                h += checkbox.Size.Height;
                m_controlCollection.Add(checkbox);

                m_sessionList.Add((int)sessionId, checkbox);
            }
        }

        private void checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // Any toggle raises a single SelectionChanged without saying which box changed.
            m_sessionList.Changed();
        }

    }

    /// <summary>
    /// Maps each session or site id to its check box; the view, the assign object and outside
    /// callers through the SessionList property all share one instance.
    /// </summary>
    public class SessionList
    {
        public delegate void SelectionChangedDelegate();
        public event SelectionChangedDelegate SelectionChanged;


        private Dictionary<int, CheckBox> sessionCheckBoxes;
        public Dictionary<int, CheckBox> SessionCheckBoxes
        {
            get { return sessionCheckBoxes; }
        }


        public SessionList()
        {
            sessionCheckBoxes = new Dictionary<int, CheckBox>();
        }

        public void Clear()
        {
            sessionCheckBoxes.Clear();
        }

        public void Add(int sessionId, CheckBox box)
        {
            sessionCheckBoxes.Add(sessionId, box);
        }

        public bool IsSessionSelected(int sessionId)
        {
            CheckBox box;
            // An id with no box counts as selected: with no key 42, IsSessionSelected(42) returns
            // true.
            if (!sessionCheckBoxes.TryGetValue(sessionId, out box))
                return true;
            return box.Checked;
        }

        /// <summary>
        /// Returns the dictionary's live key collection, so later Clear and Add calls show through
        /// it.
        /// </summary>
        public Dictionary<int, CheckBox>.KeyCollection AllSessionIds()
        {
            return sessionCheckBoxes.Keys;
        }

        public void Changed()
        {
            // The null check covers the case where nothing has subscribed yet.
            if (SelectionChanged != null)
                SelectionChanged();
        }
    }
}
