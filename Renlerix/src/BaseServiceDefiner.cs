using System;
using System.Runtime.Serialization;

namespace Renlerix
{
	/// <summary>
	/// Base service definer
	/// </summary>
	[ Serializable() ] 
	public class BaseServiceDefiner : Definer, IServiceDefiner
	{
		//Serialization names
		const string ServiceNameString = "servicename";
		/// <summary>
		/// These keys must match those read by the deserializing constructor, or round trips lose
		/// the values.
		/// </summary>
		const string SystemDefinerName = "systemdefiner";
		const string PortString = "port";

		// Member Objects
		ISystemDefiner	mSystemDefiner;
		string			mServiceName;

		// Static Objects
		static	IServiceDefiner	mDefaultDefiner;

		/// <summary>
		/// Constructor that takes the data required for a service
		/// </summary>
		/// <param name="serviceID"></param>
		/// <param name="serviceName"></param>
		public	BaseServiceDefiner( string serviceID, string serviceName ):this( serviceID, serviceName, SystemInfo.SystemDefiner )
		{
		}

		/// <summary>
		/// Constructor that takes the service data and the owning system
		/// </summary>
		/// <param name="serviceID"></param>
		/// <param name="serviceName"></param>
		/// <param name="theSystem"></param>
		public	BaseServiceDefiner( string serviceID, string serviceName, ISystemDefiner theSystem ):base( serviceID )
		{
			// The service name may be null; it is stored unchanged.
			mServiceName = serviceName;
			mSystemDefiner = theSystem;
		}
		
		/// <summary>
		/// Accessor to get the default definer object
		/// </summary>
		public static	IServiceDefiner	DefaultServiceDefiner
		{
			get
			{
				// Created lazily with a fresh GUID and no locking, so the ID differs on each run
				// of the process.
				if ( mDefaultDefiner == null )
					mDefaultDefiner = new BaseServiceDefiner( System.Guid.NewGuid().ToString(), "DefaultService" );

				return mDefaultDefiner;
			}
		}
		
		/// <summary>
		/// Accessor for the current service name
		/// </summary>
		public	string	ServiceName
		{
			get
			{
				return mServiceName;
			}
		}

		/// <summary>
		/// Accessor for the system definer object
		/// </summary>
		public	ISystemDefiner	SystemDefiner
		{
			get
			{
				return mSystemDefiner;
			}
		}

		/// <summary>
		/// Deserialize the object from stream or xml
		/// </summary>
		/// <param name="info">Object data</param>
		/// <param name="context">Serialize stream data</param>
		protected BaseServiceDefiner( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			mServiceName = info.GetString( ServiceNameString );
			// The owning system definer is serialized by value with the service, so the system
			// must be serializable too.
			mSystemDefiner = info.GetValue( SystemDefinerName, typeof (ISystemDefiner) ) as ISystemDefiner ;
		}

		/// <summary>
		/// Serialize the object to stream or xml
		/// </summary>
		/// <param name="info">Object data</param>
		/// <param name="context">Serialize stream data</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue(ServiceNameString, ServiceName);
			// The order here has no effect, because SerializationInfo looks values up by key.
			info.AddValue(SystemDefinerName, SystemDefiner);
		}
		
		/// <summary>
		/// Create a copy of this object
		/// </summary>
		/// <param name="theCopy">Target definer to create a copy to</param>
		/// <returns>The new copy</returns>
		protected override IDefiner CreateCopy(IDefiner theCopy)
		{
			theCopy = base.CreateCopy (theCopy);
			
			// No fields beyond those of the base are copied; ServiceName and the system come from
			// CreateNew.
			if ( theCopy as BaseServiceDefiner == null )
				return theCopy;

			return theCopy as IServiceDefiner;
		}

		/// <summary>
		/// Create a new version of this definer
		/// </summary>
		/// <returns>New definer</returns>
		protected override IDefiner CreateNew()
		{
			// The copy is bound to this definer's own system.
			return new BaseServiceDefiner( ID, ServiceName, SystemDefiner );
		}
	}
}
