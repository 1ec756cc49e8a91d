/*
 * Proxy over the All hook that re-exposes its call-info and new-message events. Both constructors
 * fix type All and id -1 and pass an optional helper to CtiHookProxy<CtiHookAll>, which finds or
 * builds the hook. Subscribe in the base calls Attach to wire the hook's events to the private
 * dispatch methods, and Unsubscribe calls Detach to unwire them. When CtiHook.Lookup returns an
 * existing hook, several proxies share it, and each forwards only to its own listeners.
 */
namespace Wrapper
{
    //----------------------------------------------------------------
    public class CtiHookAllProxy : CtiHookProxy<CtiHookAll>
    {
        //------------------------------------------------------------
        #region public: Events/properties
        public event CtiCallInfoHandler OnCallInfo;
        public event CtiNewMsgHandler OnNewMsg;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        public CtiHookAllProxy() : base( CtiObjectType.All, -1, null )
        {
            
        }

        //------------------------------------------------------------
        public CtiHookAllProxy( CtiHelper helper ) : 
            base( CtiObjectType.All, -1, helper )
        {

        }
        
        //------------------------------------------------------------
        #endregion
        #region Used methods

        //------------------------------------------------------------
        protected override void Attach( CtiHookAll hook )
        {
            // Called by the base Subscribe before the hook itself is subscribed.
            hook.OnCallInfo += new CtiCallInfoHandler( DispatchCallInfo );
            hook.OnNewMsg += new CtiNewMsgHandler( DispatchNewMsg );
        }

        //------------------------------------------------------------
        protected override void Detach( CtiHookAll hook )
        {
            // A freshly built delegate removes the one added in Attach because delegates compare
            // equal by target and method.
            hook.OnCallInfo -= new CtiCallInfoHandler( DispatchCallInfo );
            hook.OnNewMsg -= new CtiNewMsgHandler( DispatchNewMsg );
        }

        //------------------------------------------------------------
        private void DispatchCallInfo( CtiObject obj, CtiCallInfo callInfo )
        {
            // Forwards only when this proxy has listeners, so a proxy with none attached does
            // nothing.
            if( OnCallInfo != null ) OnCallInfo( obj, callInfo );
        }

        //------------------------------------------------------------
        private void DispatchNewMsg( int stationId )
        {
            // The id comes unchanged from the CTI_IE_USER element the hook read.
            if( OnNewMsg != null ) OnNewMsg( stationId );
        }

        //------------------------------------------------------------
        #endregion
    }
}
