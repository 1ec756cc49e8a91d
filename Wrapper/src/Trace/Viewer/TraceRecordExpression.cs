/*
 * Evaluates numeric expressions whose symbols name trace address kinds, taking each symbol's value
 * from RecordAddresses, an array of value collections indexed by address kind. OnGetSymbolValue
 * resolves each symbol the base evaluation asks for. It tries the name against the address enum
 * first and then against the gap names from TraceMain, and it picks the element given by the first
 * bracket index. Every path returns true, with UnknownType whenever no number can be produced.
 * AllSymbolsAvailable turns false when the record lacks the requested element, and
 * UnknownSymbolsAvailable turns true when a symbol's name or shape is not recognised.
 * RecordAddresses must be set before evaluating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtils.Expressions;
using Wrapper.TracePrint;
using CommonUtils.Expressions.Types;

namespace Wrapper.Trace.Viewer
{
    public class TraceRecordExpression : NumericExpresion
    {
        public const string IPAddressName = "FakeIp";
        public const string AddressName = "ip";
        public const string PortName = "port";
        public const string UnkonwnAddressNamePrefix = "gap";

        /// <summary>
        /// Pairs of address index and name for addresses outside the enum. They are matched
        /// case-insensitively when a symbol name is not an enum member.
        /// </summary>
        private List<KeyValuePair<int, string> > m_gaps = new List<KeyValuePair<int, string>>();
        public AddressCollection[] RecordAddresses { get; set; }
        public bool ParsedSuccessfully { get; private set; }
        public bool AllSymbolsAvailable { get; private set; }
        public bool UnknownSymbolsAvailable { get; private set; }

        public TraceRecordExpression()
        {
            AllSymbolsAvailable = true;
            UnknownSymbolsAvailable = false;
            m_gaps = TraceMain.GetAddressesGaps();
        }

        public bool Parse(string expression)
        {
            ParsedSuccessfully = base.Parse(expression);
            return ParsedSuccessfully;
        }

        /// <summary>
        /// Resets both flags so they describe only this evaluation. Because the method hides the
        /// base one rather than overriding it, a call through a NumericExpresion reference runs the
        /// base method and skips the reset.
        /// </summary>
        public new bool EvaluateExpression(ref IType Value)
        {
            AllSymbolsAvailable = true;
            UnknownSymbolsAvailable = false;
            return base.EvaluateExpression(ref Value);
        }

        protected override bool OnGetSymbolValue(Symbol symbol, ref IType Value)
        {
            int index = -1;
            bool validSymbol = false;

            SymbolName subName = symbol.Subnames[0];
            TracePrintGenerated.KerDefinesTraceAddresses address;
            // The first bracket index selects which value of the collection is read, e.g. index 2
            // reads Addr[2]; a symbol with no index reads the first value.
            int traceAddrIndex = subName.Indexes.Count > 0 ? subName.Indexes[0] : 0;
            if (Enum.TryParse(subName.Name, true, out address))
            {
                validSymbol = true;
                index = (int)address;
                // This address kind holds structured elements, so it must be written as name.ip or
                // name.port, with no index on the member. Any other shape gives UnknownType and
                // sets UnknownSymbolsAvailable.
                if (address.ToString().ToLower() == IPAddressName.ToLower())
                {
                    if (symbol.Subnames.Count != 2)
                    {
                        Value = new UnknownType();
                        UnknownSymbolsAvailable = true;
                        return true;
                    }
                    SymbolName memberSubName = symbol.Subnames[1];
                    if (false == (memberSubName.Name.ToLower() == AddressName || memberSubName.Name.ToLower() == PortName) || memberSubName.Indexes.Count > 0)
                    {
                        Value = new UnknownType();
                        UnknownSymbolsAvailable = true;
                        return true;
                    }
                    if (RecordAddresses[(int)address].Count > traceAddrIndex)
                    {
                        TracePrint.TraceRecordElementBaseType e = RecordAddresses[(int)address].Addr[traceAddrIndex];
                        switch (memberSubName.Name.ToLower())
                        {
                            case AddressName:
                                TraceRecordElementBaseType addrString = e.GetMember(AddressName, false);
                                int value;
                                // The address is read as a signed int from the first child of the
                                // member's second element and split high byte first: 167772161
                                // (0x0A000001) becomes 10.0.0.1. The mask after each shift keeps
                                // negative values in the 0 to 255 range, so -1 becomes
                                // 255.255.255.255.
                                if (addrString.Elements.Count >= 2 &&
                                    addrString.Elements[1].Elements.Count >= 1 &&
                                    int.TryParse(addrString.Elements[1].Elements[0].ToString(), out value))
                                {
                                    Value = new IPv4Type(new IPv4Address((value >> 24) & 0xff, (value >> 16) & 0xff, (value >> 8) & 0xff, value & 0xff));
                                    return true;
                                }
                                else
                                {
                                    Value = new UnknownType();
                                    return true;
                                }
                            case PortName:
                                long rsltVal;
                                if (long.TryParse(e.GetMember(PortName, false).ToString(), out rsltVal))
                                {
                                    Value = new LongType(rsltVal);
                                    return true;
                                }
                                Value = new UnknownType();
                                return true;
                            default:
                                break;
                        }

                        Value = new UnknownType();
                    }
                    else
                    {
                        // The record has fewer values than the index asks for, so the name is
                        // valid but this record has no value for it.
                        Value = new UnknownType();
                    }
                    AllSymbolsAvailable = false;
                    return true;
                }
            }
            if (false == validSymbol)
            {
                // FirstOrDefault yields a pair with a null Value when no gap matches, and the
                // IsNullOrEmpty check treats that as not found.
                KeyValuePair<int, string> gap = m_gaps.FirstOrDefault(g => g.Value.ToLower() == subName.Name.ToLower());
                if (!String.IsNullOrEmpty(gap.Value))
                {
                    validSymbol = true;
                    index = gap.Key;
                }
            }
            if (validSymbol)
            {
                //check for member name
                if (symbol.Subnames.Count > 1)
                {
                    Value = new UnknownType();
                    UnknownSymbolsAvailable = true;
                    return true;
                }
                // Enum elements give their numeric value directly, while other elements count only
                // if their text parses as a long. A failed parse or an exception gives UnknownType
                // but, unlike a missing element, leaves AllSymbolsAvailable true.
                if (RecordAddresses[index].Count > traceAddrIndex)
                {
                    TraceRecordElementBaseType elem = RecordAddresses[index].Addr[traceAddrIndex];
                    try
                    {
                        if (elem is TraceRecordElementEnum)
                        {
                            Value = new LongType((elem as TraceRecordElementEnum).ValueLong);
                            return true;
                        }
                        else
                        {
                            long rsltVal;
                            if (long.TryParse(elem.ToString(), out rsltVal))
                            {
                                Value = new LongType(rsltVal);
                                return true;
                            }
                        }
                    }
                    catch (Exception ) { }
                    Value = new UnknownType();
                    return true;
                }
                Value = new UnknownType();
                AllSymbolsAvailable = false;
                return true;
            }
            // The name is neither an enum member nor a gap name.
            Value = new UnknownType();
            UnknownSymbolsAvailable = true;
            return true;
        }

        protected override void OnError(NumericExpresion.NumericExpresionError ErrorCode, int position, params object[] Pars)
        {
            base.OnError(ErrorCode, position, Pars);
        }
    }
}
