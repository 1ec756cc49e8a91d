/*
 * A serializable store of per-session checked state. SessionList is the form that gets serialized.
 * After SessionList is filled, Deserialize must be called to rebuild the dictionary that IsChecked
 * reads; until then, IsChecked returns the caller's default for every id.
 */
using System;
using System.Collections.Generic;

namespace ZaldeDex.Scheduler
{
    [Serializable()]
    public class SessionListCfg
    {
        public List<SessionListCfg.Item> SessionList
        {
            get;
            set;
        }

        private Dictionary<int, bool> m_selectedSessions;

        public SessionListCfg()
        {
            SessionList = new List<Item>();
            m_selectedSessions = new Dictionary<int, bool>();
        }

        public void Deserialize()
        {
            m_selectedSessions.Clear();

            foreach (Item item in SessionList)
            {
                // Dictionary.Add throws ArgumentException if SessionList contains the same id
                // twice.
                m_selectedSessions.Add(item.m_id, item.m_selected);
            }
        }

        public bool IsChecked(int id, bool defaultValue)
        {
            if (m_selectedSessions.ContainsKey(id))
            {
                return m_selectedSessions[id];
            }
            // Ids that are not in the list fall back to the value the caller supplies.
            return defaultValue;
        }

        [Serializable()]
        public class Item
        {

            public int m_id;
            public bool m_selected;

            public Item(int id, bool selected)
            {
                m_id = id;
                m_selected = selected;
            }

            /// <summary>
            /// A parameterless constructor lets serializers create instances and then fill the
            /// public fields.
            /// </summary>
            public Item()
            {

            }
        }
    }
}
