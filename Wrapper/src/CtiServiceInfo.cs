using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Service information object. It contains a station, a service
    ///    and a listening user.
    /// </summary>
    /// <remarks>
    ///    This class closely mirrors the CTIDLL::CtiServiceInfo class.
    /// </remarks>
    public class CtiServiceInfo
    {
        //----------------------------------------------------------------
        #region public: Properties
        
        public int Id { get; private set; }
        public int Station { get; private set; }
        public int User { get; private set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        //------------------------------------------------------------
        public CtiServiceInfo( XmlElement xml )
        {
            // The service id is read from the Service attribute, not from Id.
            Id = CtiHelper.ParseInteger( xml.GetAttribute( "Service" ) );
            Station = CtiHelper.ParseInteger( xml.GetAttribute( "Station" ) );
            User = CtiHelper.ParseInteger( xml.GetAttribute( "User" ) );
        }
        
        //------------------------------------------------------------
        #endregion
    }
}
