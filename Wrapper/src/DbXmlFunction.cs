/*
 * Holds the definition of a script function: its name, body nodes, parameter names, the
 * m_OutsFills list, flags, source location and load id.
 */
using System.Collections.Generic;

namespace Wrapper
{
    public class DbXmlFunction
    {
        public string m_Name;
        public List<DbXmlNode> m_Nodes;
        public List<string> m_Params;
        public List<string> m_OutsFills;
        public bool m_Profile;
        public string m_Source;
        public int m_Line;
        public bool m_Debug;
        public int m_LoadId;

        /// <summary>
        /// The lists start empty rather than null, so parsing code can add to them directly.
        /// </summary>
        public DbXmlFunction()
        {
            m_Nodes = new List<DbXmlNode>();
            m_Params = new List<string>();
            m_OutsFills = new List<string>();
        }
    }
}
