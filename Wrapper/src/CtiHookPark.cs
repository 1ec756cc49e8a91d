/*
 * Hook for the Park object (id -1) that turns CTI_PARK_IND into OnSlotInfo with a slot id and a
 * call id. Both constructors subscribe OnEvent to the base OnMessage event. The (type, id) form is
 * the one CtiHookProxy<T> invokes by reflection. OnEvent ignores other message names and parses
 * nothing when OnSlotInfo has no listeners.
 */
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for the parking system.
    /// </summary>
    public class CtiHookPark : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        
        /// <summary>
        ///    CTI_PARK_IND
        /// </summary>
        public event CtiParkSlotInfoHandler OnSlotInfo;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiHookPark() : base( CtiObjectType.Park, -1 )
        {
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        /// <summary>
        ///    The constructor used for inheritance with default
        ///    hook proxy.
        /// </summary>
        public CtiHookPark( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // Proxies create the hook only through this constructor, so it subscribes as well.
            OnMessage += new CtiMsgHandler( OnEvent );    
        }

        //------------------------------------------------------------
        #endregion
        #region private: Methods

        //------------------------------------------------------------
        private void OnEvent( CtiMessage msg )
        {
            switch( msg.Name )
            {
                case "CTI_PARK_IND":
                    // The listener test both skips parsing and avoids invoking a null event.
                    if( OnSlotInfo != null ) SlotInfoInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        private void SlotInfoInd( XmlElement xml )
        {
            int slotId = CtiHelper.GetObjectId( xml, "CTI_IE_PARK_SLOT" );
            // A slot id of -1 from GetObjectId drops the indication, so listeners only see
            // indications with a slot.
            if( slotId == -1 ) return;

            // Only the slot id is checked; the call id is forwarded exactly as GetObjectId returns
            // it.
            OnSlotInfo( slotId, CtiHelper.GetObjectId( xml, "CTI_IE_CALL_ID" ) );
        }

        //------------------------------------------------------------
        #endregion
    }
}
