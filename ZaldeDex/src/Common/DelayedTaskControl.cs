/*
 * Runs a DelayedTask once after a delay in milliseconds using a one-shot System.Timers.Timer. Each
 * pending timer is kept paired with its task in a shared dictionary. When a timer fires on a
 * thread-pool thread, the handler looks up its task and runs it. The task is marshalled onto its
 * control's UI thread through Invoke, or called directly on the timer thread when it has no
 * control. Afterwards the timer is stopped and its entry removed.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public static class DelayedTaskControl
    {
        /// <summary>
        /// Timer threads and callers both use this dictionary, so every access to it happens under
        /// a lock on it.
        /// </summary>
        private static Dictionary<System.Timers.Timer, DelayedTask> tasks =     new Dictionary<System.Timers.Timer, DelayedTask>();
        public static void RunDelayedTask(DelayedTask task, double delay)
        {
            System.Timers.Timer timer = new System.Timers.Timer(delay);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.AutoReset = false;
            lock (tasks)
            {
                // The task is registered before the timer starts, so the Elapsed handler can find
                // it.
                tasks.Add(timer, task);
            }
            timer.Enabled = true;
            timer.Start();
        }

        #region ElapsedHandlerRegion
        private static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer timer = sender as System.Timers.Timer;
            DelayedTask task;
            bool found;
            lock (tasks)
            {
                found = tasks.TryGetValue(timer, out task);
            }
            if (found)
            {
                if (task.m_handler != null)
                {
                    if (task.m_control != null)
                    {
                        try
                        {
                            // Exceptions thrown by the handler on the UI thread come back here and
                            // are shown in a message box instead of leaving the timer thread.
                            task.m_control.Invoke(task.m_handler, task.m_parameters);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                    }
                    else
                    {
                        // Without a control, only a handler of type DelayedTaskDelegate is called;
                        // a handler of any other delegate type is skipped.
                        DelayedTaskDelegate handler = task.m_handler as DelayedTaskDelegate;
                        if (handler != null)
                        {
                            handler(task.m_parameters);
                        }
                    }
                }
                timer.Stop();
                lock (tasks)
                {
                    tasks.Remove(timer);
                }
            }
            else throw new NullReferenceException("Couldn't find DelayedTask!");
        }
        #endregion
    }
}
