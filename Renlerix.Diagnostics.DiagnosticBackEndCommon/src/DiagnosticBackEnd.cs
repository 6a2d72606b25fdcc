/*
 * Runs diagnostic processors on request and packages their output for clients reached through .NET
 * Remoting. CreateInstance builds the one shared instance from a BackEndFactory and indexes its
 * processors by ID. StartProcess reads an XML list of process elements and starts each known
 * processor asynchronously into a new timestamp-named folder, while CallbackMethod counts them
 * down and updates the shared status until the run completes. GetBackupFiles then zips that folder
 * and returns a SocketClientManager to deliver it, and SendFileComplete deletes the zip and resets
 * the status. The static mUsingResource flag, taken and released with Interlocked, lets only one
 * run hold the back end at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Renlerix.Diagnostics.BasicDiagnostic;
using System.Xml;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using Renlerix.Utility;
using System.Xml.Serialization;
using System.Runtime.Remoting;

namespace Renlerix.Diagnostics.DiagnosticBackEndCommon
{
    /// <summary>
    /// Matches the signature of IDiagnosticProcessor.Process, so a processor's method can be
    /// started with BeginInvoke and finished with EndInvoke.
    /// </summary>
    internal delegate void ProcessDel(String path);
    public class DiagnosticBackEnd : MarshalByRefObject, IDiagnosticBackEnd
    {

        protected const string ProcessTagName = "process";
        protected const string Folder = "Renlerix";
        protected string mDestinationPath;
        /// <summary>
        /// Write-only. A path that does not exist is ignored, and the previous destination is kept,
        /// which is the system drive root by default.
        /// </summary>
        public string DestinationPath
        {
            set 
            { 
                if (Directory.Exists(value))
                {
                    mDestinationPath = value;
                }
            }
        }
        protected string mFolderName;
        protected string mUserControlDllLocation;
        protected Hashtable mProcessHash;
        protected BackEndFactory mBackEndFactory; 
        protected DiagnosticStatus mProcessesStatus;
        protected DiagnosticCurrentProcess mCurrentProcess;
        /// <summary>
        /// Set to the processor count at construction and at each StartProcess, then decremented by
        /// every completed callback. It also indexes ProcessList to choose the name reported as the
        /// current process.
        /// </summary>
        protected int mProcessCount;
        /// <summary>
        /// Number of process elements in the last request, held as a float so the percentage in
        /// CallbackMethod is not integer division.
        /// </summary>
        protected float mProcessCountMax;
        protected ArrayList mProcessesRunning;
        protected ArrayList mUserControlSenderManagerList;
        protected ArrayList mBackupFileSenderManagerList;
        protected ILogger mLogger = new EmptyLogger();
        public ILogger Logger
        {
            get { return mLogger; }
            set { mLogger = value; }
        }
        protected static DiagnosticBackEnd mInstance;
        /// <summary>
        /// Throws until CreateInstance has run.
        /// </summary>
        public static DiagnosticBackEnd Instance
        {
            get
            {
                if (mInstance == null)
                {
                    throw new Exception("DiagnosticBackEnd Instance not created.");
                }
                return mInstance;
            }
        }
        /// <summary>
        /// 0 means free and 1 means a run holds the back end; being static, the flag is shared
        /// across the class rather than kept per instance.
        /// </summary>
        protected static int mUsingResource;

        /// <summary>
        /// The factory has already created its processors when this runs, so ProcessList is filled.
        /// mProcessCount is still zero when the name is read, so the first processor in the list
        /// becomes the current process before the count is set.
        /// </summary>
        protected DiagnosticBackEnd(BackEndFactory dataFactory)
        {
            InitializeBackEnd();
            mBackEndFactory = dataFactory;
            mBackEndFactory.Logger = mLogger;
            mUserControlDllLocation = Path.Combine(mBackEndFactory.RootDllDirectory, "FrontEndUserControls");
            if (mBackEndFactory.ProcessList.Count > 0)
            {
                mCurrentProcess.CurrentProcess = ((IDiagnosticProcessor)mBackEndFactory.ProcessList[mProcessCount]).Name;
            }
            mProcessCount = mBackEndFactory.ProcessList.Count;
            mUserControlSenderManagerList = new ArrayList();
            mBackupFileSenderManagerList = new ArrayList();
        }
        /// <summary>
        /// Order matters: processors are created before the constructor reads ProcessList, and the
        /// ID hash is filled afterwards. A second call throws rather than replacing the instance
        /// that the server marshals.
        /// </summary>
        public static DiagnosticBackEnd CreateInstance(BackEndFactory dataFactory)
        {
            if (mInstance != null)
            {
                throw new Exception("DiagnosticBackEnd Instance already created.");
            }
            dataFactory.CreateDiagnosticProcesses();
            mInstance = new DiagnosticBackEnd(dataFactory);
            mInstance.FillProcessHash();
            return mInstance;
        }
        /// <summary>
        /// An existing folder is deleted with its contents and recreated, so each run starts with
        /// an empty folder; any failure is swallowed and not logged.
        /// </summary>
        public static void CreateDirectory(string destinationPath)
        {
            try
            {

                if (Directory.Exists(destinationPath))
                {
                    Directory.Delete(destinationPath,true);
                    Directory.CreateDirectory(destinationPath);
                }
                else
                {
                    Directory.CreateDirectory(destinationPath);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies the file into the folder. A name already taken there gets a number, so files of
        /// the same name from several folders are all kept.
        /// </summary>
        public static void CopyToFolder(FileInfo file, string folder)
        {
            string target = Path.Combine(folder, file.Name);
            // With report.txt already present, the loop tries report_2.txt, then report_3.txt, and
            // so on until it finds a free name.
            for (int copy = 2; File.Exists(target); copy++)
            {
                target = Path.Combine(folder, Path.GetFileNameWithoutExtension(file.Name) + "_" + copy + file.Extension);
            }
            file.CopyTo(target);
        }
        /// <summary>
        /// Hashtable.Add throws on a duplicate or null ID, so two processors sharing an ID make
        /// creation fail.
        /// </summary>
        public void FillProcessHash()
        {
            foreach (IDiagnosticProcessor processor in mBackEndFactory.ProcessList)
            {
                mProcessHash.Add(processor.ID, processor);
            }
        }
        protected void InitializeBackEnd()
        {
            mProcessHash = new Hashtable();
            // Expanding %SystemDrive% gives a value such as C:, so output goes to C:\ until
            // DestinationPath is set.
            mDestinationPath = Environment.ExpandEnvironmentVariables("%SystemDrive%") + "\\";
            mProcessesStatus = new DiagnosticStatus();
            mCurrentProcess = new DiagnosticCurrentProcess();
            mUsingResource = 0;
        }
        /// <summary>
        /// Runs once for each processor started by StartProcess. AsyncState holds the processor's
        /// own delegate, so the callback can remove it from the running list and end it. EndInvoke
        /// rethrows anything Process threw; that exception is logged, so the count still goes down.
        /// Locking this serialises callbacks with each other and with the launch loop in
        /// StartProcess.
        /// </summary>
        protected void CallbackMethod(IAsyncResult r)
        {
            ProcessDel del;
            lock (this)
            {
                try
                {
                    del = (ProcessDel)r.AsyncState;
                    mProcessesRunning.Remove(del);
                    del.EndInvoke(r);
                    
                }
                catch (Exception ex)
                {
                    mLogger.LogException(ex);
                }
                mProcessCount--;
                if (mProcessCount > 0 && mProcessCount < mBackEndFactory.ProcessList.Count)
                {
                    mCurrentProcess.CurrentProcess = ((IDiagnosticProcessor)mBackEndFactory.ProcessList[mProcessCount]).Name;
                }
                // Percentage is finished over requested: with 4 requested and 1 still running, (4
                // - 1) / 4 * 100 gives 75.
                mProcessesStatus.PercentageComplete = (int)(((mProcessCountMax - mProcessesRunning.Count) / mProcessCountMax) * 100);
                // The last callback to finish releases the run flag and marks the status complete.
                if (mProcessesRunning.Count < 1)
                {
                    Interlocked.Exchange(ref mUsingResource, 0);
                    mProcessesStatus.Completed();
                }
            }
        }
        /// <summary>
        /// Zips the folder of the last run into a sibling .zip and deletes the folder. The folder
        /// name comes from mFolderName, which StartProcess sets. Errors are logged, then rethrown
        /// to the caller.
        /// </summary>
        protected string CompressBackupFiles()
        {
            try
            {
                string file = Path.Combine(mDestinationPath, mFolderName) + ".zip";
                ZipProcesses.Compress(Path.Combine(mDestinationPath, mFolderName), file);
                Directory.Delete(Path.Combine(mDestinationPath, mFolderName), true);
                return file;
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
                throw e;
            }
        }
        /// <summary>
        /// Handler for a SocketClientManager's send-complete event. It resets the status so a new
        /// run can start, then deletes the file that was sent; if that file is already gone, it
        /// logs instead of throwing.
        /// </summary>
        protected void SendFileComplete(string filename)
        {
            try
            {
                mProcessesStatus.Reset();
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                else
                {
                    throw new Exception("Transferred file does not exist");
                }
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }
        }

        #region Remoting methods
        /// <summary>
        /// For remoting infinite Lease
        /// </summary>
        public override object InitializeLifetimeService()
        {
 	        return null;
        }
        /// <summary>
        /// True only when FrontEndUserControls and BackEndProcesses under the root both exist and
        /// each holds at least one DLL. Each missing item is raised as an exception so that its
        /// reason gets logged before false is returned.
        /// </summary>
        public bool IsValid
        {
            get {
                string[] strFiles = new string[0];
                try
                {
                    if (Directory.Exists(mUserControlDllLocation))
                    {
                        strFiles = Directory.GetFiles(mUserControlDllLocation, "*.dll");
                        if (strFiles.Length > 0)
                        {
                            #region Check BackEnd Dlls
                            string backendDll = Path.Combine(mBackEndFactory.RootDllDirectory, "BackEndProcesses");
                            if (Directory.Exists(backendDll))
                            {
                                strFiles = Directory.GetFiles(backendDll, "*.dll");
                                if (strFiles.Length <= 0)
                                {
                                    throw new Exception("Missing Process Dll Files");
                                }
                            }
                            else
                            {
                                throw new Exception("Missing Process Dll Folder");
                            }
                            return true;
                            #endregion
                        }
                        else
                        {
                            throw new Exception("Missing User Control Dll Files");
                        }
                    }
                    else
                    {
                        throw new Exception("Missing User Control Dll Folder");
                    }
                }
                catch (Exception e)
                {
                    mLogger.LogException(e);
                    return false;
                }
            }
        }
        /// <summary>
        /// Zips the user control folder to a sibling .zip on every call and returns a manager set
        /// to serve that file. The send-complete handler deletes the zip after transfer, and each
        /// manager is kept in a list owned by the back end.
        /// </summary>
        public SocketClientManager GetUserControlZipFile()
        {
            string dllLocation = mUserControlDllLocation + ".zip";
            try
            {
                ZipProcesses.Compress(mUserControlDllLocation, dllLocation);
                SocketClientManager userControlSenderManager = new SocketClientManager();
                userControlSenderManager.SendFileCompleteEvent += new SendFileComplete(SendFileComplete);
                userControlSenderManager.FileToGet = dllLocation;
                mUserControlSenderManagerList.Add(userControlSenderManager);
                return userControlSenderManager;
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
                throw e;
            }
        }
        /// <summary>
        /// Needs a prior run, since it zips the folder that run wrote to. The status moves to
        /// transfer until SendFileComplete resets it.
        /// </summary>
        public SocketClientManager GetBackupFiles()
        {
            try
            {
                string compressedFile = CompressBackupFiles();
                SocketClientManager backupSenderManager = new SocketClientManager();
                backupSenderManager.SendFileCompleteEvent += new SendFileComplete(SendFileComplete);
                mBackupFileSenderManagerList.Add(backupSenderManager);
                backupSenderManager.FileToGet = compressedFile;
                mProcessesStatus.Transfer();
                return backupSenderManager;
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
                throw e;
            }
        }
        public void StartProcess(Stream processesToRun)
        {
            string processName;
            // Exchange returns the old value, so only a caller that finds 0 takes the flag; a call
            // made while another holds it returns without doing anything.
            if (Interlocked.Exchange(ref mUsingResource, 1) == 0)
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document loads without fetching external DTDs or entities.
                doc.XmlResolver = null;
                // A status that is not idle, for example during a transfer, also blocks a new run,
                // so the flag is handed back before throwing.
                if (mProcessesStatus.CurrentState != GeneralStates.Idle)
                {
                    Interlocked.Exchange(ref mUsingResource, 0);
                    throw new Exception("Currently processing, please try again later");
                }
                try
                {
                    if (processesToRun.CanRead)
                    {
                        mProcessesRunning = ArrayList.Synchronized(new ArrayList());
                        // The current date and time become the folder name, with slashes, colons
                        // and spaces replaced so the text can serve as a path segment.
                        mFolderName = DateTime.Now.ToString().Replace("/", "-").Replace(":", "_").Replace(" ", "_");
                        doc.Load(processesToRun);
                        CreateDirectory(Path.Combine(mDestinationPath, mFolderName));
                        XmlNodeList processes = doc.GetElementsByTagName(ProcessTagName);
                        mProcessCountMax = processes.Count;
                        mProcessCount = mBackEndFactory.ProcessList.Count;
                        mProcessesStatus.Process();
                        // Holding the lock while launching makes callbacks of fast processors wait
                        // until every delegate is in the running list. Without it, the list could
                        // empty and report completion before the last processor is added.
                        lock (this)
                        {
                            foreach (XmlNode node in processes)
                            {
                                if (node is XmlElement)
                                {
                                    // Elements whose ID matches no loaded processor are skipped,
                                    // but they are still counted in mProcessCountMax.
                                    processName = ((XmlElement)node).GetAttribute("ID");
                                    if (mProcessHash.ContainsKey(processName))
                                    {
                                        IDiagnosticProcessor proc = (IDiagnosticProcessor)mProcessHash[processName];
                                        proc.SetXML(node);
                                        ProcessDel del = proc.Process;
                                        mProcessesRunning.Add(del);
                                        // The delegate is passed as the state object so
                                        // CallbackMethod can find and end it.
                                        del.BeginInvoke(Path.Combine(mDestinationPath, mFolderName), new AsyncCallback(CallbackMethod), del);
                                    }
                                }
                            }
                            // With no known process to run, no callback ends the run: it ends here.
                            if (mProcessesRunning.Count < 1)
                            {
                                Interlocked.Exchange(ref mUsingResource, 0);
                                mProcessesStatus.Completed();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed load or launch releases the flag and resets the status before
                    // rethrowing, so a later request can start.
                    mLogger.LogException(e);
                    Interlocked.Exchange(ref mUsingResource, 0);
                    mProcessesStatus.Reset();
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns the shared status object that StartProcess, the callbacks and the transfer
        /// methods update.
        /// </summary>
        public DiagnosticStatus ProcessesStatus()
        {
            return mProcessesStatus;
        }
        public string CurrentProcessStatus()
        {
            return mCurrentProcess.CurrentProcess;
        }
        #endregion

        public void StartProcess() { }
    }
}
