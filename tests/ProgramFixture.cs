using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using Renlerix.Diagnostics.BasicDiagnostic;
using Renlerix.Diagnostics.FrontEndFramework;
using Renlerix.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiagnosticsUtility.Tests
{
    /// <summary>
    /// Starts DiagnosticsUtility.exe through its own Main, in an AppDomain of its own where it is
    /// the entry assembly (the code reads the program's folder from it), from the run layout that
    /// the build copies beside the tests; closes its window at the end.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public readonly string Layout = AppDomain.CurrentDomain.BaseDirectory;
        public readonly ProgramDomain Program;
        readonly Thread mMain;

        public ProgramFixture()
        {
            Environment.CurrentDirectory = Layout;
            AppDomain domain = AppDomain.CreateDomain("DiagnosticsUtility", null, new AppDomainSetup { ApplicationBase = Layout });
            mMain = new Thread(() => domain.ExecuteAssembly(Path.Combine(Layout, "DiagnosticsUtility.exe")));
            mMain.SetApartmentState(ApartmentState.STA);
            mMain.IsBackground = true;
            mMain.Start();
            Program = (ProgramDomain)domain.CreateInstanceAndUnwrap(typeof(ProgramDomain).Assembly.FullName, typeof(ProgramDomain).FullName);
            Assert.True(Program.WaitForWindow(), "the System Diagnostics window did not open");
        }

        public void Dispose()
        {
            Program.CloseWindow();
            Assert.True(mMain.Join(30000), "the program did not end when its window closed");
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    /// <summary>
    /// Works the running program from inside its AppDomain.
    /// </summary>
    public class ProgramDomain : MarshalByRefObject
    {
        static GenericOKCancel Window
        {
            get { return Application.OpenForms.OfType<GenericOKCancel>().FirstOrDefault(); }
        }

        public static FrontEndControlManager Manager
        {
            get { return ((FrontEndControl)Window.Control).ControlManager; }
        }

        public bool WaitForWindow()
        {
            return Poll(() => Window != null && Window.Visible);
        }

        public void CloseWindow()
        {
            Window.Invoke(new MethodInvoker(Window.Close));
        }

        public bool BackEndIsRemoteAndValid()
        {
            return RemotingServices.IsTransparentProxy(Manager.BackEnd) && Manager.BackEnd.IsValid;
        }

        public string UserControlExtractLocation
        {
            get { return Manager.UserControlExtractLocation; }
        }

        public string[] UserControlTypes()
        {
            return Manager.UserControlArrayList.Cast<object>().Select(control => control.GetType().Name).OrderBy(name => name).ToArray();
        }

        public void GetUserControls()
        {
            Manager.GetUserControls();
        }

        /// <summary>
        /// Starts the processes as the Start button does, and waits until the front end is idle
        /// again with a zip in outputFolder; returns the zips there.
        /// </summary>
        public string[] RunDiagnostics(string outputFolder)
        {
            Manager.BackupFilesZipSaveLocation = outputFolder;
            Manager.StartProcesses(new ArrayList());
            Poll(() => Manager.FrontEndStatus.CurrentState == GeneralStates.Idle && Directory.GetFiles(outputFolder, "*.zip").Length > 0);
            return Directory.GetFiles(outputFolder, "*.zip");
        }

        public static bool Poll(Func<bool> done)
        {
            for (int wait = 0; wait < 60000 && !done(); wait += 100)
            {
                Thread.Sleep(100);
            }
            return done();
        }
    }
}
