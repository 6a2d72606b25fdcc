// Stand-in for UltraProTest.exe, the dongle test tool that BackupLyricInfo starts. No dongle can
// be attached to this machine, so it reports that none was found and that no feature is enabled.
using System.IO;
using System.Reflection;

namespace UltraProTest
{
	class Program
	{
		/// <summary>
		/// Writes lyricOptionsChecked.txt into the folder above the tool's own, where
		/// BackupLyricInfo reads it.
		/// </summary>
		static void Main()
		{
			string toolFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			string resultFile = Path.Combine(Path.GetDirectoryName(toolFolder), "lyricOptionsChecked.txt");
			File.WriteAllLines(resultFile, new string[] {
				"No dongle found.",
				"Enabled features: none" });
		}
	}
}
