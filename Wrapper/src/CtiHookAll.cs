/*
 * Hook bound to the All object (type All, id -1) that turns two indications into typed events.
 * CTI_CALL_INFO_IND raises OnCallInfo with a parsed CtiCallInfo. CTI_MSG_NEW_IND raises OnNewMsg
 * with the id read from the CTI_IE_USER element. Both constructors subscribe OnEvent to the base
 * OnMessage event. The two-argument one matches the signature CtiHookProxy<T> looks up by
 * reflection.
 */
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for all objects.
    /// </summary>
    public class CtiHookAll : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties

        /// <summary>
        ///    CTI_CALL_INFO_IND
        /// </summary>
        public event CtiCallInfoHandler OnCallInfo;

        /// <summary>
        ///    CTI_MSG_NEW_IND
        /// </summary>
        public event CtiNewMsgHandler OnNewMsg;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        /// <summary>
        ///    Default constructor.
        /// </summary>
        public CtiHookAll() : base( CtiObjectType.All, -1 )
        {
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Constructor, used for inheritance with default
        ///    hook proxy.
        /// </summary>
        public CtiHookAll( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // Must subscribe too, because proxies create the hook through this constructor and
            // never call the parameterless one.
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        #endregion
        #region private: Methods

        //------------------------------------------------------------
        private void OnEvent( CtiMessage msg )
        {
            // Any other message name is ignored.
            switch (msg.Name)
            {
                case "CTI_CALL_INFO_IND":
                    // Testing for listeners first skips parsing the XML when nobody listens and
                    // avoids invoking a null event.
                    if( OnCallInfo != null ) CallInfoInd( msg.Root );
                    break;
                case "CTI_MSG_NEW_IND":
                    if( OnNewMsg != null ) NewMsgInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        private void CallInfoInd( XmlElement xml )
        {
            // Listeners receive the hook's base Obj together with the call information parsed from
            // the whole message root.
            OnCallInfo( Obj, new CtiCallInfo( xml ) );
        }

        //------------------------------------------------------------
        private void NewMsgInd( XmlElement xml )
        {
            XmlElement userEl = xml["CTI_IE_USER"];
            // An indication without a CTI_IE_USER element is dropped without raising OnNewMsg.
            if( userEl == null ) return;
            OnNewMsg( CtiHelper.ParseInteger( userEl.GetAttribute( "Id" ) ) );
        }

        //------------------------------------------------------------
        #endregion
    }
}
