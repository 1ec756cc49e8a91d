/*
 * DbXmlNode is a parsed element with its attributes, children, load id and source location.
 * DbXmlProfileItem names a node or function and displays that name.
 */
using System.Collections.Generic;
using CommonUtils;

namespace Wrapper
{
    public class DbXmlNode
    {
        public string m_Name;
        public Dictionary<string, string> m_Attrs;
        /// <summary>
        /// Can be null; Execute checks this before iterating.
        /// </summary>
        public List<DbXmlNode> m_Nodes;
        public int m_LoadId;
        public string m_Source;
        public int m_Line;
    }

    public class DbXmlProfileItem
    {
        public string m_Name;
        public bool m_IsNational;
        public DbXmlNode m_Node;
        public DbXmlFunction m_Func;

        public override string ToString()
        {
            // National names are passed through National.GetText; other names are shown unchanged.
            return m_IsNational ? National.GetText(m_Name) : m_Name;
        }
    }
}
