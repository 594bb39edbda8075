/*
 * A first-in, first-out queue that threads share through one lock. Enqueuing methods add items and
 * wake all waiters, and dequeuing methods wait until at least one item is present. DeQueue removes
 * one item, while DeQueues drains everything present into a new list in arrival order.
 */
using System;
using System.Collections.Generic;

namespace IcmpCore
{
    class ThreadSafedBlockQueue<T>
    {
        private Queue<T> core = new Queue<T>();

        private Object lockItem = new Object();

        public void EnQueue(T item)
        {
            lock (lockItem)
            {
                core.Enqueue(item);
                // Wakes every waiting reader. Each rechecks Count in its while loop, so only as
                // many proceed as there are items.
                System.Threading.Monitor.PulseAll(lockItem);
            }
        }

        public void EnQueues(ICollection<T> items)
        {
            lock (lockItem)
            {
                foreach (T item in items)
                {
                    core.Enqueue(item);
                }
                System.Threading.Monitor.PulseAll(lockItem);
            }
        }

        public T DeQueue()
        {
            T result;
            lock (lockItem)
            {
                while (core.Count == 0)
                {
                    // Wait releases the lock while sleeping and reacquires it before Count is
                    // checked again.
                    System.Threading.Monitor.Wait(lockItem);
                }
                result = core.Dequeue();
            }
            return result;
        }

        public ICollection<T> DeQueues()
        {
            Queue<T> result = new Queue<T>();
            lock (lockItem)
            {
                while (core.Count == 0)
                {
                    System.Threading.Monitor.Wait(lockItem);
                }

                while (core.Count > 0)
                {
                    result.Enqueue(core.Dequeue());
                }
            }
            return new List<T>(result);
        }
    }
}
