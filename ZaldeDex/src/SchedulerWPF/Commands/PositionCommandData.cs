/*
 * Bindable position in seconds, raising a change notification on each set.
 */
namespace ZaldeDex.SchedulerWPF.Commands
{
    public class PositionCommandData : BasicCommandData
    {
        private double m_position;

        public double Position
        {
            get
            {
                return m_position;
            }
            set
            {
                m_position = value;
                OnPropertyChanged("Position");
            }
        }
	}
}
