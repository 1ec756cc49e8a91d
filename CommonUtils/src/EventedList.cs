/*
 * Raises ItemAdded after each item appended through its own Add. That Add hides List<T>.Add rather
 * than overriding it, so Insert, AddRange or calls through a List<T> reference raise nothing;
 * handlers are left out of serialization.
 */
using System;
using System.Collections.Generic;

namespace CommonUtils
{
    /// <summary>A list that reports every item added through Add.</summary>
    [Serializable()]
    public class EventedList<T> : List<T>
    {
        public delegate void ItemAddedDel(T item);

        [field: NonSerialized]
        public event ItemAddedDel ItemAdded;

        public EventedList()
        {
        }

        public EventedList(int capacity)
            : base(capacity)
        {
        }

        public new void Add(T item)
        {
            base.Add(item);
            if (ItemAdded != null)
            {
                ItemAdded(item);
            }
        }
    }
}
