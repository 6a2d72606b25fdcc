/*
 * Defines what a diagnostic back end offers: status queries, a validity flag, retrieval of the zip
 * and backup files as socket client managers, and starting processes with or without an input
 * stream.
 */
using System.IO;
using Renlerix.Utility;

namespace Renlerix.Diagnostics.BasicDiagnostic
{
	/// <summary>
	/// Summary description for IDiagnosticBackEnd.
	/// </summary>
	public interface IDiagnosticBackEnd
	{
		DiagnosticStatus ProcessesStatus();

		string CurrentProcessStatus();

		bool IsValid{get;}

		SocketClientManager GetUserControlZipFile();

		SocketClientManager GetBackupFiles();

		void StartProcess();

		void StartProcess(Stream processesToRun);
	}
}
