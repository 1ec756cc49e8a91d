/*
 * Holds one destination as an Id and Type pair and exposes both by member name through
 * IDbXmlStruct. Get returns null and Set does nothing for any other name, and Has reports true
 * only for Id and Type.
 */
using Wrapper;

namespace ZaldeDex.Speakers {
    public class Destination : IDbXmlStruct {
        public decimal Id { get; set; }
        public string Type { get; set; }

        public Destination(decimal id, string type) {
            Id = id;
            Type = type;
        }

        /// <summary>
        /// IDbXmlStruct
        /// </summary>
        public object Get(string member) {
            switch (member) {
                case "Id": return Id;
                case "Type": return Type;
                default: return null;
            }
        }

        /// <summary>
        /// IDbXmlStruct
        /// </summary>
        public void Set(string member, object value) {
            switch (member) {
                // Unboxing cast, so value must be a boxed decimal here (and a string for Type);
                // any other type throws InvalidCastException.
                case "Id": Id = (decimal) value; break;
                case "Type": Type = (string)value; break;
            }
        }

        /// <summary>
        /// IDbXmlStruct
        /// </summary>
        public bool Has(string member) {
            switch (member) {
                case "Id":
                case "Type":
                    return true;
                default:
                    return false;
            }
        }
    }
}
