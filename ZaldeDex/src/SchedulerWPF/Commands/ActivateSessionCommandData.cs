/*
 * Holds the bindable state for the session activation editor: a fixed list of three command types
 * to choose from, and the selected type. The setter raises a change notification each time it is
 * assigned, even when the value does not change.
 */
using ZaldeDex.Common;
using System.Collections.ObjectModel;

namespace ZaldeDex.SchedulerWPF.Commands
{
    public class ActivateSessionCommandData : ANotifyPropertyChanged
    {
        private ActivateSessionCommandType m_selectedType;

        public ActivateSessionCommandData()
        {
            Types = new ObservableCollection<ActivateSessionCommandType>();
            Types.Add(ActivateSessionCommandType.Activate);
            Types.Add(ActivateSessionCommandType.Deactivate);
            Types.Add(ActivateSessionCommandType.Keep);   
        }

        public ObservableCollection<ActivateSessionCommandType> Types { get; private set; }

        public ActivateSessionCommandType SelectedType
        {
            get { return m_selectedType; }
            set
            {
                m_selectedType = value;
                OnPropertyChanged("SelectedType");
            }
        }
    }
}
