/*
 * Proxy over a per-user Msg hook that re-exposes OnNewMsg. Constructors pass type Msg, the user id
 * and an optional helper to CtiHookProxy<CtiHookMsg>, so the base looks up or creates the hook for
 * that user. Attach and Detach, called from the base Subscribe and Unsubscribe, connect and
 * disconnect DispatchNewMsg.
 */
namespace Wrapper
{
    //----------------------------------------------------------------
    public class CtiHookMsgProxy : CtiHookProxy<CtiHookMsg>
    {
        //------------------------------------------------------------
        #region public: Events/properties

        public event CtiNewMsgHandler OnNewMsg;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookMsgProxy( int userId ) : 
            base( CtiObjectType.Msg, userId, null )
        {
            
        }

        //------------------------------------------------------------
        public CtiHookMsgProxy( int userId, CtiHelper helper ) :
            base( CtiObjectType.Msg, userId, helper )
        {
            
        }
        
        //------------------------------------------------------------
        #endregion
        #region Used methods

        //------------------------------------------------------------
        protected override void Attach( CtiHookMsg hook )
        {
            // Called by the base Subscribe before the hook subscribes.
            hook.OnNewMsg += new CtiNewMsgHandler( DispatchNewMsg );
        }

        //------------------------------------------------------------
        protected override void Detach( CtiHookMsg hook )
        {
            // Removal works with a new delegate because delegate equality is by target and method.
            hook.OnNewMsg -= new CtiNewMsgHandler( DispatchNewMsg );
        }

        //------------------------------------------------------------
        private void DispatchNewMsg( int userId )
        {
            // Forwards the id only when this proxy has listeners of its own.
            if( OnNewMsg != null ) OnNewMsg( userId );
        }
        
        //------------------------------------------------------------
        #endregion
    }
}
