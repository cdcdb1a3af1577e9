/*
 * Turns Outlook's 1-based indexed COM collections into IEnumerable sequences. RcwCollection reads
 * each item lazily, calling getItem only when enumeration reaches that index. RcwWrapperCollection
 * builds on it and wraps each item with RcwWrapper.Create, so a using block can release it.
 * RecipientCollection plugs a Recipients object's Count and indexer into the base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace Sysato.Outlook
{
    /// <summary>
    /// Enumerates items 1 to count of a COM collection, read through getItem.
    /// </summary>
    public class RcwCollection<T> : IEnumerable<T>
    {
        /// <summary>
        /// Fixed at construction, so items added or removed later are not seen by enumeration.
        /// </summary>
        private readonly int count;
        private readonly Func<int, T> getItem;

        public RcwCollection(int count, Func<int, T> getItem)
        {
            this.count = count;
            this.getItem = getItem;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // COM collections index from 1, so a count of 3 reads indices 1, 2 and 3, and a count
            // of 0 yields nothing.
            for (int index = 1; index <= count; index++)
            {
                yield return getItem(index);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The same, each item in a wrapper that the consumer disposes.
    /// </summary>
    public class RcwWrapperCollection<T> : IEnumerable<RcwWrapper<T>>
    {
        private readonly RcwCollection<T> items;

        public RcwWrapperCollection(int count, Func<int, T> getItem)
        {
            items = new RcwCollection<T>(count, getItem);
        }

        public IEnumerator<RcwWrapper<T>> GetEnumerator()
        {
            foreach (var item in items)
            {
                // Each enumeration makes new wrappers, and disposing one releases only that item.
                yield return RcwWrapper.Create(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class RecipientCollection : RcwCollection<Recipient>
    {
        public RecipientCollection(Recipients recipients)
            : base(recipients.Count, index => recipients[index])
        {
        }
    }
}
