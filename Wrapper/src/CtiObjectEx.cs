/*
 * CtiObject with an extra ExId attribute, written as a CTI_IE_OBJECT_EX element. It reuses the
 * base parsing and type table, then reads or appends ExId. For example, (Station, 5, 2) serializes
 * as <CTI_IE_OBJECT_EX Type="STATION" Id="5" ExId="2"/>. Equality and hashing are inherited, so
 * ExId takes no part in either.
 */
using System.Text;

namespace Wrapper
{
    //----------------------------------------------------------------
    public class CtiObjectEx : CtiObject
    {
        //------------------------------------------------------------
        #region public: Properties

        public int ExId { get; set; }

        #endregion
        #region public: Constructors/destructor
        //------------------------------------------------------------

        public CtiObjectEx( CtiObjectType type, int id, int exId ) :
            base( type, id )
        {
            ExId = exId;
        }

        public CtiObjectEx( System.Xml.XmlElement xml ) : base( xml )
        {
            // The base constructor has already validated Type and read Id; only ExId is added
            // here.
            ExId = CtiHelper.ParseInteger( xml.GetAttribute( "ExId" ) );
        }

        //------------------------------------------------------------
        #endregion
        #region Used methods

        protected override void AppendNodeName( StringBuilder xml )
        {
            // Only the element name changes; the surrounding <.../> comes from the base Append.
            xml.Append( "CTI_IE_OBJECT_EX" );
        }
        protected override void AppendNodeAttrs( StringBuilder xml )
        {
            // The base attributes come first, so ExId is always the last attribute.
            base.AppendNodeAttrs( xml );
            xml.Append( " ExId=\"" );
            xml.Append( ExId );
            xml.Append( '"' );
        }

        //------------------------------------------------------------
        #endregion
    }
}
