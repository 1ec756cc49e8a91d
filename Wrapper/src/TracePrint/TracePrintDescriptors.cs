/*
 * Builds and indexes the descriptors that trace printing uses to interpret records. The
 * TraceDescriptors constructor reads the static TracePrintGenerated tables and creates one
 * descriptor per id in fixed-size arrays indexed by the numeric id. It then feeds member,
 * format-line, selector, address and name rows into the typed descriptors in a set order. Lookups
 * go through indexers and Get...Desc methods that bound-check the id and either throw or, for
 * trace ids, fall back to a shared unknown descriptor. Enum values are wrapped so they print as
 * their registered names while converting like the underlying number, and unions pick a member by
 * a parsed selector value with a default member as fallback.
 */
using System;
using Wrapper.TracePrint;
using Wrapper.TracePrint.Descriptors;

namespace Wrapper.TracePrint
{
    //--- Class EnumBitfieldConvertibleFormattableObject -------------

    public class EnumBitfieldConvertibleFormattableObject : IConvertible, IFormattable
    {
        /// <summary>
        /// Descriptor whose name table resolves NameIndex; every ToString overload asks it first
        /// before touching the wrapped value.
        /// </summary>
        protected EnumBitFieldBaseDescriptor Owner;
        /// <summary>
        /// Position in the owner's name list, or -1 when the value has no registered name, in which
        /// case GetName returns null and formatting falls through to the wrapped value.
        /// </summary>
        int NameIndex;
        /// <summary>
        /// Both interface fields are set from the same object by as-casts, so each is null when the
        /// object does not implement that interface.
        /// </summary>
        IConvertible ConvertibleValue;
        IFormattable FormattableValue;

        public EnumBitfieldConvertibleFormattableObject(EnumBitFieldBaseDescriptor Owner,object O, int NameIndex)
        {
            this.NameIndex = NameIndex;
            this.Owner = Owner;
            ConvertibleValue = O as IConvertible;
            FormattableValue = O as IFormattable;
        }

        /// <summary>
        /// The registered name wins over the number: with a valid name index this returns that name
        /// whatever the value is, while index -1 yields the wrapped value's own text.
        /// </summary>
        public override string ToString()
        {
            string N = Owner.GetName(NameIndex);
            if (N != null)
                return N;
            return FormattableValue.ToString();
        }
        public virtual string ToString(IFormatProvider provider)
        {
            string N = Owner.GetName(NameIndex);
            if (N != null)
                return N;
            return ConvertibleValue.ToString(provider);
        }
        /// <summary>
        /// Any format string is ignored when a name exists, so a numeric format such as "X" only
        /// applies to values with no registered name.
        /// </summary>
        public virtual string ToString(string format, IFormatProvider provider)
        {
            string N = Owner.GetName(NameIndex);
            if (N != null)
                return N;
            return FormattableValue.ToString(format, provider);
        }

        /// <summary>
        /// Every IConvertible member delegates to the wrapped value, so numeric conversions see the
        /// raw number and never the name; only the ToString overloads substitute the name.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return ConvertibleValue.GetTypeCode();
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            return ConvertibleValue.ToBoolean(provider);
        }

        public byte ToByte(IFormatProvider provider)
        {
            return ConvertibleValue.ToByte(provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return ConvertibleValue.ToChar(provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return ConvertibleValue.ToDateTime(provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return ConvertibleValue.ToDecimal(provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return ConvertibleValue.ToDouble(provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return ConvertibleValue.ToInt16(provider);
        }

        public int ToInt32(IFormatProvider provider)
        {
            return ConvertibleValue.ToInt32(provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return ConvertibleValue.ToInt64(provider);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return ConvertibleValue.ToSByte(provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return ConvertibleValue.ToSingle(provider);
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return ConvertibleValue.ToType(conversionType, provider);
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return ConvertibleValue.ToUInt16(provider);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return ConvertibleValue.ToUInt32(provider);
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return ConvertibleValue.ToUInt64(provider);
        }
    }


    //--- Class EnumBitFieldBaseDescriptor -------------

    public class EnumBitFieldBaseDescriptor
    {
        public BaseTypeDescriptor BaseTypeDesc;
        /// <summary>
        /// Runtime enum type found by reflection in the assembly that defines KerDefinesMessGroups,
        /// under the TracePrintGenerated namespace and the base type id's name; null when no such
        /// type exists or it is not an enum.
        /// </summary>
        public Type BaseEnumType;
        /// <summary>
        /// Maps an enumerator value to its position in EnumNames; both collections are created
        /// together on the first AddMemberName call and stay null for a type with no names.
        /// </summary>
        private System.Collections.Generic.SortedList<int, int> EnumNameIndexes;
        private System.Collections.Generic.List<string> EnumNames;

        public EnumBitFieldBaseDescriptor(BaseTypeDescriptor BT)
        {
            BaseTypeDesc = BT;
            // typeof anchors the lookup to that assembly; Assembly.GetType with just a name
            // returns null rather than throwing when the type is missing, which the next check
            // relies on.
            System.Reflection.Assembly t = System.Reflection.Assembly.GetAssembly(typeof(TracePrintGenerated.KerDefinesMessGroups));
            BaseEnumType = t.GetType("TracePrintGenerated." + BaseTypeDesc.Id.ToString());
            // A non-enum type of the same name is discarded, so Enum.Parse and Enum.ToObject below
            // are only called with an enum type.
            if (BaseEnumType != null && !BaseEnumType.IsEnum)
                BaseEnumType = null;
        }
        /// <summary>
        /// Appends the name and records its index under the value. SortedList.Add throws
        /// ArgumentException if the same value is registered twice, so each value carries one name.
        /// Example: adding value 5 then value 3 gives EnumNames [name5, name3] and EnumNameIndexes
        /// {3→1, 5→0}.
        /// </summary>
        internal void AddMemberName(TracePrintGenerated.OrdinalNamesGeneratedDescriptor GD)
        {
            if (EnumNames == null)
            {
                EnumNames = new System.Collections.Generic.List<string>();
                EnumNameIndexes = new System.Collections.Generic.SortedList<int, int>();
            }
            EnumNameIndexes.Add(GD.Value, EnumNames.Count);
            EnumNames.Add(GD.Name);
        }
        /// <summary>
        /// Returns -1 both when no names were ever added and when the value is unnamed; GetName
        /// treats -1 as no name.
        /// </summary>
        public int GetNameIndex(int Value)
        {
            int ret;
            if (EnumNameIndexes != null && EnumNameIndexes.TryGetValue(Value, out ret))
                return ret;
            return -1;
        }
        /// <summary>
        /// Name resolution uses the reflected enum type, not EnumNames, so it fails when
        /// BaseEnumType is null. Enum.Parse also accepts numeric strings and comma-separated flag
        /// names; any parse failure is caught and reported as false with NumValue left at 0.
        /// </summary>
        public bool TryParse(string Name, out long NumValue)
        {
            NumValue = 0;
            if (BaseEnumType == null || Name == null)
                return false;
            try {
                object O = Enum.Parse(BaseEnumType, Name);
                // Convert.ToInt64 reads the boxed enum's underlying integer value.
                NumValue = System.Convert.ToInt64(O);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Prefers a boxed value of the reflected enum type so its own formatting applies; without
        /// one the raw long is boxed instead. Enum.ToObject accepts values that match no declared
        /// member.
        /// </summary>
        public object GetBaseObject(long Value)
        {
            object ret = null;
            if (BaseEnumType != null)
                ret = Enum.ToObject(BaseEnumType, Value);
            if (ret == null)
                ret = Value;
            return ret;
        }
        /// <summary>
        /// Expects an index from GetNameIndex; any index other than -1 is used directly and must
        /// therefore lie within EnumNames.
        /// </summary>
        internal string GetName(int NameIndex)
        {
            if (NameIndex == -1)
                return null;
            return EnumNames[NameIndex];
        }
   }

    //--- Class EnumObject -------------

    class EnumObject : EnumBitfieldConvertibleFormattableObject
    {
        /// <summary>
        /// Adds nothing over the base wrapper; the constructor only narrows the owner to an
        /// EnumDescriptor.
        /// </summary>
        public EnumObject(EnumDescriptor Owner, object Value, int NameIndex)
            :base(Owner, Value, NameIndex)
        {
        }
    }

   //--- Class EnumDescriptor -------------

    public class EnumDescriptor : EnumBitFieldBaseDescriptor
    {
        public EnumDescriptor(BaseTypeDescriptor BT)
            : base(BT)
        {
        }

        /// <summary>
        /// Returns the wrapper only for named values, so callers get a plain enum or long
        /// otherwise. Value is narrowed to int for the name lookup while the full long goes to
        /// GetBaseObject; for example a named value 7 prints as its name but still converts to 7.
        /// </summary>
        public object GetObject(long Value)
        {
            int idx = GetNameIndex((int)Value);
            object o = GetBaseObject(Value);
            if (idx == -1)
                return o;
            return new EnumObject(this, o, idx);
        }
   }

    //--- Class IEDescriptor -------------

    public class IEDescriptor
    {
        private TracePrintGenerated.KerDefinesIEs m_Id;
        /// <summary>
        /// Selects the default formatter through TraceRecordPrinter; only IEC_TYPEUNION also fills
        /// GenTypeId.
        /// </summary>
        public CommonUtils.DefsGen.IEContentsType ContentsType;
        public TracePrintGenerated.KerDefinesGeneratedTypes GenTypeId;
        public FormatIEDelegate Format;

        /// <summary>
        /// Shared fallback built with id 1470, one past the highest slot TraceDescriptors allocates
        /// for IEs, and ContentsType 0 so it gets the default formatter for that contents type.
        /// </summary>
        private static IEDescriptor m_UnknownId = new IEDescriptor((TracePrintGenerated.KerDefinesIEs)1470);

        public TracePrintGenerated.KerDefinesIEs Id { get { return m_Id; } }

        /// <summary>
        /// Used only for the unknown instance; GenTypeId keeps its default value.
        /// </summary>
        private IEDescriptor(TracePrintGenerated.KerDefinesIEs Id)
        {
            m_Id = Id;
            ContentsType = 0;
            Format = TraceRecordPrinter.GetDefaultFormatIEDelegate(ContentsType);
        }
        /// <summary>
        /// GenTypeId is taken from ContentsTypeId only for union contents; for other kinds it stays
        /// at its default.
        /// </summary>
        public IEDescriptor(TracePrintGenerated.IEGeneratedDescriptor GD)
        {
            m_Id = GD.Id;
            ContentsType = GD.ContentsType;
            if (ContentsType == CommonUtils.DefsGen.IEContentsType.IEC_TYPEUNION)
                GenTypeId = (TracePrintGenerated.KerDefinesGeneratedTypes)GD.ContentsTypeId;
            Format = TraceRecordPrinter.GetDefaultFormatIEDelegate(ContentsType);
        }

        public static IEDescriptor UnknownId { get { return m_UnknownId; } }
    }

    //--- Class MessGroupDescriptor -------------

    public class MessGroupDescriptor
    {
        private TracePrintGenerated.KerDefinesMessGroups m_Group;
        public TracePrintGenerated.KerDefinesGeneratedTypes IdEnum;

        public TracePrintGenerated.KerDefinesMessGroups Group { get { return m_Group; } }

        /// <summary>
        /// Copies the group and its id type from the table row; the group doubles as the index into
        /// the TraceDescriptors table.
        /// </summary>
        public MessGroupDescriptor(TracePrintGenerated.MessGroupGeneratedDescriptor GD)
        {
            m_Group = GD.Group;
            IdEnum = GD.IdEnum;
        }
    }

    //--- Class StructureMemberDescriptor -------------

    public class StructureMemberDescriptor : ConstructedTypeMemberDescriptor
    {
        /// <summary>
        /// Passes the row's name, member type, array size, pointer depth, offset-pointer and
        /// trace-address values straight to the shared constructed-member base.
        /// </summary>
        public StructureMemberDescriptor(TraceDescriptors TD, TracePrintGenerated.StructureMemberGeneratedDescriptor GD)
            : base(TD, GD.Name, GD.MemberTypeId, GD.ArraySize, GD.PointerDepth, GD.OffsetPointer, GD.TraceAddress)
        {
        }
    }
    //--- Class StructureUnionSelectorDescriptor -------------

    public class StructureUnionSelectorDescriptor
    {
        /// <summary>
        /// Field name copied from the selector row; the row's Union name is used only as the key in
        /// StructureDescriptor.
        /// </summary>
        public string Field;

        public StructureUnionSelectorDescriptor(TracePrintGenerated.UnionSelectorGeneratedDescriptor GD)
        {
            Field = GD.Field;
        }
    }

    //--- Class StructureDescriptor -------------

    public class StructureDescriptor :ConstructedTypeDescriptor
    {
        /// <summary>
        /// Members in the order their rows arrive.
        /// </summary>
        public System.Collections.Generic.List<StructureMemberDescriptor> Members;
        /// <summary>
        /// Selector lists keyed by the union field name that each selector row names.
        /// </summary>
        private System.Collections.Generic.SortedList<string, System.Collections.Generic.List<StructureUnionSelectorDescriptor>> SelectorsLists;

        public StructureDescriptor(BaseTypeDescriptor BT)
            :base(BT)
        {
            Members = new System.Collections.Generic.List<StructureMemberDescriptor>();
            SelectorsLists = new System.Collections.Generic.SortedList<string, System.Collections.Generic.List<StructureUnionSelectorDescriptor>>();
        }
        /// <summary>
        /// Registers one member format entry per array element, at least one for scalars: ArraySize
        /// 4 adds four identical entries, while 0 or a negative size adds one. Both the line format
        /// and the top-attribute format are created fresh for every entry.
        /// </summary>
        public void AddMember(TraceDescriptors TD, TracePrintGenerated.StructureMemberGeneratedDescriptor GD)
        {
            Members.Add(new StructureMemberDescriptor(TD, GD));
            for (int i = (GD.ArraySize < 1 ? 1 : GD.ArraySize); i-- > 0; )
                GetFormatInfo().AddMemberFormatInfo(
                    TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs, GD.TraceLine),
                    TracePrintFormatInfo.Create(GD.TraceTopAttrFormat, GD.TraceTopAttrArgs));
        }
        /// <summary>
        /// Groups selectors by the union field they belong to, creating the list on the first
        /// selector for that field, so several selectors for one union accumulate in row order.
        /// </summary>
        public void AddUnionSelector(TraceDescriptors TD, TracePrintGenerated.UnionSelectorGeneratedDescriptor GD)
        {
            System.Collections.Generic.List<StructureUnionSelectorDescriptor> L = GetUnionSelectorList(GD.Union);
            if (L == null)
            {
                L = new System.Collections.Generic.List<StructureUnionSelectorDescriptor>();
                SelectorsLists.Add(GD.Union, L);
            }
            L.Add(new StructureUnionSelectorDescriptor(GD));
        }
        /// <summary>
        /// Returns null, not an empty list, when the field has no selectors.
        /// </summary>
        public System.Collections.Generic.List<StructureUnionSelectorDescriptor> GetUnionSelectorList(string FieldName)
        {
            System.Collections.Generic.List<StructureUnionSelectorDescriptor> L;
            SelectorsLists.TryGetValue(FieldName.ToString(), out L);
            return L;
        }
        /// <summary>
        /// Overload for field names being assembled in a StringBuilder; it converts and delegates
        /// to the string version.
        /// </summary>
        public System.Collections.Generic.List<StructureUnionSelectorDescriptor> GetUnionSelectorList(System.Text.StringBuilder FieldName)
        {
            return GetUnionSelectorList(FieldName.ToString());
        }

        /// <summary>
        /// Only the format mode is taken from the structure row.
        /// </summary>
        public void AddStructureSpecific(TraceDescriptors TD, TracePrintGenerated.StructureGeneratedDescriptor GD)
        {
            GetFormatInfo().FormatMode = GD.TraceFormatMode;
        }
    }

    //--- Class TraceDescriptors -------------

    public class TraceDescriptors : TraceMainOwnedObject
    {
        /// <summary>
        /// Each table is indexed by the numeric enum id, and its array length is the exclusive
        /// upper bound checked by the matching lookup.
        /// </summary>
        private TraceIdDescriptor[] TraceIds;
        private BaseTypeDescriptor[] BaseTypes;
        private IEDescriptor[] IEs;

        /// <summary>
        /// Typedefs, Structures, Unions and EnumsBitfields share the BaseTypes size and indexing,
        /// so one type id finds its descriptor in whichever array matches its Contents kind.
        /// </summary>
        private Wrapper.TracePrint.Descriptors.TypedefDescriptor[] Typedefs;
        private StructureDescriptor[] Structures;
        private UnionDescriptor[] Unions;

        private MessGroupDescriptor[] MessGroups;
        private EnumBitFieldBaseDescriptor[] EnumsBitfields;

        /// <summary>
        /// One entry per module row, in row order.
        /// </summary>
        public UsedModuleDescriptor[] Modules;
 
        public TraceDescriptors(TraceMain Owner)
            :base(Owner)
        {
            // Sized exactly to the source table and filled positionally, not by id.
            Modules = new UsedModuleDescriptor[TracePrintGenerated.UsedModuleGeneratedDescriptors.Modules.Length];
            int idx = 0;
            foreach (TracePrintGenerated.UsedModuleGeneratedDescriptor DM in TracePrintGenerated.UsedModuleGeneratedDescriptors.Modules)
                Modules[idx++] = new UsedModuleDescriptor(DM);

            // Rows whose id is at or above the array length are skipped silently, and a later row
            // with the same id overwrites an earlier one; the same holds for the IE, group and
            // base type tables below.
            TraceIds = new TraceIdDescriptor[297];
            foreach (TracePrintGenerated.TraceIdGeneratedDescriptor GD in TracePrintGenerated.TraceIdGeneratedDescriptor.Desc)
                if ((int)GD.Id < 297)
                    TraceIds[(int)GD.Id] = new TraceIdDescriptor(GD);

            IEs = new IEDescriptor[1470];
            foreach (TracePrintGenerated.IEGeneratedDescriptor GD in TracePrintGenerated.IEGeneratedDescriptor.Desc)
                if ((int)GD.Id < 1470)
                    IEs[(int)GD.Id] = new IEDescriptor(GD);

            MessGroups = new MessGroupDescriptor[107];
            foreach (TracePrintGenerated.MessGroupGeneratedDescriptor GD in TracePrintGenerated.MessGroupGeneratedDescriptor.Desc)
                if ((int)GD.Group < 107)
                    MessGroups[(int)GD.Group] = new MessGroupDescriptor(GD);
            
            BaseTypes = new BaseTypeDescriptor[2370];
            foreach (TracePrintGenerated.BaseTypeGeneratedDescriptor GD in TracePrintGenerated.BaseTypeGeneratedDescriptor.Desc)
                if ((int)GD.Id < 2370)
                    BaseTypes[(int)GD.Id] = new BaseTypeDescriptor(GD);
            Structures = new StructureDescriptor[2370];
            Unions = new UnionDescriptor[2370];

            Typedefs = new Wrapper.TracePrint.Descriptors.TypedefDescriptor[2370];
            EnumsBitfields = new EnumBitFieldBaseDescriptor[2370];

            // Every base type gets at most one specialised descriptor according to its Contents
            // kind; kinds not listed, such as ct_BaseType and ct_PointerType, get none. This pass
            // must come before the row loops below, which look descriptors up and throw on a
            // missing one.
            foreach (BaseTypeDescriptor BT in BaseTypes)
                if (BT != null)
                    switch(BT.Contents)
                    {

                    case CommonUtils.DefsGen.TypeContents.ct_TypedefType:
                        Typedefs[(int)BT.Id] = new Wrapper.TracePrint.Descriptors.TypedefDescriptor(BT);
                        break;

                    case CommonUtils.DefsGen.TypeContents.ct_StructureOrClass:
                        Structures[(int)BT.Id] = new StructureDescriptor(BT);
                        break;

                    case CommonUtils.DefsGen.TypeContents.ct_Union:
                        Unions[(int)BT.Id] = new UnionDescriptor(BT);
                        break;

                    case CommonUtils.DefsGen.TypeContents.ct_EnumType:
                        // Enums and bitfields share one array and are told apart later by a type
                        // test in GetEnumDesc and GetBitfieldDesc.
                        EnumsBitfields[(int)BT.Id] = new EnumDescriptor(BT);
                        break;
 
                    case CommonUtils.DefsGen.TypeContents.ct_BitfieldType:
                        EnumsBitfields[(int)BT.Id] = new BitfieldDescriptor(BT);
                        break;
                }

            // Row-driven filling starts here; each Get...Desc call throws if a row names a type
            // that was not created above, which aborts construction.
            foreach (TracePrintGenerated.TypedefGeneratedDescriptor G in TracePrintGenerated.TypedefGeneratedDescriptor.Desc)
                GetTypedefDesc(G.TypedefTypeId).AddTypedefSpecific(this, G);

            foreach (TracePrintGenerated.TypedefMemberGeneratedDescriptor G in TracePrintGenerated.TypedefMemberGeneratedDescriptor.Desc)
                GetTypedefDesc(G.TypedefTypeId).AddMember(this, G);

            // A structure's own row is applied before its members, then its trace lines, then its
            // union selectors.
            foreach (TracePrintGenerated.StructureGeneratedDescriptor G in TracePrintGenerated.StructureGeneratedDescriptor.Desc)
                GetStructureDesc(G.StructureTypeId).AddStructureSpecific(this, G);
            foreach (TracePrintGenerated.StructureMemberGeneratedDescriptor G in TracePrintGenerated.StructureMemberGeneratedDescriptor.Desc)
                GetStructureDesc(G.StructureTypeId).AddMember(this, G);
            foreach (TracePrintGenerated.StructureTraceFormatingLineDescriptor G in TracePrintGenerated.StructureTraceFormatingLineDescriptor.Desc)
                GetStructureDesc(G.StructureTypeId).AddTraceLine(G);
            foreach (TracePrintGenerated.UnionSelectorGeneratedDescriptor G in TracePrintGenerated.UnionSelectorGeneratedDescriptor.Desc)
                GetStructureDesc(G.StructureTypeId).AddUnionSelector(this, G);

            // AddUnionSpecific must run before the union member rows, because AddMember compares
            // each member's name with DefaultMemberName, which is only set here.
            foreach (TracePrintGenerated.UnionGeneratedDescriptor G in TracePrintGenerated.UnionGeneratedDescriptor.Desc)
                GetUnionDesc(G.UnionTypeId).AddUnionSpecific(this, G);
            foreach (TracePrintGenerated.UnionMemberGeneratedDescriptor G in TracePrintGenerated.UnionMemberGeneratedDescriptor.Desc)
                GetUnionDesc(G.UnionTypeId).AddMember(this, G);
            // Trace lines whose selector text does not parse for the selector's type are dropped.
            foreach (TracePrintGenerated.UnionTraceFormatingLineDescriptor G in TracePrintGenerated.UnionTraceFormatingLineDescriptor.Desc)
            {
                UnionDescriptor U = GetUnionDesc(G.UnionTypeId);
                long Selector;
                // Enum selectors resolve through reflection rather than the ordinal name rows
                // applied further down, so their order relative to those rows does not matter
                // here.
                if (UnionMemberDescriptor.ParseSelector(this, G.SelectorType, G.SelectorValue, out Selector))
                    U.AddTraceLine(Selector, G);
            }

            // Trace addresses may target a structure or a union; GetConstructedTypeDesc tries
            // structures first.
            foreach (TracePrintGenerated.TraceAddressGeneratedDescriptor G in TracePrintGenerated.TraceAddressGeneratedDescriptor.Desc)
                GetConstructedTypeDesc(G.StructureTypeId).AddTraceAddress(G);

            // Ordinal names feed both enums and bitfields through the shared base class.
            foreach (TracePrintGenerated.OrdinalNamesGeneratedDescriptor G in TracePrintGenerated.OrdinalNamesGeneratedDescriptor.Desc)
                GetEnumBitfieldBaseDesc(G.IdEnum).AddMemberName(G);

            // Bitfield-specific data is applied before the bitfield members.
            foreach (TracePrintGenerated.BitfieldGeneratedDescriptor G in TracePrintGenerated.BitfieldGeneratedDescriptor.Desc)
                GetBitfieldDesc(G.IdBitfield).AddBitFieldSpecific(G);
            foreach (TracePrintGenerated.BitfieldMembersGeneratedDescriptor G in TracePrintGenerated.BitfieldMembersGeneratedDescriptor.Desc)
                GetBitfieldDesc(G.IdBitfield).AddMember(G, this);
        }
        /// <summary>
        /// Unlike the other lookups this never throws: ids out of range or without a row map to the
        /// shared UnknownId, whose id 297 equals the table length.
        /// </summary>
        public TraceIdDescriptor this[TracePrintGenerated.KerDefinesTraceIds Id]
        {
            get {
                if ((int)Id >= 297)
                    return TraceIdDescriptor.UnknownId;
                TraceIdDescriptor Desc = TraceIds[(int)Id];
                if (Desc == null)
                    return TraceIdDescriptor.UnknownId;
                return Desc;
            }
        }
        /// <summary>
        /// Throws for an id at or above the table length or for a slot that no row filled.
        /// </summary>
        public BaseTypeDescriptor this[TracePrintGenerated.KerDefinesGeneratedTypes Id]
        {
            get
            {
                if ((int)Id < 2370)
                {
                    BaseTypeDescriptor ret = BaseTypes[(int)Id];
                    if (ret != null)
                        return ret;
                }
                throw new Exception(string.Format("Unknown type {0} ", Id));
            }
        }
        public IEDescriptor this[TracePrintGenerated.KerDefinesIEs Id]
        {
            get
            {
                if ((int)Id < 1470)
                {
                    IEDescriptor ret = IEs[(int)Id];
                    if (ret != null)
                        return ret;
                }
                throw new Exception(string.Format("Unknown IE {0} ", Id));
            }
        }
        public MessGroupDescriptor this[TracePrintGenerated.KerDefinesMessGroups Id]
        {
            get
            {
                if ((int)Id < 107)
                {
                    MessGroupDescriptor ret = MessGroups[(int)Id];
                    if (ret != null)
                        return ret;
                }
                throw new Exception(string.Format("Unknown Mess group {0} ", Id));
            }
        }

        /// <summary>
        /// The constructor places each id in at most one of Structures and Unions, so at most one
        /// of the two checks succeeds.
        /// </summary>
        public ConstructedTypeDescriptor GetConstructedTypeDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            if ((int)Id < 2370)
            {
                StructureDescriptor S = Structures[(int)Id];
                if (S != null)
                    return S;
                UnionDescriptor U = Unions[(int)Id];
                if (U != null)
                    return U;
            }
            throw new Exception(string.Format("Unknown Constructed type {0} ", Id));
        }
        /// <summary>
        /// Both overloads throw through GetConstructedTypeDesc for an unknown id; this one passes
        /// the selector on to the descriptor's own search.
        /// </summary>
        internal ConstructedTypeTraceFormatInfo SearchConstructedTypeFormatInfo(
                Int64 Selector, TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            return GetConstructedTypeDesc(Id).SearchFormatInfo(Selector);
        }
        internal ConstructedTypeTraceFormatInfo SearchConstructedTypeFormatInfo(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            return GetConstructedTypeDesc(Id).SearchFormatInfo();
        }

        public TypedefDescriptor GetTypedefDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            if ((int)Id < 2370)
            {
                TypedefDescriptor Ret = Typedefs[(int)Id];
                if (Ret != null)
                    return Ret;
            }
            throw new Exception(string.Format("Unknown typedef {0} ", Id));
        }

        public StructureDescriptor GetStructureDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            if ((int)Id < 2370)
            {
                StructureDescriptor Ret = Structures[(int)Id];
                if (Ret != null)
                    return Ret;
            }
            throw new Exception(string.Format("Unknown structure {0} ", Id));
        }
        public UnionDescriptor GetUnionDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            if ((int)Id < 2370)
            {
                UnionDescriptor Ret = Unions[(int)Id];
                if (Ret != null)
                    return Ret;
            }
            throw new Exception(string.Format("Unknown union {0} ", Id));
        }
        public EnumBitFieldBaseDescriptor GetEnumBitfieldBaseDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            if ((int)Id < 2370)
            {
                EnumBitFieldBaseDescriptor Ret = EnumsBitfields[(int)Id];
                if (Ret != null)
                    return Ret;
            }
            throw new Exception(string.Format("Unknown Ordinal  {0} ", Id));
        }
        /// <summary>
        /// An id registered as a bitfield fails the as-cast and throws here with an "Unknown enum"
        /// message even though a descriptor exists.
        /// </summary>
        public EnumDescriptor GetEnumDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            EnumDescriptor Ret = GetEnumBitfieldBaseDesc(Id) as EnumDescriptor;
            if (Ret != null)
                return Ret;
            throw new Exception(string.Format("Unknown enum {0} ", Id));
        }

        public BitfieldDescriptor GetBitfieldDesc(TracePrintGenerated.KerDefinesGeneratedTypes Id)
        {
            BitfieldDescriptor Ret = GetEnumBitfieldBaseDesc(Id) as BitfieldDescriptor;
            if (Ret != null)
                return Ret;
            throw new Exception(string.Format("Unknown Bitfield {0} ", Id));
        }

    }
 
    //--- Class TraceIdDescriptor -------------

    public class TraceIdDescriptor
    {
        private TracePrintGenerated.KerDefinesTraceIds m_Id;
        public CommonUtils.DefsGen.TraceRecordContentsType ContentsType;
        public TracePrintGenerated.KerDefinesGeneratedTypes GenTypeId;
        /// <summary>
        /// Chosen from ContentsType by TraceRecordPrinter.
        /// </summary>
        public FormatRecordDelegate Formater;
        /// <summary>
        /// Built from the row's format and arguments; the unknown instance leaves it null.
        /// </summary>
        public TracePrintFormatInfo FormatInfo;
        public TracePrintGenerated.KerDefinesTraceAddresses TraceAddress;

        /// <summary>
        /// Shared fallback returned by the TraceDescriptors trace-id indexer; its id 297 equals the
        /// table length, and rows at or above that bound are skipped, so it never shares a slot
        /// with a real descriptor.
        /// </summary>
        private static TraceIdDescriptor m_UnknownId = new TraceIdDescriptor((TracePrintGenerated.KerDefinesTraceIds)297);

        public TracePrintGenerated.KerDefinesTraceIds Id { get { return m_Id; } }

        private TraceIdDescriptor(TracePrintGenerated.KerDefinesTraceIds Id)
        {
            m_Id = Id;
            ContentsType = 0;
            Formater = TraceRecordPrinter.GetDefaultFormatRecordDelegate(ContentsType);
        }
        /// <summary>
        /// GenTypeId is filled only for union record contents; FormatInfo and TraceAddress come
        /// straight from the row.
        /// </summary>
        public TraceIdDescriptor(TracePrintGenerated.TraceIdGeneratedDescriptor GD)
        {
            m_Id = GD.Id;
            ContentsType = GD.ContentsType;
            Formater = TraceRecordPrinter.GetDefaultFormatRecordDelegate(ContentsType);
            if(ContentsType == CommonUtils.DefsGen.TraceRecordContentsType.TRC_TYPEUNION)
                GenTypeId = (TracePrintGenerated.KerDefinesGeneratedTypes)GD.ContentsTypeId;
            FormatInfo = TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs);
            TraceAddress = GD.TraceAddress;
        }
        public static TraceIdDescriptor UnknownId { get { return m_UnknownId; } }
    }

    //--- Class UnionMemberDescriptor -------------

    public class UnionMemberDescriptor : ConstructedTypeMemberDescriptor
    {
        public Int64 SelectorValue;
        /// <summary>
        /// False when the selector text failed to parse; such a member is kept only if it is the
        /// union's default member.
        /// </summary>
        public bool ValidSelector;
        public CommonUtils.DefsGen.TracePrintTypeFormatMode FormatMode;
        public BaseTypeDescriptor SelectorDesc;

        /// <summary>
        /// Integer and pointer selector types parse as decimal text through Int64.TryParse, and
        /// enum types go through EnumDescriptor.TryParse. Every other kind yields false with
        /// Selector 0. TD[Type] throws for an unknown type, and GetEnumDesc throws if the id is not
        /// an EnumDescriptor. Because Enum.Parse also takes numbers, an enum selector written as
        /// "5" parses as well as a member name.
        /// </summary>
        public static bool ParseSelector(TraceDescriptors TD, TracePrintGenerated.KerDefinesGeneratedTypes Type, string Value, out Int64 Selector)
        {
            switch (TD[Type].Contents)
            {
                case CommonUtils.DefsGen.TypeContents.ct_BaseType:
                case CommonUtils.DefsGen.TypeContents.ct_PointerType:
                    return Int64.TryParse(Value, out Selector);
                
                case CommonUtils.DefsGen.TypeContents.ct_EnumType:
                    return TD.GetEnumDesc(Type).TryParse(Value, out Selector);
            }
            Selector = 0;
            return false;
        }
        /// <summary>
        /// SelectorDesc is looked up after parsing, so an unknown selector type throws from
        /// ParseSelector first.
        /// </summary>
        public UnionMemberDescriptor(TraceDescriptors TD, TracePrintGenerated.UnionMemberGeneratedDescriptor GD)
            : base(TD, GD.Name, GD.MemberTypeId, GD.ArraySize, GD.PointerDepth, GD.OffsetPointer, GD.TraceAddress)
        {
            ValidSelector = ParseSelector(TD, GD.SelectorType, GD.SelectorValue, out SelectorValue);
            FormatMode = GD.TraceFormatMode;
            SelectorDesc = TD[GD.SelectorType];
        }
    }

    //--- Class UnionDescriptor -------------

    public class UnionDescriptor : ConstructedTypeDescriptor
    {
        /// <summary>
        /// Members keyed by selector value; the first member for a value is kept and later ones
        /// with the same value are not stored.
        /// </summary>
        public System.Collections.Generic.SortedList<Int64, UnionMemberDescriptor> Members;
        /// <summary>
        /// Returned by GetMember when no selector matches; null if no member matched
        /// DefaultMemberName.
        /// </summary>
        public UnionMemberDescriptor DefaultMember;
        public bool SelectorNoPrint;
        public TracePrintFormatInfo SelectorFormatInfo;
        /// <summary>
        /// Set by AddUnionSpecific and compared against each added member's name.
        /// </summary>
        string DefaultMemberName;

        public UnionDescriptor(BaseTypeDescriptor BT)
            : base(BT)
        {
            Members = new System.Collections.Generic.SortedList<Int64, UnionMemberDescriptor>();
        }
        /// <summary>
        /// Default-member format entries go to the unselected format info, and selector members go
        /// to a per-selector format info. Members that are neither the default nor validly parsed
        /// are dropped. Example: a member with selector 3 and ArraySize 2 adds two entries to
        /// GetFormatInfo(3) and sets its FormatMode, even when another member already holds key 3.
        /// </summary>
        public void AddMember(TraceDescriptors TD, TracePrintGenerated.UnionMemberGeneratedDescriptor GD)
        {
            UnionMemberDescriptor M = new UnionMemberDescriptor(TD, GD);
            // The default-member test comes first, so a default member is never stored in Members
            // even if its selector parsed.
            if (M.Name == DefaultMemberName)
            {
                DefaultMember = M;
                for (int i = (GD.ArraySize < 1 ? 1 : GD.ArraySize); i-- > 0; )
                {
                    ConstructedTypeTraceFormatInfo F = GetFormatInfo();
                    F.FormatMode = GD.TraceFormatMode;
                    F.AddMemberFormatInfo(
                        TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs, GD.TraceLine),
                        TracePrintFormatInfo.Create(GD.TraceTopAttrFormat, GD.TraceTopAttrArgs));
                }
            }
            else if (M.ValidSelector)
            {
                // The first member wins: a later one with the same selector still contributes
                // format entries but does not replace the stored member.
                if(!Members.ContainsKey(M.SelectorValue))
                    Members.Add(M.SelectorValue, M);
                for (int i = (GD.ArraySize < 1 ? 1 : GD.ArraySize); i-- > 0; )
                {
                    ConstructedTypeTraceFormatInfo F = GetFormatInfo(M.SelectorValue);
                    F.FormatMode = GD.TraceFormatMode;
                    F.AddMemberFormatInfo(
                        TracePrintFormatInfo.Create(GD.TraceFormat, GD.TraceArgs, GD.TraceLine),
                        TracePrintFormatInfo.Create(GD.TraceTopAttrFormat, GD.TraceTopAttrArgs));
                }
            }
        }
        /// <summary>
        /// Must run before AddMember; the TraceDescriptors constructor orders its loops that way.
        /// </summary>
        public void AddUnionSpecific(TraceDescriptors TD, TracePrintGenerated.UnionGeneratedDescriptor GD)
        {
            SelectorNoPrint = GD.TraceSelectorNoPrint;
            SelectorFormatInfo = TracePrintFormatInfo.Create(GD.TraceSelectorFormat, GD.TraceSelectorArgs);
            DefaultMemberName = GD.DefaultMemberName;
        }
        /// <summary>
        /// Exact selector match only, with no fallback to DefaultMember.
        /// </summary>
        public bool SearchMemberNoDefaultMember(Int64 Selector, out UnionMemberDescriptor M)
        {
            return Members.TryGetValue(Selector, out M);
        }
        /// <summary>
        /// Returns DefaultMember on a miss, which may itself be null.
        /// </summary>
        public UnionMemberDescriptor GetMember(Int64 Selector)
        {
            UnionMemberDescriptor M;
            if(!SearchMemberNoDefaultMember(Selector, out M))
                M = DefaultMember;
            return M;
        }
    }

    //--- Class UsedModuleDescriptor -------------

    public class UsedModuleDescriptor
    {
        /// <summary>
        /// Module name copied from its row.
        /// </summary>
        public string Name;
        public UsedModuleDescriptor(TracePrintGenerated.UsedModuleGeneratedDescriptor GD)
        {
            Name = GD.Name;
        }
    }
}
