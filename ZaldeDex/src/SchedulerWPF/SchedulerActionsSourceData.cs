/*
 * Plain data holder that pairs a decimal Id and Name with an observable Actions list of
 * SchedulerActionsActionData; the constructor creates that list empty, so it starts non-null.
 */
using System.Collections.ObjectModel;
using ZaldeDex.Entities;
using Wrapper;

using ZaldeDex.Common;
using ZaldeDex.Constants;
using System.Windows;
using CommonUtils;

namespace ZaldeDex.SchedulerWPF
{
    public class SchedulerActionsSourceData
    {
        public SchedulerActionsSourceData()
        {
            Actions = new ObservableCollection<SchedulerActionsActionData>();
        }
        public decimal Id { get; set; }
        public string Name { get; set; }

        public ObservableCollection<SchedulerActionsActionData> Actions { get; set; }
    }
}
