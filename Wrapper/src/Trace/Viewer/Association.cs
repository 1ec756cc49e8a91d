/*
 * Records a group of trace address values that began at a given time, and scores or merges trace
 * records against it. Addresses maps each trace address kind to the values held for that kind. The
 * private setter fixes only the dictionary reference, so entries are added through the getter.
 * CompareAddressUsage, CompareValues and MergeValues index record.Addresses and
 * record.AssociatedAddresses by the integer value of each address kind, so those arrays must cover
 * every kind used as a key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Wrapper.TracePrint;

namespace Wrapper.Trace.Viewer
{
    public class Association
    {
        public bool IsClosed { get; private set; }
        public Dictionary<TracePrintGenerated.KerDefinesTraceAddresses, AddressCollection> Addresses  { get; private set; }
        public UInt32 Time { get; private set; }
        public UInt32 EndTime { get; private set; }
        public Association(UInt32 time)
        {
            Time = time;
            Addresses = new Dictionary<TracePrintGenerated.KerDefinesTraceAddresses, AddressCollection>();
        }

        /// <summary>
        /// Marks the association finished. EndTime takes the end record's time, while Time keeps
        /// the start value passed to the constructor.
        /// </summary>
        public void Close(TraceRecordBase endRecord)
        {
            IsClosed = true;
            EndTime = endRecord.Time;
        }

        public int GetValuesCount()
        {
            int countOfValues = 0;
            foreach (AddressCollection adds in Addresses.Values)
            {
                countOfValues += adds.Count;
            }
            return countOfValues;
        }

        /// <summary>
        /// Scores how well a record can hold this association: each stored kind whose record
        /// collection has at least as many values as ours adds our count. Example: we hold 2 values
        /// for one kind and 1 for another; a record with 3 and 0 values for them scores 2.
        /// </summary>
        public int CompareAddressUsage(TraceRecordBase record)
        {
            int comparisonResult = 0;
            foreach (var pair in Addresses)
            {
                TracePrintGenerated.KerDefinesTraceAddresses address = pair.Key;
                AddressCollection adrrCollWithValues = pair.Value;
                if (record.Addresses[(int)address].Count >= adrrCollWithValues.Count)
                {
                    comparisonResult += adrrCollWithValues.Count;
                }
            }
            return comparisonResult;
        }

        /// <summary>
        /// Counts the record values that equal some value stored here for the same kind. The break
        /// after the first match makes each record value count at most once, so duplicates on our
        /// side do not inflate the score. Kinds with no record values or no dictionary entry add
        /// nothing.
        /// </summary>
        public int CompareValues(TraceRecordBase record)
        {
            int comparisonResult = 0;
            for (int i = 0; i < record.Addresses.Length; i++)
            {
                AddressCollection assocValues = null;
                AddressCollection recordValues = record.Addresses[i];
                int internalComparisonResult = 0;
                if (0 < recordValues.Count && Addresses.TryGetValue((TracePrintGenerated.KerDefinesTraceAddresses)i, out assocValues))
                {
                    for (int j = 0; j < recordValues.Count; j++)
                    {
                        for (int k = 0; k < assocValues.Count; k++)
                        {
                            if (TracePrint.TraceRecordElementBaseType.Equals(recordValues.Addr[j], assocValues.Addr[k]))
                            {
                                internalComparisonResult++;
                                break;
                            }
                        }
                    }
                }
                comparisonResult += internalComparisonResult;
            }
            return comparisonResult;
        }

        /// <summary>
        /// For every stored kind, writes into record.AssociatedAddresses the values this
        /// association has that the record's own Addresses lack, replacing whatever was there. If
        /// the record already has them all, the entry gets an empty array and Count 0. Kinds that
        /// are not in the dictionary are left untouched.
        /// </summary>
        public void MergeValues(TraceRecordBase record)
        {
            foreach (var pair in Addresses)
            {
                List<TracePrint.TraceRecordElementBaseType> notExistingResult = new List<TracePrint.TraceRecordElementBaseType>();
                TracePrintGenerated.KerDefinesTraceAddresses address = pair.Key;
                AddressCollection assocValues = pair.Value;
                foreach (TracePrint.TraceRecordElementBaseType assocValue in assocValues.Addr)
                {
                    AddressCollection recordValues = record.Addresses[(int)address];
                    bool exists = false;
                    for (int i = 0; i < recordValues.Count; i++)
                    {
                        if (0 < recordValues.Count && TracePrint.TraceRecordElementBaseType.Equals(recordValues.Addr[i], assocValue))
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (false == exists)
                    {
                        notExistingResult.Add(assocValue);
                    }
                }
                record.AssociatedAddresses[(int)address].Addr = notExistingResult.ToArray();
                record.AssociatedAddresses[(int)address].Count = notExistingResult.Count;
            }
        }
    }
}
