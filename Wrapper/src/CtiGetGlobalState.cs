using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Request that gets the global state of the CTI. Either of the
    ///    objects or all of them can be selected.
    /// </summary>
    public class CtiGetGlobalState : CtiRequest
    {
        //----------------------------------------------------------------
        #region public: Events/properties

        public delegate void AnswerHandler( 
            CtiResult result, List<CtiGlobalState> state );

        /// <summary>
        /// The constructor stores the caller's list itself, so any later change to that list shows
        /// up in ToString.
        /// </summary>
        public List<CtiObject> Objs { get; private set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        /// <summary>
        ///    Default constructor.
        /// </summary>
        /// <param name="objs">
        ///    List of objects to get the global state of. Can be a single
        ///    <em>CtiObjectType.All</em> meaning the global state of all
        ///    objects. Multiple objects of type <em>CtiObjectType.Global</em>
        ///    are not allowed.
        /// </param>
        /// <param name="onAnswer">
        ///    Method that gets called when corresponding answer is received.
        /// </param>
        public CtiGetGlobalState( List<CtiObject> objs, AnswerHandler onAnswer ) :
            base( true )
        {
            m_OnAnswer = onAnswer;
            Objs = objs;
            // OnAnswer parses the answer first and then passes the result to the caller's handler.
            OnMessage += new CtiMsgHandler( OnAnswer );
        }

        //------------------------------------------------------------
        #endregion
        #region public: Methods

        //------------------------------------------------------------
        public override string ToString()
        {
            StringBuilder xml = new StringBuilder();
            
            xml.Append( "<msg Id=\"CTI_GLOBAL_STATE_REQ\">" );
            // Each object writes its own element, in list order. An empty list gives a message
            // with no object elements, and a null list throws here.
            foreach( CtiObject obj in Objs )
            {
                obj.Append( xml );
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
            List<CtiGlobalState> state = new List<CtiGlobalState>();
            // The union takes both plain and extended state elements in document order, and each
            // one becomes a CtiGlobalState.
            XmlNodeList states = msg.Root.SelectNodes(
                "CTI_IE_GLOBAL_STATE | CTI_IE_GLOBAL_STATE_EX" );
            
            foreach( XmlNode node in states )
            {
                state.Add( new CtiGlobalState( node as XmlElement ) );
            }
            
            // The result is read after the states, so the handler always gets both, even when the
            // list is empty.
            CtiResult result = CtiHelper.GetResult( msg.Root );
            m_OnAnswer( result, state );
            // This is cleared after the first call, so the request delivers one answer and then
            // drops its reference to the caller's handler.
            m_OnAnswer = null;
        }
        
        //------------------------------------------------------------
        #endregion
    }
}
