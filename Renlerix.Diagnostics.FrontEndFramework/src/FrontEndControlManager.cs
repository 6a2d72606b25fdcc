using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;

using Renlerix.Utility;
using Renlerix.Diagnostics.BasicDiagnostic;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;

namespace Renlerix.Diagnostics.FrontEndFramework
{    
	public delegate void ManagerStatus(GeneralStates currentFEState);    

	public class FrontEndControlManager
	{        
		public event ManagerStatus ManagerStatusEvent;

        // Shared Member Variables
        private List<IDiagnosticProcessor> diagnosticProcessorList = new List<IDiagnosticProcessor>();
        protected ILogger mLogger = new EmptyLogger();

        // Non-Shared Member Variables
        protected const string FrontEndName = "FrontEndControl";
        protected string mXmlLocation;
        protected static string mBaseDirectory;
        protected string mUserControlExtractLocation;
        protected string mBackupFilesZipSaveLocation;
        protected ArrayList mUserControlArrayList;
        protected ThreadTimer mProcessesCompleteTimer;        
        protected SocketServerManager mSocketServerManager;
        protected IDiagnosticBackEnd mBackEnd;
        protected string backupFileZipLocation;                
        protected DiagnosticStatus mFrontEndStatus;

        /// <summary>
        /// Public variable to be set in case of the logging of exceptions through
        /// the common FrameWorks setup
        /// </summary>
        public ILogger Logger
        {
            set { mLogger = value; mSocketServerManager.Logger = value; }
            get { return mLogger; }
        }
        
        #region Base Directory Get

        /// <summary>
        /// Accessor element to create the Directory where the User Control Dlls will
        /// be held before and after they are used.
        /// </summary>
        protected static string BaseDirectory
        {
            get
            {
                string directory = Assembly.GetEntryAssembly().Location;
                int index = directory.LastIndexOf(Path.DirectorySeparatorChar);
                directory = directory.Substring(0, index);
                mBaseDirectory = Path.Combine(directory, "FrontEndUserControls");
                if (!Directory.Exists(mBaseDirectory))
                {
                    Directory.CreateDirectory(mBaseDirectory);
                }
                return mBaseDirectory;
            }            
        }
        #endregion

        #region User control Folder/ Backup file folder

        #region User control Extraction Folder 
        /// <summary>
        /// The Directory where the User Control Dlls will be placed before and after they are used.
        /// </summary>
        public string UserControlExtractLocation
        {
            set
            {
                mUserControlExtractLocation = Path.Combine(BaseDirectory, value);
                if (!Directory.Exists(mUserControlExtractLocation))
                {
                    Directory.CreateDirectory(mUserControlExtractLocation);
                }
            }
            get
            {
                return mUserControlExtractLocation;
            }
        }
        #endregion

        #region Backup File Directory
        /// <summary>
        /// This is the Zip file of the files that have been gathered from the
        /// BackEnd. It shows all of the currently used backup files.
        /// </summary>
        public string BackupFilesZipSaveLocation
        {
            set
            {
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                mBackupFilesZipSaveLocation = value;
            }
        }
        #endregion
        #endregion

        #region Load Classes into User Control List

        /// <summary>
        /// This easily retrieves the location that the Zip File with the
        /// Backup Files is placed.
        /// </summary>
        public string getBackupLocation
        {
            get
            {
                return backupFileZipLocation;
            }            
        }

        /// <summary>
        /// This holds all of the UserControlDLLs. 
        /// </summary>
        public ArrayList UserControlArrayList
        {
            get 
            { 
                return mUserControlArrayList; 
            }            
        }

        public DiagnosticStatus FrontEndStatus
        {
            get
            {
                return mFrontEndStatus;
            }
        }
        #endregion
        
        public IDiagnosticBackEnd BackEnd
        {
            get
            {
                return mBackEnd;
            }
            set
            {
                mBackEnd = value;
            }
        }

		public FrontEndControlManager()
		{            
            mXmlLocation = Environment.ExpandEnvironmentVariables("%TEMP%\\processes.xml");
            mBackupFilesZipSaveLocation = Environment.ExpandEnvironmentVariables("%SystemDrive%\\");

            mFrontEndStatus = new DiagnosticStatus();

            mSocketServerManager = new SocketServerManager(); 
            mSocketServerManager.Logger = mLogger; 
            
            mProcessesCompleteTimer = new ThreadTimer();
            mProcessesCompleteTimer.Tick += new Tick(mProcessesCompleteTimer_Tick);
            mProcessesCompleteTimer.Duration = 500;
		}

        #region User Control Methods

        /// <summary>
        /// This retrieves the User Control Zip file from the BackEnd.
        /// Then it will unzip the file and place it within the specified
        /// User Control Directory.
        /// </summary>
        public void GetUserControls()
        {
            try
            {
                // Now we are going to establish a connection 
                mSocketServerManager.SocketSenderManager = this.BackEnd.GetUserControlZipFile();
                // Get the zip file
                String controlZipFile = Path.Combine(mUserControlExtractLocation, "FrontEndUserControls.zip");
                mSocketServerManager.GetFile(controlZipFile, int.Parse(DiagnosticConstants.FrontEndTCPPort));

                ZipProcesses.Extract(controlZipFile, mUserControlExtractLocation);
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }            
        }

        /// <summary>
        /// This takes the User Control Dlls and dynamically 'activates' them
        /// by dynamically loading them. Once that is completed the List that will
        /// hold all of the User Controls will be constructed. 
        /// </summary>
        public void CreateUserControlsArrayList()
        {
            FrontEndControlFactory controlFactory = new FrontEndControlFactory();
            controlFactory.UserControlsDllDirectory = mUserControlExtractLocation;
            controlFactory.Logger = mLogger;
            mUserControlArrayList = controlFactory.CreateDiagnosticUserControls();
        }
        #endregion

        /// <summary>
        /// This retrieves the BackupDLLs that are used with the ControlDlls.
        /// A zip file is saved on the client's computer, and the User will be
        /// directed to the file once it has been retrieved.
        /// </summary>
        public void GetBackupFiles()
        {
            try
            {
                backupFileZipLocation = Path.Combine(mBackupFilesZipSaveLocation, DateTime.Now.ToString().Replace("/", "-").Replace(":", "_").Replace(" ", "_") + ".zip");

                mSocketServerManager.SocketSenderManager = this.BackEnd.GetBackupFiles();
                mSocketServerManager.GetFile(backupFileZipLocation, int.Parse(DiagnosticConstants.FrontEndTCPPort));
                mFrontEndStatus.Completed();
                if (ManagerStatusEvent != null)
                {
                    ManagerStatusEvent(mFrontEndStatus.CurrentState);
                }
                mFrontEndStatus.Reset();        
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }
        }

        #region Process Methods

        /// <summary>
        /// This creates an xml file holding the necessary information needed to bring up
        /// and focus onto a currently running window.
        /// </summary>
        protected void CreateXMLFileHeader()
        {
                        
            XmlNode docNode;
            XmlDeclaration xmldecl;
            XmlDocument xmlDoc = new XmlDocument();
            try
            {                
                // Ok were creating a blank XML document , using the Xml DOM model..                                             
                xmlDoc.LoadXml("<processes></processes>");
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                docNode = xmlDoc.DocumentElement;
                xmlDoc.InsertBefore(xmldecl, docNode);

                xmlDoc.Save(mXmlLocation);
                BasicDiagnosticUserControl.BaseBackupControl.XmlLocation = mXmlLocation;
            }
            catch (Exception e)
            {
                this.mLogger.LogException(e);
            }
        }

        /// <summary>
        /// This creates the body of the XML file
        /// </summary>
        /// <param name="processesToRun"></param>
        protected void CreateXMLFileBody(ArrayList processesToRun)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                this.AddObjectsToList();                

                xmlDoc.Load(this.mXmlLocation);

                XmlElement root = xmlDoc.DocumentElement;
                root.RemoveAll();
                xmlDoc.Save(this.mXmlLocation);

                foreach (IDiagnosticProcessor diagnosticProcessor in this.diagnosticProcessorList)
                {
                    //Create an empty element   
                    XmlElement bk = xmlDoc.CreateElement("process");

                    //Set the element's attribute.
                    bk.SetAttribute("ID", diagnosticProcessor.ID);
                    //Append it to the root element.   
                    root.AppendChild(bk);

                    //To see how the documnet looks, let''s save it into a file.      
                    xmlDoc.Save(this.mXmlLocation);

                }
            }
            catch (Exception e)
            {
                this.mLogger.LogException(e);
            }
        }

        /// <summary>
        /// This Method sends out the necessary information to the BackEnd.
        /// 
        /// Steps:
        /// 1)Create a process xml file:
        ///         This xml file helps to determine how much CPU it will use to 
        ///         process the information, which will determine the progress bar movement;
        ///         it also contains the list of those processes that will run
        /// 2)Transfer the file over the network
        /// 3)Wait for the process method to send a completed message
        /// 4)Send the results to the results zip file.
        /// </summary>
        public void StartProcesses(ArrayList processesArrayList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            MemoryStream xmlInfo = new MemoryStream();

            try
            {
                this.mFrontEndStatus.Process();
                // Create the XMLFile
                this.CreateXMLFileHeader();
                this.CreateXMLFileBody(processesArrayList);

                xmlDoc.Load(this.mXmlLocation);
                xmlDoc.Save(xmlInfo);
                xmlInfo.Position = 0;
                this.BackEnd.StartProcess(xmlInfo);
                this.mProcessesCompleteTimer.Start();
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }
            finally
            {
                xmlInfo.Close();
            }
        }

        //this is from Reflection Data
        protected void AddObjectsToList()
        {
            List<string> fileDLL = new List<string>();
            try
            {
                this.diagnosticProcessorList.Clear();
                string processDirectory = Path.Combine(System.Environment.CurrentDirectory, "BackEndProcesses");

                if (Directory.Exists(processDirectory))
                {
                    foreach (string file in Directory.GetFiles(processDirectory, "*.dll"))
                    {
                        fileDLL.Add(file);
                    }
                }

                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    //this loop will go through all of the drives
                    if (drive.DriveType == DriveType.Fixed)
                    {
                        foreach (string folder in Directory.GetDirectories(drive.Name))
                        {
                            if (folder == drive.Name + "Program Files")
                            {
                                foreach (string folderRenlerix in Directory.GetDirectories(folder))
                                {
                                    if (folderRenlerix == folder + "\\Renlerix")
                                    {
                                        foreach (string diag in Directory.GetDirectories(folderRenlerix, "*.*", SearchOption.AllDirectories))
                                        {
                                            if (Path.GetFileName(diag) == "Diagnostics")
                                            {
                                                foreach (string file in Directory.GetFiles(diag, "*.dll"))
                                                {
                                                    if (fileDLL.Count == 0)
                                                    {
                                                        //if the adding list is 0 then it is the first so it return true so it is added.
                                                        fileDLL.Add(file);
                                                    }
                                                    else
                                                    {
                                                        bool keepFile = true;

                                                        foreach (string itemDLL in fileDLL)
                                                        {
                                                            if (Path.GetFileName(itemDLL) == Path.GetFileName(file))
                                                            {
                                                                keepFile = false;
                                                            }
                                                        }
                                                        if (keepFile)
                                                        {
                                                            fileDLL.Add(file);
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
                mLogger.LogException(e);
            }
            // The libraries found before an unreadable folder stopped the search are still listed.
            convertToIDiag(fileDLL);
        }

        private void convertToIDiag(List<String> strList)
        {
            foreach (string str in strList)
            {
                // A library that fails to load is logged and skipped, as the back end does.
                try
                {
                    Assembly assembly = Assembly.LoadFile(str);
                    Type[] types = assembly.GetTypes();

                    foreach (Type t in types)
                    {
                        if (t.GetInterface(typeof(IDiagnosticProcessor).FullName) != null)
                        {
                            IDiagnosticProcessor idiag = (IDiagnosticProcessor)assembly.CreateInstance(t.FullName);

                            this.diagnosticProcessorList.Add(idiag);
                        }
                    }
                }
                catch (Exception e)
                {
                    mLogger.LogException(e);
                }
            }
        }

        #region ThreadTimers

        /// <summary>
        /// This method establishes how fast we are pulling information from the backend.
        /// It also looks to see if the process is completed, so we can pull the backups
        /// off of the client machine
        /// </summary>
        private void mProcessesCompleteTimer_Tick()
        {
            try
            {
                DiagnosticStatus backEndStatus = this.BackEnd.ProcessesStatus();

                this.mFrontEndStatus.PercentageComplete = backEndStatus.PercentageComplete;

                if (backEndStatus.CurrentState == GeneralStates.Completed)
                {
                    this.mProcessesCompleteTimer.Stop();
                    this.mFrontEndStatus.Transfer();
                }
                if (ManagerStatusEvent != null)
                {
                    ManagerStatusEvent(this.mFrontEndStatus.CurrentState);
                }

                if (mFrontEndStatus.CurrentState == GeneralStates.Transferring)
                {
                    GetBackupFiles();
                }
            }
            catch (Exception ex)
            {
                mLogger.LogException(ex);
            }
        }
        #endregion
        #endregion
    }
}
