/*
 * Drives the running program and its processors end to end and checks what lands on disk. JobTests
 * share one program instance through the Program collection fixture, so their tests see the same
 * window, back end and extracted controls, and they run one at a time because the assembly
 * disables parallelization. ProcessorTests instead start each processor in a separate mono process
 * through ProcessorHost.exe and then read the files it wrote under the destination.
 * ProcessorHost.exe exits with 0 after running the processor whose ID matches, or with 1 when none
 * matches. NewFolder gives each test a fresh GUID-named folder, so runs do not share output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace DiagnosticsUtility.Tests
{
    /// <summary>
    /// The program's jobs, on the program started through its own Main.
    /// </summary>
    [Collection("Program")]
    public class JobTests
    {
        /// <summary>
        /// The one shared fixture that xUnit passes to every test in the Program collection; its
        /// Program is a remoting proxy whose calls run inside the program's own AppDomain.
        /// </summary>
        readonly ProgramFixture mFixture;

        public JobTests(ProgramFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// A new empty folder under %TEMP%, which test.sh empties before each run.
        /// </summary>
        public static string NewFolder()
        {
            // The 'N' format gives 32 hex digits with no hyphens, so each call yields a distinct
            // %TEMP%/tests/<guid> path; CreateDirectory also makes the tests parent folder if it
            // is missing.
            string folder = Path.Combine(Environment.ExpandEnvironmentVariables("%TEMP%"), "tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void StartReachesTheBackEndOverRemotingAtTheConnectionAddress()
        {
            // Passes only when the manager's back end is a remoting transparent proxy rather than
            // a local object, and that proxy reports itself valid.
            Assert.True(mFixture.Program.BackEndIsRemoteAndValid());
        }

        [Fact]
        public void StartFetchesTheUserControlsApartFromTheFolderTheBackEndZips()
        {
            string extracted = mFixture.Program.UserControlExtractLocation;
            string received = Path.Combine(extracted, "FrontEndUserControls.zip");
            // The zip sent by the back end is expected inside the extract location; the layout
            // folder must hold no copy of it, and the extract location must not sit under the
            // layout's FrontEndUserControls folder.
            Assert.True(File.Exists(Path.Combine(extracted, "Renlerix.Diagnostics.DiagnosticUserControls.dll")));
            // UserControlTypes sorts the names, so this order is alphabetical whatever order the
            // controls were loaded in.
            Assert.Equal(new[] { "BackupEventLogControl", "BackupLyricInfoControl" }, mFixture.Program.UserControlTypes());
            Assert.False(File.Exists(Path.Combine(mFixture.Layout, "FrontEndUserControls.zip")));
            Assert.False(extracted.StartsWith(Path.Combine(mFixture.Layout, "FrontEndUserControls")));

            // A second fetch after start must leave the received zip at the same length, which
            // would not hold if the fetch appended to the file or left it partly written.
            long size = new FileInfo(received).Length;
            mFixture.Program.GetUserControls();
            Assert.Equal(size, new FileInfo(received).Length);
        }

        [Fact]
        public void StartRunsEveryProcessorAndTheirZippedOutputReachesTheChosenFolder()
        {
            string output = NewFolder();
            // RunDiagnostics polls for up to 60 s (600 waits of 100 ms) for an idle front end and
            // a zip; if that never happens it still returns whatever zips exist, and Assert.Single
            // then fails on zero or several.
            string[] zips = mFixture.Program.RunDiagnostics(output);

            string zip = Assert.Single(zips);
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                // Entry names use forward slashes; the entries ending in '/' are the bare folders
                // that the log processors make when they have nothing to copy.
                string[] entries = archive.Entries.Select(entry => entry.FullName).ToArray();
                Assert.Contains("Main/Event_Logs/System_Event_Log/SysEventLog.txt", entries);
                Assert.Contains("Main/Event_Logs/Application_Event_Log/AppEventLog.txt", entries);
                Assert.Contains("Main/System_Information/SysInfo.txt", entries);
                Assert.Contains("Main/Main/Generic_Information.csv", entries);
                Assert.Contains("CAMIO/", entries);
                Assert.Contains("XClyps/", entries);
            }
            string workingFolder = Environment.ExpandEnvironmentVariables("%SystemDrive%");
            // The system drive root is treated as the back end's working folder: it must be empty
            // again within Poll's 60 s once the job ends.
            Assert.True(ProgramDomain.Poll(() => Directory.GetFileSystemEntries(workingFolder).Length == 0), "the back end left its folder or zip behind");
        }
    }

    /// <summary>
    /// Each processor, run as the back end runs it.
    /// </summary>
    public class ProcessorTests
    {
        /// <summary>
        /// Runs one processor as the back end runs it, in a process started from the run layout.
        /// </summary>
        void RunProcessor(string id, string destination)
        {
            // The host path and the destination are quoted, so a path with spaces stays one
            // argument; mono runs the host from the test's base directory, which is the run
            // layout.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessorHost.exe") + "\" " + id + " \"" + destination + "\"");
            start.UseShellExecute = false;
            using (Process host = Process.Start(start))
            {
                // Exit code 1 means no processor matched the ID, so a mistyped ID fails here
                // rather than later at a missing file.
                host.WaitForExit();
                Assert.Equal(0, host.ExitCode);
            }
        }

        [Fact]
        public void BackupEventLogWritesEachLogNewestFirst()
        {
            // A source name unique to this run, DiagTest plus eight hex digits, lets the test pick
            // its own lines out of logs that also hold other entries.
            string source = "DiagTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            EventLog.CreateEventSource(source, "System");
            // Two System entries are written, older then newer, and one Application entry; each
            // message ends with the source name so the filter below finds it.
            EventLog.WriteEntry(source, "older " + source, EventLogEntryType.Information, 1);
            EventLog.WriteEntry(source, "newer " + source, EventLogEntryType.Warning, 2);
            EventLog.CreateEventSource(source + "App", "Application");
            EventLog.WriteEntry(source + "App", "application " + source, EventLogEntryType.Error, 3);
            string destination = JobTests.NewFolder();

            RunProcessor("AF255B4F-08F2-438f-9C3C-123E59A8F35A", destination);

            string[] system = File.ReadAllLines(Path.Combine(destination, "Main/Event_Logs/System_Event_Log/SysEventLog.txt"));
            // Filtering on the source-name suffix leaves exactly the two System entries;
            // newest-first order puts the later Warning entry first, with its type name and a tab
            // at the start of the line.
            string[] ours = system.Where(line => line.EndsWith(source)).ToArray();
            Assert.Equal(2, ours.Length);
            Assert.StartsWith("Warning\t", ours[0]);
            Assert.EndsWith("newer " + source, ours[0]);
            Assert.Contains(File.ReadAllLines(Path.Combine(destination, "Main/Event_Logs/Application_Event_Log/AppEventLog.txt")), line => line.StartsWith("Error\t") && line.EndsWith("application " + source));
        }

        [Fact]
        public void BackupLyricInfoWritesSystemInformationRegistryAndDongleSection()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lyricOptionsChecked.txt"));
            // A current-user key with a known value gives the registry export something to match
            // below; the finally block deletes the whole key tree.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Renlerix\DiagnosticsTest"))
            {
                key.SetValue("Checked", "yes");
            }
            // a destination with a space reaches msinfo32 and regedit whole
            string destination = Path.Combine(JobTests.NewFolder(), "with space");
            string missingMSInfo = JobTests.NewFolder();
            // The machine-wide MSInfo Path value is opened writable and saved, so the finally
            // block can put it back.
            RegistryKey msinfo = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Shared Tools\MSInfo", true);
            object msinfo32 = msinfo.GetValue("Path");
            try
            {
                RunProcessor("983CA22D-4CED-4e02-A536-9EC04F18ED0F", destination);
                // The second run points Path at a file that does not exist in an empty folder;
                // Flush stores the change before the separate host process reads it.
                msinfo.SetValue("Path", Path.Combine(missingMSInfo, "MSInfo32.exe"));
                msinfo.Flush();
                RunProcessor("983CA22D-4CED-4e02-A536-9EC04F18ED0F", missingMSInfo);
            }
            finally
            {
                // Restores the saved Path even when a run failed, then removes the test key.
                msinfo.SetValue("Path", msinfo32);
                msinfo.Close();
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Renlerix\DiagnosticsTest");
            }
            // without msinfo32 the steps after its report still run
            Assert.False(File.Exists(Path.Combine(missingMSInfo, "Main/System_Information/SysInfo.txt")));
            Assert.True(File.Exists(Path.Combine(missingMSInfo, "Main/RegistryInformation/RenlerixRegistry.reg")));
            Assert.True(File.Exists(Path.Combine(missingMSInfo, "Main/Main/Generic_Information.csv")));

            string main = Path.Combine(destination, "Main");
            Assert.Contains(Environment.MachineName, File.ReadAllText(Path.Combine(main, "System_Information/SysInfo.txt")));
            string registry = File.ReadAllText(Path.Combine(main, "RegistryInformation/RenlerixRegistry.reg"));
            // The key path is lowercased so the match ignores how the export cases it.
            Assert.Contains(@"\diagnosticstest]", registry.ToLowerInvariant());
            Assert.Contains("\"Checked\"=\"yes\"", registry);
            // Blank lines are dropped, so only the section's three text lines are compared, in
            // order.
            string[] csv = File.ReadAllLines(Path.Combine(main, "Main/Generic_Information.csv")).Where(line => line.Length > 0).ToArray();
            Assert.Equal(new[] { "Renlerix Dongle Enabled Features", "No dongle found.", "Enabled features: none" }, csv);
            Assert.True(Directory.Exists(Path.Combine(main, "Renlerix_Program_Information")));
        }

        [Theory]
        [InlineData("9014EA1E-FBCB-4d7b-91BE-3AFBCAF9E283", "CAMIO")]
        [InlineData("7738E88D-B64F-4de4-A9E1-E17CD2ECA602", "XClyps")]
        public void LogProcessorsMakeTheirFolderWhenThereIsNothingToCopy(string id, string folder)
        {
            string destination = JobTests.NewFolder();
            RunProcessor(id, destination);
            // GetFileSystemEntries throws when the folder is missing, so this checks both that the
            // folder was made and that it is empty.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(destination, folder)));
        }
    }
}
