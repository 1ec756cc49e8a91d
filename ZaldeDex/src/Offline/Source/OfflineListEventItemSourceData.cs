using ZaldeDex.Entities;
using System.ComponentModel;
using System;

namespace ZaldeDex.Offline.Source
{
    /// <summary>
    /// Класс, описывающий строку источника данных в коллекции ObservableCollection
    /// <see cref="OfflineListEventItemSource"/>.
    /// </summary>
    public class OfflineListEventItemSourceData : INotifyPropertyChanged
    {
        /// <summary>
        /// Событие изменения значений данных.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Вызов метода отправки отчета об изменении.
        /// </summary>
        /// <param name="name"> Наименование отчета об изменении. </param>
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            // With no subscribers, nothing is raised.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Класс, описывающий Сущность действия.
        /// </summary>
        public ELLELIX_SRVT_OFFLINE_ACTIONS_Entity Action { set; get; }
        /// <summary>
        /// Идентификатор событий.
        /// </summary>
        public decimal ActionId { set; get; } = 0;
        /// <summary>
        /// Имя события.
        /// </summary>
        public string EventName
        {
            set
            {
                m_eventName = value;
                // The string must match the property name exactly, or bound views will not
                // refresh. It is raised on every assignment, even when the value is unchanged.
                OnPropertyChanged("EventName");
            }
            get
            {
                return m_eventName;
            }
        }
        /// <summary>
        /// Идентификатор задачи.
        /// </summary>
        public decimal TaskId { set; get; } = 0;
        /// <summary>
        /// Идентификатор задачи синхронизации.
        /// </summary>
        public decimal SyncTaskId { set; get; } = 0;
        /// <summary>
        /// Начало события.
        /// </summary>
        public DateTime Start
        {
            set
            {
                m_start = value;
                // Like EventName, this notifies on every set, including an unchanged time.
                OnPropertyChanged("Start");
            }
            get
            {
                return m_start;
            }
        }
        /// <summary>
        /// Имя события.
        /// </summary>
        private string m_eventName = string.Empty;
        /// <summary>
        /// Начало события.
        /// </summary>
        private DateTime m_start = DateTime.Now;
    }
}
