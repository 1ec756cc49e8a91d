using EQATEC.Analytics.Monitor;

namespace ZaldeDex.Statistic
{
    /// <summary>
    /// The one usage-statistics monitor of the control panel; views report each feature the user
    /// opens through Monitor.TrackFeature (keys in ZaldeDex.Features).
    /// </summary>
    public class StatisticsManager
    {
        private static readonly StatisticsManager s_Instance = new StatisticsManager();
        private readonly IAnalyticsMonitor m_Monitor = new AnalyticsMonitor();

        private StatisticsManager()
        {
        }

        public static StatisticsManager Instance
        {
            get { return s_Instance; }
        }

        public IAnalyticsMonitor Monitor
        {
            get { return m_Monitor; }
        }
    }
}
