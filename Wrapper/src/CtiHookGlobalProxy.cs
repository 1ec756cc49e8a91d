/*
 * Proxy over the Global hook that re-exposes OnGlobalInfo. Constructors fix type Global and id -1
 * and pass the optional helper to CtiHookProxy<CtiHookGlobal>, which looks up or builds the hook.
 * Attach and Detach, called from the base Subscribe and Unsubscribe, connect and disconnect the
 * hook's event to DispatchGlobalInfo.
 */
using System.Collections.Generic;

namespace Wrapper
{
    //----------------------------------------------------------------
    public class CtiHookGlobalProxy : CtiHookProxy<CtiHookGlobal>
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        public event CtiGlobalInfoHandler OnGlobalInfo;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookGlobalProxy() : base( CtiObjectType.Global, -1, null )
        {
            
        }

        //------------------------------------------------------------
        public CtiHookGlobalProxy( CtiHelper helper ) : 
            base( CtiObjectType.Global, -1, helper )
        {
            
        }
        
        //------------------------------------------------------------
        #endregion
        #region Used methods

        //------------------------------------------------------------
        protected override void Attach( CtiHookGlobal hook )
        {
            // Runs from the base Subscribe, before the hook is subscribed.
            hook.OnGlobalInfo += new CtiGlobalInfoHandler( DispatchGlobalInfo );
        }

        //------------------------------------------------------------
        protected override void Detach( CtiHookGlobal hook )
        {
            // The new delegate equals the one added in Attach, since delegates compare by target
            // and method.
            hook.OnGlobalInfo -= new CtiGlobalInfoHandler( DispatchGlobalInfo );
        }

        //------------------------------------------------------------
        private void DispatchGlobalInfo( List<CtiGlobalState> state )
        {
            // The state list from the hook is passed on as the same list object, only when this
            // proxy has listeners.
            if( OnGlobalInfo != null ) OnGlobalInfo( state );
        }

        //------------------------------------------------------------
        #endregion
   }
}
