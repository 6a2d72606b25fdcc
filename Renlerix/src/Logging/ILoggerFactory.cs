/*
 * Managed object that hands out loggers, optionally preset with module and case.
 */
namespace Renlerix.Logging
{
	public interface ILoggerFactory : IManagedObject
	{
		ILogger CreateNewLogger();
		ILogger CreateNewLogger(string module, string caseValue);
	}
}
