using System;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;
using System.Diagnostics;
using System.Xml;
using System.Text;
using System.IO;
using Renlerix.Utility;
using System.Windows.Forms;

namespace Renlerix.Diagnostics.DiagnosticProcesses
{
    /// <summary>
    /// BackupLogFiles
    /// Retrieve system and application log files.
    /// </summary>
    public class BackupEventLog : IDiagnosticProcessor
    {
        /// <summary>
        /// Folder that will holder the Event Log Information
        /// </summary>
        protected const string Folder = "Event_Logs"; 
        /// <summary>
        /// Sub Folder that will hold the System Event Log Creation
        /// </summary>
        protected const string SystemFolder = "System_Event_Log";
        /// <summary>
        /// Contains the System Event Log File Name
        /// </summary>
        protected const string SystemFile = "SysEventLog.txt";
        /// <summary>
        /// Sub Folder that will hold the Applciation Event Log Creation
        /// </summary>
        protected const string ApplicationFolder = "Application_Event_Log";
        /// <summary>
        /// Contains the Application Event Log File Name
        /// </summary>
        protected const string ApplicationFile = "AppEventLog.txt";
        /// <summary>
        /// Status of the build
        /// </summary>
        protected bool mStatus;
        /// <summary>
        /// ID of the class
        /// </summary>
        protected string mID;
        /// <summary>
        /// Destination Path
        /// </summary>
        protected string mDestinationPath;
        /// <summary>
        /// System Path
        /// </summary>
        protected string mSystemPath;
        /// <summary>
        /// Application Path
        /// </summary>
        protected string mApplicationPath;
        /// <summary>
        /// Name of processor
        /// </summary>
        protected string mName;
        /// <summary>
        /// Holds the System Event Log 
        /// </summary>
        protected EventLog mSysEventLog;
        /// <summary>
        /// Holds the Application Event Log
        /// </summary>
        protected EventLog mAppEventLog;
        /// <summary>
        /// Logger
        /// </summary>
        protected ILogger mLogger = new EmptyLogger();
        /// <summary>
        /// Constructor
        /// </summary>
        public BackupEventLog()
        {
            // Default is false
            mStatus = false;
            // ID of class
            mID = "AF255B4F-08F2-438f-9C3C-123E59A8F35A";
            // Default to empty string
            mSystemPath = String.Empty;
            mApplicationPath = String.Empty;
            // Name of this processor
            mName = "Application and System Logs"; 
        }

        /// <summary>
        /// Method to create System Event File
        /// </summary>
        /// <returns>True - created file; False - Error when creating file</returns>
        protected bool CreateSysEventFile()
        {
            // Both log readers are closed on success and on failure, so this method and
            // CreateAppEventFile can each run only once per call to Process, which opens fresh
            // logs every time.
            int count;
            string path;
            FileStream fs = null;
            EventLogEntryCollection entries;
            // Reading Entries and Count is inside the try, so a failure to read the System log
            // closes the log and returns false.
            try
            {
                entries = mSysEventLog.Entries;
                count = entries.Count;
                // Create file destination path to the file we are copying
                // Global variable we want to access
                path = Path.Combine(mSystemPath, SystemFile);
                // Open file stream to create the file
                fs = new FileStream(path, FileMode.Create);
                // Add in the format headings
                AddText(fs, "Type\tDate\tTime\tSource\tCategory\tEvent\tUser\tComputer\tMessage\r\n");
                // Iterate through all the event logs
                // Will write last listed event logs first
                for (int i = count - 1; i >= 0; i--)
                {
                    // Indexes run from Count - 1 down to 0, so the newest entries come first in
                    // the file; with an empty log only the heading row is written.
                    EventLogEntry entry = entries[i];
                    // Add all the different types of messages to the file
                    AddText(fs, entry.EntryType.ToString()); // type
                    // Fields are separated by tabs without escaping, so a message that holds tabs
                    // or line breaks spreads across extra columns or rows in the output.
                    AddText(fs, "\t");
                    AddText(fs, entry.TimeGenerated.ToLongDateString()); // date
                    AddText(fs, "\t");
                    AddText(fs, entry.TimeGenerated.ToLongTimeString()); // time
                    AddText(fs, "\t");
                    AddText(fs, entry.Source); // source
                    AddText(fs, "\t");
                    AddText(fs, entry.Category); // category
                    AddText(fs, "\t");
                    AddText(fs, entry.EventID.ToString()); // event
                    AddText(fs, "\t");
                    AddText(fs, entry.UserName); // user
                    AddText(fs, "\t");
                    AddText(fs, entry.MachineName); // machine
                    AddText(fs, "\t");
                    AddText(fs, entry.Message); // message
                    AddText(fs, "\r\n");
                }
                // Close the file and event log
                fs.Close();
                mSysEventLog.Close();
                return true;
            }
            catch(Exception e)
            {
                // Log the exception
                mLogger.LogException(e);
                // Close the file and event log
                if (fs != null)
                {
                    // fs stays null when the FileStream constructor throws, for example when the
                    // folder is missing, so only a stream that was actually opened is closed here.
                    fs.Close();
                }
                mSysEventLog.Close();
                return false;
            }
        }

        /// <summary>
        /// Method to create Applciation Event File
        /// </summary>
        /// <returns>True - file created; False - error in creating file</returns>
        protected bool CreateAppEventFile()
        {
            // Same layout and ordering as CreateSysEventFile but for the Application log; the two
            // methods must be kept in step if the columns change.
            int count;
            string path;
            FileStream fs = null;
            EventLogEntryCollection entries;
            // As in the system version, an exception while reading Entries closes the log and
            // returns false.
            try
            {
                entries = mAppEventLog.Entries;
                count = entries.Count;
                // Create file destination path to the file we are copying
                // Global variable we want to access
                path = Path.Combine(mApplicationPath, ApplicationFile);
                // Open file stream
                fs = new FileStream(path, FileMode.Create);
                // Add in the different headings
                AddText(fs, "Type\tDate\tTime\tSource\tCategory\tEvent\tUser\tComputer\tMessage\r\n");
                // Iterate through all the event logs
                // Write last event log listed first
                for (int i = count - 1; i >= 0; i--)
                {
                    // Newest entries are written first, matching the system log file.
                    EventLogEntry entry = entries[i];
                    // Add all the different types of messages to the file
                    AddText(fs, entry.EntryType.ToString()); // type
                    AddText(fs, "\t");
                    AddText(fs, entry.TimeGenerated.ToLongDateString()); // date
                    AddText(fs, "\t");
                    AddText(fs, entry.TimeGenerated.ToLongTimeString()); // time
                    AddText(fs, "\t");
                    AddText(fs, entry.Source); // source
                    AddText(fs, "\t");
                    AddText(fs, entry.Category); // category
                    AddText(fs, "\t");
                    AddText(fs, entry.EventID.ToString()); // event
                    AddText(fs, "\t");
                    AddText(fs, entry.UserName); // user
                    AddText(fs, "\t");
                    AddText(fs, entry.MachineName); // machine
                    AddText(fs, "\t");
                    AddText(fs, entry.Message); // message
                    AddText(fs, "\r\n");
                }
                // Close file
                fs.Close();
                // Close event log
                mAppEventLog.Close();
                return true;
            }
            catch (Exception e)
            {
                // Log the exception
                mLogger.LogException(e);
                // Close the file
                if (fs != null)
                {
                    fs.Close();
                }
                // Close the event log
                mAppEventLog.Close();
                return false;
            }
        }

        /// <summary>
        /// Add text to the file stream
        /// </summary>
        /// <param name="fs">File stream</param>
        /// <param name="value">Value of content to place into file</param>
        protected static void AddText(FileStream fs, string value)
        {
            // Every call builds a new UTF8Encoding and writes its bytes straight to the stream,
            // and no byte order mark is emitted because only GetBytes is used.
            byte[] info;
            // A null field such as a missing UserName or Category is written as N/A so the column
            // count per row stays the same.
            if (value != null)
            {
                // Change content into bytes for file stream
                info = new UTF8Encoding(true).GetBytes(value);
                // Write to file stream
                fs.Write(info, 0, info.Length);
                return;
            }
            // Default to N/A
            info = new UTF8Encoding(true).GetBytes("N/A");
            fs.Write(info, 0, info.Length);
        }

        /// <summary>
        /// ID of Class
        /// </summary>
        public string ID
        {
            get { return mID; }
        }

        /// <summary>
        /// Status of the build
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
        /// Name of this process backend class
        /// Used when reporting to UI hte processes list with names
        /// that are generic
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

        /// <summary>
        /// Process method
        /// </summary>
        /// <param name="destinationPath">Destination Path</param>
        public void Process(string destinationPath)
        {
            // Set to empty string
            string error = String.Empty;
            // A run that fails early does not keep the status of an earlier run.
            mStatus = false;
            // Every failure below, including the status exceptions thrown at the end, is only
            // logged; callers learn the result through Status alone.
            try
            {
                // Initialize
                mSysEventLog = new EventLog("System", ".");
                mAppEventLog = new EventLog("Application", ".");
                // All output goes under a Main subfolder of the given destination, shared with the
                // other processor in this program.
                destinationPath = Path.Combine(destinationPath, "Main");
                // Create directory if not exist
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }
                // Check that the destination exist
                if (Directory.Exists(destinationPath))
                {
                    // Construct the destination path
                    mDestinationPath = Path.Combine(destinationPath, Folder); 
                    // An existing Event_Logs folder is deleted with its contents first, so each
                    // run replaces the previous output rather than adding to it.
                    if (Directory.Exists(mDestinationPath))
                    {
                        // Delete the destination and readd it
                        Directory.Delete(mDestinationPath, true);
                        Directory.CreateDirectory(mDestinationPath);
                        // Add system folder
                        mSystemPath = Path.Combine(mDestinationPath, SystemFolder);
                        Directory.CreateDirectory(mSystemPath);
                        // Add application folder
                        mApplicationPath = Path.Combine(mDestinationPath, ApplicationFolder);
                        Directory.CreateDirectory(mApplicationPath);
                    }
                    else
                    {
                        // Create destination, if it didn't exist
                        Directory.CreateDirectory(mDestinationPath);
                        // Add system folder
                        mSystemPath = Path.Combine(mDestinationPath, SystemFolder);
                        Directory.CreateDirectory(mSystemPath);
                        // Add application folder
                        mApplicationPath = Path.Combine(mDestinationPath, ApplicationFolder);
                        Directory.CreateDirectory(mApplicationPath);
                    }
                    // Create the event files
                    // Copy the system event log
                    if (CreateSysEventFile())
                    {
                        // True - created the files
                        mStatus = true;
                    }
                    else
                    {
                        // False - didn't create the files
                        mStatus = false;
                        // Status is false after the system file fails; the application branch
                        // below keeps it false whatever that step returns.
                        error = "Error occurred with creating System Event File.";
                    }
                    // Copy the application event log
                    if (CreateAppEventFile())
                    {
                        // True - created the files
                        // If both failed, then this will override
                        if (mStatus)
                        {
                            // Status stays true only when both files were written; a system
                            // failure followed by application success leaves it false.
                            mStatus = true;
                        }
                    }
                    else
                    {
                        // Status here still reflects the system file only, which picks the error
                        // text that names which files failed.
                        if (mStatus == true)
                        {
                            // System event log passed but not the application event log
                            // False - didn't create the files
                            mStatus = false;
                            error = "Error occurred with creating Application Event File.";
                        }
                        else
                        {
                            // Both event logs failed
                            error = "Error occurred with creating both files.";
                        }
                    }
                }
                else
                {
                    // Set status to false
                    mStatus = false;
                    // Didn't find the path
                    error = "Error occurred with the destination.";
                }
                // The exception is thrown only to be caught and logged just below, so a failure
                // shows up once in the logger with the chosen message.
                if (mStatus == false)
                {
                    throw new Exception(error);
                }
            }
            catch (Exception e)
            {
                // log the exception
                mLogger.LogException(e);
            }
        }
        /// <summary>
        /// Placeholder - not used
        /// </summary>
        /// <param name="node"></param>
        public void SetXML(XmlNode node)
        {
        }
    }
}
