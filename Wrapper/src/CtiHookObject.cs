/*
 * Hook for a station, call-id or port object that turns CTI_CALL_INFO_IND into OnCallInfo and
 * CTI_AOC_MISSED_IND into OnMissedCall. The only constructor takes type and id, which is also the
 * form CtiHookProxy<T> invokes. It rejects any other object type and then subscribes OnEvent to
 * the base OnMessage event. Each indication is parsed only when its event has listeners, and other
 * message names are ignored.
 */
using System;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Hook for the call.
    /// </summary>
    public class CtiHookObject : CtiHook
    {
        //----------------------------------------------------------------
        #region public: Events/properties
        
        /// <summary>
        ///    CTI_CALL_INFO_IND
        /// </summary>
        public event CtiCallInfoHandler OnCallInfo;

        /// <summary>
        ///    CTI_AOC_MISSED_IND
        /// </summary>
        public event CtiMissedCallHandler OnMissedCall;

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        /// <summary>
        ///    Default constructor.
        /// </summary>
        public CtiHookObject( CtiObjectType objType, int objId ) :
            base( objType, objId )
        {
            // The base constructor has already run with these arguments when the type is checked.
            switch( objType )
            {
                case CtiObjectType.Station:
                case CtiObjectType.CallId:
                case CtiObjectType.Port:
                    break;
                default:
                    // For example, a Msg or Global type ends here with an ArgumentException, and
                    // OnEvent is never subscribed.
                    throw new ArgumentException();
            }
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
                case "CTI_CALL_INFO_IND":
                    // The listener test avoids building CtiCallInfo when nothing listens.
                    if( OnCallInfo != null ) CallInfoInd( msg.Root );
                    break;
                case "CTI_AOC_MISSED_IND":
                    if( OnMissedCall != null ) MissedCallInd( msg.Root );
                    break;
            }
        }

        //------------------------------------------------------------
        private void CallInfoInd( XmlElement xml )
        {
            // Listeners get the hook's base Obj with the call information parsed from the message
            // root.
            OnCallInfo( Obj, new CtiCallInfo( xml ) );
        }

        //------------------------------------------------------------
        private void MissedCallInd( XmlElement xml )
        {
            XmlElement stationEl = xml[ "CTI_IE_STATION" ];
            // A missing CTI_IE_STATION element drops the indication. Otherwise the station's Id
            // attribute is parsed and passed to OnMissedCall.
            if( stationEl == null ) return;
            OnMissedCall( CtiHelper.ParseInteger( stationEl.GetAttribute( "Id" ) ) );
        }

        //------------------------------------------------------------
        #endregion
    }
}
