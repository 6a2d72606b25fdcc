/*
 * Receives a file over a socket by pairing a SocketServer listener with a SocketClientManager
 * sender. GetFile creates the target file and opens the listening port. It has the sender prepare
 * a transfer to this host's first resolved address, runs the receive on a pool thread, starts the
 * send and blocks until the receive ends. On any failure it removes the partial file, cancels the
 * send, logs and rethrows.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

using Renlerix.Logging;

namespace Renlerix.Utility
{
	/// <summary>
	/// Summary description for SocketServerManager.
	/// </summary>
	public class SocketServerManager : MarshalByRefObject
	{
		protected ILogger mLogger = new EmptyLogger();
		protected SocketServer mSocketServer;
		protected SocketClientManager mSocketSenderManager;

		public ILogger Logger
		{
			get {return mLogger;}
			set {mLogger = value;}
		}

		public SocketClientManager SocketSenderManager
		{
			// A null value is ignored, so the sender created in the constructor or set earlier
			// stays in place.
			set 
			{
				if(value != null)
					mSocketSenderManager = value;
			}
		}

		public SocketServerManager()
		{
			mSocketServer = new SocketServer();
			mSocketSenderManager = new SocketClientManager();
		}

		/// <summary>
		/// Takes the first entry of the host's DNS address list; an empty list makes the indexer
		/// throw.
		/// </summary>
		protected string GetIPAddress()
		{
			IPHostEntry IPHost = Dns.GetHostByName(Dns.GetHostName());
			System.Net.IPAddress[] iparray = IPHost.AddressList;

			return iparray[0].ToString();
		}

		// Receive file
		public string GetFile(string newFile, int defaultPort)
		{
			FileStream fileStream = null;

			try
			{
				fileStream = new FileStream(newFile, FileMode.Create);

				mSocketServer.PrepareToReceive(defaultPort);

				// The port is read from IPInfo only after PrepareToReceive has run, and the length
				// returned here tells ReceiveFile how much data to expect.
				double fileLength = mSocketSenderManager.PrepareToSend(GetIPAddress(),mSocketServer.IPInfo.Port);

				ReceiveFileDel receiveFileDel = new ReceiveFileDel(mSocketServer.ReceiveFile);
				// The receive is queued before StartSend is called, so the listener is already
				// being serviced when data starts to arrive.
				IAsyncResult receiveResult = receiveFileDel.BeginInvoke(fileStream, fileLength, null, null);

				mSocketSenderManager.StartSend();

				// Wait for the worker thread to finish
				receiveResult.AsyncWaitHandle.WaitOne();

				// ReceiveFile's false result becomes an exception so that the catch below deletes
				// the incomplete file.
				if(!receiveFileDel.EndInvoke(receiveResult))
					throw(new Exception("File transfer failed."));

				return fileStream.Name;
			}
			catch (Exception e)
			{
				if(fileStream != null)
				{
					fileStream.Close();
					try
					{
						if (File.Exists(fileStream.Name))
							File.Delete(fileStream.Name);
					}
					catch(Exception ex)
					{
						mLogger.LogWarning("Could not delete failed file");
						mLogger.LogException(ex);
					}

					if(mSocketSenderManager != null)
						mSocketSenderManager.CancelCurrentSend();
				}

				mLogger.LogException(e);
				throw e;
			}
		}
		/// <summary>
		/// A null lease means remoting never expires this object while the process runs.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			return null;
		}
	}
}
