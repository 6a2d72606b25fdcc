/*
 * Sends one local file to a host and port through a SocketClient in three steps: set FileToGet,
 * call PrepareToSend to open the file and set the endpoint, then call StartSend to run SendFile on
 * a background thread. When that finishes, CallbackMethod collects the result and raises
 * SendFileCompleteEvent with the file path. As a MarshalByRefObject with no lifetime lease, it can
 * be used across remoting boundaries without expiring.
 */
using System;
using System.Threading;
using System.IO;

namespace Renlerix.Utility
{
    public delegate void SendFileComplete(string strFileName);
    public delegate void SendFileDel();
	public class SocketClientManager : MarshalByRefObject  
	{
		protected string mFileToGet;
		protected SocketClient mSocketClient;
        public event SendFileComplete SendFileCompleteEvent;

        public SocketClientManager()
		{
			mFileToGet = string.Empty;
            mSocketClient = new SocketClient();
		}

        public Renlerix.Logging.ILogger Logger
        {
            get
            {
                return mLogger;
            }
            set
            {
                mLogger = value;
            }
        }

        public string FileToGet
        {
            set
            {
                // A path that doesn't exist is ignored, leaving the previous value, initially
                // empty, in place.
                if (File.Exists(value))
                {
                    mFileToGet = value;
                }
            }
        }

        public double PrepareToSend(string strIPAddress, int port)
        {
            if (mSocketClient == null)
            {
                throw new Exception("Must Register manager before sending");
            }

            // A busy client gets one second to finish before the call gives up.
            if (mSocketClient.TransferInProgress)
            {
                Thread.Sleep(TimeSpan.FromSeconds(1));
                if (mSocketClient.TransferInProgress)
                {
                    throw new Exception("Transfer in progress"); 
                }
            }

            try
            {
                mLogger.LogInfo(String.Format("Start Send Request: {0}", mFileToGet));
                // Other readers may share the file while it is open; an empty or bad path throws
                // here, is logged, then rethrown.
                mSocketClient.TransferFile = new FileStream(mFileToGet, FileMode.Open, FileAccess.Read,FileShare.Read);
                mSocketClient.IPAddress = strIPAddress;
                mSocketClient.Port = port;

                // Returns the file's byte count as a double.
                return mSocketClient.TransferFile.Length;
            }
            catch(Exception e)
            {
                mLogger.LogException(e);
                throw e;
            }
        }

        public void StartSend()
        {
            if (mSocketClient == null)
            {
                throw new Exception("Must Register manager before sending");
            }

            if (mSocketClient.TransferFile == null)
            {
                throw new Exception("Must prepare to send before sending");
            }

            try
            {
                mLogger.LogInfo("Start Send Invoked");
                SendFileDel target = new SendFileDel(mSocketClient.SendFile);
                // The delegate itself is the async state, so CallbackMethod can call EndInvoke on
                // it; StartSend returns at once.
                target.BeginInvoke(new AsyncCallback(CallbackMethod), target);
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
                throw e;
            }
        }

        public void CancelCurrentSend()
        {
            try
            {
                mLogger.LogInfo("Current send cancelled");
                if (mSocketClient != null)
                {
                    if (mSocketClient.TransferInProgress)
                    {
                        // A running transfer is only flagged; an idle one drops its prepared file,
                        // so StartSend then throws until PrepareToSend runs again.
                        mSocketClient.Cancelled = true;
                    }
                    else
                    {
                        mSocketClient.TransferFile = null;
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }

            
        }

        // This method will be called when the thread is completed 
        protected void CallbackMethod(IAsyncResult ar)
        {
            try
            {
                mLogger.LogInfo("Send Completed");
                SendFileDel del = (SendFileDel)ar.AsyncState;
                // EndInvoke rethrows any exception from SendFile; it is logged and the completion
                // event is not raised.
                del.EndInvoke(ar);
                if (SendFileCompleteEvent != null)
                {
                    // Raised on the callback's thread-pool thread, not the caller's.
                    SendFileCompleteEvent(mFileToGet);
                }
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }
        }


		/// <summary>
		/// Starts as an EmptyLogger, so mLogger is non-null before Logger is assigned.
		/// </summary>
		protected Renlerix.Logging.ILogger mLogger = new Renlerix.Logging.EmptyLogger();

        public override Object InitializeLifetimeService()
        {
            // A null lease means the remoting runtime never expires this object.
            return null;
        }
	}
}
