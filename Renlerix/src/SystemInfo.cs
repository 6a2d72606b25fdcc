using System;

namespace Renlerix
{
	#region Delegate Definitions
	/// <summary>
	/// Delegate for a change in the system info
	/// </summary>
	public delegate	void	SystemInfoChangeDel();

	/// <summary>
	/// Delegate definition for configuration file change
	/// </summary>
	public delegate bool	ConfigurationFileChangeDef( string	theNewConfigurationFile );
	#endregion

	/// <summary>
	/// Summary description for SystemInfo.
	/// </summary>
	public class SystemInfo
	{
		// Member object values
		private	static				string			mID;
		/// <summary>
		/// These are filled from the registry by the static constructor and used only until a
		/// system definer is set.
		/// </summary>
		private	static				string			mName;
		private	static				string			mDescription;
		private	static				string			mConfigFile;

		private static	ISystemDefiner	mSystemDefiner;

		#region Registry Definitions
		protected	const	string	RenlerixRegistryKey = @"Software\Renlerix\Common\System";
		protected	const	string	SystemIDValue = "ID";
		protected	const	string	SystemName = "Name";
		protected	const	string	SystemDescription = "Description";
		/// <summary>
		/// Relative path, resolved against the current directory.
		/// </summary>
		private static		string	DefaultConfigFile = "Configuration\\config.xml";
		protected	const	string	ConfigFile = "ConfigurationFile";
		#endregion

        /// <summary>
        /// Event handler for system info chagnes
        /// </summary>
        public static event SystemInfoChangeDel SystemInfoChanged;
		
		#region Event Delegate Definitions
		/// <summary>
		/// Event handler for before a config file has changed
		/// </summary>
        public static event ConfigurationFileChangeDef BeforeConfigurationFileChange;

		/// <summary>
		/// Event handler for after a config file has been changed
		/// </summary>
        public static event ConfigurationFileChangeDef AfterConfigurationFileChange;
		#endregion

		/// <summary>
		/// Property to get the system definer object
		/// </summary>
		public	static	ISystemDefiner	SystemDefiner
		{
			get
			{
				return mSystemDefiner;
			}
		}


		#region Properties
		/// <summary>
		/// System ID of the local machine.  Ths property can only be changed by manipulating the registry
		/// or serializing in another definer object
		/// </summary>
		public static	string	ID
		{
			get
			{
				// Once a definer has been set, it replaces the values that came from the registry.
				if ( mSystemDefiner == null )
					return mID;

				else return mSystemDefiner.ID;
			}
		}

		/// <summary>
		/// Friendly name of the machine.  
		/// </summary>
		public	static	string	Name
		{
			get
			{
				if ( mSystemDefiner == null )
					return mName;
				
				return mSystemDefiner.Name;
			}
		}

		/// <summary>
		/// DescriptionText for the machine which provides additional information about the machine, 
		/// and its intended role in a given system
		/// </summary>
		public static	string	Description
		{
			get
			{
				if (mSystemDefiner == null)
					return mDescription;

				return mSystemDefiner.Description;
			}
		}

        public string DefaultConfigurationFile
        {
            get
            {
                // The result depends on the process's current directory at the time of the call.
                return System.IO.Path.Combine(Environment.CurrentDirectory, DefaultConfigFile);
            }
        }

		/// <summary>
		/// Base configuration file to use
		/// </summary>
		public	static	string	SystemConfigurationFile
		{
			get
			{
				return mConfigFile;
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Class constructor.  Sets values from registry
		/// </summary>
		static SystemInfo()
		{
			try
			{
				// Open or create local register keys
				Microsoft.Win32.RegistryKey	theKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey( RenlerixRegistryKey );
				
				// Only the ID is written back when missing, so a machine keeps the same generated
				// ID across runs. The other values default on each run.
				mID = GetStringValue( theKey, SystemIDValue, System.Guid.NewGuid().ToString(), true );
				mName = GetStringValue( theKey, SystemName, System.Environment.MachineName, false );
				mDescription = GetStringValue( theKey, SystemDescription, System.Environment.OSVersion.ToString(), false );
				mConfigFile = GetStringValue( theKey, ConfigFile, DefaultConfigFile, false );
				// Skipped if any step above throws, and the key then stays open.
				theKey.Close();				
			}
			catch ( System.Exception e )
			{
                // On failure, such as no right to create the machine-wide key, the values take their
                // defaults and the exception goes to the default logger, which may discard it.
                mID = System.Guid.NewGuid().ToString();
                mName = System.Environment.MachineName;
                mDescription = System.Environment.OSVersion.ToString();
                mConfigFile = DefaultConfigFile;
                Logging.DefaultLoggingFactory.GetFromMORepo().CreateNewLogger().LogException( e );
			}
		}

		private static string GetStringValue( Microsoft.Win32.RegistryKey key, string valueName, string defaultValue, bool setKey )
		{
			try
			{
				// A value that is not a string is treated as missing.
				string	theString = key.GetValue( valueName ) as string;
				if ( theString == null )
				{
					theString = defaultValue;
					if ( setKey )
						key.SetValue( valueName, theString );
				}
				return theString;
			}
			catch ( Exception e )
			{
				// Registry errors, including a failed write-back, fall back to the default.
				return defaultValue;
			}
		}

		#endregion
		
		/// <summary>
		/// Set the system definer object to be used for returning properties
		/// </summary>
		/// <param name="theDefiner">Definer object</param>
		/// <remarks>
		/// The id must match the ID that is already part of the
		/// system info definer or set into the registry.  If
		/// there is not an ID already, and its value passed in is not unknown,
		/// then it will set the system id into the registry
		/// </remarks>
		public static	void	SetSystemDefiner( ISystemDefiner	theDefiner )
		{
			// Throws when the definer's ID differs from the current system ID, so a definer cannot
			// change the machine's identity. A null definer throws NullReferenceException.
			if ( theDefiner.ID != ID )
				throw new Exception("Cannot update system id using Definer");
			
			mSystemDefiner = theDefiner;

			// Subscribers are told only after the new definer is in place.
			if ( SystemInfoChanged != null )
				SystemInfoChanged();
		}

		/// <summary>
		/// Method to set the active configuration file
		/// </summary>
		/// <param name="theConfigurationFile">Configuration file to be used</param>
		public static void SetConfigurationFile( string theConfigurationFile )
		{
			// With a multicast handler, only the last subscriber's return value decides.
			bool	acceptable = true;

			// Check for permissions for changing the configuration file
            if (BeforeConfigurationFileChange != null)
				acceptable = BeforeConfigurationFileChange( theConfigurationFile );

			// A veto leaves the current file unchanged, and the after event does not fire.
			if ( !acceptable )
				throw new Exception( "Could not change configuration file" );

			// Change the current configuration file
			mConfigFile = theConfigurationFile;
            
            if (AfterConfigurationFileChange != null)
				AfterConfigurationFileChange( theConfigurationFile );
		}
	}
}
