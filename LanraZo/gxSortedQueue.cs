/*
 * A queue kept in ascending CompareTo order, rebuilt through a second queue on every insert. Each
 * insert therefore costs a pass over the whole queue. New items go after any equal ones, so equal
 * items leave in insertion order.
 */
using System;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxSortedQueue<T> : Queue<T> where T : IComparable
    {
        private Queue<T> SortQueue = new Queue<T>();

        public gxSortedQueue()
        {
        }

        /// <summary>
        /// This method hides Queue&lt;T&gt;.Enqueue rather than overriding it. A call made through
        /// a Queue&lt;T&gt; reference appends without sorting. Example: 1,3,5 with 3 added becomes
        /// 1,3,3,5.
        /// </summary>
        public new void Enqueue(T item)
        {
            while ((Count > 0) && (item.CompareTo(Peek()) >= 0))
            {
                SortQueue.Enqueue(Dequeue());
            }

            // Insert 
            SortQueue.Enqueue(item);

            // Add remaining items back into queue.
            while (Count > 0)
            {
                SortQueue.Enqueue(Dequeue());
            }
            
            // Transfer objects back to queue.
            while (SortQueue.Count > 0)
            {
                base.Enqueue(SortQueue.Dequeue());
            }
        }

        /// <summary>
        /// Keeps only the items not greater than the new one, discards the rest, and appends the
        /// new item last. Example: 1,3,5 with 3 added becomes 1,3,3.
        /// </summary>
        public void EnqueuePurgeLowerPriority(T item)
        {
            while ((Count > 0) && (item.CompareTo(Peek()) >= 0))
            {
                SortQueue.Enqueue(Dequeue());
            }

            while (Count > 0)
            {
                Dequeue();
            }

            // Transfer remaining objects back to queue.
            while (SortQueue.Count > 0)
            {
                base.Enqueue(SortQueue.Dequeue());
            }

            base.Enqueue(item);
        }
    }
}
