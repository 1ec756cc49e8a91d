/*
 * Gives string-keyed access to three values, Id, Type and ParentGroupId, so generic code can read
 * and write them by member name, with Has reporting which names are accepted.
 */
using System;
using Wrapper;

namespace ZaldeDex.Sources.NetMike
{
    public class DbXmlDestination : IDbXmlStruct
    {
        const string IdProperty = "Id";
        const string TypeProperty = "Type";
        const string ParentGroupIdProperty = "ParentGroupId";

        public decimal Id { get; set; }
        public string Type { get; set; }
        public decimal ParentGroupId { get; set; }

        public object Get(string member)
        {
            switch (member)
            {
                case IdProperty: return Id;
                case TypeProperty: return Type;
                case ParentGroupIdProperty: return ParentGroupId;
                // Any name other than the three constants throws, so callers can check Has first.
                default: throw new ArgumentException(String.Format("Unknown member '{0}'.", member));
            }
        }

        public void Set(string member, object value)
        {
            switch (member)
            {
                // Unboxing needs the exact type, so a boxed int here throws InvalidCastException;
                // names that match no case are ignored.
                case IdProperty: Id = (decimal)value; break;
                case TypeProperty: Type = (string)value; break;
                case ParentGroupIdProperty: ParentGroupId = (decimal)value; break;
            }
        }

        public bool Has(string member)
        {
            return member == IdProperty || member == TypeProperty || member == ParentGroupIdProperty;
        }
    }
}
