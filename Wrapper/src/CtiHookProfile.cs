/*
 * Hook for the Profile object (id -1) that turns CTI_PROFILE_INFO_IND into OnProfileInfo with a
 * user id, a presence text and a parsed CtiProfileInfo. Both constructors subscribe OnEvent to the
 * base OnMessage event. The (type, id) constructor is the form CtiHookProxy<T> uses. Other message
 * names are ignored, and nothing is parsed while OnProfileInfo has no listener.
 */
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for the profile object. Managing the profile of a user.
    /// </summary>
    public class CtiHookProfile : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        
        /// <summary>
        ///    CTI_PROFILE_INFO_IND
        /// </summary>
        public event CtiProfileInfoHandler OnProfileInfo;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookProfile() : base( CtiObjectType.Profile, -1 )
        {
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        /// <summary>
        ///    The constructor used for inheritance with default
        ///    hook proxy.
        /// </summary>
        public CtiHookProfile( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // Needed because proxies build the hook only through this constructor.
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
                case "CTI_PROFILE_INFO_IND":
                    // Parsing happens only when OnProfileInfo has listeners.
                    if( OnProfileInfo != null ) ProfileInfoInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        private void ProfileInfoInd( XmlElement xml )
        {
            int userId = CtiHelper.GetObjectId( xml, "CTI_IE_USER" );
            // An indication whose user id comes back as -1 is dropped.
            if( userId == -1 ) return;

            // Presence text and profile are optional; each missing element is passed as null, so
            // listeners must handle null in either argument.
            XmlElement presenceText = xml["CTI_IE_PRESENCE_TEXT"];
            XmlElement info = xml["CTI_IE_PROFILE"];
            OnProfileInfo( userId,
                presenceText != null ? presenceText.GetAttribute( "Text" ) : null,
                info != null ? new CtiProfileInfo( info ) : null );
        }

        //------------------------------------------------------------
        #endregion
    }
}
