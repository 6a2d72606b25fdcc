/*
 * Exercises the diagnostics status, the backup user controls, the back end and the front end, each
 * test checking results it can observe. Several tests work in folders from JobTests.NewFolder and
 * point shared settings, such as BaseBackupControl.XmlLocation and the process's current
 * directory, at them. The front-end tests also drive GenericOKCancel, whose sizing and close
 * handling decide what the last test sees.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Renlerix.Diagnostics.BasicDiagnostic;
using Renlerix.Diagnostics.BasicDiagnosticUserControl;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;
using Renlerix.Diagnostics.DiagnosticUserControls;
using Renlerix.Diagnostics.FrontEndFramework;
using Renlerix.Utility;
using Xunit;

namespace DiagnosticsUtility.Tests
{
    /// <summary>
    /// The diagnostics parts (001, 002, 005, 008, 010): the status, the user controls' job entries,
    /// the back end's runs, the front end's list of processors and its dialog.
    /// </summary>
    public class DiagnosticTests
    {
        [Fact]
        public void DiagnosticStatusClampsAndEachStageRestartsItsPercentage()
        {
            // Out-of-range values are expected to clamp: 150 reads back as 100 and -5 as 0.
            DiagnosticStatus status = new DiagnosticStatus();
            status.PercentageComplete = 150;
            Assert.Equal(100, status.PercentageComplete);
            status.PercentageComplete = -5;
            Assert.Equal(0, status.PercentageComplete);

            // Setting 40 before each stage change shows that Process and Transfer each start their
            // stage at 0. Completed then reads 100, and Reset goes back to Idle at 0.
            status.PercentageComplete = 40;
            status.Process();
            Assert.Equal(GeneralStates.Processing, status.CurrentState);
            Assert.Equal(0, status.PercentageComplete);
            status.PercentageComplete = 40;
            status.Transfer();
            Assert.Equal(GeneralStates.Transferring, status.CurrentState);
            Assert.Equal(0, status.PercentageComplete);
            status.Completed();
            Assert.Equal(GeneralStates.Completed, status.CurrentState);
            Assert.Equal(100, status.PercentageComplete);
            status.Reset();
            Assert.Equal(GeneralStates.Idle, status.CurrentState);
            Assert.Equal(0, status.PercentageComplete);
        }

        [Fact]
        public void UserControlsAppendTheirProcessToTheJobFile()
        {
            string jobs = Path.Combine(JobTests.NewFolder(), "processes.xml");
            File.WriteAllText(jobs, "<processes/>");
            BaseBackupControl.XmlLocation = jobs;
            BackupLyricInfoControl lyric = new BackupLyricInfoControl();
            // The ampersand and angle brackets check that the path survives XML escaping and reads
            // back unchanged.
            lyric.Controls.Find("textBoxRootDirectory", false).Single().Text = @"C:\A&B <x>";

            new BackupEventLogControl().AppendXmlChildNode();
            lyric.AppendXmlChildNode();

            XElement[] processes = XDocument.Load(jobs).Root.Elements("process").ToArray();
            // The event log control's process is expected first, with no child elements. The lyric
            // control's process carries a 60-day date range ending today, plus the path.
            Assert.Equal(new[] { "AF255B4F-08F2-438f-9C3C-123E59A8F35A", "983CA22D-4CED-4e02-A536-9EC04F18ED0F" }, processes.Select(process => (string)process.Attribute("ID")));
            Assert.Empty(processes[0].Elements());
            Assert.Equal(DateTime.Now.Date.AddDays(-60).ToString(), (string)processes[1].Element("start_date"));
            Assert.Equal(DateTime.Now.Date.ToString(), (string)processes[1].Element("end_date"));
            Assert.Equal(@"C:\A&B <x>", (string)processes[1].Element("path_dir"));
        }

        class BackEnd : DiagnosticBackEnd
        {
            public BackEnd(BackEndFactory factory) : base(factory)
            {
            }
        }

        static MemoryStream Request(string xml)
        {
            // Wraps the request text as UTF-8 bytes, the stream form that StartProcess takes.
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        [Fact]
        public void BackEndWithoutProcessorsRefusesABadRequestAndEndsARunOfUnknownOnes()
        {
            BackEndFactory factory = new BackEndFactory();
            factory.RootDllDirectory = JobTests.NewFolder();
            factory.CreateDiagnosticProcesses();
            BackEnd backEnd = new BackEnd(factory);
            backEnd.DestinationPath = JobTests.NewFolder();

            // The unclosed root must raise an XmlException or a subclass and leave the state Idle.
            // A well-formed request that names an unknown process ID still ends Completed.
            Assert.ThrowsAny<XmlException>(() => backEnd.StartProcess(Request("<processes>")));
            Assert.Equal(GeneralStates.Idle, backEnd.ProcessesStatus().CurrentState);
            backEnd.StartProcess(Request("<processes><process ID='unknown'/></processes>"));
            Assert.Equal(GeneralStates.Completed, backEnd.ProcessesStatus().CurrentState);
        }

        class Manager : FrontEndControlManager
        {
            /// <summary>
            /// Writes the job file as Start does, to the given path, and returns the IDs in it.
            /// </summary>
            public string[] WriteJobFile(string path)
            {
                // Setting the protected location first makes both writers target the given path.
                // The header is written before the body, and the empty list adds no extra entries.
                mXmlLocation = path;
                CreateXMLFileHeader();
                CreateXMLFileBody(new System.Collections.ArrayList());
                // Sorting the IDs makes the comparison independent of the order in which the
                // processors were found.
                return XDocument.Load(path).Root.Elements("process").Select(process => (string)process.Attribute("ID")).OrderBy(id => id).ToArray();
            }
        }

        [Fact]
        public void FrontEndListsTheProcessorsBesideALibraryThatFailsToLoad()
        {
            string folder = JobTests.NewFolder();
            string processes = Directory.CreateDirectory(Path.Combine(folder, "BackEndProcesses")).FullName;
            foreach (string dll in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackEndProcesses"), "*.dll"))
            {
                File.Copy(dll, Path.Combine(processes, Path.GetFileName(dll)));
            }
            // A text file with a .dll name must fail to load without hiding the four real
            // processors beside it.
            File.WriteAllText(Path.Combine(processes, "Broken.dll"), "not a library");
            string current = Environment.CurrentDirectory;
            // The test expects the manager to find the copied BackEndProcesses folder relative to
            // the current directory. The finally block restores that directory, since it is shared
            // by the whole process.
            Environment.CurrentDirectory = folder;
            try
            {
                Assert.Equal(new[] { "7738E88D-B64F-4de4-A9E1-E17CD2ECA602", "9014EA1E-FBCB-4d7b-91BE-3AFBCAF9E283", "983CA22D-4CED-4e02-A536-9EC04F18ED0F", "AF255B4F-08F2-438f-9C3C-123E59A8F35A" },
                    new Manager().WriteJobFile(Path.Combine(folder, "processes.xml")));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void FrontEndDialogTakesItsPanelsTitleAndSizeAndClosesOnlyWhenIdle()
        {
            FrontEndControlManager manager = new FrontEndControlManager();
            FrontEndControl control = new FrontEndControl();
            control.ControlManager = manager;
            using (GenericOKCancel dialog = new GenericOKCancel())
            {
                dialog.Control = control;
                // With the buttons hidden, SizeToControl adds no panel height, so the expected 391
                // by 241 is the panel's own default size.
                dialog.ShowOKCancel = false;
                // Show makes the form visible, so that Close goes through OnFormClosing.
                dialog.Show();
                Assert.Equal("System Diagnostics", dialog.Text);
                Assert.Equal(new Size(391, 241), dialog.ClientSize);

                manager.FrontEndStatus.Process();
                // While Processing, HandleCancel is expected to return true, so OnFormClosing
                // cancels the close and the dialog stays visible. After Reset the same Close ends
                // it.
                dialog.Close();
                Assert.True(dialog.Visible);

                manager.FrontEndStatus.Reset();
                dialog.Close();
                Assert.False(dialog.Visible);
            }
        }
    }
}
