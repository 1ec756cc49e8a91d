/*
 * Request that sends an already built CtiMessage unchanged. ToString serializes the message's XML
 * document to a string. The constructor without a handler passes false to the base. The one with a
 * handler passes true and adds that handler straight to OnMessage, so the caller receives the raw
 * answer message rather than parsed objects.
 */
using System;
using System.IO;
using System.Xml;

namespace Wrapper
{
    public class CtiRequestGeneric : CtiRequest
    {
        //----------------------------------------------------------------
        private CtiMessage m_Msg;
        //----------------------------------------------------------------
        public CtiRequestGeneric( CtiMessage msg ) : base( false )
        {
            m_Msg = msg;
        }

        //----------------------------------------------------------------
        public CtiRequestGeneric( CtiMessage msg, CtiMsgHandler onAnswer ) : base( true )
        {
            m_Msg = msg;
            // The caller's handler is attached unchanged, with no parsing step in between.
            OnMessage += onAnswer;
        }

        //----------------------------------------------------------------
        public override String ToString()
        {
            StringWriter stringer = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter( stringer );
            // The whole document is written as it stands, through an XmlTextWriter into a
            // StringWriter.
            m_Msg.Doc.WriteTo( writer );
            return stringer.ToString();
        }
    }
}
