using System;
using System.Threading;

namespace Renlerix.Utility.MessageLoop
{

	/// <summary>
	/// Summary description for MessageLoop.
	/// </summary>
	public class MessageLoop
	{
		private delegate void ThreadStartedEventHandler(object sender, MessagePacket msg);
		private delegate void ThreadMessageEventHandler(object sender, MessagePacket msg);
		private delegate void ThreadClosingEventHandler(object sender, MessagePacket msg);

		//reserved message ids
		private const int ThreadStartedId = 1;
		private const int ThreadClosingId = 2;
		private const int TimerEventId = 3;
		private const int EndThreadId = 10;
		private const int FirstUserId = 11;
	
		//keeps track of the number of threads started
		protected static int threadName;

		//delegates that get called to handle messages to Main Renlerix application
		private event ThreadStartedEventHandler OnThreadStartedEvent;
		private event ThreadMessageEventHandler OnThreadMessageEvent;
		private event ThreadClosingEventHandler OnThreadClosingEvent;
	
		//message list for the thread
		protected 	ThreadSafeQueue  msgList = new ThreadSafeQueue();

		//class references
		private System.Threading.Thread thread;
		private System.Threading.AutoResetEvent waitOnStart;
		private IMessageLoop consumer = null;
	
		static MessageLoop()
		{
			threadName ++;
		}

		// constructor that takes in the consumer object
		// the consumer object is a class that implements the IMessageLoop interface
		// with the delegate methods located in that interface
		public MessageLoop(object consumer)
		{
			try
			{
				//check to see if it is the thread interface
				this.consumer = (IMessageLoop) consumer;
			}
			catch(Exception e)
			{
                throw new MessageLoopException("IMessageLoop interface must be implemented", e);
			}

			//map the delegate to the methods in the consumer
			OnThreadStartedEvent += new ThreadStartedEventHandler(this.consumer.ThreadStartedProc);
			OnThreadMessageEvent += new ThreadMessageEventHandler(this.consumer.ThreadMessageProc);
			OnThreadClosingEvent += new ThreadClosingEventHandler(this.consumer.ThreadClosingProc);
		}
	
		/////////////////////////////////////////////////////
		// Starts the thread 
		/////////////////////////////////////////////////////
		public void Start() 
		{
			//if the thread has already been created
			if (thread == null)
			{
				try
				{
					CreateThread();
				}
				catch (Exception e)
				{
					throw e;
				}
			}

			if (!thread.IsAlive) 
			{
				waitOnStart = new AutoResetEvent(false);

				thread.Start();
				waitOnStart.WaitOne();
				waitOnStart.Close();
				waitOnStart = null;
			} 
			else 
			{
				throw new MessageLoopException("Thread " + Name + " is already running.");
			}
		}
	

		/////////////////////////////////////////////////////
		// Thread Message Loop
		/////////////////////////////////////////////////////
		private void ThreadMessageLoop() 
		{
			try 
			{
				// Signal by setting the event that we the thread has been
				// created.  
				waitOnStart.Set();

				// fire the Msg Start event
				DispatchStart();
	
				//this indicates to keep looping in the thread
				bool loop = true;
	
				while (loop) 
				{
					try 
					{
						//looking for message in queue
						//if a message thread will continue on, if not will hang until one arrives
						MessagePacket msg = GetMessage();
	
						//check for what message is returned
						if (msg != null)
						{
							//check for end of thread message.
							//causes the loop to end
							//can be done by Msg.EndMessageLoop or by ThreadAbortException
							if (msg.MsgId == EndThreadId)
							{
								break;
							}

							//dispatch to main application
							//process messages here
							DispatchMessage(msg);
						} 
						else 
						{
							//process an OnTimeMessage of 1000 mili-seconds
							msg = new MessagePacket(TimerEventId, null, null);
							DispatchMessage(msg);
						}
					} 
					catch (ThreadAbortException) 
					{
						loop = false;
	
						//fire the MSG Closing event
						DispatchClosing();
					} 
					catch (Exception)
					{
						loop = true;
					}
				}
			} 
			catch (ThreadAbortException) 
			{
				// thread closes not due to message... Just ignore
			}
			catch (Exception)
			{
				// Do nothing. Just closes the thread loop
			}
		}

		public string Name 
		{
			get 
			{
				return thread.Name;
			}
		}
	
		/////////////////////////////////////////////////////
		// Write a message to the thread to post
		/////////////////////////////////////////////////////
		public void PostMessage(MessagePacket msg) 
		{
            if (msg.MsgId == EndThreadId)
			{
				//kill the thread
				thread.Abort();
				thread.Join();
				thread = null;
			}
			else
			{
				msgList.AddMessage(msg);
			}

		}

		/////////////////////////////////////////////////////
		// Create the thread and message queue
		/////////////////////////////////////////////////////
		private void CreateThread() 
		{
			thread = new Thread(new ThreadStart(this.ThreadMessageLoop));
			thread.Name = threadName.ToString();
			threadName++;
		}

		//////////////////////////////////////////////////////
		// Get the next message from the queue, waiting up to 1000 milliseconds
		/////////////////////////////////////////////////////
		protected virtual MessagePacket GetMessage() 
		{
			return (MessagePacket)msgList.getMessage(1000);
		}

		/////////////////////////////////////////////////////
		// dispatch thread start event
		/////////////////////////////////////////////////////
		private void DispatchStart() 
		{
			if (OnThreadStartedEvent != null) 
			{
				OnThreadStartedEvent(this, new MessagePacket(ThreadStartedId, "Thread " + Name + " has started", null));
			}

		}
		/////////////////////////////////////////////////////
		// dispatch the message to the client
		/////////////////////////////////////////////////////
		private void DispatchMessage(MessagePacket msg) 
		{
			if (OnThreadMessageEvent != null) 
			{
				OnThreadMessageEvent(this, msg);
			}
		}

		/////////////////////////////////////////////////////
		// dispatch the close message to the client
		/////////////////////////////////////////////////////
		private void DispatchClosing() 
		{
			if (OnThreadClosingEvent != null) 
			{
				OnThreadClosingEvent(this, new MessagePacket(ThreadClosingId, "Thread is Closing", null));
			}
		}

		//////////////////////////////////////////////////
		//confirm that the pass msg is not a reserved id
		//////////////////////////////////////////////////
		private void CheckIdValue(MessagePacket msg) 
		{
			if (msg.MsgId < EndThreadId)
			{
				throw new MessageLoopException("A message id of " + msg.MsgId.ToString() + " is reserved. Use a value of " + FirstUserId.ToString() + " or greater.");
			}
		}
	}
}
