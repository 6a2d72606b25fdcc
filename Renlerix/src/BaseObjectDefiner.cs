using System;
using System.Runtime.Serialization;

namespace Renlerix
{
	/// <summary>
	/// Base class for objects that need to be network remoteable
	/// </summary>
	[ Serializable() ] 
	public abstract class BaseObjectDefiner : Definer, IObjectDefiner
	{
		// Serialize names
		const	string	ServiceString = "service";

		// Member object
		IServiceDefiner	mServiceDefiner;

		/// <summary>
		/// Constructor that takes starting service deifiner
		/// </summary>
		/// <param name="theDefiner">Service definer</param>
		protected BaseObjectDefiner( IServiceDefiner theDefiner ) : this( System.Guid.NewGuid().ToString(), theDefiner )
		{
		}

		/// <summary>
		/// Constructor taking object id and service definer
		/// </summary>
		/// <param name="id">ID for the definer}</param>
		/// <param name="theDefiner">Service definer</param>
		protected	BaseObjectDefiner( string id, IServiceDefiner theDefiner ):base( id )
		{
			// The service definer is stored as given, null included.
			mServiceDefiner = theDefiner;
		}

		/// <summary>
		/// Static method to return a default service definer if one is not supplied
		/// </summary>
		private static IServiceDefiner DefaultServiceDefiner
		{
			get
			{
				return BaseServiceDefiner.DefaultServiceDefiner;
			}
		}

		/// <summary>
		/// Accessor to the object's service defiiner
		/// </summary>
		public IServiceDefiner ServiceDefiner
		{
			get
			{
				return mServiceDefiner;
			}
		}

		/// <summary>
		/// Deserialize the object from stream or xml node
		/// </summary>
		/// <param name="info">Serialization information object</param>
		/// <param name="context">Serialize stream context</param>
		protected BaseObjectDefiner( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			try
			{
				// On failure to read the service, it falls back to the shared default service
				// definer and logs through the fixed logger.
				mServiceDefiner = info.GetValue( ServiceString, typeof( IServiceDefiner ) ) as IServiceDefiner;
			}
			catch ( Exception e )
			{
				Logger.LogException( e );
				mServiceDefiner = DefaultServiceDefiner;
			}
		}

		/// <summary>
		/// Serialize the client manager definer object
		/// </summary>
		/// <param name="info">Serialization information structure</param>
		/// <param name="context">Serialize stream context</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue( ServiceString, ServiceDefiner );
		}
	}
}
