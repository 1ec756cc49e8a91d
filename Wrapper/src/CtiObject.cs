/*
 * Type-and-id pair that can be read from an element's Type and Id attributes and written back as
 * an XML element. The XML constructor and AppendNodeAttrs share one table between Type strings and
 * CtiObjectType values. An object written by Append therefore parses back to an equal object.
 * Append fixes the element frame and calls two virtual methods for the node name and attributes,
 * which CtiObjectEx overrides to add its own. Equals and GetHashCode use only Type and Id, so
 * objects can serve as keys.
 */
using System;
using System.Text;
using System.Xml;

namespace Wrapper
{
    //----------------------------------------------------------------
    /// <summary>
    ///    Object is the most simple entity inside the CTI API. It has
    ///    a type and an identifier. The type may refer to a station,
    ///    call or any other object that is controlled by the
    ///    telephony server.
    /// </summary>
    /// <remarks>
    ///    This class closely mirrors the CTIDLL::CtiObject class.
    /// </remarks>
    public class CtiObject
    {
        //------------------------------------------------------------
        #region public: Properties

        public CtiObjectType    Type { get; set; }              
        /// <summary>
        /// Both properties are settable, so an object used as a key must not be changed while
        /// stored, or its hash no longer matches.
        /// </summary>
        public int              Id   { get; set; }

        //------------------------------------------------------------
        #endregion
        #region public: Constructors/destructor

        /// <summary>
        ///    Creates the object with selected type and object identifier.
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="id">Object identifier. Can be empty.</param>
        public CtiObject( CtiObjectType type, int id )
        {                      
            Type = type;
            Id   = id;
        }
        /// <summary>
        /// Builds the object from an element such as &lt;CTI_IE_OBJECT Type="STATION" Id="5"/&gt;,
        /// with the element name itself not checked.
        /// </summary>
        public CtiObject( XmlElement xml )
        {
            switch( xml.GetAttribute( "Type" ) )
            {
                case "ALL":
                    Type = CtiObjectType.All;
                    break;
                case "GLOBAL":
                    Type = CtiObjectType.Global;
                    break;
                case "STATION":
                    Type = CtiObjectType.Station;
                    break;
                case "CALL_ID":
                    Type = CtiObjectType.CallId;
                    break;
                case "PORT":
                    Type = CtiObjectType.Port;
                    break;
                case "MSG":
                    Type = CtiObjectType.Msg;
                    break;
                case "PROFILE":
                    Type = CtiObjectType.Profile;
                    break;
                case "SERVICE":
                    Type = CtiObjectType.Service;
                    break;
                case "USER":
                    Type = CtiObjectType.User;
                    break;
                case "PARK":
                    Type = CtiObjectType.Park;
                    break;
                case "TERMINAL":
                    Type = CtiObjectType.Terminal;
                    break;
                default:
                    // A missing or unrecognised Type attribute throws ArgumentException before Id
                    // is read.
                    throw new ArgumentException();
            }
            // The Id is parsed only after the type has been recognised.
            Id = CtiHelper.ParseInteger( xml.GetAttribute( "Id" ) );
        }

        //------------------------------------------------------------
        #endregion
        #region Used methods

        protected virtual void AppendNodeName( StringBuilder xml )
        {
            // Subclasses override this to write a different element name inside the same frame.
            xml.Append( "CTI_IE_OBJECT" );
        }

        /// <summary>
        /// Writes the attributes with a leading space, for example ` Type="PORT" Id="3"`. The
        /// strings mirror the table in the XML constructor.
        /// </summary>
        protected virtual void AppendNodeAttrs( StringBuilder xml )
        {
            xml.Append( " Type=\"" );
            switch( Type )
            {
                case CtiObjectType.All:
                    xml.Append( "ALL" );
                    break;
                case CtiObjectType.Global:
                    xml.Append( "GLOBAL" );
                    break;
                case CtiObjectType.Station:
                    xml.Append( "STATION" );
                    break;
                case CtiObjectType.CallId:
                    xml.Append( "CALL_ID" );
                    break;
                case CtiObjectType.Port:
                    xml.Append( "PORT" );
                    break;
                case CtiObjectType.Msg:
                    xml.Append( "MSG" );
                    break;
                case CtiObjectType.Profile:
                    xml.Append( "PROFILE" );
                    break;
                case CtiObjectType.Service:
                    xml.Append( "SERVICE" );
                    break;
                case CtiObjectType.User:
                    xml.Append( "USER" );
                    break;
                case CtiObjectType.Park:
                    xml.Append( "PARK" );
                    break;
                case CtiObjectType.Terminal:
                    xml.Append( "TERMINAL" );
                    break;
                default:
                    // A value outside the table throws, leaving the builder with a partly written
                    // element.
                    throw new ArgumentException();
            }
            
            xml.Append( "\" Id=\"" );
            xml.Append( Id );
            xml.Append( '"' );
        }


        /// <summary>
        /// Produces a self-closing element, for example &lt;CTI_IE_OBJECT Type="STATION"
        /// Id="5"/&gt;. Name and attributes come from the virtual methods above.
        /// </summary>
        public void Append( StringBuilder xml )
        {
            xml.Append( '<' );
            AppendNodeName( xml );
            AppendNodeAttrs( xml );
            xml.Append( "/>" );
        }

        /// <summary>
        ///    Objects of the same type and identifier are equal (CtiHook
        ///    keeps its hooks in a map keyed by the object).
        /// </summary>
        public override bool Equals( object obj )
        {
            CtiObject other = obj as CtiObject;
            // The `as` test accepts subclasses, so a CtiObjectEx equals a plain CtiObject with the
            // same type and id, and its ExId is not compared.
            return other != null && other.Type == Type && other.Id == Id;
        }

        public override int GetHashCode()
        {
            // The type goes into the high byte and is XORed with the id. For a type with
            // underlying value 2 and id 5 this gives (2<<24)^5 = 33554437, and with id -1 it gives
            // -33554433. Equal objects always hash alike.
            return ( (int)Type << 24 ) ^ Id;
        }

        //------------------------------------------------------------
        #endregion
    }
}
