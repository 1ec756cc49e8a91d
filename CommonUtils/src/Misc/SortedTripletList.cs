/*
 * Keeps objects in a list sorted by a three-number key. Add builds an Item and walks back from the
 * end until it finds its place. Because the step is strict, an equal key lands after the items
 * already present.
 */
using System;
using System.Collections.Generic;

namespace CommonUtils.Misc
{
    /// <summary>
    /// Objects kept sorted by a key of three numbers, compared first, second, third; equal keys
    /// keep the order in which they were added.
    /// </summary>
    public class SortedTripletList
    {
        public class Item
        {
            public int m_First;
            public int m_Second;
            public int m_Third;
            public object m_Object;

            public Item(int first, int second, int third, object obj)
            {
                m_First = first;
                m_Second = second;
                m_Third = third;
                m_Object = obj;
            }
        }

        /// <summary>
        /// Items added straight to this public list skip Add's ordering.
        /// </summary>
        public List<Item> m_Items = new List<Item>();

        public void Add(int first, int second, int third, object obj)
        {
            Item item = new Item(first, second, third, obj);
            int i = m_Items.Count;
            // Example: with keys (1,5,0) and (2,0,0), adding (1,5,0) steps past (2,0,0), stops at
            // the equal key, and inserts at index 1. Adding keys in ascending order costs one
            // comparison each.
            while (i > 0 && Compare(m_Items[i - 1], item) > 0)
            {
                i--;
            }
            m_Items.Insert(i, item);
        }

        /// <summary>
        /// The comparison is lexicographic: the second field decides only when the first fields are
        /// equal, and the third only when both are equal.
        /// </summary>
        private static int Compare(Item a, Item b)
        {
            if (a.m_First != b.m_First)
            {
                return a.m_First.CompareTo(b.m_First);
            }
            if (a.m_Second != b.m_Second)
            {
                return a.m_Second.CompareTo(b.m_Second);
            }
            return a.m_Third.CompareTo(b.m_Third);
        }
    }
}
