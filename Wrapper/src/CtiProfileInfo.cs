/*
 * Read-only profile record parsed from a CTI_IE_PROFILE element: numeric id, name, active flag,
 * presence string and a status enum. The constructor reads the attributes directly. It maps the
 * Status string through a fixed table and falls back to Invalid for any other value.
 */
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Profile information object. This is actually the profile
    ///    of the current user.
    /// </summary>
    /// <remarks>
    ///    This class closely mirrors the CTIDLL::CtiProfileInfo class.
    /// </remarks>
    public class CtiProfileInfo
    {
        #region public: Properties
        //------------------------------------------------------------

        public enum UserStatus
        {
            /// <summary>
            /// Values run from 0 upward in declaration order, so OnLine is 0 and Invalid is 8.
            /// </summary>
            OnLine = 0,
            OffLine,
            Away,
            DND,
            NotAvailable,
            Occupied,
            FreeForChat,
            OutToLunch,
            Invalid
        }

        public int          Id { get; private set; }
        public string       Name { get; private set; }

        public bool         Active { get; private set; }
        public UserStatus   Status { get; private set; }
        public string       PresenceString { get; private set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiProfileInfo( XmlElement xml )
        {
            Id = CtiHelper.ParseInteger( xml.GetAttribute( "Id" ) );
            Name = xml.GetAttribute( "Name" );
            // Only the exact string "YES" counts as active; any other value, including "yes" or a
            // missing attribute, gives false.
            Active = xml.GetAttribute( "IsActive" ) == "YES";
            PresenceString = xml.GetAttribute( "PresenceString" );

            // Matching is exact and case-sensitive.
            switch( xml.GetAttribute( "Status" ) )
            {
                case "ONLINE":
                    Status = UserStatus.OnLine;
                    break;
                case "OFFLINE":
                    Status = UserStatus.OffLine;
                    break;
                case "AWAY":
                    Status = UserStatus.Away;
                    break;
                case "DND":
                    Status = UserStatus.DND;
                    break;
                case "NOT_AVAILABLE":
                    Status = UserStatus.NotAvailable;
                    break;
                case "OCCUPIED":
                    Status = UserStatus.Occupied;
                    break;
                case "FREE_FOR_CHAT":
                    Status = UserStatus.FreeForChat;
                    break;
                case "OUT_TO_LUNCH":
                    Status = UserStatus.OutToLunch;
                    break;
                default:
                    // An unknown or missing Status maps to Invalid instead of throwing.
                    Status = UserStatus.Invalid;
                    break;
            }
        }

        //------------------------------------------------------------
        #endregion
    }
}
