/*
 * Read-only view of one session destination row, with a mutable Mute flag that raises
 * PropertyChanged for bindings.
 */
using System;
using System.Text;
using System.Data;
using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.Sessions {
    public class Destination : System.ComponentModel.INotifyPropertyChanged {
        private bool m_mute;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public Destination(DataRow row) {

            Row = row;
            SessionId = row.GetDecimal(SDIndices.SessionId);
            DestinationId = row.GetDecimal(SDIndices.DestId);
            // Enum.Parse throws unless the Type text is a SessionDestinationType member name, and
            // IsGroup compares the same text with "GROUP".
            DestinationType = (SessionDestinationType)Enum.Parse(typeof(SessionDestinationType), row.GetString(SDIndices.Type));
            Id = row.GetDecimal(SDIndices.Id);
            IsGroup = (row.GetString(SDIndices.Type) == "GROUP");
            // Mute is the inverse of the active flag, and setting Mute later does not write back
            // to Row.
            Mute = !row.GetBool(SDIndices.Flags_ACTIVE);            
        }
        
        protected void OnPropertyChanged(string name) {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public decimal SessionId { get; private set; }
        public decimal DestinationId { get; private set; }
        public SessionDestinationType DestinationType { get; private set; }
        public decimal Id { get; private set; }
        public bool IsGroup { get; private set; }

        public bool Mute {
            get { return m_mute; }
            // Raises the Mute notification on every set, even when the value is unchanged.
            set {
                m_mute = value;
                OnPropertyChanged("Mute");
            }
        }
        /// <summary>
        /// This is not read from the row, so callers fill it in.
        /// </summary>
        public string DestinationName { get; set; }

        public DataRow Row { get; private set; }
    }
}
