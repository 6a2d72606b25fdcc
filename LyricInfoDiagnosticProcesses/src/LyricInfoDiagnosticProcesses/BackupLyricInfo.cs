using System;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;
using System.Diagnostics;
using Renlerix.Utility;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

// ****************************************************************
// * Generic System Information
// * For backup of general system information
// * For system troubleshooting
// * Reports:
// *    System Information
// *    System Log Files
// *    Renlerix Registry
// *    Version of Renlerix Software
// *    Dongle Enabled Features ... UltraProTest.exe creates lyricOptitionsChecked.txt file
// ****************************************************************
namespace LyricInfoDiagnosticProcesses
{
    /// <summary>
    /// Collects system information, the registry export, driver and program file versions and
    /// dongle features into the Main folder; unlike BackupEventLog, its failures are swallowed
    /// without logging.
    /// </summary>
    public class BackupLyricInfo : IDiagnosticProcessor
    {
        /// <summary>
        /// Created file for system information
        /// </summary>
        private const string CreatedFile = "SysInfo.txt";
        private const string csv = ",";
        /// <summary>
        /// Destination folder
        /// </summary>
        private string mDestinationPath;
        /// <summary>
        /// MS info path
        /// </summary>
        private string mMSInfoPath;
        /// <summary>
        /// Process title
        /// </summary>
        private string mName;
        /// <summary>
        /// System path
        /// </summary>
        private string mSystemPath;
        /// <summary>
        /// ID of module
        /// </summary>
        private string mID;
        /// <summary>
        /// Status of process
        /// </summary>
        private bool mStatus;
        /// <summary>
        /// Path of executable directory
        /// </summary>
        private string mPathDir;
        /// <summary>
        /// Logger
        /// </summary>
        private ILogger mLogger = new EmptyLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        public BackupLyricInfo()
        {
            // Default is false
            mStatus = false;
            // ID of class
            mID = "983CA22D-4CED-4e02-A536-9EC04F18ED0F";
            // Default to empty string
            mMSInfoPath = "";
            mSystemPath = "";
            mDestinationPath = "";
            mName = "Generic System Information";
        }

        /// <summary>
        /// Process method
        /// </summary>
        /// <param name="destinationPath">Destination path</param>
        public void Process(string destinationPath)
        {
            // Folder of the system information
            string systemInfolder = "System_Information";
            // Folder of the system event log
            string systemEventLogFolder = "System_Event_Log";
            // Folder creation sits outside the try, so an invalid or inaccessible destination
            // throws to the caller here.
            destinationPath = Path.Combine(destinationPath, "Main");
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            try
            {
                if (Directory.Exists(destinationPath))
                {
                    // Get full path of destination
                    mDestinationPath = Path.Combine(destinationPath, systemInfolder);
                    // Check that destination doesn't already exist
                    if (Directory.Exists(mDestinationPath))
                    {
                        // Delete the destination 
                        Directory.Delete(mDestinationPath, true);
                        // Recreate the destination
                        Directory.CreateDirectory(mDestinationPath);
                        // Add the system event log folder
                        mSystemPath = Path.Combine(mDestinationPath, systemEventLogFolder);
                        // The System_Event_Log subfolder is created only when an earlier
                        // System_Information folder was replaced, not on a first run.
                        Directory.CreateDirectory(mSystemPath);
                    }
                    else
                    {
                        // Create the destination path
                        Directory.CreateDirectory(mDestinationPath);
                    }
                    // See if the msinfo32.exe is available
                    mStatus = GetMSInfo32Path();
                    // Status only tracks finding msinfo32 and writing its report; the registry,
                    // CSV and product steps below run anyway and do not change it.
                    if (mStatus)
                    {
                        // Create the MS info file which contains the system information
                        mStatus = CreateSysInfoFile();
                    }
                    // Create the registry information file
                    CreateRegistryInformation(Path.Combine(destinationPath, "RegistryInformation"));
                    // Create the system string information
                    CreateGeneralCSV(destinationPath, "Generic_Information.csv");
                    // Create product CSV
                    CreateProductCSV(destinationPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the Renlerix registry information to the folder
        /// </summary>
        /// <param name="regDestinationPath">String of the destination path</param>
        /// <returns>True - files created; False - files not created</returns>
        private bool CreateRegistryInformation(string regDestinationPath)
        {
            // Export to registry file
            string arguments = "/e ";
            // Renlerix registry location
            RegistryKey Rkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Renlerix");
            // With no Software\Renlerix key under the current user there is nothing to export, and
            // no folder is created.
            if (Rkey == null)
            {
                // Not found, exit
                return false;
            }
            try
            {
                // Create directory if not exist
                if (!Directory.Exists(regDestinationPath))
                {
                    Directory.CreateDirectory(regDestinationPath);
                }
                // Create new process
                Process processRegEdit = new Process();
                processRegEdit.EnableRaisingEvents = false;
                processRegEdit.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Retrieve path of executible according to windows directory
                processRegEdit.StartInfo.FileName = Path.Combine(System.Environment.GetEnvironmentVariable("windir"), "regedit.exe");
                // Rkey.ToString() gives the full key name starting with HKEY_CURRENT_USER, which
                // regedit /e needs; the output path is quoted, so a destination with spaces
                // reaches regedit as one argument.
                processRegEdit.StartInfo.Arguments = arguments + "\"" + Path.Combine(regDestinationPath, "RenlerixRegistry.reg") + "\" " + Rkey.ToString();
                // Start process
                processRegEdit.Start();
                // Wait until completed
                processRegEdit.WaitForExit();
                // Close process
                processRegEdit.Close();
                // True means regedit was started and finished; its exit code and whether the .reg
                // file exists are not checked.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Rkey.Close();
            }
        }

        /// <summary>
        /// Create the product version and date of all product software components
        /// </summary>
        private void CreateProductCSV(string destinationPath)
        {
            // Directory of the Renlerix products
            destinationPath = Path.Combine(destinationPath, "Renlerix_Program_Information");
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Only fixed drives are searched, and only a top-level Program Files folder that
                // holds a Renlerix folder; each product subfolder gets its own CSV.
                if (drive.DriveType == DriveType.Fixed)
                {
                    foreach (string programFiles in Directory.GetDirectories(drive.Name))
                    {
                        // The directory names are compared by exact, case-sensitive string match,
                        // so a differently cased Program Files or Renlerix folder is skipped.
                        if (programFiles == drive.Name + "Program Files")
                        {
                            foreach (string renlerix in Directory.GetDirectories(programFiles))
                            {
                                if (renlerix == programFiles + "\\Renlerix")
                                {
                                    foreach (string lyrics in Directory.GetDirectories(renlerix))
                                    {
                                        // lyrics is already a full path, so Path.Combine returns
                                        // it unchanged and the first argument has no effect.
                                        WriteProductCSV(Path.Combine((programFiles + "\\Renlerix"), lyrics), Path.GetFileName(lyrics), destinationPath);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Do the work to copy the folder contents to the csv file
        /// </summary>
        /// <param name="folderLocation">Location of the folder</param>
        /// <param name="folderName">Name of the folder</param>
        private void WriteProductCSV(string folderLocation, string folderName, string destinationPath)
        {
            // An existing CSV of the same name is overwritten; products with the same folder name
            // on two drives share one file and the last drive wins.
            StreamWriter sw = File.CreateText(Path.Combine(destinationPath, folderName + ".csv"));
            sw.WriteLine(GetProductInfo(folderLocation));
            sw.Close();
        }

        /// <summary>
        /// Get the path of MSInfo32.exe
        /// </summary>
        /// <returns>True - Found; False - not found</returns>
        protected bool GetMSInfo32Path()
        {
            // Default to empty string
            mMSInfoPath = String.Empty;
            object registryValue = null;
            // Open the registry
            RegistryKey registryKey = Registry.LocalMachine;
            FileInfo fileInfo;
            if (registryKey != null)
            {
                // The older MSInfo Path value holds the full exe path, while the Shared Tools
                // Location fallback holds only a folder, so the exe name is appended only there.
                registryKey = registryKey.OpenSubKey(@"Software\Microsoft\Shared Tools\MSInfo");
                if (registryKey != null)
                {
                    registryValue = registryKey.GetValue("Path");
                }
                // New path?
                if (registryValue == null)
                {
                    // Not found
                    registryKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Shared Tools Location");
                    if (registryKey != null)
                    {
                        registryValue = registryKey.GetValue("MSInfo");
                        if (registryValue != null)
                        {
                            mMSInfoPath = Path.Combine(registryValue.ToString(), "MSInfo32.exe");
                        }
                    }
                }
                else
                {
                    mMSInfoPath = registryValue.ToString();
                }

                // With neither registry value found, mMSInfoPath is empty and FileInfo throws
                // ArgumentException; a path that does not exist throws a plain Exception. Both
                // return false, so Process goes on with the steps after the report.
                try
                {
                    // Check if file exist at the path
                    fileInfo = new FileInfo(mMSInfoPath);
                    if (!fileInfo.Exists)
                    {
                        throw new Exception("Error occurred while retrieving the path.");
                    }

                    return fileInfo.Exists;
                }
                catch (Exception)
                {
                    mMSInfoPath = String.Empty;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to create a system information file
        /// </summary>
        /// <returns>True - created; False - error occurred</returns>
        protected bool CreateSysInfoFile()
        {
            string arguments = "/report ";
            try
            {
                // Create new process
                Process processMSInfo = new Process();
                processMSInfo.EnableRaisingEvents = false;
                // Retrieve path of executable
                processMSInfo.StartInfo.FileName = mMSInfoPath;
                // The report path is quoted, so a destination containing spaces reaches msinfo32 as
                // one argument.
                processMSInfo.StartInfo.Arguments = arguments + "\"" + Path.Combine(mDestinationPath, CreatedFile) + "\"";
                // Start process
                processMSInfo.Start();
                // Wait until completed
                processMSInfo.WaitForExit();
                // Close process
                processMSInfo.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Create CSV file
        /// </summary>
        private void CreateGeneralCSV(string destinationPath, string csvFilePath)
        {

            // Support folder for csv
            CreateStandardLogFolder(destinationPath);
            // Create folder to hold destination path
            destinationPath = Path.Combine(destinationPath, "Main");
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            using (StreamWriter sw = File.CreateText(Path.Combine(destinationPath, csvFilePath)))
            {
                // get contents of:
                // Select Windows Drivers
                sw.WriteLine(GetSelectDrivers());
                sw.WriteLine(GetDongleInfo());
            }
        }

        /// <summary>
        /// Retrieve the product software versions and file information using .exe, .dll, .ocx
        /// </summary>
        private string GetProductInfo(string folderLocation)
        {
            StringBuilder sbFileNameVersion = new StringBuilder();
            // The folder path is added before the existence check, but a missing folder returns an
            // empty string and drops that header.
            sbFileNameVersion.AppendLine("\n\n" + folderLocation);
            if (!Directory.Exists(folderLocation))
            {
                return "";
            }

            // Product types
            sbFileNameVersion.AppendLine("\nAll .EXE\\.DLL\\.OCX\\.ICF\\.XML Files");
            // The extensions are searched one after another, so files are grouped by type in this
            // order and not sorted by path.
            List<string> slist = new List<string>(Directory.GetFiles(folderLocation, "*.EXE", SearchOption.AllDirectories));
            slist.AddRange(Directory.GetFiles(folderLocation, "*.DLL", SearchOption.AllDirectories));
            slist.AddRange(Directory.GetFiles(folderLocation, "*.OCX", SearchOption.AllDirectories));
            slist.AddRange(Directory.GetFiles(folderLocation, "*.ICF", SearchOption.AllDirectories));
            slist.AddRange(Directory.GetFiles(folderLocation, "*.XML", SearchOption.AllDirectories));
            string fileVersion = "";
            string comments = "";
            FileInfo fi = null;
            foreach (string file in slist)
            {
                fileVersion = String.Empty;
                comments = String.Empty;
                fi = null;
                fi = new FileInfo(file);
                // Commas in the version become dots so the value stays in one CSV column; the full
                // path and Comments are not escaped.
                fileVersion = FileVersionInfo.GetVersionInfo(file).FileVersion;
                comments = FileVersionInfo.GetVersionInfo(file).Comments;
                sbFileNameVersion.Append(file + "," + Path.GetExtension(file) + ",");
                sbFileNameVersion.Append(fi.CreationTime + ",");
                sbFileNameVersion.Append(fi.Length + " bytes,");
                // Some version information is blank and must not contain the ','
                if (fileVersion != null)
                {
                    sbFileNameVersion.Append(fileVersion.Replace(',', '.'));
                    if (comments != null)
                    {
                        sbFileNameVersion.AppendLine("," + comments);
                    }
                    else
                    {
                        sbFileNameVersion.AppendLine();
                    }
                }
                else
                {
                    sbFileNameVersion.AppendLine();
                }
            } // end for
            slist.Clear();
            return sbFileNameVersion.ToString();
        } // end GetProducInfo()


        private string GetDongleInfo()
        {
            StreamReader sr;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("\nRenlerix Dongle Enabled Features\n");
            string fullpath = Path.GetDirectoryName(Application.ExecutablePath);
            Process processDongleTest = new Process();
            processDongleTest.EnableRaisingEvents = false;
            processDongleTest.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // UltraProTest.exe is run from the UltraRelease folder under this program's folder and
            // should write lyricOptionsChecked.txt next to the executable; if it fails to start,
            // Start throws and the whole general CSV is skipped.
            processDongleTest.StartInfo.FileName = fullpath + "\\UltraRelease\\UltraProTest.exe";
            // Start process
            processDongleTest.Start();
            // Wait until completed
            processDongleTest.WaitForExit();
            // Close process
            processDongleTest.Close();
            // The file created after the test run.
            string textfile = fullpath + "\\lyricOptionsChecked.txt";
            // Without the result file the dongle section, heading included, is left out entirely.
            if (!File.Exists(textfile))
            {
                return "";
            }

            sr = File.OpenText(textfile);
            if (sr == null)
            {
                return "";
            }

            while (!sr.EndOfStream)
            {
                sb.AppendLine(sr.ReadLine());
            }
            sr.Close();

            return sb.ToString();
        } // end GetDongleInfo

        public string GetSelectDrivers()
        {
            StringBuilder sb = new StringBuilder();
            StreamReader sr = null;
            string sysdir = System.Environment.SystemDirectory;
            // need driver extensions from file
            sb.AppendLine("\nSelect Windows Drivers");
            List<string> drivers = new List<string>();
            string full = Path.GetDirectoryName(Application.ExecutablePath) + "\\SelectDrivers.txt";
            if (!File.Exists(full))
            {
                return "";
            }
            sr = File.OpenText(full);
            if (sr == null)
            {
                return "";
            }
            while (!sr.EndOfStream)
            {
                drivers.Add(sr.ReadLine());
            }
            sr.Close();

            // The whole system directory is scanned recursively, leaving out the subfolders that
            // cannot be read.
            List<string> allfiles = new List<string>();
            AddReadableFiles(sysdir, allfiles);
            string ofile = "";
            string dfile = "";
            string version = "";
            string output = "";
            FileInfo fi = null;
            foreach (string file in allfiles)
            {
                ofile = file.ToLower();
                foreach (string s in drivers)
                {
                    dfile = s.ToLower();
                    // Every entry is a case-insensitive substring match on the full path, so a
                    // short line in SelectDrivers.txt matches many files, and a file matching two
                    // entries is listed twice. A blank line matches nothing.
                    if (dfile.Length > 0 && ofile.Contains(dfile))
                    {
                        fi = new FileInfo(file);
                        version = FileVersionInfo.GetVersionInfo(file).FileVersion;
                        output = file + "," + Path.GetExtension(file) + "," + fi.CreationTime + "," + fi.Length + " bytes,";
                        // Some files lack version information and must not contain the ','
                        if (version != null)
                        {
                            sb.AppendLine(output + version.Replace(',', '.'));
                        }
                        else
                        {
                            sb.AppendLine(output);
                        }
                    }
                }
            }
            return sb.ToString();
        } // end GetSelectDrivers

        /// <summary>
        /// Adds the files of the folder and of its subfolders to the list, leaving out the folders
        /// that cannot be read
        /// </summary>
        private void AddReadableFiles(string folder, List<string> files)
        {
            try
            {
                files.AddRange(Directory.GetFiles(folder));
                foreach (string subfolder in Directory.GetDirectories(folder))
                {
                    AddReadableFiles(subfolder, files);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Example row for a second monitor that is not primary:
        /// "2,False,{X=1920,Y=0,Width=1920,Height=1080}"; the Bounds text holds commas, so it
        /// spreads over several CSV columns.
        /// </summary>
        public string GetSysInfo()
        {
            StringBuilder sb = new StringBuilder();
            var screens = Screen.AllScreens;

            sb.AppendLine("\nDetected Screens ," + screens.Length);
            sb.AppendLine("Monitor #, Primary Monitor, Bounds");
            // show the device name and virtual screen coordinates of each display monitor
            for (int i = 0; i < screens.Length; i++)
            {
                sb.AppendLine((i + 1) + "," + (screens[i].Primary).ToString() + "," + screens[i].Bounds);
            }
            return sb.ToString();
        } // end GetSysInfo
        /// <summary>
        /// Create a stdlogs for lyric and library support
        /// </summary>
        /// <param name="destinationPath"></param>
        private void CreateStandardLogFolder(string destinationPath)
        {
            string temp = System.Environment.GetEnvironmentVariable("TEMP");
            string support = Path.Combine(destinationPath, "Std_Logs");
            // Use the temporary and check
            DirectoryInfo di = new DirectoryInfo(temp + "\\stdlog");
            if (di.Exists)
            {
                FileInfo[] files = di.GetFiles("*.txt");
                Directory.CreateDirectory(support);
                foreach (FileInfo afile in files)
                {
                    afile.CopyTo(Path.Combine(support, afile.Name), true);
                }
            }
        }

        #region Properties Section

        /// <summary>
        /// ID for this module
        /// </summary>
        public string ID
        {
            get
            {
                return mID;
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        public bool Status
        {
            get
            {
                return mStatus;
            }
        }

        /// <summary>
        /// Logger
        /// </summary>
        public ILogger Logger
        {
            get
            {
                return mLogger;
            }
            set
            {
                mLogger = value;
            }
        }

        /// <summary>
        /// The name of this process
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        #endregion Properties Section

        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="node"></param>
        public void SetXML(XmlNode node)
        {
        }
    }
}
