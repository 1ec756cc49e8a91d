// Stand-in for the EQATEC usage-analytics monitor (the library cannot be had here). It keeps the
// feature counts in memory and writes each use to the local trace output; nothing leaves this
// machine.
using System.Collections.Generic;
using System.Diagnostics;

namespace EQATEC.Analytics.Monitor
{
    public interface IAnalyticsMonitor
    {
        void TrackFeature(string featureName);
    }

    public class AnalyticsMonitor : IAnalyticsMonitor
    {
        private readonly Dictionary<string, int> m_Features = new Dictionary<string, int>();

        public void TrackFeature(string featureName)
        {
            int count;
            lock (m_Features)
            {
                m_Features.TryGetValue(featureName, out count);
                m_Features[featureName] = ++count;
            }
            Trace.WriteLine(string.Format("Feature used: {0} ({1}x)", featureName, count));
        }
    }
}
