/*
 * Decodes one trace record's bytes into a tree of elements, guided by the trace id,
 * information-element and type descriptors. ParseRecord fetches the bytes and decodes the contents
 * value through ParseType, which recurses through ParseStructure, ParseUnionMember and
 * ParseMember. It then decodes information elements with ParseIE until fewer than four bytes
 * remain. All of these share one cursor, m_Pos, over m_Data, and ReadNumber is the only place
 * besides char arrays and the raw fallbacks that advances it. A ParseException stops decoding
 * wherever bytes run short or a descriptor cannot be matched, and the bytes not yet consumed are
 * kept as raw elements. FillAddressess walks the finished tree, so it finds nothing until
 * ParseRecord has run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonUtils.DefsGen;
using Wrapper.TracePrint.Descriptors;

namespace Wrapper.TracePrint
{
    /// <summary>
    /// Decodes the bytes of one record through the descriptors. A record of typed contents holds
    /// a value of the trace id's contents type, then information elements, each as id (2 bytes),
    /// length (2 bytes) and that many bytes of the IE's contents type. Numbers are little endian.
    /// Bytes that cannot be decoded are kept as a raw element.
    /// </summary>
    public class TraceRecordParser : ITraceRecordElementOwner
    {
        /// <summary>
        /// Thrown on any decode failure and caught in ParseRecord and ParseIE, so the bytes from
        /// the cursor onward end up in a raw element.
        /// </summary>
        private class ParseException : Exception
        {
        }

        private TraceRecord m_Record;
        private TraceDescriptors m_Descs;
        private List<TraceRecordElementBase> m_Elements;
        private byte[] m_Data;
        /// <summary>
        /// Read position in m_Data shared by every parse method; nested calls continue from where
        /// the previous read stopped.
        /// </summary>
        private int m_Pos;
        /// <summary>
        /// Set before decoding starts, so a repeated call never appends a second copy of the
        /// elements.
        /// </summary>
        private bool m_Parsed;

        public TraceRecordParser(TraceRecord Record)
        {
            m_Record = Record;
            m_Descs = Record.Reader.Descs;
            m_Elements = new List<TraceRecordElementBase>();
        }

        public TraceRecord Record
        {
            get { return m_Record; }
        }

        public List<TraceRecordElementBase> Elements
        {
            get { return m_Elements; }
        }

        public TraceRecordParser Parser
        {
            get { return this; }
        }

        public bool ContainsUnion { get; set; }
        public bool ContainsOffsetPointer { get; set; }

        /// <summary>
        /// Decodes the record once; later calls do nothing.
        /// </summary>
        public void ParseRecord()
        {
            if (m_Parsed)
            {
                return;
            }
            m_Parsed = true;
            // Missing data is treated as empty: End is 0 and the record gets no elements at all.
            m_Data = m_Record.Reader.GetData(m_Record) ?? new byte[0];
            m_Pos = 0;
            int End = m_Data.Length;
            TraceIdDescriptor TD = m_Descs[(TracePrintGenerated.KerDefinesTraceIds)m_Record.Id];
            try
            {
                // Unknown ids and records whose contents are not typed skip decoding, so all of
                // their bytes become the single raw "Data" element below.
                if (TD != TraceIdDescriptor.UnknownId && TD.ContentsType == TraceRecordContentsType.TRC_TYPEUNION)
                {
                    TraceRecordElementBaseType Contents = ParseType(m_Descs[TD.GenTypeId], TD.Id.ToString(), End);
                    Contents.TraceAddress = TD.TraceAddress;
                    m_Elements.Add(Contents);
                    // Each IE header needs 4 bytes (id and length); a tail of 1 to 3 bytes is left
                    // for the raw "Data" element.
                    while (m_Pos + 4 <= End)
                    {
                        ParseIE(End);
                    }
                }
            }
            catch (ParseException)
            {
            }
            // Rest starts at m_Pos as it stood when decoding stopped, e.g. a 10-byte record that
            // stopped at 6 yields 4 raw bytes.
            if (m_Pos < End)
            {
                byte[] Rest = new byte[End - m_Pos];
                Array.Copy(m_Data, m_Pos, Rest, 0, Rest.Length);
                m_Elements.Add(new TraceRecordElementRaw(this, "Data", Rest));
                m_Pos = End;
            }
        }

        private void ParseIE(int End)
        {
            int Start = m_Pos;
            // The header reads cannot fail, because the caller checked that 4 bytes remain.
            int Id = (int)ReadNumber(2, false, End);
            int Len = (int)ReadNumber(2, false, End);
            // A declared length past the record is clamped, e.g. m_Pos 10, Len 20, End 24 gives
            // IEEnd 24.
            int IEEnd = Math.Min(m_Pos + Len, End);
            IEDescriptor IE;
            string Name;
            try
            {
                // Any exception from the lookup falls back to the unknown descriptor and an
                // "IE_<id>" name, so an unknown IE still gets an element.
                IE = m_Descs[(TracePrintGenerated.KerDefinesIEs)Id];
                Name = IE.Id.ToString();
            }
            catch (Exception)
            {
                IE = IEDescriptor.UnknownId;
                Name = "IE_" + Id;
            }
            TraceRecordElementIE Element = new TraceRecordElementIE(this, IE, Name);
            if (IE != IEDescriptor.UnknownId && IE.ContentsType == IEContentsType.IEC_TYPEUNION)
            {
                try
                {
                    // Decoding is bounded by IEEnd, so the contents cannot read into the next IE's
                    // header.
                    Element.Elements.Add(ParseType(m_Descs[IE.GenTypeId], Name, IEEnd));
                }
                catch (ParseException)
                {
                }
            }
            // Bytes the contents did not consume, or all of them after a failure, stay under the
            // IE as raw bytes.
            if (m_Pos < IEEnd)
            {
                byte[] Rest = new byte[IEEnd - m_Pos];
                Array.Copy(m_Data, m_Pos, Rest, 0, Rest.Length);
                Element.Elements.Add(new TraceRecordElementRaw(this, Name, Rest));
            }
            // Jumping to IEEnd keeps the next header aligned to the declared length, whatever the
            // contents consumed.
            m_Pos = IEEnd;
            m_Elements.Add(Element);
        }

        private long ReadNumber(int Width, bool Signed, int End)
        {
            if (Width < 1 || Width > 8 || m_Pos + Width > End)
            {
                throw new ParseException();
            }
            ulong V = 0;
            // Builds the value from the highest byte down, so bytes 0x34 0x12 with width 2 give
            // 0x1234 (little endian).
            for (int i = Width - 1; i >= 0; i--)
            {
                V = (V << 8) | m_Data[m_Pos + i];
            }
            m_Pos += Width;
            // Sign extension for widths under 8, e.g. width 2 and 0xFFFE has bit 15 set, so the
            // upper bits are filled and the result is -2; width 8 needs only the cast.
            if (Signed && Width < 8 && (V & (1UL << (Width * 8 - 1))) != 0)
            {
                V |= ~0UL << (Width * 8);
            }
            return (long)V;
        }

        private TraceRecordElementBaseType ParseType(BaseTypeDescriptor D, string Name, int End)
        {
            // Contents kinds not handled here fall to the ParseException at the end.
            switch (D.Contents)
            {
                case TypeContents.ct_BaseType:
                case TypeContents.ct_PointerType:
                    {
                        TraceRecordElementOrdinal E = new TraceRecordElementOrdinal(this, D, Name, D.ExplicitWidth);
                        E.ValueLong = ReadNumber(D.ExplicitWidth, D.Signed, End);
                        return E;
                    }
                case TypeContents.ct_EnumType:
                case TypeContents.ct_BitfieldType:
                    {
                        TraceRecordElementEnum E = new TraceRecordElementEnum(this, D, Name, D.ExplicitWidth, m_Descs.GetEnumBitfieldBaseDesc(D.Id));
                        E.ValueLong = ReadNumber(D.ExplicitWidth, D.Signed, End);
                        return E;
                    }
                case TypeContents.ct_TypedefType:
                    {
                        TypedefDescriptor T = m_Descs.GetTypedefDesc(D.Id);
                        // A typedef decodes as its target, with the typedef's array size and no
                        // pointer depth.
                        return ParseMember(T.MemberDesc, Name, T.ArraySize, 0, End);
                    }
                case TypeContents.ct_StructureOrClass:
                    return ParseStructure(m_Descs.GetStructureDesc(D.Id), Name, End);
                case TypeContents.ct_Union:
                    {
                        // A union with no selecting field decodes as its default member.
                        UnionDescriptor U = m_Descs.GetUnionDesc(D.Id);
                        if (U.DefaultMember == null)
                        {
                            throw new ParseException();
                        }
                        return ParseUnionMember(U, U.DefaultMember, Name, 0, End);
                    }
            }
            throw new ParseException();
        }

        private TraceRecordElementBaseType ParseStructure(StructureDescriptor S, string Name, int End)
        {
            TraceRecordElementBaseType E = new TraceRecordElementBaseType(this, S.BaseTypeDesc, Name);
            ConstructedTypeTraceFormatInfo Info = S.SearchFormatInfo();
            int FormatIndex = 0;
            // Members are decoded in declaration order, each continuing at the cursor left by the
            // previous one.
            foreach (StructureMemberDescriptor M in S.Members)
            {
                TraceRecordElementBaseType Member;
                // Selector lists are looked up only for union-typed members; other members skip
                // straight to ParseMember.
                List<StructureUnionSelectorDescriptor> Selectors = M.Desc.Contents == TypeContents.ct_Union ? S.GetUnionSelectorList(M.Name) : null;
                if (Selectors != null && Selectors.Count > 0)
                {
                    // The union member is chosen by the value of the selecting field, decoded
                    // before it.
                    TraceRecordElementOrdinal Field = E.GetMember(Selectors[0].Field, false) as TraceRecordElementOrdinal;
                    if (Field == null)
                    {
                        throw new ParseException();
                    }
                    ContainsUnion = true;
                    UnionDescriptor U = m_Descs.GetUnionDesc(M.Desc.Id);
                    // A selector value with no matching union member fails the whole decode.
                    UnionMemberDescriptor UM = U.GetMember(Field.ValueLong);
                    if (UM == null)
                    {
                        throw new ParseException();
                    }
                    Member = ParseUnionMember(U, UM, M.Name, Field.ValueLong, End);
                }
                else
                {
                    Member = ParseMember(M.Desc, M.Name, M.IsArray ? M.ArraySize : -1, M.PointerDepth, End);
                }
                Member.TraceAddress = M.TraceAddress;
                Member.FormatInfo = MemberFormat(Info, FormatIndex);
                // Format entries are counted per array item, e.g. a member of ArraySize 3 uses
                // entries 0 to 2 and the next member starts at 3; non-arrays use one entry.
                FormatIndex += M.ArraySize < 1 ? 1 : M.ArraySize;
                E.Elements.Add(Member);
            }
            // Structure-level trace addresses are applied after the loop and replace the
            // per-member addresses set above.
            if (S.TraceAddresses != null)
            {
                foreach (ConstructedTypeTraceAddressDescriptor A in S.TraceAddresses)
                {
                    TraceRecordElementBaseType Field = E.GetMember(A.Field, false);
                    if (Field != null)
                    {
                        Field.TraceAddress = A.Addr;
                    }
                }
            }
            return E;
        }

        private TraceRecordElementBaseType ParseUnionMember(UnionDescriptor U, UnionMemberDescriptor M, string Name, long Selector, int End)
        {
            // The union element keeps the selector, and the member's format is searched by that
            // same selector.
            TraceRecordElementUnion E = new TraceRecordElementUnion(this, U.BaseTypeDesc, Name, Selector);
            TraceRecordElementBaseType Member = ParseMember(M.Desc, M.Name, M.IsArray ? M.ArraySize : -1, M.PointerDepth, End);
            Member.TraceAddress = M.TraceAddress;
            Member.FormatInfo = MemberFormat(U.SearchFormatInfo(Selector), 0);
            E.Elements.Add(Member);
            return E;
        }

        /// <summary>
        /// The member's format entry; none when the type has no member entries at all.
        /// </summary>
        private static TracePrintFormatInfo MemberFormat(ConstructedTypeTraceFormatInfo Info, int Index)
        {
            try
            {
                return Info.GetMemberTraceFmtInfo(Index);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        /// <summary>
        /// ArraySize -1 decodes one value, 0 an array up to End, more that many items. A pointer
        /// is decoded as its 4-byte address.
        /// </summary>
        private TraceRecordElementBaseType ParseMember(BaseTypeDescriptor D, string Name, int ArraySize, int PointerDepth, int End)
        {
            // Any pointer depth reads a 4-byte unsigned address, ignoring the width of D.
            if (PointerDepth > 0)
            {
                TraceRecordElementOrdinal P = new TraceRecordElementOrdinal(this, D, Name, 4);
                P.ValueLong = ReadNumber(4, false, End);
                return P;
            }
            if (ArraySize < 0)
            {
                return ParseType(D, Name, End);
            }
            TraceRecordElementArray A = new TraceRecordElementArray(this, D, Name);
            if (D.Id == TracePrintGenerated.KerDefinesGeneratedTypes.Char_type)
            {
                // ArraySize 0 takes every byte up to End; otherwise exactly ArraySize bytes must
                // be present or the decode fails.
                int Len = ArraySize == 0 ? End - m_Pos : ArraySize;
                if (m_Pos + Len > End)
                {
                    throw new ParseException();
                }
                int N = 0;
                // The text stops at the first zero byte, but the cursor still skips the full
                // length, e.g. Len 8 with "AB\0…" gives "AB" and advances 8.
                while (N < Len && m_Data[m_Pos + N] != 0)
                {
                    N++;
                }
                A.Text = Encoding.ASCII.GetString(m_Data, m_Pos, N);
                m_Pos += Len;
                return A;
            }
            // ArraySize 0 repeats until the cursor reaches End; a failing item throws and leaves
            // no partial array.
            for (int i = 0; ArraySize == 0 ? m_Pos < End : i < ArraySize; i++)
            {
                A.Elements.Add(ParseType(D, Name, End));
            }
            return A;
        }

        /// <summary>
        /// Adds each decoded value that belongs to an address kind to the collection of that kind.
        /// </summary>
        public void FillAddressess(AddressCollection[] Addresses)
        {
            foreach (TraceRecordElementBase E in m_Elements)
            {
                // Elements that are not TraceRecordElementBaseType are skipped by the null check,
                // together with anything below them.
                FillAddressess(E as TraceRecordElementBaseType, Addresses);
            }
        }

        private void FillAddressess(TraceRecordElementBaseType E, AddressCollection[] Addresses)
        {
            if (E == null)
            {
                return;
            }
            // The address kind is used as an index into Addresses; a kind outside the array is not
            // collected, but its children are still visited.
            int Kind = (int)E.TraceAddress;
            if (Kind >= 0 && Kind < Addresses.Length)
            {
                Addresses[Kind].Add(E);
            }
            foreach (TraceRecordElementBaseType Child in E.Elements)
            {
                FillAddressess(Child, Addresses);
            }
        }
    }
}
