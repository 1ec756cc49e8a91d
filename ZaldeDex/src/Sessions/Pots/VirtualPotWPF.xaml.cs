/*
 * Shows one source of a session as a small WPF control. Three database rows (source, source
 * volume, source info) sit in DbRowHolder instances. Their DataChanged handlers copy volume,
 * balance, mute, active state and level into a BasicPotDataContext, which the XAML binds to. User
 * edits go the other way: slider and toggle handlers read the context and write back through
 * SafeRowSet on the source row. HandleDbChange decides which incoming rows belong to this control.
 */
using System.Data;
using Wrapper;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DatabaseModel.DataBaseFullModel;
using ZaldeDex.Constants;
using ZaldeDex.Database;
using ZaldeDex.Database.Entities;

namespace ZaldeDex.Sessions.Pots
{
    public partial class VirtualPotWPF : SessionPotWPF
    {
        /// <summary>
        /// Both maxima are passed to the linear/logarithmic converters as the top of the display
        /// range.
        /// </summary>
        private readonly BasicPotDataContext m_context = new BasicPotDataContext()
                                                             {
                                                                 LevelMaximum = 4096,
                                                                 VolumeMaximum = 4096
                                                             };

        public VirtualPotWPF()
        {
            InitializeComponent();
            DataContext = m_context;

            // Each holder is stored under the hash of its table name, the same key HandleDbChange
            // compares against. The properties are read at this point, so InitializeHolders must
            // already have set them.
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash] = SourcesRowHandler;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash] = SourcesVolRowHandler;
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash] = SourcesInfoRowHandler;
        }

        public override void Init()
        {
            base.Init();
            m_context.Title = Cfg.sourceName;
        }

        protected override void InitializeHolders()
        {
            // The source and volume handlers push row values into m_context. The info handler does
            // nothing.
            SourcesRowHandler = new DbRowHolder();
            SourcesRowHandler.DataChanged += SourcesRowHandler_DataChanged;

            SourcesInfoRowHandler = new DbRowHolder();
            SourcesInfoRowHandler.DataChanged += SourcesInfoRowHandler_DataChanged;

            SourcesVolRowHandler = new DbRowHolder();
            SourcesVolRowHandler.DataChanged += SourcesVolRowHandler_DataChanged;
        }

        public override bool HandleDbChange(DataRow row)
        {
            // A row is claimed only when all three match: its session id equals Cfg.sessionId, its
            // table is one of the three source tables, and its source id equals
            // Cfg.sessionSourceId. For example, a source-volume row from another session returns
            // false.
            int volumeSessionId = GetSessionId(row);
            int stableId = row.Table.TableName.GetHashCode();
            if (Cfg.sessionId == volumeSessionId)
            {
                if (stableId == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash ||
                    stableId == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash ||
                    stableId == NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash)
                {
                    return Cfg.sessionSourceId == GetSourceId(row);
                }
            }
            return false;
        }

        public override void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            SourcesRowHandler.SetData(drv);
            SourcesVolRowHandler.SetData(drvVol);
            SourcesInfoRowHandler.SetData(drvInfo);
        }

        protected override void OnMinimized(object sender, bool minimized)
        {
            base.OnMinimized(sender, minimized);

            // Replaces the whole control template with the minimized or maximized layout.
            // FindResource throws if the key can't be found in the reachable resources.
            string resourceName = minimized ?
                "VirtualPotMinimizedTemplate" :
                "VirtualPotMaximizedTemplate";

            var newTemplate = (ControlTemplate)FindResource(resourceName);
            this.Template = newTemplate;
        }

        void SourcesInfoRowHandler_DataChanged(object sender, System.EventArgs args)
        {
        }

        void SourcesRowHandler_DataChanged(object sender, System.EventArgs args)
        {
            DataRow row = SourcesRowHandler.Row;
            // Fields of a deleted DataRow can't be read, so a deleted source row removes this
            // control and stops here.
            if (row.RowState == DataRowState.Deleted)
            {
                RemovePotControl();
                return;
            }

            // Volume is stored linearly but shown logarithmically. The stored value is mapped with
            // N64 and lnDivider64 onto a display value capped by VolumeMaximum (4096). Balance and
            // both flags are copied unchanged.
            int volume = row.GetDecimalAndInt(SSIndices.Volume);
            m_context.Volume = CommonUtils.AudioUtils.LinearToLogaritmic(volume,
                CommonUtils.AudioUtils.N64,
                CommonUtils.AudioUtils.lnDivider64,
                m_context.VolumeMaximum);
            m_context.Balance = row.GetDecimalAndInt(SSIndices.Balance);
            m_context.Mute = row.GetBool(SSIndices.Flags_MUTED);
            m_context.Activated = row.GetBool(SSIndices.Flags_ACTIVE);         
        }

        void SourcesVolRowHandler_DataChanged(object sender, System.EventArgs args)
        {
            DataRow row = SourcesVolRowHandler.Row;
            // Unlike a deleted source row, a deleted volume row leaves the control in place, and
            // the level keeps its last value.
            if (row.RowState == DataRowState.Deleted)
            {
                return;
            }

            // Level is converted with N8 and lnDivider8 where volume uses N64 and lnDivider64, and
            // it is scaled to LevelMaximum.
            int level = row.GetDecimalAndInt(SSVIndices.Level);
            m_context.Level = CommonUtils.AudioUtils.LinearToLogaritmic(level,
                CommonUtils.AudioUtils.N8,
                CommonUtils.AudioUtils.lnDivider8,
                m_context.LevelMaximum);
        }

        public DbRowHolder SourcesRowHandler
        {
            get;
            private set;
        }

        public DbRowHolder SourcesVolRowHandler
        {
            get;
            private set;
        }

        public DbRowHolder SourcesInfoRowHandler
        {
            get;
            private set;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        /// <summary>
        /// Both double-click handlers pass the slider to SetAutomaticSliderValue. A sender that is
        /// not a Slider arrives there as null.
        /// </summary>
        private void sBalance_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void sVolume_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void sBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Balance is written to the row without conversion, truncated to int.
            SourcesRowHandler.SafeRowSet(SSIndices.Balance, (int)m_context.Balance);
        }

        private void btnMute_Checked(object sender, RoutedEventArgs e)
        {
            // While TemplateChanging is set, the toggles and the volume slider write nothing, so
            // state changes raised during a template change don't reach the row.
            if (TemplateChanging)
            {
                return;
            }
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_MUTED, true);
        }

        private void sVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TemplateChanging)
            {
                return;
            }
            // This is the inverse of the read path: the display volume is mapped back to the
            // linear stored value with N64 and VolumeMaximum before it is written.
            int logVol = CommonUtils.AudioUtils.LogaritmicToLinear((int)m_context.Volume, CommonUtils.AudioUtils.N64, m_context.VolumeMaximum);
            SourcesRowHandler.SafeRowSet(SSIndices.Volume, logVol);
        }

        private void btnMute_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
            {
                return;
            }
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_MUTED, false);
        }

        private void btnActivated_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
            {
                return;
            }
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_ACTIVE, true);
        }

        private void btnActivated_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
            {
                return;
            }
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_ACTIVE, false);
        }

        /// <summary>
        /// Checking or unchecking the single button changes no row value.
        /// </summary>
        private void btnSingle_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void btnSingle_Unchecked(object sender, RoutedEventArgs e)
        {

        }
    }
}
