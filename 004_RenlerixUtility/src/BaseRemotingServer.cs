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
			// Set server formatter sink provider to Low type filtering level.
			// Low level is all that is required to just successfully listen and remote call
			// on remote singleton objects. Idea is to simulate type filtering level of
			// client app formatter sink provider: Low filtering level protects from
			// applications sending definite types, but how we don't send event sinks.
			// Also object graph containing non-types objects will cause problems if not
			// rejected at the point we locate remote singleton...
			BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
			BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();
			IDictionary props = new Hashtable();
			serverProv.TypeFilterLevel = TypeFilterLevel.Low;
		
			props["port"] = mPort;
			props["name"] = mServiceName;

			TcpChannel chan = new TcpChannel(props, clientProv, serverProv);
			ChannelServices.RegisterChannel(chan);

			// For Extensions...
			mServerStarted = true;
		}

		public virtual void StopServer()
		{
			foreach (IChannel channl in ChannelServices.RegisteredChannels)
			{
				try
				{
					ChannelServices.UnregisterChannel(channl);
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
