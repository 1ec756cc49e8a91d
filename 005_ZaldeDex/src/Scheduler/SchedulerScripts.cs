using System.IO;
using Wrapper;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Registers the scheduler's script functions (Scripts/Scheduler.xml, embedded) with the
    /// script executor: CreateScheduler, CopyScheduler, DeleteScheduler, CreateSchedulerAction,
    /// DeleteSchedulerAction, ComputePlaylistDuration, ComputeGenViewDuration.
    /// </summary>
    public static class SchedulerScripts
    {
        const string Resource = "ZaldeDex.Scheduler.Scripts.Scheduler.xml";
        static int s_LoadId = -1;

        /// <summary>
        /// Adds the scripts once; call at start, before a scheduler screen opens.
        /// </summary>
        public static void Register()
        {
            if (s_LoadId >= 0)
                return;
            using (Stream stream = typeof(SchedulerScripts).Assembly.GetManifestResourceStream(Resource))
            using (StreamReader reader = new StreamReader(stream))
            {
                s_LoadId = DbXmlExecutor.AddResource("Scheduler.xml", reader.ReadToEnd());
            }
        }
    }
}
