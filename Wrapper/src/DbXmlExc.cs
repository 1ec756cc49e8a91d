/*
 * Defines the script error exception and static Throw helpers. The helpers prefix the formatted
 * message with a source location: a name and line from an XPath navigator, a node's source and
 * line, or the task's current node plus the expression text and position. Because every Throw
 * always raises, callers can treat the call as the end of their path.
 */
using System;

using System.Xml;
using System.Xml.XPath;

namespace Wrapper
{
    public class DbXmlExc : Exception
    {
        public DbXmlExc(string message)
            : base(message)
        {}

        public static void Throw(string name, XPathNavigator nav, string format, params object[] args)
        {
            string s;
            // A line number is only available when the navigator implements IXmlLineInfo.
            // Otherwise only the name is prefixed.
            IXmlLineInfo line_info = nav as IXmlLineInfo;
            if (line_info != null)
            {
                s = String.Format("{0}, line {1}: ", name, line_info.LineNumber);
            }
            else
            {
                s = String.Format("{0}: ", name);
            }
            throw new DbXmlExc(s + String.Format(format, args));
        }

        public static void Throw(string format, params object[] args)
        {
            throw new DbXmlExc(String.Format(format, args));
        }

        public static void Throw(DbXmlNode node, string format, params object[] args)
        {
            if (node == null)
            {
                throw new DbXmlExc(String.Format(format, args));
            }
            else
            {
                throw new DbXmlExc(String.Format("{0}, line {1}: ",
                    node.m_Source, node.m_Line) + String.Format(format, args));
            }
        }

        public static void Throw(DbXmlTask task, string format, params object[] args)      // -kvoli expressions
        {
            DbXmlNode node = task.GetActNode();
            string s = "";
            if (node != null)
            {
                s += String.Format("{0}, line {1}: ", node.m_Source, node.m_Line);
            }
            s += String.Format(format, args);
            if (task.m_Text != null)
            {
                // Adds the expression being evaluated and the position in it, so the error can be
                // traced within a single expression.
                s += String.Format(" in \"{0}\" at {1}", task.m_Text, task.m_Pos);
            }
            throw new DbXmlExc(s);
        }
    }
}
