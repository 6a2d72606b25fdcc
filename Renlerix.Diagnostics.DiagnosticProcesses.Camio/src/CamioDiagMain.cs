/*
 * Copies text log files from CAMIO folders under Program Files\Renlerix on every fixed drive into
 * a CAMIO subfolder of a given destination. Process builds that subfolder path, creates it, sets
 * Status to true and then runs the drive search in GetCamioLogs. An exception in either step is
 * logged through Logger and leaves Status false. Logger starts as an EmptyLogger and can be
 * replaced before Process is called, while SetXML reads nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;
using Renlerix.Utility;
using System.Diagnostics;

namespace Renlerix.Diagnostics.DiagnosticProcesses
{
    public class CamioDiagMain : IDiagnosticProcessor
    {
        /// <summary>
        /// Appended to the caller's path, so a destination of C:\diag becomes C:\diag\CAMIO.
        /// </summary>
        protected const string Folder = "CAMIO";
        protected bool mStatus;
        protected string mID;
        protected string mSourcePath;
        protected string mDestinationPath;
        protected string mName;
        /// <summary>
        /// Starting with an EmptyLogger lets the catch blocks log even when no logger has been
        /// assigned.
        /// </summary>
        protected ILogger mLogger = new EmptyLogger();

        public CamioDiagMain()
        {
            mStatus = false;
            // Fixed value returned by ID, the same for every instance.
            mID = "9014EA1E-FBCB-4d7b-91BE-3AFBCAF9E283";
            mSourcePath = string.Empty;
            mDestinationPath = string.Empty;
            mName = "CAMIO Logs";
        }

        public void Process(string destinationPath)
        {
            mDestinationPath = Path.Combine(destinationPath, Folder);
            try
            {
                DiagnosticBackEnd.CreateDirectory(mDestinationPath);
                // Status is set before the search, and GetCamioLogs clears it when the search
                // fails.
                mStatus = true;
                // The search gets the combined CAMIO path, not the caller's path, so every copied
                // file lands inside the CAMIO subfolder.
                GetCamioLogs(mDestinationPath);
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
                mStatus = false;
            }
        }

        /// <summary>
        /// Gets the camio logs.
        /// </summary>
        /// <param name="destinationPath">destination path</param>
        private void GetCamioLogs(string destinationPath)
        {
            try
            {
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }

                // Only fixed drives are searched; removable, network and other drive types are
                // skipped.
                foreach (DriveInfo d in DriveInfo.GetDrives())
                {
                    if (d.DriveType == DriveType.Fixed)
                    {
                        // d.Name is the drive root with its trailing separator, such as C:\, so
                        // the check below matches C:\Program Files exactly; string == is
                        // case-sensitive, so a differently cased folder name would not match.
                        string[] SubFolders = Directory.GetDirectories(d.Name);
                        foreach (string sf in SubFolders)
                        {
                            if (sf == d.Name + "Program Files")
                            {
                                string[] Level2 = Directory.GetDirectories(sf);
                                foreach (string sl2 in Level2)
                                {
                                    // Only a folder named exactly Renlerix directly under Program
                                    // Files is entered.
                                    if (sl2 == sf + "\\Renlerix")
                                    {
                                        string[] FourthLevel = Directory.GetDirectories(sl2);
                                        foreach (string fl in FourthLevel)
                                        {
                                            //check the  CAMIO folder
                                            if (fl.ToLower().Contains("camio"))
                                            {
                                                //search for all the log folders inside the CAMIO directory
                                                string[] firstLevelLogFolder = Directory.GetDirectories(fl, "*.*", SearchOption.AllDirectories);
                                                // Any direct child of the Renlerix folder whose path
                                                // contains camio in any letter case is searched, and
                                                // SearchOption.AllDirectories lists every folder at
                                                // any depth beneath it.
                                                foreach (string logFolder in firstLevelLogFolder)
                                                {
                                                    DirectoryInfo logDir = new DirectoryInfo(logFolder);
                                                    // The folder name is compared in lower case, so Log
                                                    // and LOG match, and log folders at any depth are
                                                    // visited because the list above is recursive.
                                                    if (logDir.Name.ToLower() == "log")
                                                    {
                                                        // Only the immediate subfolders of a log folder are
                                                        // read here; a deeper folder is read only if it is
                                                        // itself named log.
                                                        string[] SecondLevelCamioLogFolder = Directory.GetDirectories(logFolder);
                                                        foreach (string camioLogFolder in SecondLevelCamioLogFolder)
                                                        {
                                                            DirectoryInfo camioDir = new DirectoryInfo(camioLogFolder);
                                                            // The *.txt pattern limits the copy to text files.
                                                            FileInfo[] camioLogFiles = camioDir.GetFiles("*.txt");
                                                            foreach (FileInfo camioFiles in camioLogFiles)
                                                            {
                                                                // Files from different log folders all land flat in
                                                                // one folder; a repeated name gets a number, so
                                                                // both files are kept.
                                                                DiagnosticBackEnd.CopyToFolder(camioFiles, destinationPath);
                                                            }
                                                        }

                                                        // The log folder's own text files are copied after
                                                        // those of its subfolders.
                                                        DirectoryInfo logDir1 = new DirectoryInfo(logFolder);
                                                        FileInfo[] logFiles1 = logDir1.GetFiles("*.txt");
                                                        foreach (FileInfo file in logFiles1)
                                                        {
                                                            // The same flat copy applies here, so a name already
                                                            // copied from a subfolder above gets a number too.
                                                            DiagnosticBackEnd.CopyToFolder(file, destinationPath);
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

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Remains false until Process runs, and is true only if both the folder creation and the
        /// search finished without an exception.
        /// </summary>
        public bool Status
        {
            get { return mStatus; }
        }

        public string ID
        {
            get { return mID; }
        }

        public Renlerix.Utility.ILogger Logger
        {
            get { return mLogger; }
            set { mLogger = value; }
        }

        /// <summary>
        /// The node is ignored, so no setting from XML changes this processor.
        /// </summary>
        public void SetXML(System.Xml.XmlNode node)
        {

        }
    }

}
