using System.ComponentModel;
using ZaldeDex.Entities;

namespace ZaldeDex.Sources.NetMike
{
    /// <summary>
    /// One name plate of a NetMike's message buttons: its key row (null while the button has
    /// none). Setting Key tells the bindings.
    /// </summary>
    public class NetMikeLabelData : INotifyPropertyChanged
    {
        private ELLELIX_SRVT_KEYS_Entity m_key;

        public event PropertyChangedEventHandler PropertyChanged;

        public ELLELIX_SRVT_KEYS_Entity Key
        {
            get { return m_key; }
            set
            {
                m_key = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Key"));
            }
        }
    }
}
