using System.Collections.Generic;

namespace ZaldeDex.Common.Messages
{
    /// <summary>
    /// Display state of one kind of event in the events panel.
    /// </summary>
    public class EventsConfigurationItem
    {
        private bool m_Occured;
        private bool m_OccuredAgain;

        public EventsConfigurationItem()
        {
            Show = true;
        }

        /// <summary>
        /// Whether the event's condition holds at the last check. Setting it true when it was
        /// false makes OccuredAgain true until the next setting.
        /// </summary>
        public bool Occured
        {
            get { return m_Occured; }
            set
            {
                m_OccuredAgain = value && !m_Occured;
                m_Occured = value;
            }
        }

        /// <summary>
        /// True when the last setting of Occured started a new occurrence.
        /// </summary>
        public bool OccuredAgain
        {
            get { return m_OccuredAgain; }
        }

        /// <summary>
        /// Whether the event may be shown while it keeps occurring; closing its item clears it, a
        /// new occurrence shows it again.
        /// </summary>
        public bool Show { get; set; }
    }

    /// <summary>
    /// The display state of every event type, created on first use.
    /// </summary>
    public class EventsConfiguration
    {
        private readonly Dictionary<EventItemType, EventsConfigurationItem> m_Items = new Dictionary<EventItemType, EventsConfigurationItem>();

        public EventsConfigurationItem this[EventItemType type]
        {
            get
            {
                EventsConfigurationItem item;
                if (!m_Items.TryGetValue(type, out item))
                {
                    item = new EventsConfigurationItem();
                    m_Items.Add(type, item);
                }
                return item;
            }
        }
    }
}
