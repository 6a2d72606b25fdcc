namespace Renlerix.Utility
{
	public class EmptyLoggerFactory : ILoggerFactory
	{
		public const string ListName = "EmptyLoggerFactory";
		public const string DefaultID = "B43F9670-068B-41d5-8BA9-20787B17E171";

		string mName;
		string mID;

		/// <summary>
		/// Contructor
		/// </summary>
		public EmptyLoggerFactory()
		{
			mID = DefaultID;
			mName = ListName;
			// Every construction registers itself under the same name, so repeated construction
			// adds more entries to the repository.
			ManagedObjectRepository.Instance.AddManagedObject( mName, this as IManagedObject );
		}

		/// <summary>
		/// Pulls an instance of an EmptyLoggerFactory from the default MO repository, or creates a new one
		/// and returns that.
		/// </summary>
		public static ILoggerFactory GetFromMORepo()
		{
			return GetFromMORepo( ManagedObjectRepository.Instance );
		}

		/// <summary>
		/// Pulls an instance of an EmptyLoggerFactory from the passed in MO repository, or creates a new one
		/// and returns that.
		/// </summary>
		public static ILoggerFactory GetFromMORepo( ManagedObjectRepository repo )
		{
			// Lookup uses the fixed name and ID, so any object registered under them is reused; a
			// new factory is made only when that lookup yields no ILoggerFactory.
			ILoggerFactory lf = repo.GetManagedObjectByID( ListName, DefaultID ) as ILoggerFactory;
			if( lf == null )
				lf = new EmptyLoggerFactory();

			return lf;
		}

		/// <summary>
		/// Creates an empty logger
		/// </summary>
		public virtual ILogger CreateNewLogger()
		{
			// Virtual so a subclass can supply its own logger while the overload below still sets
			// Case and Module on it.
			return new EmptyLogger();
		}

		/// <summary>
		/// Creates a new empty logger
		/// </summary>
		public ILogger CreateNewLogger( string module, string caseValue )
		{
			// Case and Module are set after creation, so they override whatever the created logger
			// started with.
			ILogger logger = CreateNewLogger();
			logger.Case = caseValue;
			logger.Module = module;

			return logger;
		}

		// IManagedObject interface implementation
		#region IManagedObject implementation

		public string MOName
		{
			get
			{
				return mName;
			}
		}

		public string MOID
		{
			get
			{
				return mID;
			}
		}

		public bool Local
		{
			get
			{
				return true;
			}
		}

		public object ManagedObject
		{
			get
			{
				return this;
			}
		}


		/// <summary>
		/// Returns false; this object is built by its constructor, not through Create.
		/// </summary>
		public bool Create()
		{
			return false;
		}

		public void ShuttingDown()
		{
		}

		#endregion
	}
}
