/*
 * Holds the runtime descriptions the trace printer uses to format values, each built from a
 * generated descriptor. BaseTypeDescriptor copies a type's widths, flags and format strings and
 * picks a default formatter. BitfieldDescriptor adds a mask per member and turns a raw value into
 * either the base object or a BitfieldObject, which prints its simple part, its named members and
 * any leftover bits. ConstructedTypeDescriptor keeps structure format info in one shared entry and
 * union format info per selector value, falling back to the shared entry, together with the trace
 * addresses bound to its fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security;

using CommonUtils.DefsGen;

namespace Wrapper.TracePrint
{
    /// <summary>
    /// One format string with its argument names and, for per-line entries, the line number it
    /// belongs to (-1 when there is none).
    /// </summary>
    public class TracePrintFormatInfo
    {
        public int Line;
        public string Format;
        public string[] Args;

        private TracePrintFormatInfo(String Fmt, String Arg, int Line)
        {
            this.Line = Line;
            Format = Fmt;
            if (Arg != null)
            {
                // Split on commas with no trimming, so "a, b" gives "a" and " b". Args stays null
                // when no argument string is given.
                Args = Arg.Split(',');
            }
        }

        /// <summary>
        /// Returns null only when format, arguments and line are all absent, so callers can skip
        /// types or lines that have no formatting. The two-argument overload passes -1, so it
        /// returns null whenever both strings are null.
        /// </summary>
        public static TracePrintFormatInfo Create(String Fmt, String Args, int Line)
        {
            if (Fmt == null && Args == null && Line == -1)
            {
                return null;
            }
            return new TracePrintFormatInfo(Fmt, Args, Line);
        }

        public static TracePrintFormatInfo Create(String Fmt, String Args)
        {
            return Create(Fmt, Args, -1);
        }
    }

    public class BaseTypeDescriptor
    {
        private TracePrintGenerated.KerDefinesGeneratedTypes m_Id;
        public TypeContents Contents;
        public TracePrintGenerated.KerDefinesGeneratedTypes PointerBaseId;
        public int OrdinalWidth;
        public int ExplicitWidth;
        public int ImplicitWidth;
        public bool ContainsPointer;
        public bool Signed;
        public FormaterTypeDelegate Formater;
        public TracePrintFormatInfo FormatInfo;
        public TracePrintFormatInfo TopAttrFormatInfo;

        public TracePrintGenerated.KerDefinesGeneratedTypes Id
        {
            get
            {
                return m_Id;
            }
        }

        public BaseTypeDescriptor(TracePrintGenerated.BaseTypeGeneratedDescriptor GD)
        {
            m_Id = GD.Id;
            Contents = GD.Contents;
            PointerBaseId = GD.PointerBaseId;
            OrdinalWidth = GD.OrdinalWidth;
            ExplicitWidth = GD.ExplicitWidth;
            ImplicitWidth = GD.ImplicitWidth;
            ContainsPointer = GD.ContainsPointer;
            Signed = GD.Signed;
            // The formatter is chosen from the contents kind and the id. FormatInfo and
            // TopAttrFormatInfo are null when the generated descriptor has neither a format nor
            // arguments.
            Formater = TraceRecordPrinter.GetDefaultFormaterTypeDelegate(Contents, m_Id);
            FormatInfo = TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs);
            TopAttrFormatInfo = TracePrintFormatInfo.Create(GD.TraceTopAttrFormat, GD.TraceTopAttrArgs);
        }
    }

    /// <summary>
    /// One printable member of a bitfield value. It prints its name, taken from the owner's name
    /// table when NameIndex is not -1 and from the member's own name otherwise, followed by the
    /// member's value in parentheses when there is one, e.g. Mode(3).
    /// </summary>
    class BitfieldObjectMember
    {
        BitfieldDescriptorMember MemberDesc;
        int NameIndex;
        IConvertible EnumObject;

        public BitfieldObjectMember(BitfieldDescriptorMember MemberDesc, int NameIndex, IConvertible EnumObject)
        {
            this.MemberDesc = MemberDesc;
            this.NameIndex = NameIndex;
            this.EnumObject = EnumObject;
        }

        internal string ToString(IFormatProvider provider)
        {
			string name;

            if (NameIndex != -1)
            {
                name = MemberDesc.Owner.GetName(NameIndex);
            }
            else
            {
                name = MemberDesc.Name;
            }

            if (EnumObject != null)
            {
                return string.Format(provider, "{0}({1})", name, EnumObject);
            }

            return name;
        }
    }

    /// <summary>
    /// A bitfield value split for printing. The constructor takes the bits under SimpleMask as one
    /// base object and adds a BitfieldObjectMember for each descriptor member that yields a name or
    /// a value. Bits outside AllMask are kept in NoMembers so they are still shown.
    /// </summary>
    class BitfieldObject : EnumBitfieldConvertibleFormattableObject
    {
        IConvertible Simple;
        uint NoMembers;
        List<BitfieldObjectMember> Members;

        void AddMember(BitfieldDescriptorMember M, uint Value)
        {
            int NameIndex = -1;
            IConvertible EnumObject = null;
            // Isolates the member's bits and shifts them down: with Mask 0x70 and Offset 4, Value
            // 0x25 gives 0x20 >> 4 = 2.
            uint eValue = (Value & M.Mask) >> M.Offset;

            // A one-bit member is a flag. It is skipped when clear and, when set, shows as its
            // name alone, so it is kept only if the owner has a name for its mask.
            if (M.Width == 1)
            {
                if (eValue == 0)
                {
                    return;
                }
            }
            else if (M.EnumDesc != null)
            {
                EnumObject = M.EnumDesc.GetObject(eValue) as IConvertible;
            }
            else
            {
                // A boxed uint is always IConvertible, so a wider member without an enum is always
                // added and is printed with its raw number.
                EnumObject = eValue as IConvertible;
            }

            NameIndex = M.Owner.GetNameIndex((int)M.Mask);

            if (NameIndex != -1 || EnumObject != null)
            {
                if (Members == null)
                {
                    Members = new List<BitfieldObjectMember>();
                }
                Members.Add(new BitfieldObjectMember(M, NameIndex, EnumObject));
            }
        }

        public BitfieldObject(BitfieldDescriptor Owner, object O, int NameIndex, uint Value)
            : base(Owner, O, NameIndex)
        {
            uint SimpleValue;

            NoMembers = Value & ~Owner.AllMask;

            SimpleValue = Value & Owner.SimpleMask;
            if (SimpleValue != 0)
            {
                Simple = Owner.GetBaseObject(SimpleValue) as IConvertible;
            }

            foreach (BitfieldDescriptorMember m in Owner.Members)
            {
                AddMember(m, Value);
            }
        }

        /// <summary>
        /// Joins the simple part, the members and the leftover bits with ", ", e.g. "A, Flag,
        /// Rest(100)" for leftover bits 0x100. The result is an empty string when none of them is
        /// present. The format string passed to ToString(format, provider) is ignored.
        /// </summary>
        private string Format(IFormatProvider provider)
        {
            bool empty = true;
            StringBuilder builder = new StringBuilder();

            if (Simple != null)
            {
                builder.Append(Simple.ToString(provider));
                empty = false;
            }

            if (Members != null)
            {
                foreach (BitfieldObjectMember all in Members)
                {
					if (!empty)
					{
                        builder.Append(", ");
					}
                    builder.Append(all.ToString(provider));
                    empty = false;
                }
            }

            if (NoMembers != 0)
            {
                if (empty == false)
                {
                    builder.Append(", ");
                }
                builder.AppendFormat(provider, "Rest({0:x})", NoMembers);
                empty = false;
            }

            return builder.ToString();
        }

        public override string ToString()
        {
            return Format(null);
        }
        public override string ToString(IFormatProvider provider)
        {
            return Format(provider);
        }
        public override string ToString(String format, IFormatProvider provider)
        {
            return Format(provider);
        }
    }

    public class BitfieldDescriptorMember
    {
        public BitfieldDescriptor Owner;
        public EnumDescriptor EnumDesc;
        public string Name;
        public uint Mask;
        public int Offset;
        public int Width;

        public BitfieldDescriptorMember(BitfieldDescriptor Owner, TraceDescriptors TD, TracePrintGenerated.BitfieldMembersGeneratedDescriptor GD)
        {
            this.Owner = Owner;
            Name = GD.Name;
            // Puts Width one-bits at Offset: Width 3 and Offset 4 give 0x7 << 4 = 0x70.
            Mask = ((1u << GD.Width) - 1) << GD.Offset;
            Offset = GD.Offset;
            Width = GD.Width;
            // When IdEnum equals _NUM_EnumAtmTestStructureStates, EnumDesc stays null and the
            // member's value is printed as a plain number.
            if (GD.IdEnum != TracePrintGenerated.KerDefinesGeneratedTypes._NUM_EnumAtmTestStructureStates)
            {
                EnumDesc = TD.GetEnumDesc(GD.IdEnum);
            }
        }
    }

    public class BitfieldDescriptor : EnumBitFieldBaseDescriptor
    {
        public uint AllMask;
        public uint SimpleMask;
        public List<BitfieldDescriptorMember> Members;

        public BitfieldDescriptor(BaseTypeDescriptor BT) : base(BT)
        {
            Members = new List<BitfieldDescriptorMember>(); ;
        }

        /// <summary>
        /// Returns the base object alone when the value is nonzero and has no bits outside
        /// SimpleMask; otherwise it returns a BitfieldObject. Example with SimpleMask 0x0F: 0x05
        /// returns the base object and 0x15 returns a BitfieldObject. The mask tests use only the
        /// low 32 bits, while GetBaseObject receives the full value.
        /// </summary>
        public object GetObject(Int64 Value)
        {
            uint UValue = (uint)Value;
            object Obj = GetBaseObject(Value);

            uint NoMembersMask = UValue & ~SimpleMask;

            if (Value == 0 || (NoMembersMask != 0))
            {
                return new BitfieldObject(this, Obj, -1, UValue);
            }

            return Obj;
        }

        internal void AddMember(TracePrintGenerated.BitfieldMembersGeneratedDescriptor GD, TraceDescriptors TD)
        {
            Members.Add(new BitfieldDescriptorMember(this, TD, GD));
        }

        /// <summary>
        /// Until this is called both masks are zero, so GetObject wraps every value in a
        /// BitfieldObject and every bit is also shown in Rest.
        /// </summary>
        public void AddBitFieldSpecific(TracePrintGenerated.BitfieldGeneratedDescriptor GD)
        {
            AllMask = GD.AllMask;
            SimpleMask = GD.SimpleMask;
        }
    }

    /// <summary>
    /// Format info for one structure layout or union variant: per-line formats sorted by line
    /// number, plus parallel per-member trace and top-attribute entries. The two member lists are
    /// filled together, so index i of both belongs to member i.
    /// </summary>
    public class ConstructedTypeTraceFormatInfo
    {
        List<TracePrintFormatInfo> MembersFormatInfo;
        List<TracePrintFormatInfo> TopAttrFormatInfo;
        public SortedList<int, TracePrintFormatInfo> LinesFormatInfo;
        public TracePrintTypeFormatMode FormatMode;

        public ConstructedTypeTraceFormatInfo()
        {
            MembersFormatInfo = new List<TracePrintFormatInfo>();
            TopAttrFormatInfo = new List<TracePrintFormatInfo>();
        }

        /// <summary>
        /// An index past the end returns the last entry, so trailing members reuse the final
        /// format. The list must not be empty, since Count - 1 would then be -1.
        /// </summary>
        public TracePrintFormatInfo GetMemberTraceFmtInfo(int i)
        {
            if (i >= MembersFormatInfo.Count)
            {
                i = MembersFormatInfo.Count - 1;
            }
            return MembersFormatInfo[i];
        }

        public TracePrintFormatInfo GetMemberTopAttrFmtInfo(int i)
        {
            if (i >= TopAttrFormatInfo.Count)
            {
                i = TopAttrFormatInfo.Count - 1;
            }
            return TopAttrFormatInfo[i];
        }

        public void AddMemberFormatInfo(TracePrintFormatInfo Trace, TracePrintFormatInfo Attr)
        {
            MembersFormatInfo.Add(Trace);
            TopAttrFormatInfo.Add(Attr);
        }

        public void AddLineFormatInfo(TracePrintFormatInfo Line)
        {
            if (LinesFormatInfo == null)
            {
                LinesFormatInfo = new SortedList<int, TracePrintFormatInfo>();
            }
            // SortedList.Add throws on a duplicate line number, so each line number may be added
            // only once per layout.
            LinesFormatInfo.Add(Line.Line, Line);
        }
    }

    public struct ConstructedTypeTraceAddressDescriptor
    {
        public String Field;
        public TracePrintGenerated.KerDefinesTraceAddresses Addr;
        public ConstructedTypeTraceAddressDescriptor(TracePrintGenerated.KerDefinesTraceAddresses a_Addr, string a_Field)
        {
            Field = a_Field;
            Addr = a_Addr;
        }
    }

    public class ConstructedTypeDescriptor
    {
        public BaseTypeDescriptor BaseTypeDesc;
        ConstructedTypeTraceFormatInfo StructFormatInfo;
        SortedList<Int64, ConstructedTypeTraceFormatInfo> UnionFormatInfo;
        public List<ConstructedTypeTraceAddressDescriptor> TraceAddresses;

        public ConstructedTypeDescriptor(BaseTypeDescriptor BT)
        {
            BaseTypeDesc = BT;
        }

        /// <summary>
        /// Looks up the union variant for Selector. It falls back to the structure entry when the
        /// type has no union info or the selector is unknown, and that fallback creates an empty
        /// entry, so the result is never null.
        /// </summary>
        public ConstructedTypeTraceFormatInfo SearchFormatInfo(Int64 Selector)
        {
            if (UnionFormatInfo == null)
            {
                return SearchFormatInfo();
            }

            ConstructedTypeTraceFormatInfo info;
            if (UnionFormatInfo.TryGetValue(Selector, out info) == false)
            {
                return SearchFormatInfo();
            }
            return info;
        }

        public ConstructedTypeTraceFormatInfo SearchFormatInfo()
        {
            return GetFormatInfo();
        }

        /// <summary>
        /// Creates the variant entry on first use, so union lines can be registered for a selector
        /// without any earlier setup.
        /// </summary>
        protected ConstructedTypeTraceFormatInfo GetFormatInfo(Int64 Selector)
        {
            if (UnionFormatInfo == null)
            {
                UnionFormatInfo = new SortedList<Int64, ConstructedTypeTraceFormatInfo>();
            }

            ConstructedTypeTraceFormatInfo Info;
            if (UnionFormatInfo.TryGetValue(Selector, out Info) == false)
            {
                Info = new ConstructedTypeTraceFormatInfo();
                UnionFormatInfo.Add(Selector, Info);
            }
            return Info;
        }

        protected ConstructedTypeTraceFormatInfo GetFormatInfo()
        {
            if (StructFormatInfo == null)
            {
                StructFormatInfo = new ConstructedTypeTraceFormatInfo();
            }
            return StructFormatInfo;
        }

        internal void AddTraceLine(TracePrintGenerated.StructureTraceFormatingLineDescriptor GD)
        {
            TracePrintFormatInfo LineInfo = TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs, GD.TraceLine);
            if (LineInfo != null)
            {
                GetFormatInfo().AddLineFormatInfo(LineInfo);
            }
        }

        public void AddTraceLine(Int64 Selector, TracePrintGenerated.UnionTraceFormatingLineDescriptor GD)
        {
            TracePrintFormatInfo LineInfo = TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs, GD.TraceLine);
            if (LineInfo != null)
            {
                GetFormatInfo(Selector).AddLineFormatInfo(LineInfo);
            }
        }

        public void AddTraceAddress(TracePrintGenerated.TraceAddressGeneratedDescriptor GD)
        {
            if (TraceAddresses == null)
            {
                TraceAddresses = new List<ConstructedTypeTraceAddressDescriptor>();
            }
            // Binds a field name to the trace address kind its value is recorded under. The list
            // is created on the first binding.
            TraceAddresses.Add(new ConstructedTypeTraceAddressDescriptor(GD.Address, GD.Field));
        }
    }

    public class ConstructedTypeMemberDescriptor
    {
        public String Name;
        public BaseTypeDescriptor Desc;
        public bool IsArray;
        public int ArraySize;
        public bool IsPointer;
        public int PointerDepth;
        public bool OffsetPointer;
        public TracePrintGenerated.KerDefinesTraceAddresses TraceAddress;

        public ConstructedTypeMemberDescriptor(TraceDescriptors TD, String a_Name, TracePrintGenerated.KerDefinesGeneratedTypes a_Id, int a_ArraySize, int a_PointerDepth, bool a_OffsetPointer, TracePrintGenerated.KerDefinesTraceAddresses a_TraceAddress)
        {
            Name = a_Name;
            Desc = TD[a_Id];
            ArraySize = a_ArraySize;
            // An ArraySize of -1 marks a member that is not an array, and a PointerDepth of 0
            // marks one that is not a pointer. Any other value sets the matching flag.
            if (ArraySize != -1)
            {
                IsArray = true;
            }
            PointerDepth = a_PointerDepth;
            OffsetPointer = a_OffsetPointer;
            if (PointerDepth != 0)
            {
                IsPointer = true;
            }
            TraceAddress = a_TraceAddress;
        }
    }
}
