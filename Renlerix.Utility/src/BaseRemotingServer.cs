using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace Renlerix.Utility
{
	/// <summary>
	/// Summary description for BaseRemotingServer.
	/// </summary>
	public class BaseRemotingServer : IDisposable
	{
		protected bool mServerStarted;
		protected string mServiceName;
		protected string mPort;

		public BaseRemotingServer(string name, string port)
		{
			mServiceName = name;
			mPort = port;
		}

		public virtual void StartServer()
		{
			// Set server formatter sink provider to Full type filtering level.
			// Low level refuses every ObjRef, so an argument that is marshalled by
			// reference, such as the Stream handed to StartProcess, could not be received.
			BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
			BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();
			IDictionary props = new Hashtable();
			serverProv.TypeFilterLevel = TypeFilterLevel.Full;
		
			props["port"] = mPort;
			props["name"] = mServiceName;

			TcpChannel chan = new TcpChannel(props, clientProv, serverProv);
			ChannelServices.RegisterChannel(chan);

			// For Extensions...
			mServerStarted = true;
		}

		public virtual void StopServer()
		{
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
			{
				try
				{
					ChannelServices.UnregisterChannel(channel);
				}
				catch (Exception)
				{
					// go to next channel
				}
			}

			// For Extensions...
			mServerStarted = false;
		}

		public void Dispose()
		{
			StopServer();
		}

	}
}
