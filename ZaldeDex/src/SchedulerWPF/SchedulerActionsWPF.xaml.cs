/*
 * A WPF view for scheduler actions that registers the database tables it needs and passes their
 * parameter indices to a SchedulerActionsSource. It also forwards session selection to that
 * source. Only Init creates m_source. Selections that arrive earlier through
 * InitializeSelectedSessions are kept in m_selectedSessions and handed over once the source
 * exists. Init copies SessionsData into the source at that moment, so a value assigned after Init
 * does not reach it.
 */
using System.Windows;
using System.Windows.Controls;
using Wrapper;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using System;
using System.Data;
using System.Collections.Generic;
using ZaldeDex.Common;
using System.Linq;

namespace ZaldeDex.SchedulerWPF
{  
    public partial class SchedulerActionsWPF : DbWpfView
    {
        public SchedulerSessionData SessionsData 
        {   get;
            set;
        }

        /// <summary>
        /// Null until Init runs; InitializeSelectedSessions checks this to decide whether to buffer
        /// the sessions or forward them.
        /// </summary>
        private SchedulerActionsSource m_source;
        /// <summary>
        /// Starts as an empty list and holds sessions reported before Init; Init hands this list to
        /// the source.
        /// </summary>
        List<SchedulerSessionItemData> m_selectedSessions = new List<SchedulerSessionItemData>();

        public SchedulerActionsWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Each AddNeededPar call registers one table and returns an int index, and the indices
            // go to m_source.Init in the order it expects them. The sequences table is also given
            // BasicTable.CreatePar("SequenceId") as an extra argument.
            int sequencesPar = AddNeededPar(ELLELIX_SRVT_SEQUENCES.TableName, BasicTable.CreatePar("SequenceId"));

            int sequencesActionsPar = AddNeededPar(ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName);

            int seatSessionsPar = AddNeededPar(ELLELIX_SEST_SESSIONS.TableName);
            int seatSessionsSourcesPar = AddNeededPar(ELLELIX_SEST_SESSIONS_SOURCES.TableName);

            int seatPlayListsPar = AddNeededPar(ELLELIX_SEST_PLAY_LISTS.TableName);
            int seatPlayListFilesPar = AddNeededPar(ELLELIX_SEST_PLAY_LISTS_FILES.TableName);

            // Gen views are limited to the GenViewId, pName and GenTag_Type columns, filtered to
            // five tag values and ordered by GenTag_Type. Placeholder {0} is repeated so every OR
            // alternative tests the same column. An example is "<GenTag_Type column>='ARTIST' OR
            // <GenTag_Type column>='ALBUM' ...".
            int seatGenViewsPar = AddNeededPar(ELLELIX_SEST_GEN_VIEWS.TableName,
                        "", //not used
                        BasicTable.Join(ELLELIX_SEST_GEN_VIEWS.GenViewId.ColumnName, ELLELIX_SEST_GEN_VIEWS.pName.ColumnName, ELLELIX_SEST_GEN_VIEWS.GenTag_Type.ColumnName),
                        String.Format("{0}='{1}' OR {0}='{2}' OR {0}='{3}' OR {0}='{4}' OR {0}='{5}'",
                            ELLELIX_SEST_GEN_VIEWS.GenTag_Type.ColumnName,
                            "ARTIST",
                            "ALBUM",
                            "GENRE",
                            "MANUAL",
                            "DIR"),
                        BasicTable.OrderBy(ELLELIX_SEST_GEN_VIEWS.GenTag_Type.ColumnName)
                    );

            int seatGenViewFilesPar = AddNeededPar(ELLELIX_SEST_GEN_VIEW_FILES.TableName);

            // Hardware sources are filtered on Flags_RECORD. Formatting the bool true writes the
            // text True, so the filter reads "<Flags_RECORD column>=True".
            int seatHwSourcesPar = AddNeededPar(ELLELIX_SEST_HW_SOURCES.TableName,
                string.Empty,
                string.Empty,
                string.Format("{0}={1}", ELLELIX_SEST_HW_SOURCES.Flags_RECORD.ColumnName, true),                
                string.Empty);

            int virtualInputPar = AddNeededPar(ELLELIX_SRVT_VIRTUAL_INPUTS.TableName);

            int usersPar = AddNeededPar(ELLELIX_SRVT_USERS.TableName);

            int seatPortsPar = AddNeededPar(ELLELIX_SRVT_PORTS.TableName);

            int netRadioPar = AddNeededPar(NET_MEDIA_RADIO.TableName);

            // The order here matters: the source is built, receives SessionsData, is initialized
            // with all thirteen indices, then receives the buffered selection, and only then is
            // added to the view.
            m_source = new SchedulerActionsSource(this);
            m_source.SessionsData = SessionsData;
            m_source.Init(schedulerActionsTabViewControl, sequencesPar, sequencesActionsPar, seatSessionsPar, 
                          seatSessionsSourcesPar, seatPlayListsPar, seatPlayListFilesPar,seatGenViewsPar,
                          seatGenViewFilesPar,seatHwSourcesPar,virtualInputPar,usersPar,seatPortsPar,netRadioPar);
            m_source.InitializeSelectedSessions(m_selectedSessions);
            base.AddSource(m_source);
        }

        #region Public methods


        /// <summary>
        /// Before Init the sessions list is only stored for later. After Init it goes straight to
        /// the source.
        /// </summary>
        public void InitializeSelectedSessions(SelectedSessionChangedEventArgs args)
        {
            if (m_source == null)
            {
                m_selectedSessions = args.Sessions;
            }
            else
            {
                m_source.InitializeSelectedSessions(args.Sessions);                
            }

        }
        /// <summary>
        /// Assumes Init has already run, because m_source is null before that.
        /// </summary>
        public void UpdateSelectedSessions(SelectedSessionChangedEventArgs args)
        {
            m_source.UpdateSelectedSession(args.Sessions);
        }
        #endregion
    }
}
