using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Renlerix.Utility
{
	/// <summary>
	/// How a connection's address is given: this machine's name, a server's name or a dotted IP
	/// address.
	/// </summary>
	public enum AddressType {MachineName, ServerName, IPAddress};

	/// <summary>
	/// The address of a computer to connect to, as the user gave it, and the IP address that it
	/// stands for.
	/// </summary>
	public class Connection
	{
		protected string mAddress;
		protected AddressType mAddressType;
		protected string mComputerName;

		public Connection(string address, AddressType addressType) : this(address, addressType, null)
		{
		}

		public Connection(string address, AddressType addressType, string computerName)
		{
			mComputerName = computerName;
			UpdateConnectionData(address, addressType);
		}

		public string Address
		{
			get {return mAddress;}
		}

		public AddressType AddressType
		{
			get {return mAddressType;}
		}

		/// <summary>
		/// The name itself for a name; for an IP address, the computer name given.
		/// </summary>
		public string ComputerName
		{
			get {return (mAddressType == AddressType.IPAddress) ? mComputerName : mAddress;}
		}

		/// <summary>
		/// The address itself for an IP address; for a name, the first IPv4 address DNS gives
		/// for it, where an empty name is this machine.
		/// </summary>
		public string IPAddress
		{
			get
			{
				if (mAddressType == AddressType.IPAddress)
				{
					return mAddress;
				}
				string name = String.IsNullOrEmpty(mAddress) ? Dns.GetHostName() : mAddress;
				foreach (System.Net.IPAddress address in Dns.GetHostAddresses(name))
				{
					if (address.AddressFamily == AddressFamily.InterNetwork)
					{
						return address.ToString();
					}
				}
				return null;
			}
		}

		public void UpdateConnectionData(string address, AddressType addressType)
		{
			mAddress = address;
			mAddressType = addressType;
		}

		/// <summary>
		/// Sends an ICMP echo to IPAddress and says whether it answered.
		/// </summary>
		public bool Ping()
		{
			using (Ping ping = new Ping())
			{
				return ping.Send(IPAddress).Status == IPStatus.Success;
			}
		}
	}
}
