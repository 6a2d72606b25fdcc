using System.Collections;
using System.Threading;

namespace Renlerix.Utility
{
	/// <summary>
	/// The event stays signalled while messages are waiting. Taking the last message, a dequeue
	/// attempt on an empty queue, or Clear resets it.
	/// </summary>
	public class ThreadSafeQueue
	{
		protected ManualResetEvent evt;
		protected Queue store;

		public ThreadSafeQueue()
		{
			store = Queue.Synchronized(new Queue(0));
			evt = new ManualResetEvent(false);
		}
 
		public void AddMessage(object theMessage)
		{
			lock(store.SyncRoot)
			{
				store.Enqueue(theMessage);

				evt.Set();
			}
		}
 
		public bool isMessageAvailable()
		{
			lock(store.SyncRoot)
			{
				if(store.Count > 0) 
					return true;      
			}
   
			return false;
		}

		public void Clear()
		{
			lock (store.SyncRoot)
			{  
				store.Clear();				
				evt.Reset();
			}

		}
 
		public object getMessageIfAvail()
		{
			lock (store.SyncRoot)
			{  
				if (store.Count > 0)
				{   
					object message = store.Dequeue();
					if (store.Count == 0)
						evt.Reset();
					return message;
				}
				evt.Reset();
			}
   
			return null;
		}
 
		public virtual object getMessage()
		{ 
			// wait for a message to become available
			//
			evt.WaitOne();
 
			// then get and return it
			return getMessageIfAvail();
		}


    
		public virtual object getMessage(int msTimeOut)
		{
			// A wake-up can find the queue empty when another reader took the message, so the loop
			// waits again. Each wait gets the full timeout, so the total wait can exceed
			// msTimeOut.
			while(evt.WaitOne(msTimeOut, true))
			{ 
				object queueEntry = getMessageIfAvail();
 
				if(queueEntry != null)     
					return queueEntry;
			} 
   
			// return null if WaitOne returns false
			return null;
		}
	}


}
