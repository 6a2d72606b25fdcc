using System.Windows.Forms;

namespace Renlerix.Utility
{
	/// <summary>
	/// Factories are also managed objects, so they can be looked up in a repository by name and ID.
	/// </summary>
	public interface ILoggerFactory : IManagedObject
	{
		/// <summary>
		/// Creates a new logger
		/// </summary>
		ILogger CreateNewLogger();

		/// <summary>
		/// Creates a new logger
		/// </summary>
		ILogger CreateNewLogger( string module, string caseValue );
	}
}
