/*
 * Wraps an XmlDocument whose root is a msg element carrying the message name in its Id attribute,
 * either built empty for sending or parsed from text, and adds helpers to append and find child
 * elements (IEs).
 */
using System.Xml;
using System.IO;

namespace Wrapper
{
    public class CtiMessage
    {
        private XmlElement m_Root;

        public XmlDocument Doc
        {
            get
            {
                return m_Doc;
            }
        }
        public XmlElement Root
        {
            get
            {
                return m_Root;
            }
        }
        public string Name
        {
            get
            {
                return m_Root.GetAttribute("Id");
            }
        }

        private XmlDocument m_Doc = new XmlDocument();
        public CtiMessage(string name)
        {
            m_Doc = new XmlDocument();
            m_Root = m_Doc.CreateElement("msg");
            m_Root.SetAttribute("Id", name);
            m_Doc.AppendChild(m_Root);
        }
        /// <summary>
        /// Turns off external resource resolution and swallows any load error; after a failure Root
        /// stays null, so Name and the one-argument IE helpers cannot be used.
        /// </summary>
        public CtiMessage(TextReader reader)
        {
            try
            {
                m_Doc = new XmlDocument();
                m_Doc.XmlResolver = null;
                m_Doc.Load(reader);
                if (m_Doc.DocumentElement != null)
                {
                    m_Root = m_Doc.DocumentElement;
                }
            } catch {}
        }      

        /// <summary>
        /// Creates the element from this message's document, which AppendChild requires, and
        /// returns it so callers can nest further IEs.
        /// </summary>
        public XmlElement AppendIE(XmlElement parentIE, string name)
        {
            XmlElement ie = m_Doc.CreateElement(name);
            parentIE.AppendChild(ie);
            return ie;
        }
        public XmlElement AppendIE(string name)
        {
            return AppendIE(m_Root, name);
        }
        public XmlElement FindIE(XmlElement parentIE, string name)
        {
            return parentIE[name];
        }
        public XmlElement FindIE(string name)
        {
            return FindIE(m_Root, name);
        }
    }
}
