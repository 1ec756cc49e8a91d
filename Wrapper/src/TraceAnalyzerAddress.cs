/*
 * A trace address is an entity keyed by its exact runtime type plus an object[] of values; it
 * lives in the manager's m_AllAddress store and is referred to by its integer Id. Addresses form
 * an undirected graph: Link records each side's id in the other's m_Links and in the per-type
 * lists of m_TypeLinks. The GetLinked, GetAllLinked and RemoveLinked families query or prune that
 * graph, resolving ids back to objects through the store. Setters of tracked data raise
 * m_Modified, which TraceAnalyzer can filter on and clear. The Print helpers turn values into
 * text, optionally replacing ids with names taken from database tables through m_Accessor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Wrapper.Trace;

namespace Wrapper
{
    abstract class TraceAddress
    {
        #region members
        /// <summary>
        /// -1 until assigned outside this class. Links record this value, so linking before it is
        /// assigned records -1.
        /// </summary>
        public int Id;
        protected object[] m_Value;
        protected string m_Status;
        protected UInt32 m_StartTime;
        protected UInt32 m_Time;
        /// <summary>
        /// Null means the address is still open; PrintTime shows it as "inf".
        /// </summary>
        protected UInt32? m_EndTime;

        protected string m_FileName = null;

        protected bool m_Modified = false;
        #endregion

        private const string m_CommonHexFormat = "{0} (0x{1:x})";
        private const string m_CommonDecFormat = "{0} ({1})";
        private const string m_CommonNameDecFormat = "{0} ({1})";
        private const string m_CommonNameHexFormat = "{0} (0x{1:x})";

        /// <summary>
        /// Ids of directly linked addresses, each added at most once by Link.
        /// </summary>
        private List<int> m_Links;
        /// <summary>
        /// Ids of the trace records attached by LinkTraceRecord, without duplicates.
        /// </summary>
        private List<int> m_TraceIds;
        /// <summary>
        /// The same links as m_Links, grouped by exact runtime type for per-type checks in
        /// TryLinkFirst, IsLinked and SetEndTime. RemoveLinked empties a type's list but keeps its
        /// key.
        /// </summary>
        private Dictionary<Type, List<int>> m_TypeLinks;

        private TraceAnalyzerManager m_Mng;

        private TraceRecordBase m_TraceRec;

        public DbAccessor m_Accessor;

        public Object[] Value
        {
            get { return m_Value; }
        }
        /// <summary>
        /// This setter and the tracked setters below mark the address modified, even when the new
        /// value equals the old one.
        /// </summary>
        public string Status
        {
            set
            {
                m_Status = value;
                m_Modified = true;
            }
            get
            {
                return m_Status;
            }
        }
        public UInt32 StartTime
        {
            set
            {
                m_StartTime = value;
                m_Modified = true;
            }
            get
            {
                return m_StartTime;
            }
        }
        public UInt32 Time
        {
            set
            {
                m_Time = value;
                m_Modified = true;
            }
            get
            {
                return m_Time;
            }
        }
        public UInt32? EndTime
        {
            set
            {
                m_EndTime = value;
                m_Modified = true;
            }
            get
            {
                return m_EndTime;
            }
        }

        public string FileName
        {
            set
            {
                m_FileName = value;
                m_Modified = true;
            }
            get
            {
                return m_FileName;
            }
        }

        /// <summary>
        /// Plain flag with no side effects; TraceAnalyzer.GetAddress can clear it through this
        /// setter.
        /// </summary>
        public bool Modified
        {
            get { return m_Modified; }
            set { m_Modified = value; }
        }

        /*
         * 
         *Convenience members
         * 
         */

        public TraceAnalyzerManager m_Tm
        {
            get { return m_Mng; }
        }

        public TraceRecordBase TraceRec
        {
            get { return m_TraceRec; }
        }

        /// <summary>
        /// A null Value leaves m_Value null. The address starts modified, with no status and with
        /// Time equal to StartTime.
        /// </summary>
        public TraceAddress(TraceAnalyzerManager Mng,TraceRecordBase traceRec, UInt32 StartTime, Object[] Value)
        {
            m_Mng = Mng;
            if(Value != null)
                SetValue(Value);
            m_StartTime = StartTime;
            m_Time = StartTime;
            
            m_Links = new List<Int32>();
            m_TraceIds = new List<Int32>();
            m_TypeLinks = new Dictionary<Type, List<int>>();
            Id = -1;
            m_Modified = true;
            m_Status = null;
            m_TraceRec = traceRec;
        }

        /// <summary>
        /// Copies element by element into a fresh array (Value returns the new m_Value), so later
        /// changes to the caller's array do not reach the address. The elements themselves are
        /// shared.
        /// </summary>
        public void SetValue(Object[] value)
        {
            m_Value = new Object[value.Length];
            for (int i = 0; i < Value.Length; i++)
            {
                Value[i] = value[i];
            }
            m_Modified = true;
        }

        /// <summary>
        /// Closes the address only while it is still in the given status, e.g. SetEndTime(t,
        /// "CREATED") does nothing once the status has moved on.
        /// </summary>
        public void SetEndTime(UInt32 time, string status)
        {
            if (status == this.Status)
                EndTime = time;
        }

        public void SetEndTime(UInt32 time)
        {
            EndTime = time;
        }

        /// <summary>
        /// Returns the first value only when it is a boxed int. Any other type gives null, as does
        /// an empty value array.
        /// </summary>
        public virtual Nullable<int> GetValue()
        {
            if (m_Value.Length == 0)
                return null;
            return m_Value[0] as Nullable<int>;
        }

        public string Print(string Table, object Member)
        {
            return Print(Table, "Id", "Name", GetCommonFormat(), Member, null);
        }

        public string Print(string Table,string Format,object Member)
        {
            return Print(Table, "Id", "Name", Format, Member,null);
        }

        /// <summary>
        /// Falls back to Default, or to Member formatted as a plain or hex number, when Member is
        /// null, there is no accessor, DB use is off, the table is missing, or the filter does not
        /// match exactly one row. On a match, Format receives the Column cell as {0} and Member as
        /// {1}, e.g. name "Foo" and member 26 in hex mode give "Foo (0x1a)".
        /// </summary>
        public string Print(string Table, string Id, string Column, string Format, object Member,string Default)
        {
            string HexF = m_Tm.NumFormat == TraceNumFormat.ForceHex ? "0x{0:x}" : "{0}";
            Default = Default == null ? String.Format(HexF, Member) : Default;
            if (Member == null)
                return Default;
            if (m_Accessor == null)
                return Default;
            if (m_Tm.m_Preferences.m_UseDb == false)
                return Default;

            DbDataTable T = m_Accessor.GetTable(Table);
            if (T == null)
                return Default;
            // The filter is built by concatenation, e.g. "Id=26", so Member's text must be valid
            // in a DataTable filter expression, such as a number.
            DataRow[] rows = T.Select(Id + "=" + Member.ToString());
            if (rows.Length != 1)
                return Default;
            return String.Format(Format, rows[0][Column], Member);
        }

        public string Print(string Table, string Id, string Column, string Format, object Member)
        {
            return Print(Table, Id, Column, Format, Member, null);
        }

        /// <summary>
        /// Any AddressTime other than End or Start prints the last-seen Time.
        /// </summary>
        public string PrintTime(AddressTime Time,TracePrintTimeFormat Type)
        {
            if (Time == AddressTime.End)
            {
                if(EndTime != null)
                    return this.m_Tm.FormatTraceTime((uint)EndTime,Type);
                return "inf";
            }
            else if (Time == AddressTime.Start)
            {
                return this.m_Tm.FormatTraceTime(this.StartTime,Type);
            }
            return this.m_Tm.FormatTraceTime(this.Time, Type);
        }

        public string PrintName(string Table,string idColName,object Member)
        {
            return Print(Table, idColName, "Name", GetCommonNameFormat(), Member);
        }
        public string PrintName(string Table, object Member)
        {
            return Print(Table, "Id", "Name", GetCommonNameFormat(), Member);
        }

        /// <summary>
        /// An index past the end gives an empty string.
        /// </summary>
        public string PrintValue(int Idx)
        {
            String HexF = m_Tm.NumFormat == TraceNumFormat.ForceHex ? "0x{0:x}" : "{0}";
            if (Idx >= Value.Length)
                return "";
            return String.Format(HexF, Value[Idx]);
        }

        protected string GetCommonFormat()
        {
            return m_Tm.NumFormat == TraceNumFormat.ForceHex ? m_CommonHexFormat : m_CommonDecFormat;
        }

        protected string GetCommonNameFormat()
        {
            return m_Tm.NumFormat == TraceNumFormat.ForceHex ? m_CommonNameHexFormat : m_CommonNameDecFormat;
        }

        /// <summary>
        /// Unlike Print, a missing table yields Member's text; every other miss yields null.
        /// </summary>
        public Object GetColumnVal(string Table, string Id, string Column, object Member)
        {
            if (Member == null)
                return null;
            if (m_Accessor == null)
                return null;
            if (m_Tm.m_Preferences.m_UseDb == false)
                return null;
            DbDataTable T = m_Accessor.GetTable(Table);
            if (T == null)
                return Member.ToString();
            DataRow[] rows = T.Select(Id + "=" + Member.ToString());
            if (rows.Length != 1)
                return null;
            return rows[0][Column];
        }

        /// <summary>
        /// Links both ways, and each side adds the other only if absent, so repeated calls leave
        /// one entry per side. Both addresses are marked modified either way. TraceIntExists is a
        /// static predicate, so its m_Id is set just before each Exists search.
        /// </summary>
        public void Link(TraceAddress Addr)
        {
            if (Addr == null)
                return;
            TraceIntExists.m_Id = Addr.Id;
            if (this.m_Links.Exists(TraceIntExists.Exists) == false)
            {
                this.m_Links.Add(Addr.Id);
                LinkType(Addr);
            }
            

            TraceIntExists.m_Id = this.Id;
            if (Addr.m_Links.Exists(TraceIntExists.Exists) == false)
            {
                Addr.m_Links.Add(this.Id);
                Addr.LinkType(this); 
            }

            this.m_Modified = true;
            Addr.Modified = true;
        }

        /// <summary>
        /// Links only when no address of Addr's exact type is linked yet. The first address of each
        /// type is kept, and later ones of that type are not linked here.
        /// </summary>
        public void TryLinkFirst(TraceAddress Addr)
        {
            if (Addr == null)
                return;
            List<int> Links = null;
            m_TypeLinks.TryGetValue(Addr.GetType(),out Links);

            if (Links == null || Links.Count == 0)
                Link(Addr);
        }

        /// <summary>
        /// Returns null when Id is not among the direct links; otherwise resolves it through the
        /// store.
        /// </summary>
        public TraceAddress GetLinked(int Id)
        {
            if (this.m_Links.IndexOf(Id) <= -1)
                return null;
            return m_Tm.m_AllAddress[Id];
        }

        /// <summary>
        /// Matches the exact runtime type only, not subclasses. Returns null instead of an empty
        /// array.
        /// </summary>
        public TraceAddress[] GetLinked(Type AddressType)
        {
            if (m_Links.Count == 0)
            {
                return null;
            }
            List<TraceAddress> Addrs = new List<TraceAddress>();
            foreach (int Id in m_Links)
            {
                if (m_Tm.m_AllAddress[Id].GetType() == AddressType)
                    Addrs.Add(m_Tm.m_AllAddress[Id]);
            }
            if (Addrs.Count == 0)
                return null;
            return Addrs.ToArray();
        }

        /// <summary>
        /// A null Status takes every address of the type; otherwise only those whose status equals
        /// Status are taken.
        /// </summary>
        public TraceAddress[] GetLinked(Type AddressType, string Status)
        {
            if (m_Links.Count == 0)
            {
                return null;
            }
            List<TraceAddress> Addrs = new List<TraceAddress>();
            foreach (int Id in m_Links)
            {
                if(m_Tm.m_AllAddress[Id].GetType() == AddressType)
                {
                    if(Status == null)
                        Addrs.Add(m_Tm.m_AllAddress[Id]);
                    else if(Status != null && m_Tm.m_AllAddress[Id].Status != null && m_Tm.m_AllAddress[Id].Status == Status)
                        Addrs.Add(m_Tm.m_AllAddress[Id]);
                }
            }
            if (Addrs.Count == 0)
                return null;
            return Addrs.ToArray();
        }

        /// <summary>
        /// Adds a further filter: a candidate is kept only if it is directly linked to every
        /// address in Addresses, e.g. to find the one address linked both to this one and to
        /// another. Passing no extra addresses keeps all candidates.
        /// </summary>
        public TraceAddress[] GetLinked(Type AddressType, string Status,params TraceAddress[] Addresses)
        {
            if (m_Links.Count == 0)
            {
                return null;
            }
            List<TraceAddress> Addrs = new List<TraceAddress>();
            foreach (int Id in m_Links)
            {
                if (m_Tm.m_AllAddress[Id].GetType() == AddressType)
                {
                    TraceAddress Add = null;
                    if (Status == null)
                        Add = m_Tm.m_AllAddress[Id];
                    else if (Status != null && m_Tm.m_AllAddress[Id].Status != null && m_Tm.m_AllAddress[Id].Status == Status)
                        Add = m_Tm.m_AllAddress[Id];
                    if (Add != null)
                    {
                        if (Addresses == null)
                        {
                            Addrs.Add(Add);
                            continue;
                        }
                        foreach (TraceAddress Am in Addresses)
                        {
                            if (Am.GetLinked(Add.Id) == null)
                            {
                                Add = null;
                                break;
                            }
                        }
                        if(Add != null)
                            Addrs.Add(Add);
                    }
                }
            }
            if (Addrs.Count == 0)
                return null;
            return Addrs.ToArray();
        }

        /// <summary>
        /// Prunes only this side. It clears the type's id list, then drops from m_Links every id of
        /// that type plus any link to itself. The other addresses still hold their links back here.
        /// </summary>
        public void RemoveLinked(Type AddressType)
        {
            if (m_Links.Count == 0)
            {
                return;
            }
            List<int> TypeAdd = null;
            m_TypeLinks.TryGetValue(AddressType,out TypeAdd);
            if(TypeAdd != null)
            {
                TypeAdd.Clear();
            }
            for (int i = m_Links.Count - 1; i >= 0; i--)
            {

                if (m_Tm.m_AllAddress[m_Links[i]].GetType() == AddressType || m_Links[i] == this.Id)
                    m_Links.RemoveAt(i); 

            }
        }

        /// <summary>
        /// True once the type has a key in m_TypeLinks. The key stays after RemoveLinked empties
        /// its list.
        /// </summary>
        public bool IsLinked(Type AddressType)
        {
            if (AddressType == null)
                return false;
            List<int> Addrs = null;
            m_TypeLinks.TryGetValue(AddressType,out Addrs);
            return Addrs != null;
        }

        /// <summary>
        /// Closes every directly linked address of the type, but not the ones reached transitively.
        /// </summary>
        public void SetEndTime(Type AddressType, UInt32 EndTime)
        {
            if(AddressType == null)
            {
                return;
            }
            List<int> TypeAdd = null;
            m_TypeLinks.TryGetValue(AddressType, out TypeAdd);
            if(TypeAdd == null)
            {
                return;
            }
            foreach (int Id in TypeAdd)
            {
                m_Tm.m_AllAddress[Id].SetEndTime(EndTime);
            }
        }

        /// <summary>
        /// Transitive: follows chains of addresses of the type. If A links B and B links C, all of
        /// type T, A.GetAllLinked(T) returns [B, C]; an address of another type breaks the chain.
        /// </summary>
        public List<TraceAddress> GetAllLinked(Type AddressType)
        {
            return Linked(this, AddressType, null, -1);
        }

        /// <summary>
        /// Values are compared by position with Equals over the shorter of the two arrays, so
        /// passing fewer values than an address holds acts as a prefix match.
        /// </summary>
        public List<TraceAddress> GetAllLinked(Type AddressType,params Object[] Values)
        {
            return Linked(this, AddressType, null, -1,Values);
        }


        /// <summary>
        /// Prunes the type from each transitively linked address, then from this one.
        /// </summary>
        public void RemoveAllLinked(Type AddressType)
        {
            List<TraceAddress> Addrs = Linked(this, AddressType, null, -1);
            foreach (TraceAddress Addr in Addrs)
            {
                Addr.RemoveLinked(AddressType);
            }
            RemoveLinked(AddressType);
        }

        private void RemoveLinked(TraceAddress Address,Type AddressType)
        {
            if (Address.m_TypeLinks.Count == 0)
            {
                return;
            }
            List<int> TypeAdd = null;
            Address.m_TypeLinks.TryGetValue(AddressType, out TypeAdd);
            if (TypeAdd == null)
                return;
        }
        /// <summary>
        /// Returns this address when nothing of the type is linked or when nothing linked started
        /// earlier; ties keep this address.
        /// </summary>
        public TraceAddress GetOldestAddress(Type AddressType)
        {
            List<TraceAddress> LinkedAddr = GetAllLinked(AddressType); 
            if(LinkedAddr.Count == 0)
            {
                return this;
            }
            //find the oldest trace
            TraceAddress Old = GetOldestAddress(LinkedAddr.ToArray());
            if (Old.StartTime < this.StartTime)
                return Old;
            return this;
        }


        /// <summary>
        /// Depth-first walk that shares one result list across calls. Parent skips the address just
        /// come from, and the IndexOf check stops revisits in cycles. Recursion depth grows with
        /// chain length.
        /// </summary>
        private List<TraceAddress> Linked(TraceAddress Address,Type AddressType, List<TraceAddress> List, int Parent)
        {
            List<TraceAddress> Addrs;
            if(List == null)
                Addrs = new List<TraceAddress>();
            else
                Addrs = List;
            if (Address.m_Links.Count == 0)
            {
                return Addrs;
            }
            foreach (int Id in Address.m_Links)
            {
                if(Id != Parent)
                    if(Addrs.IndexOf(m_Tm.m_AllAddress[Id]) < 0)
                        if (m_Tm.m_AllAddress[Id].GetType() == AddressType)
                        {
                            Addrs.Add(m_Tm.m_AllAddress[Id]);
                            Addrs = Linked(m_Tm.m_AllAddress[Id], AddressType, Addrs, Address.Id);
                        }
            }
            return Addrs;
        }

        /// <summary>
        /// Same walk as above, but an address whose values do not match is still traversed, so
        /// matching addresses beyond it are found.
        /// </summary>
        private List<TraceAddress> Linked(TraceAddress Address, Type AddressType, List<TraceAddress> List, int Parent,Object[] Values)
        {
            List<TraceAddress> Addrs;
            if (List == null)
                Addrs = new List<TraceAddress>();
            else
                Addrs = List;
            if (Address.m_Links.Count == 0)
            {
                return Addrs;
            }
            foreach (int Id in Address.m_Links)
            {
                if (Id != Parent)
                    if (Addrs.IndexOf(m_Tm.m_AllAddress[Id]) < 0)
                        if (m_Tm.m_AllAddress[Id].GetType() == AddressType)
                        {
                            bool add = true;
                            if (Values != null)
                            {
                                for (int i = 0; i < Values.Length && i < m_Tm.m_AllAddress[Id].m_Value.Length; i++)
                                {
                                    if (!Values[i].Equals(m_Tm.m_AllAddress[Id].m_Value[i]))
                                    {
                                        //current value is not compatible with values
                                        add = false;
                                        break;
                                    }
                                }
                            }
                            if (add == true)
                            {
                                Addrs.Add(m_Tm.m_AllAddress[Id]);
                            }
                            Addrs = Linked(m_Tm.m_AllAddress[Id], AddressType, Addrs, Address.Id, Values);
                        }
            }
            return Addrs;
        }

        /// <summary>
        /// Appends without its own duplicate check; Link calls it only after m_Links showed the id
        /// absent.
        /// </summary>
        private void LinkType(TraceAddress Addr)
        {
            List<int> TypeAdd = null;
            if (m_TypeLinks.TryGetValue(Addr.GetType(),out TypeAdd) == false)
            {
                TypeAdd = new List<int>();
                m_TypeLinks.Add(Addr.GetType(),TypeAdd);
            }

            TypeAdd.Add(Addr.Id);
        }

        public TraceAddress GetAddress(Type AddressType, params object[] Values)
        {
            return m_Tm.m_AllAddress.GetAddressByTypeAndValue(AddressType, null, Values);
        }

        /// <summary>
        /// In FromFile mode no record ids are kept; otherwise each record id is recorded once.
        /// </summary>
        public void LinkTraceRecord(TraceRecordBase Rec)
        {
            if (m_Tm.m_Preferences.m_Mode == TraceAnalyzerMode.FromFile)
            {
                //do not link trace records when it's from file
                return;
            }
            if (m_TraceIds.IndexOf(Rec.Id) > -1)
            {
                return;
            }
            m_TraceIds.Add(Rec.Id);
        }

        /// <summary>
        /// Null input gives null; otherwise returns the first address with the smallest StartTime.
        /// </summary>
        public static TraceAddress GetOldestAddress(TraceAddress[] Addresses)
        {
            if (Addresses == null)
                return null;
            UInt32 Time = UInt32.MaxValue;
            TraceAddress Oldest = null;
            foreach (TraceAddress Addr in Addresses)
            {
                if (Addr.StartTime < Time)
                {
                    Time = Addr.StartTime;
                    Oldest = Addr;
                }
            }
            return Oldest;
        }
    }

    /*
     * Comparer class for TraceAddresshadles
     */
    static class TraceIntExists
    {
        /// <summary>
        /// Shared target id for Exists. Callers set it just before passing Exists as a predicate.
        /// </summary>
        public static int m_Id;

        public static bool Exists(int Id)
        {
            return m_Id == Id;
        }
    }

    static class TraceAddressFind
    {
        /// <summary>
        /// Same pattern as TraceIntExists, for matching addresses by Id in predicate-based
        /// searches.
        /// </summary>
        public static int m_Id;

        public static bool Find(TraceAddress address)
        {
            return address.Id == m_Id;
        }
    }
}
