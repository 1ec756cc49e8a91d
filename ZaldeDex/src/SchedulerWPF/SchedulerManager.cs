/*
 * Static helpers that start named database commands for creating, copying and deleting schedulers.
 * Each passes its arguments as an object array and hands the caller's callback to
 * DbXmlExecutor.Execute. A lazily created singleton instance is also exposed, though the helpers
 * are static and do not use it.
 */
namespace ZaldeDex.SchedulerWPF {
    using System;
    using System.Windows.Controls;
    using Scheduler;
    using Wrapper;

    public class SchedulerManager {
        private static SchedulerManager s_instance = null;
        private SchedulerManager() { }
        public static SchedulerManager Instance {
            get {
                // Created on first access; later reads return the same object.
                if (s_instance == null) {
                    s_instance = new SchedulerManager();
                }
                return s_instance;
            }
        }

        public static void CreateScheduler(string newSchedulerName, DateTime startDate, DateTime endDate, DbXmlTaskDone taskDone) {
            // Each date is split into year, month, day, hour and minute, each cast to decimal, in
            // that order and start before end. Seconds are dropped, so a start at 14:30:45 is sent
            // as hour 14 and minute 30.
            DbXmlExecutor.Execute("CreateScheduler2", taskDone,
                                                new object[] { 
                                                    newSchedulerName, 
                                                    (decimal)startDate.Year, 
                                                    (decimal)startDate.Month, 
                                                    (decimal)startDate.Day, 
                                                    (decimal)startDate.Hour, 
                                                    (decimal)startDate.Minute,                                                  
                                                    (decimal)endDate.Year,                                              
                                                    (decimal)endDate.Month,                                               
                                                    (decimal)endDate.Day,                                              
                                                    (decimal)endDate.Hour,                                               
                                                    (decimal)endDate.Minute
                    }
                );
        }

        public static void CopyScheduler(string sequenceName, Wrapper.DbXmlTaskDone taskDone, decimal schedulerId) {
            // The array order is name then id, unlike the method's own parameter order.
            DbXmlExecutor.Execute("CopyScheduler2", taskDone,
                                new object[] { 
 
                                    sequenceName,
                                    schedulerId
               }
             );
        }

        public static void DeleteScheduler(decimal schedulerId, Wrapper.DbXmlTaskDone del = null) {
            DbXmlExecutor.Execute("DeleteScheduler2", del, new object[] {
                schedulerId
            });
        }
    }
}
