/*
 * Adds a balance and a duration to the shared BasicCommandData properties, and each setter raises
 * a change notification. Duration here is in seconds, while the row stores milliseconds.
 */
namespace ZaldeDex.SchedulerWPF.Commands
{
    public class BalanceCommandData : BasicCommandData
    {
        private int m_balance;
        private double m_duration;

        public int Balance
        {
            get { return m_balance; }
            set
            {
                m_balance = value;
                OnPropertyChanged("Balance");
            }
        }

        public double Duration
        {
            get { return m_duration; }
            set
            {
                m_duration = value;
                OnPropertyChanged("Duration");
            }
        }
    }
}
