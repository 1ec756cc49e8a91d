/*
 * Hook for the Service object (id -1) that turns CTI_SERVICE_DTMF_IND into OnDtmf with the service
 * information and the DTMF string. Both constructors subscribe OnEvent to the base OnMessage
 * event. The (type, id) constructor is the form CtiHookProxy<T> invokes. Other message names are
 * ignored, and nothing is parsed while OnDtmf has no listener.
 */
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for the services. Normally used with CtiHookProxy<T>.
    /// </summary>
    public class CtiHookService : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties

        /// <summary>
        ///    CTI_SERVICE_DTMF_IND
        /// </summary>
        public event CtiDtmfInfoHandler OnDtmf;
        
        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookService() : base( CtiObjectType.Service, -1 )
        {
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        /// <summary>
        ///    The constructor used for inheritance with default
        ///    hook proxy.
        /// </summary>
        public CtiHookService( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // Proxies create the hook only through this constructor, so it subscribes too.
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
                case "CTI_SERVICE_DTMF_IND":
                    // The listener test avoids both parsing and invoking a null event.
                    if( OnDtmf != null ) DtmfInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        private void DtmfInd( XmlElement xml )
        {
            // Both elements are optional; a missing CTI_IE_SERVICE gives a null CtiServiceInfo and
            // a missing CTI_IE_SERVICE_PAR gives a null DTMF string, while the event is still
            // raised.
            XmlElement service = xml["CTI_IE_SERVICE"];
            XmlElement par     = xml["CTI_IE_SERVICE_PAR"];
            OnDtmf(
                service != null ? new CtiServiceInfo( service ) : null,
                par != null ? par.GetAttribute( "Dtmf" ) : null );
        }
        
        //------------------------------------------------------------
        #endregion
    }
}
