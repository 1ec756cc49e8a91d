/*
 * Carries the session items passed to selection handlers; the list is created empty at
 * construction.
 */
namespace ZaldeDex.SchedulerWPF {
    using System.Collections.Generic;

    public class SelectedSessionChangedEventArgs {
        public SelectedSessionChangedEventArgs() {
            Sessions = new List<SchedulerSessionItemData>();
        }

        public List<SchedulerSessionItemData> Sessions { get; set; }
    }
}
