/*
 * Declares lookup tables that describe how the bytes of message trace records are laid out and
 * printed. Each class holds the fields of one kind of entry and a static Desc array of its
 * entries. The tables refer to one another only through KerDefinesGeneratedTypes ids and member
 * names held as strings. A trace id points to MESS_HDR, the structure member table lists its
 * fields, the union selector ties MessId to Group, and the union member table maps each Group
 * value to the enum that names that group's messages. Typedef, IE and trace address entries hang
 * further types and fields off the same ids.
 */
using System;
using CommonUtils.DefsGen;
using T = TracePrintGenerated.KerDefinesGeneratedTypes;

// Descriptor tables of the trace definitions (written by hand: the generator and the firmware
// headers are not in the tree). Wrapper.TracePrint.TraceDescriptors builds its descriptors from
// them. Only the entries needed to decode and print the records of KerDefinesTraceIds are here;
// the tables of kinds that these records do not use are empty.
namespace TracePrintGenerated
{
    /// <summary>
    /// One entry per type id, giving its kind, its widths in bits and bytes, and an optional print
    /// format for values of that type.
    /// </summary>
    public class BaseTypeGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes Id;
        public readonly TypeContents Contents;
        public readonly KerDefinesGeneratedTypes PointerBaseId;
        /// <summary>
        /// Width in bits, derived from bytes: a 2 byte UInt16_type gets 16, Hex32_type gets 32, and
        /// a constructed type built with Width 0 gets 0.
        /// </summary>
        public readonly int OrdinalWidth;
        /// <summary>
        /// The constructor sets this and ImplicitWidth to the same byte count, so no entry in Desc
        /// makes the two differ.
        /// </summary>
        public readonly int ExplicitWidth;
        public readonly int ImplicitWidth;
        public readonly bool ContainsPointer;
        /// <summary>
        /// Only Int32_type is built with Signed true; every other entry, the enums included, takes
        /// the false default.
        /// </summary>
        public readonly bool Signed;
        /// <summary>
        /// A composite format string. TraceArgs names, comma separated, the members whose values
        /// fill {0}, {1} and so on in order: CP_ADDRESS fills "[{0}:{1}]" with Plan then Num.
        /// </summary>
        public readonly string TraceFormat;
        public readonly string TraceArgs;
        public readonly string TraceTopAttrFormat;
        public readonly string TraceTopAttrArgs;

        /// <summary>
        /// Width is the size in bytes of a base or enum type (0 for a constructed type, whose size
        /// is that of its members).
        /// </summary>
        public BaseTypeGeneratedDescriptor(KerDefinesGeneratedTypes Id, TypeContents Contents, int Width,
            bool Signed = false, string TraceFormat = null, string TraceArgs = null)
        {
            this.Id = Id;
            this.Contents = Contents;
            // The constructor takes no separate base id, so every entry is its own pointer base.
            PointerBaseId = Id;
            OrdinalWidth = Width * 8;
            ExplicitWidth = Width;
            ImplicitWidth = Width;
            this.Signed = Signed;
            this.TraceFormat = TraceFormat;
            this.TraceArgs = TraceArgs;
        }

        /// <summary>
        /// Each type id that another table in this file names has an entry here: member types, IE
        /// contents, typedef elements, selector and group enums, and MESS_HDR. Int32_type is the
        /// one entry that no other table names. Read as a .NET format, Hex32_type's "0x{0:x}"
        /// prints the value 255 as 0xff.
        /// </summary>
        public static readonly BaseTypeGeneratedDescriptor[] Desc =
        {
            new BaseTypeGeneratedDescriptor(T.Int32_type, TypeContents.ct_BaseType, 4, true),
            new BaseTypeGeneratedDescriptor(T.UInt8_type, TypeContents.ct_BaseType, 1),
            new BaseTypeGeneratedDescriptor(T.UInt16_type, TypeContents.ct_BaseType, 2),
            new BaseTypeGeneratedDescriptor(T.UInt32_type, TypeContents.ct_BaseType, 4),
            new BaseTypeGeneratedDescriptor(T.Char_type, TypeContents.ct_BaseType, 1),
            new BaseTypeGeneratedDescriptor(T.Hex32_type, TypeContents.ct_BaseType, 4, false, "0x{0:x}"),
            new BaseTypeGeneratedDescriptor(T.KerDefinesMessGroups, TypeContents.ct_EnumType, 1),
            new BaseTypeGeneratedDescriptor(T.CP_E_MESS, TypeContents.ct_EnumType, 2),
            new BaseTypeGeneratedDescriptor(T.CCR_E_MESS, TypeContents.ct_EnumType, 2),
            new BaseTypeGeneratedDescriptor(T.CC_E_MESS, TypeContents.ct_EnumType, 2),
            new BaseTypeGeneratedDescriptor(T.CPM_E_MESS, TypeContents.ct_EnumType, 2),
            new BaseTypeGeneratedDescriptor(T.CC_E_DEST_TYPE, TypeContents.ct_EnumType, 1),
            new BaseTypeGeneratedDescriptor(T.CC_E_FORWARD_TYPE, TypeContents.ct_EnumType, 1),
            new BaseTypeGeneratedDescriptor(T.MESS_ID, TypeContents.ct_Union, 0),
            new BaseTypeGeneratedDescriptor(T.MESS_HDR, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.T_DIGITS, TypeContents.ct_TypedefType, 0),
            new BaseTypeGeneratedDescriptor(T.CP_ADDRESS, TypeContents.ct_StructureOrClass, 0, false, "[{0}:{1}]", "Plan,Num"),
            new BaseTypeGeneratedDescriptor(T.CC_DEST, TypeContents.ct_StructureOrClass, 0, false, "{0}[{1}]", "Type,Id"),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_LIST, TypeContents.ct_TypedefType, 0),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_EX, TypeContents.ct_StructureOrClass, 0, false, "{0} Par:{1}", "Dest,Par"),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_EX_LIST, TypeContents.ct_TypedefType, 0),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_AC, TypeContents.ct_StructureOrClass, 0, false, "Dest: ({0})", "Dest"),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_AC_LIST, TypeContents.ct_TypedefType, 0),
            new BaseTypeGeneratedDescriptor(T.CC_STATION_DEST, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CC_STATION_DEST_LIST, TypeContents.ct_TypedefType, 0),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_PAR, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_PAR_LIST, TypeContents.ct_TypedefType, 0),
            new BaseTypeGeneratedDescriptor(T.CCR_ADR, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CC_ADR, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CC_DEST_INFO, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CP_FORWARDING_INFO, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CC_PROP_FORWARD, TypeContents.ct_StructureOrClass, 0),
            new BaseTypeGeneratedDescriptor(T.CC_ID, TypeContents.ct_StructureOrClass, 0),
        };
    }

    /// <summary>
    /// Ties a trace record id to the type its bytes decode as and to the format of its printed
    /// header.
    /// </summary>
    public class TraceIdGeneratedDescriptor
    {
        public readonly KerDefinesTraceIds Id;
        public readonly TraceRecordContentsType ContentsType;
        /// <summary>
        /// Looked up in BaseTypeGeneratedDescriptor.Desc to find the body's kind and members; all
        /// four records name MESS_HDR.
        /// </summary>
        public readonly KerDefinesGeneratedTypes ContentsTypeId;
        public readonly string TraceFormat;
        public readonly string TraceArgs;
        public readonly KerDefinesTraceAddresses TraceAddress;

        public TraceIdGeneratedDescriptor(KerDefinesTraceIds Id, TraceRecordContentsType ContentsType, KerDefinesGeneratedTypes ContentsTypeId,
            string TraceFormat, string TraceArgs, KerDefinesTraceAddresses TraceAddress)
        {
            this.Id = Id;
            this.ContentsType = ContentsType;
            this.ContentsTypeId = ContentsTypeId;
            this.TraceFormat = TraceFormat;
            this.TraceArgs = TraceArgs;
            this.TraceAddress = TraceAddress;
        }

        /// <summary>
        /// The four entries differ only in Id, so CP, CCR, CC and CPM message records decode and
        /// print alike. The message group inside the header, not the trace id, chooses which enum
        /// names MessId.
        /// </summary>
        public static readonly TraceIdGeneratedDescriptor[] Desc =
        {
            // A message record: the header prints as "<message> <from task> -> <to task>", its
            // information elements follow, one a line.
            new TraceIdGeneratedDescriptor(KerDefinesTraceIds.CP_MESS, TraceRecordContentsType.TRC_TYPEUNION, T.MESS_HDR, "{0} {1} -> {2}", "MessId,From,To", KerDefinesTraceAddresses.NO_TRACE_ADDRESS),
            new TraceIdGeneratedDescriptor(KerDefinesTraceIds.CCR_MESS, TraceRecordContentsType.TRC_TYPEUNION, T.MESS_HDR, "{0} {1} -> {2}", "MessId,From,To", KerDefinesTraceAddresses.NO_TRACE_ADDRESS),
            new TraceIdGeneratedDescriptor(KerDefinesTraceIds.CC_MESS, TraceRecordContentsType.TRC_TYPEUNION, T.MESS_HDR, "{0} {1} -> {2}", "MessId,From,To", KerDefinesTraceAddresses.NO_TRACE_ADDRESS),
            new TraceIdGeneratedDescriptor(KerDefinesTraceIds.CPM_MESS, TraceRecordContentsType.TRC_TYPEUNION, T.MESS_HDR, "{0} {1} -> {2}", "MessId,From,To", KerDefinesTraceAddresses.NO_TRACE_ADDRESS),
        };
    }

    /// <summary>
    /// Ties an information element id to the type its contents decode as.
    /// </summary>
    public class IEGeneratedDescriptor
    {
        public readonly KerDefinesIEs Id;
        public readonly IEContentsType ContentsType;
        public readonly KerDefinesGeneratedTypes ContentsTypeId;

        public IEGeneratedDescriptor(KerDefinesIEs Id, KerDefinesGeneratedTypes ContentsTypeId)
        {
            this.Id = Id;
            // The constructor fixes this value, so every entry in Desc is of kind IEC_TYPEUNION
            // whatever its contents type.
            ContentsType = IEContentsType.IEC_TYPEUNION;
            this.ContentsTypeId = ContentsTypeId;
        }

        /// <summary>
        /// Several IEs share a type. Five decode as Hex32_type. The three CP address IEs decode as
        /// CP_ADDRESS, so a Plan of 1 prints as "[1:" followed by the digits and "]".
        /// CC_IE_STATION_ID and CC_IE_USER_ID both decode as CC_ID.
        /// </summary>
        public static readonly IEGeneratedDescriptor[] Desc =
        {
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_CR, T.Hex32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_TID, T.Hex32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_RELATED_CR, T.Hex32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_JOIN_TRANS_ID, T.Hex32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.IE_PS_VIRT_ADDR, T.Hex32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_CALLED_ADDRESS, T.CP_ADDRESS),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_CALLING_ADDRESS, T.CP_ADDRESS),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_ORIGIN_ADDRESS, T.CP_ADDRESS),
            new IEGeneratedDescriptor(KerDefinesIEs.CP_IE_FORWARDING_INFO, T.CP_FORWARDING_INFO),
            new IEGeneratedDescriptor(KerDefinesIEs.CCR_IE_ADR, T.CCR_ADR),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_ADR, T.CC_ADR),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DEST_INFO, T.CC_DEST_INFO),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_STATION_ID, T.CC_ID),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_USER_ID, T.CC_ID),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DESTINATION_ID, T.CC_DEST_LIST),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DESTINATION_ID_EX, T.CC_DEST_EX_LIST),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DESTINATION_ID_AC, T.CC_DEST_AC_LIST),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DESTINATION_TIMER, T.UInt32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DESTINATION_ADDRESS_PAR, T.CC_DEST_PAR_LIST),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_STATION_DEST, T.CC_STATION_DEST_LIST),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_DB_KEY_ID, T.UInt32_type),
            new IEGeneratedDescriptor(KerDefinesIEs.CC_IE_PROP_FORWARD, T.CC_PROP_FORWARD),
        };
    }

    /// <summary>
    /// Maps a message group to the enum type that names the message ids of that group.
    /// </summary>
    public class MessGroupGeneratedDescriptor
    {
        public readonly KerDefinesMessGroups Group;
        public readonly KerDefinesGeneratedTypes IdEnum;

        public MessGroupGeneratedDescriptor(KerDefinesMessGroups Group, KerDefinesGeneratedTypes IdEnum)
        {
            this.Group = Group;
            this.IdEnum = IdEnum;
        }

        /// <summary>
        /// Holds the same four group-to-enum pairs as the MESS_ID union members below. This table
        /// keys them by the group enum value; that one keys them by the group name as text. A new
        /// group must be added to both.
        /// </summary>
        public static readonly MessGroupGeneratedDescriptor[] Desc =
        {
            new MessGroupGeneratedDescriptor(KerDefinesMessGroups.CP, T.CP_E_MESS),
            new MessGroupGeneratedDescriptor(KerDefinesMessGroups.CCR, T.CCR_E_MESS),
            new MessGroupGeneratedDescriptor(KerDefinesMessGroups.CC, T.CC_E_MESS),
            new MessGroupGeneratedDescriptor(KerDefinesMessGroups.CPM, T.CPM_E_MESS),
        };
    }

    public class StructureGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes StructureTypeId;
        public readonly TracePrintTypeFormatMode TraceFormatMode;

        public static readonly StructureGeneratedDescriptor[] Desc = { };
    }

    /// <summary>
    /// One field of a structure: the fields of a structure are all entries sharing its
    /// StructureTypeId.
    /// </summary>
    public class StructureMemberGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes StructureTypeId;
        /// <summary>
        /// Other tables match this name as plain text: the union selector's Union and Field, the
        /// trace address Field, and each name listed in a TraceArgs string. Renaming an entry
        /// therefore means renaming it in those strings too.
        /// </summary>
        public readonly string Name;
        public readonly KerDefinesGeneratedTypes MemberTypeId;
        /// <summary>-1: not an array; 0: the array takes the rest of the data.</summary>
        public readonly int ArraySize;
        public readonly int PointerDepth;
        public readonly bool OffsetPointer;
        public readonly KerDefinesTraceAddresses TraceAddress;
        public readonly string TraceFormat;
        public readonly string TraceArgs;
        public readonly int TraceLine;
        public readonly string TraceTopAttrFormat;
        public readonly string TraceTopAttrArgs;

        /// <summary>
        /// Fields that the constructor does not take keep fixed values: no trace address, TraceLine
        /// -1, PointerDepth 0, OffsetPointer false and no formats.
        /// </summary>
        public StructureMemberGeneratedDescriptor(KerDefinesGeneratedTypes StructureTypeId, string Name, KerDefinesGeneratedTypes MemberTypeId, int ArraySize = -1)
        {
            this.StructureTypeId = StructureTypeId;
            this.Name = Name;
            this.MemberTypeId = MemberTypeId;
            // Defaults to -1, and no entry in Desc passes a size, so every member here is a single
            // value. Arrays come only through typedef types such as T_DIGITS or CC_DEST_LIST.
            this.ArraySize = ArraySize;
            TraceAddress = KerDefinesTraceAddresses.NO_TRACE_ADDRESS;
            TraceLine = -1;
        }

        /// <summary>
        /// MESS_HDR's Group is the 1 byte group enum that the union selector reads, MessId is the
        /// MESS_ID union, and From and To are 2 byte values. CC_DEST is reused by five structures.
        /// CC_DEST_EX's "{0} Par:{1}" takes Dest, itself a CC_DEST with its own "{0}[{1}]" over
        /// Type and Id, for {0}.
        /// </summary>
        public static readonly StructureMemberGeneratedDescriptor[] Desc =
        {
            new StructureMemberGeneratedDescriptor(T.MESS_HDR, "Group", T.KerDefinesMessGroups),
            new StructureMemberGeneratedDescriptor(T.MESS_HDR, "MessId", T.MESS_ID),
            new StructureMemberGeneratedDescriptor(T.MESS_HDR, "From", T.UInt16_type),
            new StructureMemberGeneratedDescriptor(T.MESS_HDR, "To", T.UInt16_type),
            new StructureMemberGeneratedDescriptor(T.CP_ADDRESS, "Plan", T.UInt8_type),
            new StructureMemberGeneratedDescriptor(T.CP_ADDRESS, "Num", T.T_DIGITS),
            new StructureMemberGeneratedDescriptor(T.CC_DEST, "Type", T.CC_E_DEST_TYPE),
            new StructureMemberGeneratedDescriptor(T.CC_DEST, "Id", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_EX, "Dest", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_EX, "Par", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_AC, "Dest", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CC_STATION_DEST, "StationId", T.Hex32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_PAR, "Dest", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CCR_ADR, "Cr", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CCR_ADR, "Hnd", T.Hex32_type),
            new StructureMemberGeneratedDescriptor(T.CCR_ADR, "Dest", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CC_ADR, "Tid", T.Hex32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_INFO, "Port", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_INFO, "Station", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_INFO, "User", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_INFO, "PortType", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CC_DEST_INFO, "StatioType", T.UInt32_type),
            new StructureMemberGeneratedDescriptor(T.CP_FORWARDING_INFO, "ActiveTypes", T.CC_E_FORWARD_TYPE),
            new StructureMemberGeneratedDescriptor(T.CC_PROP_FORWARD, "CFU", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CC_PROP_FORWARD, "CFB", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CC_PROP_FORWARD, "CFNR", T.CC_DEST),
            new StructureMemberGeneratedDescriptor(T.CC_ID, "ID", T.Hex32_type),
        };
    }

    public class StructureTraceFormatingLineDescriptor
    {
        public readonly KerDefinesGeneratedTypes StructureTypeId;
        public readonly string TraceFormat;
        public readonly string TraceArgs;
        public readonly int TraceLine;

        public static readonly StructureTraceFormatingLineDescriptor[] Desc = { };
    }

    /// <summary>
    /// Names, for a structure, which member is a union and which sibling member's value picks the
    /// union alternative to decode.
    /// </summary>
    public class UnionSelectorGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes StructureTypeId;
        /// <summary>The union member of the structure.</summary>
        public readonly string Union;
        /// <summary>The member of the structure whose value selects the union member.</summary>
        public readonly string Field;

        public UnionSelectorGeneratedDescriptor(KerDefinesGeneratedTypes StructureTypeId, string Union, string Field)
        {
            this.StructureTypeId = StructureTypeId;
            this.Union = Union;
            this.Field = Field;
        }

        /// <summary>
        /// The value of MESS_HDR's Group member selects how its MessId member is read, by matching
        /// against the SelectorValue strings of MESS_ID's union members.
        /// </summary>
        public static readonly UnionSelectorGeneratedDescriptor[] Desc =
        {
            new UnionSelectorGeneratedDescriptor(T.MESS_HDR, "MessId", "Group"),
        };
    }

    public class UnionGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes UnionTypeId;
        public readonly bool TraceSelectorNoPrint;
        public readonly string TraceSelectorFormat;
        public readonly string TraceSelectorArgs;
        public readonly string DefaultMemberName;

        public UnionGeneratedDescriptor(KerDefinesGeneratedTypes UnionTypeId, bool TraceSelectorNoPrint)
        {
            this.UnionTypeId = UnionTypeId;
            this.TraceSelectorNoPrint = TraceSelectorNoPrint;
        }

        /// <summary>
        /// MESS_ID has TraceSelectorNoPrint set, and the message header's args MessId,From,To also
        /// leave Group out. No DefaultMemberName is given.
        /// </summary>
        public static readonly UnionGeneratedDescriptor[] Desc =
        {
            new UnionGeneratedDescriptor(T.MESS_ID, true),
        };
    }

    /// <summary>
    /// One alternative of a union, chosen when the selector's value, read as SelectorType, matches
    /// SelectorValue.
    /// </summary>
    public class UnionMemberGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes UnionTypeId;
        public readonly string Name;
        public readonly KerDefinesGeneratedTypes MemberTypeId;
        public readonly int ArraySize;
        public readonly int PointerDepth;
        public readonly bool OffsetPointer;
        public readonly KerDefinesTraceAddresses TraceAddress;
        /// <summary>
        /// The enum that SelectorValue names a member of; every entry in Desc uses
        /// KerDefinesMessGroups.
        /// </summary>
        public readonly KerDefinesGeneratedTypes SelectorType;
        /// <summary>
        /// A member name of SelectorType held as text: "CP" stands for KerDefinesMessGroups.CP, the
        /// same value the message group table keys on.
        /// </summary>
        public readonly string SelectorValue;
        public readonly TracePrintTypeFormatMode TraceFormatMode;
        public readonly string TraceFormat;
        public readonly string TraceArgs;
        public readonly int TraceLine;
        public readonly string TraceTopAttrFormat;
        public readonly string TraceTopAttrArgs;

        public UnionMemberGeneratedDescriptor(KerDefinesGeneratedTypes UnionTypeId, string Name, KerDefinesGeneratedTypes MemberTypeId,
            KerDefinesGeneratedTypes SelectorType, string SelectorValue)
        {
            this.UnionTypeId = UnionTypeId;
            this.Name = Name;
            this.MemberTypeId = MemberTypeId;
            // The constructor fixes ArraySize and TraceLine at -1 and sets no trace address, so
            // each alternative is a single value.
            ArraySize = -1;
            TraceAddress = KerDefinesTraceAddresses.NO_TRACE_ADDRESS;
            this.SelectorType = SelectorType;
            this.SelectorValue = SelectorValue;
            TraceLine = -1;
        }

        /// <summary>
        /// A header whose Group holds KerDefinesMessGroups.CP decodes MessId through the member Cp
        /// as the 2 byte CP_E_MESS, and group CPM picks Cpm with CPM_E_MESS. A Group value that
        /// matches none of the four strings finds no member in this table.
        /// </summary>
        public static readonly UnionMemberGeneratedDescriptor[] Desc =
        {
            new UnionMemberGeneratedDescriptor(T.MESS_ID, "Cp", T.CP_E_MESS, T.KerDefinesMessGroups, "CP"),
            new UnionMemberGeneratedDescriptor(T.MESS_ID, "Ccr", T.CCR_E_MESS, T.KerDefinesMessGroups, "CCR"),
            new UnionMemberGeneratedDescriptor(T.MESS_ID, "Cc", T.CC_E_MESS, T.KerDefinesMessGroups, "CC"),
            new UnionMemberGeneratedDescriptor(T.MESS_ID, "Cpm", T.CPM_E_MESS, T.KerDefinesMessGroups, "CPM"),
        };
    }

    public class UnionTraceFormatingLineDescriptor
    {
        public readonly KerDefinesGeneratedTypes UnionTypeId;
        public readonly KerDefinesGeneratedTypes SelectorType;
        public readonly string SelectorValue;
        public readonly string TraceFormat;
        public readonly string TraceArgs;
        public readonly int TraceLine;

        public static readonly UnionTraceFormatingLineDescriptor[] Desc = { };
    }

    /// <summary>
    /// Marks a structure field as carrying a trace address value, by structure id and field name.
    /// </summary>
    public class TraceAddressGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes StructureTypeId;
        public readonly KerDefinesTraceAddresses Address;
        public readonly string Field;

        public TraceAddressGeneratedDescriptor(KerDefinesGeneratedTypes StructureTypeId, KerDefinesTraceAddresses Address, string Field)
        {
            this.StructureTypeId = StructureTypeId;
            this.Address = Address;
            this.Field = Field;
        }

        /// <summary>
        /// Two differently named fields, CCR_ADR's Cr and CC_ADR's Tid, both map to the CR address
        /// kind. They are reached through the CCR_IE_ADR and CC_IE_ADR information elements.
        /// </summary>
        public static readonly TraceAddressGeneratedDescriptor[] Desc =
        {
            new TraceAddressGeneratedDescriptor(T.CCR_ADR, KerDefinesTraceAddresses.CR, "Cr"),
            new TraceAddressGeneratedDescriptor(T.CC_ADR, KerDefinesTraceAddresses.CR, "Tid"),
        };
    }

    /// <summary>
    /// A typedef: its array size (-1 none, 0 the rest of the data); the aliased type comes with
    /// its member entry.
    /// </summary>
    public class TypedefGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes TypedefTypeId;
        public readonly int ArraySize;

        public TypedefGeneratedDescriptor(KerDefinesGeneratedTypes TypedefTypeId, int ArraySize)
        {
            this.TypedefTypeId = TypedefTypeId;
            this.ArraySize = ArraySize;
        }

        /// <summary>
        /// T_DIGITS holds exactly 20 elements, and since Char_type is 1 byte wide it takes 20
        /// bytes. The five list typedefs use 0, so their length follows from the data that is left
        /// rather than from a count.
        /// </summary>
        public static readonly TypedefGeneratedDescriptor[] Desc =
        {
            new TypedefGeneratedDescriptor(T.T_DIGITS, 20),
            new TypedefGeneratedDescriptor(T.CC_DEST_LIST, 0),
            new TypedefGeneratedDescriptor(T.CC_DEST_EX_LIST, 0),
            new TypedefGeneratedDescriptor(T.CC_DEST_AC_LIST, 0),
            new TypedefGeneratedDescriptor(T.CC_STATION_DEST_LIST, 0),
            new TypedefGeneratedDescriptor(T.CC_DEST_PAR_LIST, 0),
        };
    }

    /// <summary>
    /// Gives the element type of each typedef. The same six typedef ids appear once here and once
    /// in TypedefGeneratedDescriptor.Desc, and the two entries are paired by TypedefTypeId.
    /// </summary>
    public class TypedefMemberGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes TypedefTypeId;
        public readonly KerDefinesGeneratedTypes MemberTypeId;

        public TypedefMemberGeneratedDescriptor(KerDefinesGeneratedTypes TypedefTypeId, KerDefinesGeneratedTypes MemberTypeId)
        {
            this.TypedefTypeId = TypedefTypeId;
            this.MemberTypeId = MemberTypeId;
        }

        public static readonly TypedefMemberGeneratedDescriptor[] Desc =
        {
            new TypedefMemberGeneratedDescriptor(T.T_DIGITS, T.Char_type),
            new TypedefMemberGeneratedDescriptor(T.CC_DEST_LIST, T.CC_DEST),
            new TypedefMemberGeneratedDescriptor(T.CC_DEST_EX_LIST, T.CC_DEST_EX),
            new TypedefMemberGeneratedDescriptor(T.CC_DEST_AC_LIST, T.CC_DEST_AC),
            new TypedefMemberGeneratedDescriptor(T.CC_STATION_DEST_LIST, T.CC_STATION_DEST),
            new TypedefMemberGeneratedDescriptor(T.CC_DEST_PAR_LIST, T.CC_DEST_PAR),
        };
    }

    public class OrdinalNamesGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes IdEnum;
        public readonly int Value;
        public readonly string Name;

        public static readonly OrdinalNamesGeneratedDescriptor[] Desc = { };
    }

    public class BitfieldGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes IdBitfield;
        public readonly uint AllMask;
        public readonly uint SimpleMask;

        public static readonly BitfieldGeneratedDescriptor[] Desc = { };
    }

    public class BitfieldMembersGeneratedDescriptor
    {
        public readonly KerDefinesGeneratedTypes IdBitfield;
        public readonly string Name;
        public readonly int Width;
        public readonly int Offset;
        public readonly KerDefinesGeneratedTypes IdEnum;

        public static readonly BitfieldMembersGeneratedDescriptor[] Desc = { };
    }

    public class UsedModuleGeneratedDescriptor
    {
        public readonly string Name;
    }

    /// <summary>
    /// Firmware modules whose print registrars (Wrapper.TracePrint.Modules.&lt;Name&gt;) are loaded;
    /// none of the defined records needs one.
    /// </summary>
    public static class UsedModuleGeneratedDescriptors
    {
        public static readonly UsedModuleGeneratedDescriptor[] Modules = { };
    }
}
