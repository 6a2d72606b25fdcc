using System;
using System.Collections.Generic;
using System.Threading;

namespace Renlerix.Utility
{
    /// <summary>
    /// This object will create a queue and process the items in this queue in a separate thread
    /// Use this object when you need to "stage" tasks and process them on a separate thread
    /// </summary>
    public class GenericProducerConsumerQueue<T> : IDisposable
    {
        public delegate void itemDequeued(T item);
        public event itemDequeued onItemDequeued;
        
        int mQueueSize = 0;
        Queue<T> mQueue;
        Thread mCommandProcessor;
        ManualResetEvent mResetEvent;
        bool mStop;
        int mSleepInterval;

        public GenericProducerConsumerQueue()
        {
            setupQueueProcessing(0);
        }

        public GenericProducerConsumerQueue(int sleepInterval)
        {
            setupQueueProcessing(sleepInterval);
        }

        private void setupQueueProcessing(int sleepInterval)
        {
            mSleepInterval = sleepInterval;
            mQueue = new Queue<T>();
            // The worker starts here and lives until it dequeues a null item or is aborted, so
            // every instance owns one running thread.
            mCommandProcessor = new Thread(processQueue);
            mResetEvent = new ManualResetEvent(false);

            mCommandProcessor.Start();
        }

        public void Dispose()
        {
            // Join blocks until the worker exits, so the worker is told to stop first; the items
            // queued before are still handled.
            stop(false);
            try { mCommandProcessor.Join(); }
            catch { }

            try { mResetEvent.Close(); }
            catch { }
        }

        public void Enque(T item)
        {
            lock (mQueue)
            {
                // Nothing is queued behind the end marker that stop puts in.
                if (mStop)
                    return;
                mQueue.Enqueue(item);
                mQueueSize++;
            }

            mResetEvent.Set();
        }

        /// <summary>
        /// Tell the thread to stop processing the queue immediately.
        /// This could cause unintended results, do not use unless you have no other choices
        /// </summary>
        public void stop(bool forceStop)
        {
            if (forceStop)
            {
                mCommandProcessor.Abort();
            }
            else
            {
                // The default item put in last is the end-of-queue marker; items already queued
                // ahead of it are still handled first. mStop marks it, since for a value type
                // default(T) is never null.
                lock (mQueue)
                {
                    Enque(default(T));
                    mStop = true;
                }
            }
        }

        private void processQueue()
        {
            while (true)
            {
                // mQueueSize is read outside the lock; the event wait below keeps this loop from
                // spinning while empty.
                if (mQueueSize > 0)
                {
                    T item;
                    bool end;

                    lock (mQueue)
                    {
                        item = mQueue.Dequeue();
                        mQueueSize--;                        
                        end = mStop && mQueueSize == 0;
                    }

                    // Any null item enqueued by a caller also ends the worker, and items behind it
                    // are left unprocessed.
                    if (item == null || end)
                        return; //End of Queue

                    // Pacing is applied before each handler call, so n items take at least n times
                    // the interval.
                    if( mSleepInterval > 0 )
                        Thread.Sleep(mSleepInterval);

                    //This will handle event of item de-queued, this is now processing event
                    if (onItemDequeued != null)
                        onItemDequeued(item);

                    // Reset only when the queue looks empty; Enque's Set after its lock keeps a
                    // newly added item from being missed on the next wait.
                    if (mQueueSize == 0)
                        mResetEvent.Reset();
                }
                else
                {
                    //Wait until we have something to process
                    mResetEvent.WaitOne();
                }
            }
        }
    }
}
