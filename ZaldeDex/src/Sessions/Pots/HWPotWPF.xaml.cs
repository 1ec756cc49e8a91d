/*
 * Shows one hardware source of a session as a WPF pot and keeps it in step with three database
 * rows: the source row (volume, balance, mute, active), its volume-meter row (level) and its info
 * row. Each row sits in a DbRowHolder whose DataChanged handler copies values into the bound
 * BasicPotDataContext. Volume and level are converted from linear database values to a logarithmic
 * slider scale. Going the other way, the slider and toggle handlers write back into the source row
 * through SafeRowSet. They do nothing while TemplateChanging is set, so swapping between the
 * minimized and maximized templates does not write anything back.
 */
using System;
using Wrapper;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZaldeDex.Constants;
using System.Data;
using System.Resources;
using CommonUtils;
using System.Windows.Input;
using System.Drawing;
using Bitmap = System.Drawing.Bitmap;

namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Interaction logic for HWPotWPF.xaml
    /// </summary>
    public partial class HWPotWPF : SessionPotWPF
    {
        /// <summary>
        /// Both maxima are 4096 and set the top of the logarithmic scale used for the volume slider
        /// and the level meter; the conversions in both directions read these values.
        /// </summary>
        private BasicPotDataContext m_context = new BasicPotDataContext
        {
            VolumeMaximum = 4096,
            LevelMaximum = 4096
        };
        public DbRowHolder SourcesRowHandler { get; private set; }

        public DbRowHolder SourcesVolRowHandler { get; private set; }

        public DbRowHolder SourcesInfoRowHandler { get; private set; }

        public HWPotWPF()
        {
            InitializeComponent();
            this.DataContext = m_context;
            // Keys each holder by the same table hash constant that HandleDbChange compares row
            // tables against.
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
            SourcesRowHandler = new DbRowHolder();
            SourcesRowHandler.DataChanged += SourcesRowHandler_DataChanged;

            SourcesInfoRowHandler = new DbRowHolder();
            SourcesInfoRowHandler.DataChanged += SourcesInfoRowHandler_DataChanged;

            SourcesVolRowHandler = new DbRowHolder();
            SourcesVolRowHandler.DataChanged += SourcesVolRowHandler_DataChanged;
        }

        /// <summary>
        /// Returns true only when the row belongs to this pot: same session as Cfg, one of the
        /// three source tables, and the same source id. The session id is checked first, so rows
        /// from other sessions are rejected before the table name is hashed and compared.
        /// </summary>
        public override bool HandleDbChange(DataRow row)
        {
            int sessionId = GetSessionId(row);
            int tableHash = row.Table.TableName.GetHashCode();

            if (Cfg.sessionId != sessionId)
            {
                return false;
            }
            if (tableHash != NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_hash
                && tableHash != NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_VOL_hash
                && tableHash != NetSpkTable.ELLELIX_SEST_SESSIONS_SOURCES_INFO_hash)
            {
                return false;
            }

            return Cfg.sessionSourceId == GetSourceId(row);
        }

        /// <summary>
        /// Arguments are positional: the source row, then its volume row, then its info row.
        /// </summary>
        public override void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            SourcesRowHandler.SetData(drv);
            SourcesVolRowHandler.SetData(drvVol);
            SourcesInfoRowHandler.SetData(drvInfo);
        }

        void SourcesInfoRowHandler_DataChanged(object sender, EventArgs args)
        {

        }

        void SourcesRowHandler_DataChanged(object sender, EventArgs args)
        {
            DataRow row = SourcesRowHandler.Row;

            // A deleted source row removes the whole pot, and the field reads below are skipped
            // for it.
            if (row.RowState == DataRowState.Deleted)
            {
                RemovePotControl();
                return;
            }

            int volume = (int)row.GetDecimalAndInt(SSIndices.Volume);
            // Maps the linear stored volume onto the slider's logarithmic scale using the 64-step
            // curve, capped by VolumeMaximum (4096).
            m_context.Volume = AudioUtils.LinearToLogaritmic(volume, AudioUtils.N64, AudioUtils.lnDivider64, (int)m_context.VolumeMaximum);
            m_context.Balance = (double)row.GetDecimalAndInt(SSIndices.Balance);

            Boolean mute = row.GetBool(SSIndices.Flags_MUTED);
            m_context.Mute = mute;

            Boolean active = row.GetBool(SSIndices.Flags_ACTIVE);
            m_context.Activated = active;
        }

        void SourcesVolRowHandler_DataChanged(object sender, EventArgs args)
        {
            DataRow row = SourcesVolRowHandler.Row;
            // A deleted volume row leaves the last shown level in place; removal is driven only by
            // the source row.
            if (row.RowState == DataRowState.Deleted)
                return;

            int level = (int)row.GetDecimalAndInt(SSVIndices.Level);
            // The level meter uses the 8-step curve, where volume uses the 64-step curve, so the
            // two scales differ even though both maxima are 4096.
            m_context.Level = AudioUtils.LinearToLogaritmic(level, AudioUtils.N8, AudioUtils.lnDivider8, (int)m_context.LevelMaximum);
        }

        protected override void OnMinimized(object sender, bool minimized)
        {
            base.OnMinimized(sender, minimized);

            // The template is chosen by resource key, so both keys must exist in the control's
            // resources or FindResource throws.
            string templateName = minimized ? "HWPotMinimizedTemplate" : "HWPotMaximizedTemplate";
            ControlTemplate templ = (ControlTemplate)FindResource(templateName);
            this.Template = templ;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            this.Remove();
        }

        private void sVolume_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void sBalance_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetAutomaticSliderValue(sender as Slider);
        }

        private void btnMute_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_MUTED, true);
        }

        private void btnMute_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_MUTED, false);
        }

        private void sVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TemplateChanging)
                return;
            // Reads the bound context value rather than e.NewValue and converts it back to linear
            // with the same 64-step curve used when reading, so a value read from the database and
            // written back comes out on the same scale.
            var vol = AudioUtils.LogaritmicToLinear((int)m_context.Volume, AudioUtils.N64, (int)m_context.VolumeMaximum);
            SourcesRowHandler.SafeRowSet(SSIndices.Volume, vol);
        }

        private void sBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TemplateChanging)
                return;
            // Balance is truncated to an integer before it is stored, whereas reading converts the
            // stored value to double.
            SourcesRowHandler.SafeRowSet(SSIndices.Balance, (int)m_context.Balance);
        }

        private void btnActivated_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_ACTIVE, true);
        }

        private void btnActivated_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;
            SourcesRowHandler.SafeRowSet(SSIndices.Flags_ACTIVE, false);
        }

        private void btnSingle_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btnSingle_Unchecked(object sender, RoutedEventArgs e)
        {
        }


    }
}
