/*
 * Code-behind for a view that shows and edits one zone's name, mute flag and volume. Init
 * registers a group query filtered by a SelectedZoneId parameter that a parent view provides. It
 * hands that query to a ZonePropertiesControlSource, which fills the same
 * ZonePropertiesDataContext the view uses as its DataContext. Mute and volume changes go back
 * through named DbXmlExecutor commands carrying the selected zone id. Slider moves are ignored
 * while the user drags or while the source applies database values, so a drag sends one command,
 * at its end.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

using NetSpkUtils;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using ZaldeDex.Common;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Interaction logic for ZonePropertiesControl.xaml
    /// </summary>
    public partial class ZonePropertiesControl : Wrapper.DbWpfView
    {
        //-------------------------------------------------------------
        // Override Wrapper.DbWpfView - setup data sources and binding
        //-------------------------------------------------------------

        private const string SelectedZoneIdParameter = "SelectedZoneId";

        public ZonePropertiesControl()
            : base()
        {
            InitializeComponent();
            
            // The same context instance is later given to the source in Init, so database values
            // and bindings share one object.
            this.DataContext = m_context;
        }


        public override void Init()
        {
            base.Init();

            // The query compares GroupId against the parent-provided parameter. The returned
            // number is passed to the source, which registers its data view under it.
            int groups = base.AddNeededPar(ELLELIX_SRVT_GROUPS.TableName, ELLELIX_SRVT_GROUPS.CreatePar(SelectedZoneIdParameter), "", ELLELIX_SRVT_GROUPS.GroupId.ColumnName + "=" + ELLELIX_SRVT_GROUPS.CreatePar(SelectedZoneIdParameter), "");

            m_source = new ZonePropertiesControlSource(this);
            // The context must be given before the source's Init and before data arrives, because
            // the source writes into it on every database change.
            m_source.DataContext = m_context;
            m_source.Init(groups);
            base.AddSource(m_source);
        }

        private ZonePropertiesControlSource m_source;
        /// <summary>
        /// True between DragStarted and DragCompleted, which suppresses volume commands from
        /// ValueChanged.
        /// </summary>
        private bool m_dragging;
        private ZonePropertiesDataContext m_context = new ZonePropertiesDataContext();
        
        //-------------------------------------------------
        // Command bindings
        //-------------------------------------------------
        private void cbMute_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cbMute_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Sends the context's Muted value as it stands when the command runs, together with
            // the selected zone id.
            Wrapper.DbXmlExecutor.Execute("MuteZone", null, SelectedZoneId, m_context.Muted);
        }

        private void cbVolume_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cbVolume_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetZonesVolume();
        }


        //-------------------------------------------------
        // Event handlers
        //-------------------------------------------------

        private void VolumeSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_dragging = true;
        }

        private void VolumeSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The flag is cleared before sending, so the final slider position goes out once after
            // the drag.
            m_dragging = false;
            SetZonesVolume();
        }

        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Ignores changes raised before the view has loaded.
            if (!this.IsLoaded)
                return;

            // Database values copied into the context move the slider. This guard keeps those
            // moves from being sent back as a volume command.
            if (m_source.IsChangingFromDb)
                return;

            if (m_dragging)
                return; //dont change level while slider is moved by user (DragCompleted will take care)

            SetZonesVolume();
        }
        

        private void SetZonesVolume()
        {
            // The slider works in percent. The backend command takes the absolute volume. The slider's own
            // value: ValueChanged is raised before the binding passes it to the context.
            decimal actualVolume = VolumeConverter.PercentageToAbsolute((decimal)VolumeSlider.Value);
            Wrapper.DbXmlExecutor.Execute("SetZonesVolume", null, SelectedZoneId, actualVolume);
        }

        /// <summary>
        /// Reads the parameter from the parent on each use. The cast expects the parent to provide
        /// a decimal.
        /// </summary>
        private decimal SelectedZoneId
        {
            get { return (decimal)GetProvidedParFromParent(SelectedZoneIdParameter); }
        }
    }
}
