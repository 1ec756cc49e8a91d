using System.Collections.Generic;
using static ZaldeDex.Sessions.DbAssignSession;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// A tree entry for one session. Name and Id are fixed at construction, and HighLite starts as
    /// false.
    /// </summary>
    public class SessionRelations
    {
        #region member variables
        private string m_name;
        private int m_id;
        private bool m_highLite;

        private Dictionary<int, SessionSource> m_sources;
        #endregion

        #region properties
        public bool HighLite
        {
            get { return m_highLite; }
            set { m_highLite = value; }
        }

        /// <summary>
        /// idk - klic do poolu sessions
        /// </summary>
        public int Id
        {
            get { return m_id; }
        }

        /// <summary>
        /// fixni nazev zarazeni do stromu
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// kolekce idek zdroju, ze kterych uz jsme zjistovali relace
        /// </summary>
        public Dictionary<int, SessionSource> Sources
        {
            // Returns the live dictionary, so callers add and remove sources directly.
            get { return m_sources; }
        }
        #endregion

        #region constructors
        public SessionRelations(string name, int id)
        {
            m_name = name;
            m_sources = new Dictionary<int, SessionSource>();
            m_id = id;
            m_highLite = false;
        }
        #endregion

    }
}
