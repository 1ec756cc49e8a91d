/*
 * Keeps the numeric trace ids one analyzer handles, resolved from their string names through the
 * owner's manager, plus an optional callback per id.
 */
using System;
using System.Collections.Generic;
using Wrapper.Trace;

namespace Wrapper
{
    class TraceAnalyzerTraceIds
    {
        private List<Int32> m_Ids;
        private Dictionary<int, OnTraceRecord> m_Callbacks;
        private TraceAnalyzer m_Owner;

        public int Count
        {
            get { return m_Ids.Count; }
        }

        public TraceAnalyzerTraceIds(TraceAnalyzer Owner)
        {
            m_Owner = Owner;
            m_Callbacks = new Dictionary<int, OnTraceRecord>();
        }

        /// <summary>
        /// Returns -1 for a name the manager cannot resolve, or for an id already present, so
        /// callers skip it.
        /// </summary>
        private int Add(string trace_id)
        {
            if (m_Ids == null)
            {
                m_Ids = new List<Int32>();
            }
            int Id = m_Owner.m_Tm.GetTraceIdFromString(trace_id);
            if (Id == -1)
                return -1;

            if (m_Ids.IndexOf(Id) >= 0)
            {
                //alredy in list. Or dll is included more than once
                return -1;
            }
            m_Ids.Add(Id);
            return Id;
        }

        /// <summary>
        /// The callback is registered only for a newly added id, so a repeated name never reaches
        /// Dictionary.Add twice.
        /// </summary>
        public void Add(string Id,OnTraceRecord Callback)
        {
            int tid = Add(Id);
            if (tid == -1)
                return;
            m_Callbacks.Add(tid, Callback);
        }

        public void Add(params string[] Ids)
        {
            foreach (string tid in Ids)
            {
                Add(tid);
            }
        }

        /// <summary>
        /// True when the id is registered; m_Ids exists only after the first Add.
        /// </summary>
        public bool Filter(int Id)
        {
            return m_Ids.IndexOf(Id, 0, m_Ids.Count) > -1;
        }

        /// <summary>
        /// Null when the id has no callback.
        /// </summary>
        public OnTraceRecord GetCallback(int Id)
        {
            OnTraceRecord Callback = null;
            m_Callbacks.TryGetValue(Id, out Callback);
            return Callback;
        }
    }
}
