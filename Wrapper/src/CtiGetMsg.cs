/*
 * Builds a CTI_MSG_GET_REQ request for one user's text messages and turns the reply into
 * CtiTextMsg objects. One constructor asks from the beginning (FromBegin true, FromMsg -1); the
 * other stores a message id and clears FromBegin. ToString writes the user element and adds a
 * CTI_IE_MSG_ID element only when FromBegin is false. Each constructor subscribes the private
 * OnAnswer to the base OnMessage event, and OnAnswer parses every CTI_IE_MESSAGE child of the
 * reply before calling the caller's handler.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Request get the text message list. The messages can be
    ///    restricted to all from active user to a message selected by 
    ///    message identifier.
    /// </summary>
    public class CtiGetMsg : CtiRequest
    {
        //----------------------------------------------------------------
        #region public: Events/properties

        /// <summary>
        ///    Answer handler. Called when answer is received.
        /// </summary>
        /// <param name="textMsgs">List of requested text messages.</param>
        public delegate void AnswerHandler( List<CtiTextMsg> textMsgs );

        /// <summary>
        ///    User to get messages from.
        /// </summary>
        public int User { get; private set; }

        /// <summary>
        ///    Message from get messages from, if selected.
        /// </summary>
        public int FromMsg { get; private set; }

        /// <summary>
        ///    Checks if restricted from chosen message.
        /// </summary>
        public bool FromBegin { get; private set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiGetMsg( int userId, AnswerHandler onAnswer ) : base( true )
        {
            m_OnAnswer = onAnswer;
            User = userId;
            FromBegin = true;
            // FromMsg keeps -1 here but is never written, because ToString only emits it when
            // FromBegin is false.
            FromMsg = -1;
            OnMessage += new CtiMsgHandler( OnAnswer );
        }

        //------------------------------------------------------------
        public CtiGetMsg( int userId, int fromMsgId, AnswerHandler onAnswer ) : base( true )
        {
            m_OnAnswer = onAnswer;
            User = userId;
            // Clearing FromBegin is what makes ToString append the message id element.
            FromBegin = false;
            FromMsg = fromMsgId;
            OnMessage += new CtiMsgHandler( OnAnswer );
        }

        //------------------------------------------------------------
        #endregion
        #region public: Methods

        //------------------------------------------------------------
        public override string ToString()
        {
            StringBuilder xml = new StringBuilder();

            // For user 12 the result is <msg Id="CTI_MSG_GET_REQ"><CTI_IE_USER Id="12"/></msg>;
            // with fromMsgId 7, <CTI_IE_MSG_ID Id="7"/> follows the user element.
            xml.Append( "<msg Id=\"CTI_MSG_GET_REQ\"><CTI_IE_USER Id=\"" );
            xml.Append( User );
            xml.Append( "\"/>" );
            if( !FromBegin )
            {
                xml.Append( "<CTI_IE_MSG_ID Id=\"" );
                xml.Append( FromMsg );
                xml.Append( "\"/>" );
            }
            xml.Append( "</msg>" );

            return xml.ToString();
        }

        //------------------------------------------------------------
        #endregion
        #region private: Var members
        
        private AnswerHandler m_OnAnswer;
        
        //------------------------------------------------------------
        #endregion
        #region Methods

        //------------------------------------------------------------
        private void OnAnswer( CtiMessage msg )
        {
            List<CtiTextMsg> textMsgs = new List<CtiTextMsg>();
            // A bare element name selects only direct children of the reply root. When none match,
            // the handler is still called, with an empty list.
            XmlNodeList messages = msg.Root.SelectNodes( "CTI_IE_MESSAGE" );
            foreach( XmlNode node in messages )
            {
                // Each node was matched by element name, so the cast to XmlElement gives the
                // element itself.
                textMsgs.Add( new CtiTextMsg( node as XmlElement ) );
            }
            m_OnAnswer( textMsgs );
            // The handler reference is dropped after its one call, so the request stops holding
            // the caller's delegate.
            m_OnAnswer = null;
        }

        //------------------------------------------------------------
        #endregion
    }
}
