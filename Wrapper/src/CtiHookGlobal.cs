/*
 * Hook for the Global object (id -1) that turns CTI_GLOBAL_INFO_IND into an OnGlobalInfo event
 * carrying a list of CtiGlobalState. Both constructors subscribe OnEvent to the base OnMessage
 * event; the two-argument one is the form CtiHookProxy<T> invokes by reflection. OnEvent ignores
 * every other message name and parses nothing when OnGlobalInfo has no listeners. GlobalInfoInd
 * reads plain and extended state elements alike.
 */
using System.Collections.Generic;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for the global object. Contains global state of CTI port.
    /// </summary>
    public class CtiHookGlobal : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        
        /// <summary>
        ///    CTI_GLOBAL_INFO_IND
        /// </summary>
        public event CtiGlobalInfoHandler OnGlobalInfo;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookGlobal() : base( CtiObjectType.Global, -1 )
        {
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        /// <summary>
        ///    The constructor used for inheritance with default
        ///    hook proxy.
        /// </summary>
        public CtiHookGlobal( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // Needed because the proxy creates the hook only through this constructor.
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        #endregion
        #region private: Methods

        //------------------------------------------------------------
        private void OnEvent( CtiMessage msg )
        {
            switch (msg.Name)
            {
                case "CTI_GLOBAL_INFO_IND":
                    // The listener test avoids parsing when nothing is attached.
                    if( OnGlobalInfo != null ) GlobalInfoInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        void GlobalInfoInd( XmlElement xml )
        {
            List<CtiGlobalState> state = new List<CtiGlobalState>();
            // The XPath union matches both element names among direct children and returns them in
            // document order, so mixed plain and extended entries keep the server's order.
            XmlNodeList states = xml.SelectNodes(
                "CTI_IE_GLOBAL_STATE | CTI_IE_GLOBAL_STATE_EX" );

            foreach( XmlNode node in states )
            {
                state.Add( new CtiGlobalState( node as XmlElement ) );
            }
            // Raised even when no state element was found, with an empty list.
            OnGlobalInfo( state );
        }

        //------------------------------------------------------------
        #endregion
    }
}
