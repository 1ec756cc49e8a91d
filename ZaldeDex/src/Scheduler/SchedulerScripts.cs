using System.IO;
using Wrapper;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Registers the script functions of the schedulers (Scripts/Scheduler.xml, embedded) with the
    /// script executor: CreateScheduler, CopyScheduler, DeleteScheduler, CreateSchedulerAction,
    /// DeleteSchedulerAction, ComputePlaylistDuration, ComputeGenViewDuration and the WPF
    /// scheduler's CreateScheduler2, CopyScheduler2, DeleteScheduler2; and those of the offline
    /// actions (Offline/Scripts/Offline.xml): InsertOfflineAction, DeleteOfflineActionsArray,
    /// InsertOfflineActionSpeaker, RemoveOfflineActionSpeaker.
    /// </summary>
    public static class SchedulerScripts
    {
        static readonly string[] Resources = { "Scheduler.xml", "ZaldeDex.Scheduler.Scripts.Scheduler.xml",
            "Offline.xml", "ZaldeDex.Offline.Scripts.Offline.xml" };
        static bool s_Registered;

        /// <summary>
        /// Adds the scripts once; call at start, before a scheduler screen opens.
        /// </summary>
        public static void Register()
        {
            if (s_Registered)
                return;
            s_Registered = true;
            for (int i = 0; i < Resources.Length; i += 2)
            {
                using (Stream stream = typeof(SchedulerScripts).Assembly.GetManifestResourceStream(Resources[i + 1]))
                using (StreamReader reader = new StreamReader(stream))
                {
                    DbXmlExecutor.AddResource(Resources[i], reader.ReadToEnd());
                }
            }
        }
    }
}
