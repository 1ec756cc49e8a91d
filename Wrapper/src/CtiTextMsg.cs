/*
 * Read-only text message parsed from a CTI_IE_MESSAGE element: id, calling address, receive time,
 * read status and text. The constructor fills each property from its own child element through
 * CtiHelper and CtiCpAddress. Status stays Invalid unless a flags element supplies a known value.
 * Text stays null when no CTI_IE_TEXT child exists.
 */
using System;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Text message object. A short class with several properties
    ///    and flags.
    /// </summary>
    /// <remarks>
    ///    This class closely mirrors the CTIDLL::CtiTextMsg class.
    /// </remarks>
    public class CtiTextMsg
    {
        //----------------------------------------------------------------
        #region public: Properties

        public enum MsgStatus
        {
            /// <summary>
            /// Default enum value is Readed, which is why the constructor sets Invalid explicitly
            /// first.
            /// </summary>
            Readed, Unreaded, Invalid
        }
        public int          Id { get; private set; }
        public CtiCpAddress CallingAddr { get; private set; }
        public MsgStatus    Status { get; private set; }
        public DateTime     Received { get; private set; }
        public string       Text { get; private set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiTextMsg( XmlElement xml )
        {
            // Initialize to an invalid state.
            Status = MsgStatus.Invalid;

            // The id, address and time are read through helpers, whose handling of a missing child
            // element decides these values.
            Id = CtiHelper.GetObjectId( xml, "CTI_IE_MSG_ID" );
            CallingAddr = CtiCpAddress.Create( xml, "CTI_IE_CALLING_ADDRESS" );
            Received = CtiHelper.GetTime( xml, "CTI_IE_TIME" );
            
            XmlElement flags = xml["CTI_IE_MSG_FLAGS"];
            // Without a CTI_IE_MSG_FLAGS element, Status stays Invalid.
            if( flags != null ) GetFlags( flags );

            XmlElement text = xml["CTI_IE_TEXT"];
            // The text is taken from the Text attribute of the child element, not from its inner
            // text.
            if( text != null ) Text = text.GetAttribute( "Text" );
        }

        //------------------------------------------------------------
        #endregion
        #region Used methods

        //------------------------------------------------------------
        private void GetFlags( XmlElement xml )
        {
            // Exact, case-sensitive match; any other value sets Invalid.
            switch( xml.GetAttribute( "Status" ) )
            {
                case "READED":
                    Status = MsgStatus.Readed;
                    break;
                case "UNREADED":
                    Status = MsgStatus.Unreaded;
                    break;
                default:
                    Status = MsgStatus.Invalid;
                    break;
            }
        }

        //------------------------------------------------------------
        #endregion
    }
}
