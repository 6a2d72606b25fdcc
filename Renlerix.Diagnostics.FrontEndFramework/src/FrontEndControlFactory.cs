using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Renlerix.Utility;
using Renlerix.Diagnostics.BasicDiagnosticUserControl;

namespace Renlerix.Diagnostics.FrontEndFramework
{
    /// <summary>
    /// The next class will be used to create the baseList of the FrontEndControl, since it must
    /// have a list of available UserControls.
    /// </summary>
    public class FrontEndControlFactory
    {
        #region Constants
        /// <summary>
        /// Name of the method that marks a type as a diagnostic user control.
        /// </summary>
        protected const string IdentifyingMethod = "IsAkronDiagnosticControl";
        protected const string ClassToExclude = "\\BasicDiagnosticUserControl.dll";
        #endregion

        protected string mUserControlsDllDirectory;

        /// <summary>
        /// Public variable to be set in case of the logging of exceptions through
        /// the common FrameWorks setup
        /// </summary>
        public ILogger Logger
        {
            set { mLogger = value; }
            get { return mLogger; }
        }

        public string UserControlsDllDirectory
        {
            set
            {
                if (Directory.Exists(value))
                {
                    mUserControlsDllDirectory = value;
                }
            }
            get
            {
                return mUserControlsDllDirectory;
            }
        }

        protected ILogger mLogger = new EmptyLogger();

        public FrontEndControlFactory()
        { 
        }

        /// <summary>
        /// Creation of the ArrayList of the controls.
        /// </summary>
        /// <returns></returns>
        public ArrayList CreateDiagnosticUserControls()
        {
            ArrayList UserControlArrayList = new ArrayList();

            String[] dllDirectory = new String[0];
            try
            {
                if (Directory.Exists(this.mUserControlsDllDirectory))
                {
                    dllDirectory = Directory.GetFiles(mUserControlsDllDirectory,"*.dll");                    
                }
            }
            catch (Exception e)
            {
                mLogger.LogException(e);
            }
            foreach (String userDll in dllDirectory)
            {
                try
                {
                    if (userDll.IndexOf(ClassToExclude) != -1)
                    {
                        File.Delete(userDll);
                        continue;
                    }

                    Assembly myAssembly = Assembly.LoadFrom(userDll);

                    Type[] types = myAssembly.GetTypes();
                    foreach (Type type in types)
                    {                        
                        if (type.GetMethod(IdentifyingMethod) != null && !type.FullName.Equals("BasicDiagnostic.BaseBackupControl"))
                        {
                            BaseBackupControl userControl = (BaseBackupControl)myAssembly.CreateInstance(type.FullName);
                            UserControlArrayList.Add(userControl);
                        }
                    }
                }
                catch (Exception e)
                {
                    mLogger.LogException(e);
                }
            }
            return UserControlArrayList;
        }
    }
}
