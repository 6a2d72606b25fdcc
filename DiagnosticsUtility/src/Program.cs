using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Renlerix.Diagnostics.BasicDiagnostic;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;
using Renlerix.Diagnostics.FrontEndFramework;
using Renlerix.Utility;

namespace DiagnosticsUtility
{
    static class Program
    {
        /// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
        static void Main()
        {
            string thisprocessname = Process.GetCurrentProcess().ProcessName;
            // The check matches by process name only, so any other process with the same
            // executable name also counts as a running copy.
            if (Process.GetProcessesByName(thisprocessname).Length > 1)
            {
                MessageBox.Show("Application is already running", "Stop",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Application.Exit();
                Application.ExitThread();
                return;
            }
            // All work, including the modal dialog, runs inside the constructor; Main returns when
            // the dialog closes.
            new Diagnostics();
        }
    }

    class Diagnostics
    {
        const string FrontEndName = "FrontEndControl";

        FrontEndControlManager mFrontEndControlManager;
        BaseRemotingServer mFrontEndServer;
        IDiagnosticBackEnd mDiagnosticBackEnd;
        ServerAddressControl sacIPAddress;
        Connection mConnection;
        BackEndFactory mBackEndFactory;
        BackEndServer mBackEndServer;

        public Diagnostics()
        {
            sacIPAddress = new ServerAddressControl();
            Initialize();
        }

        private void Initialize()
        {
            // startup frontend's server
            mFrontEndServer = new BaseRemotingServer(FrontEndName, DiagnosticConstants.FrontEndTCPPort);
            mFrontEndServer.StartServer();

            // connect to this machine
            mConnection = new Connection(Environment.MachineName, AddressType.MachineName);
            // The address control supplies the IP address used later to build the back-end URL, so
            // it must hold the connection first.
            sacIPAddress.Connection = mConnection;

            // create one and initialize the FE manager
            mFrontEndControlManager = new FrontEndControlManager();

            mBackEndFactory = new BackEndFactory();
            mBackEndFactory.RootDllDirectory = Environment.CurrentDirectory;
            // The factory's DLL root must be set before the back-end instance is created from it.
            DiagnosticBackEnd.CreateInstance(mBackEndFactory);
            mBackEndServer = new BackEndServer();
            // A failure to start the back-end server is ignored; the connection attempt below
            // still runs.
            try
            {
                mBackEndServer.StartServer();
            }
            catch (Exception)
            {
            }

            // create a backend that is hooked to the specified server
            try
            {
                // create the back end factory
                // will connect backend and frontend together
                string sIPAddress = sacIPAddress.Connection.IPAddress;
                RemoteDiagnosticBackEndFactory diagBackEndFactory = new RemoteDiagnosticBackEndFactory();
                diagBackEndFactory.URL = DiagnosticConstants.BackEndTCPUrl(sIPAddress);
                mDiagnosticBackEnd = diagBackEndFactory.GetDiagnosticBackEnd();

                // we have a valid backend, attach it to the front end manager
                if (mDiagnosticBackEnd.IsValid)
                {
                    mFrontEndControlManager.BackEnd = mDiagnosticBackEnd;
                    // fetch the back end's user controls, unpacked apart from the folder it zips
                    mFrontEndControlManager.UserControlExtractLocation = Path.Combine(Environment.ExpandEnvironmentVariables("%TEMP%"), "FrontEndUserControls");
                    mFrontEndControlManager.GetUserControls();
                    mFrontEndControlManager.CreateUserControlsArrayList();
                    FrontEndControl.ShowDialog(null, mFrontEndControlManager);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}
