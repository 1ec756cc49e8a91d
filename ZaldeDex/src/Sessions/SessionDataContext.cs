/*
 * Binding source for a session's display name. Name starts empty, and each assignment raises
 * PropertyChanged("Name") even when the value is unchanged, so bound WPF elements refresh.
 */
using System.ComponentModel;

namespace ZaldeDex.Sessions {
    public class SessionDataContext : INotifyPropertyChanged {
        private string m_name = string.Empty;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { 
            get { return m_name; } 
            set {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }
        #endregion

        protected void OnPropertyChanged(string name) {
            // The delegate is copied first so that an unsubscribe between the check and the call
            // cannot null it.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
