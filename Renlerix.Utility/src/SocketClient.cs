using System;
using System.IO;
using System.Net.Sockets;

namespace Renlerix.Utility
{
	/// <summary>
	/// Sends one file to a SocketServer.
	/// </summary>
	public class SocketClient
	{
		protected const int BufferSize = 64 * 1024;
		protected string mIPAddress;
		protected int mPort;
		protected FileStream mTransferFile;
		protected volatile bool mTransferInProgress;
		protected volatile bool mCancelled;

		public string IPAddress
		{
			get {return mIPAddress;}
			set {mIPAddress = value;}
		}

		public int Port
		{
			get {return mPort;}
			set {mPort = value;}
		}

		/// <summary>
		/// The file to send; SendFile closes it.
		/// </summary>
		public FileStream TransferFile
		{
			get {return mTransferFile;}
			set {mTransferFile = value;}
		}

		public bool TransferInProgress
		{
			get {return mTransferInProgress;}
		}

		/// <summary>
		/// Set while a transfer runs to stop it.
		/// </summary>
		public bool Cancelled
		{
			get {return mCancelled;}
			set {mCancelled = value;}
		}

		/// <summary>
		/// Connects to IPAddress:Port and sends TransferFile from its start. A cancel stops the
		/// send with an exception, so no completion is reported.
		/// </summary>
		public void SendFile()
		{
			mCancelled = false;
			mTransferInProgress = true;
			try
			{
				using (TcpClient client = new TcpClient(mIPAddress, mPort))
				using (NetworkStream stream = client.GetStream())
				{
					byte[] buffer = new byte[BufferSize];
					int count;
					mTransferFile.Position = 0;
					while ((count = mTransferFile.Read(buffer, 0, buffer.Length)) > 0)
					{
						if (mCancelled)
						{
							throw new Exception("Transfer cancelled");
						}
						stream.Write(buffer, 0, count);
					}
				}
			}
			finally
			{
				mTransferFile.Close();
				mTransferInProgress = false;
			}
		}
	}
}
