using System;
using System.Collections.Generic;

namespace Wrapper.Trace
{
    /// <summary>
    /// The addresses an analysis has found, by id (the order they were added in) and by type.
    /// </summary>
    internal class TraceAddressCollection
    {
        private TraceAnalyzerManager m_Manager;
        private List<TraceAddress> m_All;
        private Dictionary<Type, List<TraceAddress>> m_ByType;

        public TraceAddressCollection(TraceAnalyzerManager Manager)
        {
            m_Manager = Manager;
            m_All = new List<TraceAddress>();
            m_ByType = new Dictionary<Type, List<TraceAddress>>();
        }

        public TraceAddress this[int Id]
        {
            get { return m_All[Id]; }
        }

        public int Count
        {
            get { return m_All.Count; }
        }

        /// <summary>
        /// Stores the address and gives it the next id; read from files, it keeps the file's name.
        /// </summary>
        public TraceAddress Add(TraceAddress Address)
        {
            Address.Id = m_All.Count;
            Address.FileName = m_Manager.ActFile;
            m_All.Add(Address);
            List<TraceAddress> L;
            if (!m_ByType.TryGetValue(Address.GetType(), out L))
            {
                L = new List<TraceAddress>();
                m_ByType.Add(Address.GetType(), L);
            }
            L.Add(Address);
            return Address;
        }

        public void Flush()
        {
            m_All.Clear();
            m_ByType.Clear();
        }

        public TraceAddress GetAddressById(int Id)
        {
            if (Id < 0 || Id >= m_All.Count)
            {
                return null;
            }
            return m_All[Id];
        }

        /// <summary>
        /// The newest address of exactly this type whose value equals Value item by item (or that
        /// the comparer accepts); null when there is none.
        /// </summary>
        public TraceAddress GetAddressByTypeAndValue(Type AddressType, ITraceAddressComparer Comparer, params object[] Value)
        {
            List<TraceAddress> L;
            if (AddressType == null || !m_ByType.TryGetValue(AddressType, out L))
            {
                return null;
            }
            for (int i = L.Count - 1; i >= 0; i--)
            {
                TraceAddress A = L[i];
                if (Comparer != null ? Comparer.Match(A, Value) : SameValue(A.Value, Value))
                {
                    return A;
                }
            }
            return null;
        }

        private static bool SameValue(object[] A, object[] B)
        {
            if (A == null || B == null)
            {
                return A == B;
            }
            if (A.Length != B.Length)
            {
                return false;
            }
            for (int i = 0; i < A.Length; i++)
            {
                if (!object.Equals(A[i], B[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public List<int> GetAddressIdsByType(Type AddressType)
        {
            return GetAddressIdsByType(AddressType, false);
        }

        /// <summary>
        /// Ids of the addresses of exactly this type, in the order they were added; with
        /// OnlyModified only those changed since their flag was last cleared.
        /// </summary>
        public List<int> GetAddressIdsByType(Type AddressType, bool OnlyModified)
        {
            List<int> Ids = new List<int>();
            List<TraceAddress> L;
            if (AddressType != null && m_ByType.TryGetValue(AddressType, out L))
            {
                foreach (TraceAddress A in L)
                {
                    if (!OnlyModified || A.Modified)
                    {
                        Ids.Add(A.Id);
                    }
                }
            }
            return Ids;
        }
    }
}
