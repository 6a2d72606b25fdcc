/*
 * Discovers diagnostic plugin DLLs, loads them, and turns every type in them that implements
 * IDiagnosticProcessor into a live instance held in ProcessList. getDiagnosticDLLs builds the
 * candidate list. It looks first in the BackEndProcesses folder under RootDllDirectory, then in
 * Diagnostics folders under Program Files\Renlerix on fixed drives. CreateDiagnosticProcesses
 * loads each candidate and hands every new processor the factory's logger. Set RootDllDirectory
 * and Logger before calling CreateDiagnosticProcesses, because the logger is copied into each
 * processor at creation.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;
using Renlerix.Utility;

namespace Renlerix.Diagnostics.DiagnosticBackEndCommon
{
    public class BackEndFactory
    {
        protected string mRootDllDirectory = string.Empty;
        /// <summary>
        /// Setting the root creates the directory when it is absent, so an assigned path exists
        /// afterwards; the getter returns an empty string until a value is set.
        /// </summary>
        public string RootDllDirectory
        {
            get { return mRootDllDirectory; }
            set
            {
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                mRootDllDirectory = value;
            }
        }
        public ArrayList ProcessList
        {
            get { return mProcessList; }
            set { mProcessList = value; }
        }
        protected ArrayList mProcessList;
        /// <summary>
        /// Starts as an EmptyLogger so logging calls work before a real logger is assigned, without
        /// null checks.
        /// </summary>
        protected ILogger mLogger = new EmptyLogger();
        public ILogger Logger
        {
            get { return mLogger; }
            set { mLogger = value; }
        }
        public BackEndFactory()
        {
            mProcessList = new ArrayList();
        }

        /// <summary>
        /// Each call appends to ProcessList without clearing it, so a second call creates a second
        /// instance of every processor type. A DLL that fails to load, whose types cannot all be
        /// read, or whose processor constructor throws is logged and skipped. Processors already
        /// added from it before the failure stay in the list.
        /// </summary>
        public void CreateDiagnosticProcesses()
        {
            foreach (string dll in getDiagnosticDLLs())
            {
                try
                {
                    Assembly asm = Assembly.LoadFile(dll);
                    Type[] types = asm.GetTypes();
                    foreach (Type type in types)
                    {
                        if (type.GetInterface(typeof(IDiagnosticProcessor).FullName) != null)
                        {
                            // CreateInstance builds the object through the type's public
                            // parameterless constructor.
                            IDiagnosticProcessor processor = (IDiagnosticProcessor)asm.CreateInstance(type.FullName);
                            processor.Logger = mLogger;
                            ProcessList.Add(processor);
                        }
                    }
                }
                catch (Exception e)
                {
                    mLogger.LogException(e);
                }
            }
        }

        /// <summary>
        /// Results keep discovery order. A DLL from a Diagnostics folder is skipped when a DLL with
        /// the same file name is already listed, so a BackEndProcesses copy wins over an installed
        /// one, and among installed copies the first folder found wins.
        /// </summary>
        public List<string> getDiagnosticDLLs()
        {
            string backEndProcessesPath = Path.Combine(mRootDllDirectory, "BackEndProcesses");
            List<string> backEndDlls = new List<string>();
            if (Directory.Exists(backEndProcessesPath))
            {
                foreach (string dll in Directory.GetFiles(backEndProcessesPath, "*.dll"))
                {
                    backEndDlls.Add(dll);
                }
            }
            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {
                if (driveInfo.DriveType == DriveType.Fixed)
                {
                    foreach (string dir in Directory.GetDirectories(driveInfo.Name))
                    {
                        // Drive names end in a separator, so a drive named C:\ matches only
                        // C:\Program Files, by exact case-sensitive string comparison.
                        if (dir == driveInfo.Name + "Program Files")
                        {
                            foreach (string renlerixDir in Directory.GetDirectories(dir))
                            {
                                if (renlerixDir == dir + "\\Renlerix")
                                {
                                    // Searches the whole tree below Renlerix, not only its direct
                                    // children, for folders whose last name is exactly
                                    // Diagnostics.
                                    foreach (string diagDir in Directory.GetDirectories(renlerixDir, "*.*", SearchOption.AllDirectories))
                                    {
                                        if (Path.GetFileName(diagDir) == "Diagnostics")
                                        {
                                            foreach (string dll in Directory.GetFiles(diagDir, "*.dll"))
                                            {
                                                // An empty list has nothing to clash with, so the
                                                // DLL is added without the name check.
                                                if (backEndDlls.Count == 0)
                                                {
                                                    backEndDlls.Add(dll);
                                                }
                                                else
                                                {
                                                    bool addDLL = true;
                                                    foreach (string backendDLL in backEndDlls)
                                                    {
                                                        if (Path.GetFileName(backendDLL) == Path.GetFileName(dll))
                                                        {
                                                            addDLL = false;
                                                        }
                                                    }
                                                    if (addDLL)
                                                    {
                                                        backEndDlls.Add(dll);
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
            return backEndDlls;
        }
    }
}
