/*
 * A binary min-heap stored in a list: the children of slot p are at 2p+1 and 2p+2, and the
 * smallest item by the comparer sits at index 0. Every item records its own slot in Index, which
 * SwitchElements keeps in step, so an item can be found and re-sorted without searching.
 */
using System;
using System.Collections.Generic;

namespace SettlersEngine
{
    class PriorityQueue<T> where T : IIndexedObject
    {
        protected IComparer<T> mComparer;

        public PriorityQueue()
        {
            // The default constructor replaces the field-initialised list; the comparer
            // constructors keep it.
            InnerList = new List<T>();
            mComparer = Comparer<T>.Default;
        }

        protected List<T> InnerList = new List<T>();
        public PriorityQueue(IComparer<T> comparer)
        {
            mComparer = comparer;
        }

        public PriorityQueue(IComparer<T> comparer, int capacity)
        {
            mComparer = comparer;
            InnerList.Capacity = capacity;
        }

        protected void SwitchElements(int i, int j)
        {
            T h = InnerList[i];
            InnerList[i] = InnerList[j];
            InnerList[j] = h;
            // Index must be rewritten after every swap, since Update locates items through it.
            InnerList[i].Index = i;
            InnerList[j].Index = j;
        }

        protected virtual int OnCompare(int i, int j)
        {
            return mComparer.Compare(InnerList[i], InnerList[j]);
        }

        public int Push(T item)
        {
            int p = InnerList.Count, p2;
            item.Index = InnerList.Count;
            InnerList.Add(item);

            do
            {
                // Sift up: the new item at p swaps with its parent (p-1)/2 while it compares
                // smaller, e.g. slot 5 checks slot 2, then slot 0.
                if (p == 0)
                    break;
                p2 = (p - 1) / 2;
                if (OnCompare(p, p2) < 0)
                {
                    SwitchElements(p, p2);
                    p = p2;
                }
                else
                    break;
            } while (true);
            // Returns the slot where the pushed item came to rest.
            return p;
        }

        public T Pop()
        {
            // The queue must not be empty; InnerList[0] throws otherwise.
            T result = InnerList[0];
            int p = 0, p1, p2, pn;
            InnerList[0] = InnerList[InnerList.Count - 1];
            InnerList[0].Index = 0;
            InnerList.RemoveAt(InnerList.Count - 1);
            // Set after the move so that, with one element, the popped item ends at -1 rather than
            // the 0 it was just given.
            result.Index = -1;

            do
            {
                pn = p;
                p1 = 2 * p + 1;
                p2 = 2 * p + 2;
                // Sift down: p first moves to the left child if that is smaller, then the right
                // child is compared against that choice, so the smallest of the three wins.
                if (InnerList.Count > p1 && OnCompare(p, p1) > 0)
                    p = p1;
                if (InnerList.Count > p2 && OnCompare(p, p2) > 0)
                    p = p2;

                // Stops when neither child is smaller than the parent.
                if (p == pn)
                    break;
                SwitchElements(p, pn);
            } while (true);

            return result;
        }

        /// <summary>
        /// Notify the PriorityQueue that the object at Index have changed
        /// and we need to update its position in the queue.
        /// 
        /// The user must call this method or the sorting of the priority queue 
        /// will not stay valid - particularly when you change the value that is 
        /// used for the priority sorting.
        /// </summary>
        /// <param name="item">item to update, the item's Index property must
        ///  already point at the right node in the InnerList</param>
        public void Update(T item)
        {
            int count = InnerList.Count;
            while (item.Index > 0 && OnCompare(item.Index, (item.Index - 1) / 2) < 0)
            {
                SwitchElements(item.Index, (item.Index - 1) / 2);
            }

            while (true)
            {
                int c = 2 * item.Index + 1;
                if (c + 1 < count && OnCompare(c + 1, c) < 0)
                    c++;
                if (c >= count || OnCompare(c, item.Index) >= 0)
                    break;
                SwitchElements(c, item.Index);
            }
        }

        /// <summary>
        /// Returns the head of the queue, without removing it (use Pop() for that).
        /// </summary>
        public T Peek()
        {
            if (InnerList.Count > 0)
                return InnerList[0];
            // An empty queue gives default(T), which is null for reference items.
            return default(T);
        }

        /// <summary>
        /// Removes every element in the list, enabling you to reuse this priority queue.
        /// </summary>
        public void Clear()
        {
            InnerList.Clear();
        }

        public int Count
        {
            get
            {
                return InnerList.Count;
            }
        }
    }
}
