/*
 * Identity contracts: a definer with a settable name and description and a read-only ID, extended
 * by object, service and system definers, each linking to the next, all serializable and
 * cloneable.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Renlerix
{
	/// <summary>
	/// The fixed GUID and dual interface type expose this interface to COM for both early and late
	/// binding.
	/// </summary>
	[Guid("344FB14D-1773-4a67-9012-984060416966")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISystemDefiner : 
		IDefiner, 
		ISerializable, 
		ICloneable
	{
        string IPAddress{get;}
		string MachineName{get;}
		string ProcessIdentifier{get;}
		string InstanceIdentifier{get;}
	}
    
    public interface IDefiner :
        ISerializable,
        ICloneable
    {
        string Description
        {
            get; set;
        }
        string Name
        {
            get; set;
        }
        string ID
        {
            get;
        }
    }

    public interface IObjectDefiner : IDefiner, ISerializable, ICloneable
    {
        IServiceDefiner ServiceDefiner{get;}
    }

    public interface IServiceDefiner : IDefiner, ISerializable, ICloneable
    {
        ISystemDefiner SystemDefiner { get; }
        string ServiceName { get; }
    }

}
