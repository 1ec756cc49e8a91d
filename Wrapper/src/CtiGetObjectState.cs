/*
 * Asks the server for the full call information of one object with a CTI_GET_STATE_REQ message and
 * hands the caller the parsed entries together with the result code. The constructor wraps type
 * and id in a CtiObject, which ToString writes as the only child of the message. It also
 * subscribes OnAnswer to the base OnMessage event. OnAnswer collects the direct CTI_IE_CALL_INFO
 * children, reads the result with CtiHelper.GetResult and calls the caller's handler once.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Request to get the object state. The object state holds all
    ///    call information about the object. It can be used to restore
    ///    the object state after re-subscription (e.g. application restart)
    ///    because it holds the complete call information.
    /// </summary>
    public class CtiGetObjectState : CtiRequest
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        
        public delegate void AnswerHandler( 
            CtiResult result, List<CtiCallInfo> callInfo );

        /// <summary>
        /// Built from the constructor arguments and serialized by ToString through
        /// CtiObject.Append.
        /// </summary>
        public CtiObject Obj { get; private set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        /// <summary>
        ///    Default constructor.
        /// </summary>
        /// <param name="onAnswer">
        ///    Method, called when answer is received.
        /// </param>
        public CtiGetObjectState( CtiObjectType objType, int objId, AnswerHandler onAnswer ) :
            base( true )
        {
            m_OnAnswer = onAnswer;
            Obj = new CtiObject( objType, objId );
            OnMessage += new CtiMsgHandler( OnAnswer );
        }

        //------------------------------------------------------------
        #endregion
        #region public: Methods

        //------------------------------------------------------------
        public override string ToString()
        {
            StringBuilder xml = new StringBuilder();
            // For a station with id 5 the message is <msg Id="CTI_GET_STATE_REQ"><CTI_IE_OBJECT
            // Type="STATION" Id="5"/></msg>.
            xml.Append( "<msg Id=\"CTI_GET_STATE_REQ\">" );
            Obj.Append( xml );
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
            List<CtiCallInfo> callInfo = new List<CtiCallInfo>();
            // Only direct children of the reply root are matched. An object with no calls gives an
            // empty list.
            XmlNodeList states = msg.Root.SelectNodes( "CTI_IE_CALL_INFO" );
            foreach( XmlNode node in states )
            {
                callInfo.Add( new CtiCallInfo( node as XmlElement ) );
            }
            
            // The list is passed even when empty, so the handler always receives the result next
            // to however many entries came back.
            CtiResult result = CtiHelper.GetResult( msg.Root );
            m_OnAnswer( result, callInfo );
            // The caller's delegate is released after its single invocation.
            m_OnAnswer = null;
        }

        //------------------------------------------------------------
        #endregion
    }
}
