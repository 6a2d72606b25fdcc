using System;
using System.Threading;
using System.Collections;
using System.Runtime.Remoting.Lifetime;

namespace Renlerix.Utility
{
	/// <summary>
	/// Summary description for BusinessObjectScavenger.
	/// </summary>
	public class BusinessObjectScavenger
	{
		/// <summary>
		/// The object list
		/// </summary>
		private static ArrayList _objects = new ArrayList();
		/// <summary>
		/// The timer frequency
		/// </summary>
		private static TimeSpan _timerFrequency = TimeSpan.FromSeconds(15.0); // Check every 15 seconds
		/// <summary>
		/// The timer
		/// </summary>
		private static Timer _timer;

		/// <summary>
		/// Dont allow anyone to create this.  All instances are static.
		/// </summary>
		private BusinessObjectScavenger(){}


        public static TimeSpan TimerFrequency
        {
            set
            {
                _timerFrequency = value;
            }
            get
            {
                return (_timerFrequency);
            }
        }

		
		/// <summary>
		/// Register a remotable object that supports IDisposable interface.
		/// Object will be disposed one TimeInterval after it gets lease expiration.
		/// Provided object must support IDisposable interface (i.e. inherit from
		/// IDisposable) or ApplicationException will be thrown.
		/// </summary>
		/// <param name="obj">Object to be controlled.</param>
		public static void RegisterDisposedObject( MarshalByRefObject obj )
		{
			// Object should support IDisposable interface, otherwise we do not
			// know how to dispose it...
			if ( !( obj is IDisposable ) )
				throw new ApplicationException(
					"Provided object does not support IDisposable interface." );

			lock ( _objects )
			{
				// Put a weak reference in the list...
				_objects.Add( new WeakReference( obj ) );

				// Start timer if not yet initialized...
				if ( _timer == null )
					_timer = new Timer( new TimerCallback( TimerCallback ), null,
						TimerFrequency, TimerFrequency );
			}
		}
	
		/// <summary>
		/// Implement a scavenger pattern for remoted calls. Please create controlled
		/// objects using AppDomain default constructor, and use semi-deterministik
		/// way to initialize and clean resources. Then you will not get surprised 
		/// why did not remember to call dispose method :).
		/// </summary>
		/// <param name="state">Not used</param>
		public static void TimerCallback( object state )
		{
			int i;
			MarshalByRefObject obj;
			WeakReference objRef;
			ILease lease;
			IDisposable disposObj;

			lock ( _objects )
			{
				for ( i = 0; i < _objects.Count; )
				{
					// Get next weak reference...
					obj = null;
					objRef = _objects[ i ] as WeakReference;
					if ( objRef != null )	// Get strong reference...
						obj = objRef.Target as MarshalByRefObject;

					if ( obj == null )
					{	// Object is already garbage, remove from the list...
						_objects.RemoveAt( i );
						continue;	// Skip i increment
					}

					// Check if remote calls are completed...
					try
					{
						lease = (ILease)obj.GetLifetimeService();
						if ( lease.CurrentState == LeaseState.Expired )
						{
							disposObj = (IDisposable)obj;
							disposObj.Dispose();
							// Remove from the list...
							_objects.RemoveAt( i );
							continue;	// Skip i increment
						}
					}
						// If something goes wrong during release than skip this object
					catch ( Exception )
					{}

					// Go and check next object...
					i++;
				}
			}
		}
	}
}
