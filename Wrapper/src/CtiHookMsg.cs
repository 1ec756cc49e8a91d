/*
 * Hook for a Msg object keyed by a user id, turning CTI_MSG_NEW_IND into OnNewMsg with the id read
 * from the message's CTI_IE_USER element. Both constructors subscribe OnEvent to the base
 * OnMessage event. The (type, id) constructor is the one CtiHookProxy<T> invokes by reflection.
 * Other message names are ignored.
 */
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for the messages.
    /// </summary>
    public class CtiHookMsg : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        
        /// <summary>
        ///    CTI_MSG_NEW_IND
        /// </summary>
        public event CtiNewMsgHandler OnNewMsg;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookMsg( int userId ) : base( CtiObjectType.Msg, userId )
        {
            // The user id becomes the hook's object id, so each user gets a separate Msg object.
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Constructor, used for inheritance with default
        ///    hook proxy.
        /// </summary>
        public CtiHookMsg( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // Proxies build the hook with this constructor, so it must subscribe as well.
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
                case "CTI_MSG_NEW_IND":
                    // Nothing is parsed unless OnNewMsg has a listener.
                    if( OnNewMsg != null ) NewMsgInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        private void NewMsgInd( XmlElement xml )
        {
            XmlElement userEl = xml[ "CTI_IE_USER" ];
            // Without a CTI_IE_USER element the indication is dropped. Otherwise its Id attribute
            // is parsed and passed on.
            if( userEl == null ) return;
            OnNewMsg( CtiHelper.ParseInteger( userEl.GetAttribute( "Id" ) ) );
        }

        //------------------------------------------------------------
        #endregion
    }
}
