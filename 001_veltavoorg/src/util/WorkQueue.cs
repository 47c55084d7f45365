/*
 * A Worker whose pending work is a synchronized queue: Enqueue adds an item and calls newWork to
 * wake the background thread, and each worker pass dequeues one item and raises OnWork with the
 * remaining count and the item.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Runtime.Remoting;

namespace _veltavo.org.util
{
    public class WorkQueue:Worker
    {
        private Queue queue;


        public event ProcessWorkQueueItem OnWork;

        public WorkQueue()
            : base("WorkQueue")
        {
            
            // Synchronized because callers enqueue on their own threads while the worker thread
            // dequeues.
            queue = Queue.Synchronized(new Queue());

           
        }

        public WorkQueue(String processName) : base(processName)
        {

            queue = Queue.Synchronized(new Queue());            
        }

        public void Enqueue(Object obj)
        {
            queue.Enqueue(obj);
            newWork();
        }

        public Object Peek()
        {
            return queue.Peek();
        }

        public IEnumerator GetEnumerator() 
        {
            return queue.GetEnumerator();
        }

        public int Count { get { return queue.Count; } }


      
        /// <summary>
        /// Replaces the base call counter, so the loop keeps making passes while items remain, even
        /// when several Enqueue calls led to a single wake-up.
        /// </summary>
        protected override bool HasWorkToDo()
        { 
            return (queue.Count > 0);            
        }

        protected override void processItem()
        {

            Object item=null;
            try
            {
                // An empty queue or a handler throws InvalidOperationException, which is logged; one
                // item is processed per pass.
                item = queue.Dequeue();
                // The handler receives the count after removal: with 3 items queued it sees 2.
                if (OnWork != null)
                    OnWork(Count, item);
          
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (InvalidOperationException e)
            {
                Logger.log(Name + " WorkQueue item=" + item, e);
            }

            
        }

    }
}
