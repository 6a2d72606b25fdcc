/*
 * Holds one mutable string naming the current process. It starts as an empty string rather than
 * null and can be replaced freely through the property.
 */
namespace Renlerix.Diagnostics.BasicDiagnostic
{
	/// <summary>
	/// Summary description for DiagnosticCurrentProcess.
	/// </summary>
	public class DiagnosticCurrentProcess
	{
		protected string mCurrentProcess;

		public DiagnosticCurrentProcess()
		{
			mCurrentProcess = string.Empty;
		}

		public string CurrentProcess
		{
			get{return mCurrentProcess;}
			set{mCurrentProcess = value;}
		}
	}
}
