/*
 * Thin static wrappers over ZipArchive's quick zip and unzip calls, both passing a "*" filter.
 */
using Polar.Zip;

namespace Renlerix.Diagnostics.BasicDiagnostic
{
	/// <summary>
	/// Summary description for ZipProcesses.
	/// </summary>
	public class ZipProcesses
	{
		public static void Compress(string source, string destination)
		{
			// QuickZip takes the destination first, so the arguments are passed in reverse order.
			ZipArchive.QuickZip(destination, source, "*");
		}

		public static void Extract(string source, string destination)
		{
			ZipArchive.QuickUnZip(source, destination, "*");
		}
	}
}
