/*
 * Holds the processing states and the TCP port strings, and builds the back end's TCP URL from an
 * IP address.
 */
namespace Renlerix.Diagnostics.BasicDiagnostic
{
	public enum GeneralStates {Idle = 0, Processing, Transferring, Completed};

	/// <summary>
	/// Summary description for DiagnosticConstants.
	/// </summary>
	public class DiagnosticConstants
	{
		public const string BackEndTCPPort = "8866";
		public const string FrontEndTCPPort = "8868";

		public DiagnosticConstants()
		{
		}

		public static string BackEndTCPUrl(string IPAddress)
		{
			return "tcp://" + IPAddress + ":" + BackEndTCPPort + @"/";
		}
	}
}
