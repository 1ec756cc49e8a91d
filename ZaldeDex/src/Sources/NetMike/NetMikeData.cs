using System.ComponentModel;
using ZaldeDex.Entities;

namespace ZaldeDex.Sources.NetMike
{
    /// <summary>
    /// Binding source of a NetMike / NetStreamer properties view: its microphone row (Name) and
    /// its info row (State). The entities read their rows on each get, so UpdateName and
    /// UpdateState only tell the bindings that the row changed.
    /// </summary>
    public class NetMikeData : INotifyPropertyChanged
    {
        private ELLELIX_SRVT_MIKES_Entity m_netMike;
        private ELLELIX_SRVT_MIKES_INFO_Entity m_netMikeInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public ELLELIX_SRVT_MIKES_Entity NetMike
        {
            get { return m_netMike; }
            set
            {
                m_netMike = value;
                OnPropertyChanged("NetMike");
                UpdateName();
            }
        }

        public ELLELIX_SRVT_MIKES_INFO_Entity NetMikeInfo
        {
            get { return m_netMikeInfo; }
            set
            {
                m_netMikeInfo = value;
                OnPropertyChanged("NetMikeInfo");
                UpdateState();
            }
        }

        public string Name
        {
            get { return m_netMike != null ? m_netMike.Name : string.Empty; }
        }

        public string State
        {
            get { return m_netMikeInfo != null ? m_netMikeInfo.State : string.Empty; }
        }

        public void UpdateName()
        {
            OnPropertyChanged("Name");
        }

        public void UpdateState()
        {
            OnPropertyChanged("State");
        }
    }
}
