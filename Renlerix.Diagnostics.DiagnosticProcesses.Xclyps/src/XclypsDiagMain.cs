using Renlerix.Diagnostics.DiagnosticBackEndCommon;
using Renlerix.Utility;
using System;
using System.IO;
using System.Xml;

namespace Renlerix.Diagnostics.DiagnosticProcesses
{
    /// <summary>
    /// Capture Diagnostic Log Process
    /// </summary>
    internal class XclypsDiagMain : IDiagnosticProcessor
    {
        protected const string Folder = "XClyps";

        protected bool mStatus;
        protected string mID;
        protected string mSourcePath;
        protected string mDestinationPath;
        protected string mName;
        /// <summary>
        ///  Loggers used to log status/erros from the various processes
        /// </summary>
        protected ILogger mLogger = new EmptyLogger();

        public XclypsDiagMain()
        {
            mStatus = false;
            // This ID is returned by the ID property and has to match the manifest entry, so it
            // must not change on its own.
            mID = "7738E88D-B64F-4de4-A9E1-E17CD2ECA602"; //Must match the ID in the manifest.xml
            mSourcePath = string.Empty;
            mDestinationPath = string.Empty;
            mName = "XClyps SQL Database Logs";
        }

        /// <summary>
        /// Processes and Collects the  logs for the Capture Diagnostic
        /// </summary>
        /// <param name="destinationPath">The destination path to write the process data</param>
        public void Process(string destinationPath)
        {
            // Every file lands under an "XClyps" subfolder of the caller's destination, so this
            // process's output stays apart from other processes' output.
            mDestinationPath = Path.Combine(destinationPath, Folder);
            try
            {
                DiagnosticBackEnd.CreateDirectory(mDestinationPath);
                // Status becomes true once the folder exists. GetXclypsLogs handles its own
                // exceptions and clears it when the search fails; an empty search leaves it true.
                mStatus = true;
                GetXclypsLogs(mDestinationPath);
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
                mStatus = false;
            }
        }

        private void GetXclypsLogs(string destinationPath)
        {
            try
            {
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }
                //find out actual drive
                var drives = DriveInfo.GetDrives();
                FileInfo[] files;
                DirectoryInfo dir;
                foreach (var drive in drives)
                {
                    // Only fixed drives are searched. Removable, network and optical drives are
                    // skipped.
                    if (drive.DriveType == DriveType.Fixed)
                    {
                        foreach (var dName in Directory.GetDirectories(drive.Name))
                        {
                            // drive.Name already ends in a backslash (for example "C:\"), so this
                            // builds "C:\Program Files". The match is an exact, case-sensitive
                            // string comparison.
                            if (dName == drive.Name + @"Program Files")
                            {
                                foreach (var d in Directory.GetDirectories(dName))
                                {
                                    // The path is built from the full parent path, giving for
                                    // example "C:\Program Files\Microsoft SQL Server". This is
                                    // also an exact comparison.
                                    if (d == dName + "\\Microsoft SQL Server")
                                    {
                                        foreach (var f in Directory.GetDirectories(d))
                                        {
                                            //folder name should be " MSSxx.KC_XXXX" always contains MSS
                                            if (f.ToLower().Contains("mss"))
                                            {
                                                // This searches every level below the instance
                                                // folder, so a "log" folder at any depth is picked
                                                // up.
                                                foreach (var f1 in Directory.GetDirectories(f, "*.*",
                                                    SearchOption.AllDirectories))
                                                {
                                                    DirectoryInfo logDir = new DirectoryInfo(f1);
                                                    // Only the last path segment is compared, so "Log"
                                                    // and "LOG" both match.
                                                    if (logDir.Name.ToLower() == "log")
                                                    {
                                                        // Only files in the immediate subfolders of a log
                                                        // folder are taken here. Deeper levels come from the
                                                        // outer recursive search reaching those folders on
                                                        // its own.
                                                        foreach (var f2 in Directory.GetDirectories(f1))
                                                        {
                                                            //get the actual sql log path
                                                            dir = new DirectoryInfo(f2);
                                                            files = dir.GetFiles("*.*");
                                                            foreach (var fileinfo in files)
                                                            {
                                                                // Files are copied flat into one folder by name
                                                                // only. Their source subfolder is not kept in the
                                                                // output path; a repeated name gets a number.
                                                                DiagnosticBackEnd.CopyToFolder(fileinfo, destinationPath);
                                                            }
                                                        }

                                                        // The log folder's own files are copied after those
                                                        // of its subfolders.
                                                        dir = new DirectoryInfo(f1);
                                                        files = dir.GetFiles("*.*");
                                                        foreach (var fileinfo in files)
                                                        {
                                                            DiagnosticBackEnd.CopyToFolder(fileinfo, destinationPath);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An unreadable folder ends the search; the failure is logged and shown in Status.
                mLogger.LogException(e);
                mStatus = false;
            }
        }

        /// <summary>
        /// The Name of the Diagnostic.  Used by the UI to indentify what is checked for collection
        /// </summary>
        public string Name
        {
            set { mName = value; }
            get { return mName; }
        }

        /// <summary>
        /// The Status oof the Diagnostic
        /// </summary>
        public bool Status
        {
            get
            {
                return mStatus;
            }
        }

        /// <summary>
        /// The unique ID of the diagnostic process.  Must match the ID provided in the diagnostic manifest file
        /// </summary>
        public string ID
        {
            get
            {
                return mID;
            }
        }

        /// <summary>
        /// Single Logger interface used to log everything back to the caller
        /// </summary>
        public ILogger Logger
        {
            set { mLogger = value; }
            get { return mLogger; }
        }

        #region Special Properties

        /// <summary>
        /// This process reads no settings from its manifest node.
        /// </summary>
        public void SetXML(XmlNode node)
        {
            //NOP
        }

        #endregion Special Properties
    }
}
