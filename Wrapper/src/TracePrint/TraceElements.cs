using System;
using System.Collections.Generic;
using System.Text;

namespace Wrapper.TracePrint
{
    /// <summary>
    /// The values one record carries for one address kind.
    /// </summary>
    public class AddressCollection
    {
        /// <summary>
        /// Number of address kinds a record is searched for (indexes of KerDefinesTraceAddresses).
        /// </summary>
        public const int KindsCount = 10;

        public int Count;
        public TraceRecordElementBaseType[] Addr;

        public AddressCollection()
        {
            Addr = new TraceRecordElementBaseType[0];
        }

        internal void Add(TraceRecordElementBaseType Element)
        {
            TraceRecordElementBaseType[] A = new TraceRecordElementBaseType[Count + 1];
            Array.Copy(Addr, A, Count);
            A[Count++] = Element;
            Addr = A;
        }
    }

    /// <summary>
    /// Holds the elements decoded from a record (the parser) or built for it (a core link).
    /// </summary>
    public interface ITraceRecordElementOwner
    {
        List<TraceRecordElementBase> Elements { get; }
        TraceRecordParser Parser { get; }
        bool ContainsUnion { get; set; }
        bool ContainsOffsetPointer { get; set; }
    }

    /// <summary>
    /// One decoded value of a record: a number, an enum, a text, a structure, a union member or an
    /// array, named after the member it was decoded from.
    /// </summary>
    public abstract class TraceRecordElementBase
    {
        public ITraceRecordElementOwner Owner;
        public BaseTypeDescriptor Desc;
        public string Name;
        /// <summary>Address kind this value is collected under; NO_TRACE_ADDRESS for none.</summary>
        public TracePrintGenerated.KerDefinesTraceAddresses TraceAddress = TracePrintGenerated.KerDefinesTraceAddresses.NO_TRACE_ADDRESS;
        /// <summary>Format of this value given by the member that holds it, or null.</summary>
        public TracePrintFormatInfo FormatInfo;

        protected TraceRecordElementBase(ITraceRecordElementOwner Owner, BaseTypeDescriptor Desc, string Name)
        {
            this.Owner = Owner;
            this.Desc = Desc;
            this.Name = Name;
        }
    }

    public class TraceRecordElementBaseType : TraceRecordElementBase
    {
        private List<TraceRecordElementBaseType> m_Elements;

        public TraceRecordElementBaseType(ITraceRecordElementOwner Owner, BaseTypeDescriptor Desc, string Name)
            : base(Owner, Desc, Name)
        {
        }

        /// <summary>
        /// Members of a structure, the chosen member of a union or the items of an array; empty
        /// for a single value.
        /// </summary>
        public List<TraceRecordElementBaseType> Elements
        {
            get
            {
                if (m_Elements == null)
                {
                    m_Elements = new List<TraceRecordElementBaseType>();
                }
                return m_Elements;
            }
        }

        /// <summary>
        /// The value handed to a format string: a number, an enum object or the text.
        /// </summary>
        public virtual object Value
        {
            get { return ToString(); }
        }

        /// <summary>
        /// The member of that name; with Recursive also searched below the members, depth first.
        /// Null when there is none.
        /// </summary>
        public TraceRecordElementBaseType GetMember(string MemberName, bool Recursive)
        {
            if (m_Elements == null)
            {
                return null;
            }
            foreach (TraceRecordElementBaseType E in m_Elements)
            {
                if (E.Name == MemberName)
                {
                    return E;
                }
            }
            if (Recursive)
            {
                foreach (TraceRecordElementBaseType E in m_Elements)
                {
                    TraceRecordElementBaseType M = E.GetMember(MemberName, true);
                    if (M != null)
                    {
                        return M;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Values of the same type with the same text are equal.
        /// </summary>
        public static bool Equals(TraceRecordElementBaseType A, TraceRecordElementBaseType B)
        {
            if (A == null || B == null)
            {
                return A == null && B == null;
            }
            if (A.Desc != null && B.Desc != null && A.Desc.Id != B.Desc.Id)
            {
                return false;
            }
            return A.ToString() == B.ToString();
        }

        /// <summary>
        /// Plain text of the value: members as "Name:value", items separated by ", ".
        /// </summary>
        public override string ToString()
        {
            if (m_Elements == null)
            {
                return "";
            }
            StringBuilder B = new StringBuilder();
            foreach (TraceRecordElementBaseType E in m_Elements)
            {
                if (B.Length > 0)
                {
                    B.Append(' ');
                }
                B.Append(E.Name).Append(':').Append(E.ToString());
            }
            return B.ToString();
        }
    }

    /// <summary>
    /// A number of the given width in bytes.
    /// </summary>
    public class TraceRecordElementOrdinal : TraceRecordElementBaseType
    {
        public int Width;
        public long ValueLong { get; set; }

        public TraceRecordElementOrdinal(ITraceRecordElementOwner Owner, BaseTypeDescriptor Desc, string Name, int Width)
            : base(Owner, Desc, Name)
        {
            this.Width = Width;
        }

        public override object Value
        {
            get { return ValueLong; }
        }

        public override string ToString()
        {
            return ValueLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A number of an enum or bitfield type, shown by its names.
    /// </summary>
    public class TraceRecordElementEnum : TraceRecordElementOrdinal
    {
        private EnumBitFieldBaseDescriptor m_EnumDesc;

        public TraceRecordElementEnum(ITraceRecordElementOwner Owner, BaseTypeDescriptor Desc, string Name, int Width, EnumBitFieldBaseDescriptor EnumDesc)
            : base(Owner, Desc, Name, Width)
        {
            m_EnumDesc = EnumDesc;
        }

        public override object Value
        {
            get
            {
                EnumDescriptor E = m_EnumDesc as EnumDescriptor;
                if (E != null)
                {
                    return E.GetObject(ValueLong);
                }
                return ((BitfieldDescriptor)m_EnumDesc).GetObject(ValueLong);
            }
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// A union: its one element is the member the selector chose.
    /// </summary>
    public class TraceRecordElementUnion : TraceRecordElementBaseType
    {
        public long Selector;

        public TraceRecordElementUnion(ITraceRecordElementOwner Owner, BaseTypeDescriptor Desc, string Name, long Selector)
            : base(Owner, Desc, Name)
        {
            this.Selector = Selector;
        }

        public override string ToString()
        {
            return Elements.Count > 0 ? Elements[0].ToString() : "";
        }
    }

    /// <summary>
    /// An array of Desc items; an array of characters is a text.
    /// </summary>
    public class TraceRecordElementArray : TraceRecordElementBaseType
    {
        public string Text;

        public TraceRecordElementArray(ITraceRecordElementOwner Owner, BaseTypeDescriptor Desc, string Name)
            : base(Owner, Desc, Name)
        {
        }

        public override string ToString()
        {
            if (Text != null)
            {
                return Text;
            }
            StringBuilder B = new StringBuilder();
            foreach (TraceRecordElementBaseType E in Elements)
            {
                if (B.Length > 0)
                {
                    B.Append(", ");
                }
                B.Append(E.ToString());
            }
            return B.ToString();
        }
    }

    /// <summary>
    /// An information element of a record: its descriptor and its contents.
    /// </summary>
    public class TraceRecordElementIE : TraceRecordElementBaseType
    {
        public IEDescriptor IE;

        public TraceRecordElementIE(ITraceRecordElementOwner Owner, IEDescriptor IE, string Name)
            : base(Owner, null, Name)
        {
            this.IE = IE;
        }

        public TraceRecordElementBaseType Contents
        {
            get { return Elements.Count > 0 ? Elements[0] : null; }
        }

        public override string ToString()
        {
            return Contents != null ? Contents.ToString() : "";
        }
    }

    /// <summary>
    /// Bytes that could not be decoded.
    /// </summary>
    public class TraceRecordElementRaw : TraceRecordElementBaseType
    {
        public byte[] Bytes;

        public TraceRecordElementRaw(ITraceRecordElementOwner Owner, string Name, byte[] Bytes)
            : base(Owner, null, Name)
        {
            this.Bytes = Bytes;
        }

        public override string ToString()
        {
            return BitConverter.ToString(Bytes).Replace('-', ' ');
        }
    }
}
