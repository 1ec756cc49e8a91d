/*
 * Static wrappers that run named DbXmlExecutor commands for schedulers, scheduler actions and
 * duration computations, passing their arguments positionally. Each wrapper except
 * CreateSchedulerAction forwards the caller's completion callback; CreateSchedulerAction passes
 * null.
 */
using System;
using Wrapper;
using ZaldeDex.Sessions;
using ZaldeDex.Common;

namespace ZaldeDex.Scheduler
{
    public class Scheduler
    {
        public static readonly decimal SITE_ID_BASE = 1000000M;

        public static void CreateSchedulerAction(decimal schedulerId, decimal delta, SessionCmd cmd, decimal cmdPar1, decimal cmdPar2, decimal cmdPar3, decimal cmdPar4, bool autoCreateSchedActivation)
        {
            // The check relies on the declaration order of SessionCmd. For SetFile and every later
            // command, a -1 in par3 or par4 is sent as 0; for example, par3 = -1 becomes 0, while
            // par3 = 5 is sent unchanged.
            if (cmd >= SessionCmd.SetFile)
            {
                cmdPar3 = cmdPar3 == -1 ? 0 : cmdPar3;
                cmdPar4 = cmdPar4 == -1 ? 0 : cmdPar4;
            }            

           DbXmlExecutor.Execute("CreateSchedulerAction", null, 
               schedulerId,
               delta, 
               cmd.ToString(),
               cmdPar1, 
               cmdPar2,
               cmdPar3,
               cmdPar4,
               autoCreateSchedActivation);
        }

        public static void CreateScheduler(string newSchedulerName, DateTime now, DbXmlTaskDone taskDone)
        {
            // A new scheduler starts as a ONCE schedule at the given time. Year through minute are
            // passed as decimals, and seconds are dropped.
            DbXmlExecutor.Execute("CreateScheduler", taskDone, newSchedulerName, SchedHow.ONCE.ToString(), (decimal)now.Year, (decimal)now.Month, (decimal)now.Day, (decimal)now.Hour, (decimal)now.Minute);
        }

        public static void CopyScheduler(string newSchedulerName, DbXmlTaskDone taskDone, decimal schedulerId)
        {
            DbXmlExecutor.Execute("CopyScheduler", taskDone, newSchedulerName, schedulerId);
        }

        public static void ComputePlaylistDuration(decimal playlistId, DbXmlTaskDone del)
        {
            // Sets the static executor flag before this one command runs; nothing here resets it
            // afterwards.
            DbXmlExecutor.m_NoControlsHide = true;
            DbXmlExecutor.Execute("ComputePlaylistDuration", del, playlistId);
        }

        public static void ComputeGenViewDuration(decimal genViewId, DbXmlTaskDone del)
        {
            DbXmlExecutor.Execute("ComputeGenViewDuration", del, genViewId);
        }

        public static void DeleteScheduler(decimal schedulerId, DbXmlTaskDone del)
        {
            DbXmlExecutor.Execute("DeleteScheduler", del, schedulerId);
        }

        public static void DeleteSchedulerAction(decimal actionId, DbXmlTaskDone del)
        {
            DbXmlExecutor.Execute("DeleteSchedulerAction", del, actionId);
        }
    }
}
