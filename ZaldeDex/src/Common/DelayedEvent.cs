/*
 * Hooks a named event on any object through reflection and postpones handling it until the next
 * Windows Forms idle moment. The first firing stores its sender and arguments and subscribes to
 * Application.Idle. Later firings are ignored until the idle callback unsubscribes, raises
 * DelayedEventHandler with the stored values and clears the flag. A burst of events therefore
 * yields one delayed call that carries the first event's data.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public class DelayedEvent
    {
        public event EventHandler DelayedEventHandler;

        private object m_instance;
        private object origSender;
        private EventArgs origE;

        /// <summary>
        /// True from the first firing until the delayed handler has finished; firings in that time
        /// are dropped.
        /// </summary>
        private bool eventOccured;

        /// <summary>
        /// Throws before hooking anything if instance or the event name is null.
        /// </summary>
        public DelayedEvent(object instance, string eventToHookUp, EventHandler del)
        {
            m_instance = instance;

            if (instance == null || eventToHookUp == null)
            {
                throw new NullReferenceException("All parameters must be NOT null!");
            }

            DelayedEventHandler += new System.EventHandler(del);
            HookUpDelegate(eventToHookUp);
        }

        /// <summary>
        /// Builds a delegate of the event's own handler type bound to EventOccured and invokes the
        /// event's add accessor, so that handler type must accept a method taking object and
        /// EventArgs. GetEvent returns null for a name that isn't a public event.
        /// </summary>
        private void HookUpDelegate(string eventName)
        {
            EventInfo thisEvent = m_instance.GetType().GetEvent(eventName);

            Type thisEventArgs = thisEvent.EventHandlerType;
            MethodInfo thisDelegateInfo = typeof(DelayedEvent).GetMethod("EventOccured", BindingFlags.NonPublic | BindingFlags.Instance);
            Delegate thisDelegate = Delegate.CreateDelegate(thisEventArgs, this, thisDelegateInfo);

            MethodInfo thisAddMethod = thisEvent.GetAddMethod();
            object[] thisFuncParms = new object[] { thisDelegate };
            thisAddMethod.Invoke(m_instance, thisFuncParms);
        }

        private void EventOccured(object sender, EventArgs e)
        {
            if (this.eventOccured)
            {
                return;
            }
            eventOccured = true;
            this.origSender = sender;
            this.origE = e;

            // Removing before adding keeps at most one Idle subscription.
            Application.Idle -= DelayedEventOccured;
            Application.Idle += DelayedEventOccured;
        }

        private void DelayedEventOccured(object sender, EventArgs e)
        {
            Application.Idle -= DelayedEventOccured;

            EventHandler eh = DelayedEventHandler;
            if (eh != null)
                eh(this.origSender, this.origE);

            // Cleared only after the handler returns, so events raised inside the handler are
            // ignored too.
            eventOccured = false;
        }
    }
}
