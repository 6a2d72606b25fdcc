// Stand-in for Windows' msinfo32, which BackupLyricInfo runs as "msinfo32 /report <file>".
// It writes a plain-text report of this machine, read when it runs.
using System;
using System.IO;

namespace MSInfo32
{
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 2 || !string.Equals(args[0], "/report", StringComparison.OrdinalIgnoreCase))
			{
				Console.Error.WriteLine("usage: MSInfo32 /report <file>");
				return 1;
			}
			using (StreamWriter report = File.CreateText(args[1]))
			{
				report.WriteLine("System Information report written " + DateTime.Now);
				report.WriteLine();
				report.WriteLine("System Name\t" + Environment.MachineName);
				report.WriteLine("OS Version\t" + Environment.OSVersion);
				report.WriteLine("Processors\t" + Environment.ProcessorCount);
				report.WriteLine("CLR Version\t" + Environment.Version);
				report.WriteLine();
				report.WriteLine("Drive\tSize\tFree Space");
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					try
					{
						if (drive.IsReady)
						{
							report.WriteLine(drive.Name + "\t" + drive.TotalSize + " bytes\t" + drive.AvailableFreeSpace + " bytes");
						}
					}
					catch (Exception)
					{
						// a drive that cannot be read is left out
					}
				}
			}
			return 0;
		}
	}
}
