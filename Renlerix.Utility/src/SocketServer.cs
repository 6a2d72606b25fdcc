using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Renlerix.Utility
{
	/// <summary>
	/// Receives one file of the given length into the given stream.
	/// </summary>
	public delegate bool ReceiveFileDel(FileStream file, double length);

	/// <summary>
	/// Listens for one SocketClient and writes the file it sends.
	/// </summary>
	public class SocketServer
	{
		protected const int BufferSize = 64 * 1024;
		protected TcpListener mListener;
		protected IPEndPoint mIPInfo;

		/// <summary>
		/// The end point listened on, once PrepareToReceive has run.
		/// </summary>
		public IPEndPoint IPInfo
		{
			get {return mIPInfo;}
		}

		/// <summary>
		/// Listens on defaultPort, or on the next free port when it is taken.
		/// </summary>
		public void PrepareToReceive(int defaultPort)
		{
			for (int port = defaultPort; ; port++)
			{
				TcpListener listener = new TcpListener(System.Net.IPAddress.Any, port);
				try
				{
					listener.Start();
				}
				catch (SocketException)
				{
					if (port >= IPEndPoint.MaxPort)
					{
						throw;
					}
					continue;
				}
				mListener = listener;
				mIPInfo = (IPEndPoint)listener.LocalEndpoint;
				return;
			}
		}

		/// <summary>
		/// Accepts one sender and writes what it sends into file until length bytes have arrived
		/// or the sender closes; file and listener are closed after. True only when all length
		/// bytes arrived.
		/// </summary>
		public bool ReceiveFile(FileStream file, double length)
		{
			long received = 0;
			try
			{
				using (Socket sender = mListener.AcceptSocket())
				{
					byte[] buffer = new byte[BufferSize];
					int count = 1;
					while (received < length && count > 0)
					{
						count = sender.Receive(buffer, (int)Math.Min(buffer.Length, length - received), SocketFlags.None);
						file.Write(buffer, 0, count);
						received += count;
					}
				}
			}
			finally
			{
				file.Close();
				mListener.Stop();
			}
			return received == length;
		}
	}
}
