/*
 * Holds the set of analyzer types an analyzer must run after, and Compute turns a list of
 * analyzers into a run order. Compute works in repeated passes: an analyzer gets the next m_Order
 * once all of its dependencies have been placed. Analyzers switched off in the settings, or
 * needing a database the run lacks, are skipped.
 */
using System;
using System.Collections.Generic;

namespace Wrapper
{
    class TraceAnalyzerDependencies
    {
        private List<Type> m_Prereq;

        public int Count
        {
            get { return m_Prereq.Count; }
        }

        public TraceAnalyzerDependencies()
        {
            m_Prereq = new List<Type>();
        }

        public void Add(Type AnalyzerType)
        {
            // Duplicate types are ignored.
            if (m_Prereq.IndexOf(AnalyzerType) > -1)
            {
                return;
            }
            m_Prereq.Add(AnalyzerType);
        }

        public Type this[int idx]
        {
            get { return m_Prereq[idx]; }
            set { m_Prereq[idx] = value; }
        }

        /// <summary>
        /// ordered is appended to, not cleared, and a missing settings entry counts as enabled.
        /// Example: with analyzers [A, B] where A depends on B, pass one skips A and gives B order
        /// 0; pass two gives A order 1.
        /// </summary>
        public static void Compute(List<TraceAnalyzer> analyzers, List<TraceAnalyzer> ordered, Dictionary<Type, TraceAnalyzerManager.SettingsListItem> active, bool is_db)
        {
            foreach (TraceAnalyzer ta in analyzers)
            {
                ta.m_Order = -1;
            }

            int i = 0;
            bool add;
            do
            {
                bool none_left = true;
                add = false;
                for (int j = 0; j < analyzers.Count; j++)
                {
                    TraceAnalyzer ta = analyzers[j];


                    TraceAnalyzerManager.SettingsListItem item = null;
                    active.TryGetValue(ta.GetType(), out item);
                    bool checked_item = (item == null || item.Checked == true);

                    if (ta.m_Order > -1)
                    {
                        //we know
                        continue;
                    }

                    if (ta.NeedDb && !is_db)
                    {
                        continue;
                    }

                    if (checked_item == false)
                    {
                        continue;
                    }
                    //there is at least one to handle
                    none_left = false;

                    //ordering
                    if (ta.Dependencies == null ||
                        ta.Dependencies.Count == 0)
                    {
                        //no dependenciees add in list
                        ta.m_Order = i++;
                        ordered.Add(ta);
                        add = true;
                    }
                    else
                    {
                        //there are dependencies
                        bool has_deps = true;
                        for (int dep = 0; dep < ta.Dependencies.Count; dep++)
                        {
                            //check if dependency is already in
                            bool found = false;
                            // A dependency counts only when an analyzer of exactly that type has
                            // already been placed, including earlier in the same pass. A
                            // dependency that is disabled or needs a missing database is never
                            // placed, so its dependents stay at -1.
                            foreach (TraceAnalyzer op in analyzers)
                            {
                                if (op.m_Order == -1)
                                {
                                    continue;
                                }

                                if (ta.NeedDb && !is_db)
                                {
                                    continue;
                                }

                                if (ta.Dependencies[dep] == op.GetType())
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (found == false)
                            {
                                has_deps = false;
                                break;
                            }
                        }
                        if (has_deps == true)
                        {
                            ta.m_Order = i++;
                            ordered.Add(ta);
                            add = true;
                        }
                    }
                }
                // The loop ends when a pass finds nothing left to place, and only then sorts by
                // order. It also ends when a pass places nothing; analyzers that could not be
                // placed are then left out of ordered.
                if(none_left == true)
                {
                    ordered.Sort(new Sorter());
                    return;
                }
            } while (add == true);
        }

        /// <summary>
        /// Orders analyzers ascending by m_Order.
        /// </summary>
        private class Sorter : IComparer<TraceAnalyzer>
        {
            public int Compare(TraceAnalyzer x, TraceAnalyzer y)
            {
                if(x.m_Order == y.m_Order)
                {
                    return 0;
                }
                else if(x.m_Order > y.m_Order)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
    }
}
