namespace Renlerix.Utility
{
	/// <summary>
	/// Null-object logger for Renlerix.Utility.ILogger: every call returns false and nothing is
	/// recorded. It takes its members from the Renlerix.Logging one, since 003 cannot reference
	/// this interface.
	/// </summary>
	public class EmptyLogger : Renlerix.Logging.EmptyLogger, ILogger
	{
	}
}
