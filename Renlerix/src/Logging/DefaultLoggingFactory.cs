/*
 * Hands out loggers. GetFromMORepo looks in the repository's "EmptyLoggerFactory" list for a
 * factory under DefaultID and falls back to a new DefaultLoggingFactory; GetLogger asks that
 * factory for a logger. The two-argument CreateNewLogger builds through the virtual parameterless
 * overload, which here returns an EmptyLogger, and then sets Case and Module.
 */
namespace Renlerix.Logging
{
	/// <summary>
	/// Summary description for DefaultLoggingFactory.
	/// </summary>
	public class DefaultLoggingFactory : ILoggerFactory, IManagedObject
	{
		public DefaultLoggingFactory()
		{
			mID = DefaultID;
			mName = ListName;
		}

		public static ILogger GetLogger(string module, string caseValue)
		{
			return GetFromMORepo().CreateNewLogger(module, caseValue);
		}

		public static ILoggerFactory GetFromMORepo()
		{
			return GetFromMORepo(ManagedObjectRepository.Instance);
		}

		public static ILoggerFactory GetFromMORepo(ManagedObjectRepository repo)
		{
			ILoggerFactory	theFactory = repo.GetManagedObjectByID(ListName, DefaultID) as ILoggerFactory;

			// The fallback is not added to the repository, so every lookup miss builds a new
			// factory.
			if (theFactory == null)
				theFactory = new DefaultLoggingFactory();
			
			return theFactory;
		}
		
		public virtual ILogger CreateNewLogger()
		{
			return new EmptyLogger();
		}

		public	ILogger CreateNewLogger( string	module, string caseValue)
		{
			ILogger	theLogger = CreateNewLogger();
			// On an EmptyLogger both setters discard these values.
			theLogger.Case = caseValue;
			theLogger.Module = module;

			return theLogger;
		}
		
		#region IManagedObject Members

		public const	string	ListName = "EmptyLoggerFactory";
		public const	string	DefaultID = "B43F9670-068B-41d5-8BA9-20787B17E171";
		
		string	mName;
		string	mID;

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
