using CommonUtils;
using Wrapper.TracePrint;

namespace Wrapper
{
    public static partial class WrapperMain
    {
        /// <summary>Owner of the trace records; told of every mode change.</summary>
        public static TraceMain TraceMain;

        /// <summary>
        /// Starts the wrapper: settings storage, the components (database, CTI, audio, trace), the
        /// event loop; the mode becomes Uninitialized (login), or WrapperDisabled without components.
        /// </summary>
        public static void Init(AppStorage appStorage, WrapperComponent components, TraceMain traceMain, string startParam)
        {
            TraceMain = (components & WrapperComponent.Trace) != 0 ? traceMain : null;
            InitCore(appStorage, components);
            // A trace file given at start is opened for offline analysis.
            if (TraceMain != null && !string.IsNullOrEmpty(startParam) && System.IO.File.Exists(startParam))
            {
                TraceMain.LoadTraceFile(startParam);
                SetMode(DbMode.OfflineTrace);
            }
        }

        /// <summary>True when TraceMain holds records (loaded from a file or received).</summary>
        private static bool HasTraceRecords
        {
            get { return TraceMain != null && TraceMain.Records.Count > 0; }
        }

        /// <summary>
        /// Called by TraceMain when records were loaded: the trace tab is shown once there are records
        /// (it is hidden again only by a mode change).
        /// </summary>
        internal static void TraceRecordsChanged()
        {
            InfoEvent(WrapperInfoEvent.TabsToShow, TabsToShow(m_Mode));
        }

        static partial void OnModeChanged(DbMode mode)
        {
            if (TraceMain != null)
                TraceMain.ModeChanged(mode);
        }
    }
}
