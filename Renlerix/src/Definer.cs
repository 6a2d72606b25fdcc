using System;
using System.Runtime.Serialization;

namespace Renlerix
{
	/// <summary>
	/// Base class for all definers in the system.
	/// Summary description for Definer.
	/// </summary>
	public partial class Definer : IDefiner
	{
	
		/// <summary>
		/// String used to represent null ID
		/// </summary>
		public	const	string	UnknownID = "B54B0A1F-C443-4d88-92FB-CDA7E8E06087";

		/// <summary>
		/// String representing the ID name
		/// </summary>
		public const	string	IDName = "ID";

		/// <summary>
		/// String represeting the name
		/// </summary>
		public	const	string	NameString = "Name";
		
		/// <summary>
		/// String representing the description
		/// </summary>
		const	string	DescriptionName = @"Description";

		/// <summary>
		/// ID of the definer
		/// </summary>
		string	mID;

		/// <summary>
		/// Class constructor
		/// </summary>
		public	Definer():this(UnknownID)
		{
		}

		/// <summary>
		/// Class constructor taking the definer ID
		/// </summary>
		/// <param name="id">ID of the definer</param>
		public	Definer( string id )
		{
			// The ID is stored as given; a null ID is not replaced with UnknownID.
			mID = id;
		}

		/// <summary>
		/// Logger for the object
		/// </summary>
		protected Renlerix.Logging.ILogger mLogger;

		/// <summary>
		/// Accessor for creating and keeping a local logger
		/// </summary>
		protected Renlerix.Logging.ILogger Logger
		{
            get
            {
                if (mLogger == null)
                {
                    // Every definer, whatever its type, gets a logger with this fixed module and
                    // case, created on first use.
                    mLogger = Renlerix.Logging.DefaultLoggingFactory.GetFromMORepo().CreateNewLogger("PlaylistService", "Playlist");
                }
                return mLogger;
            }
		}

		/// <summary>
		/// Ths definer name
		/// </summary>
		string	mName = "Unknown";

		/// <summary>
		/// The definer description
		/// </summary>
		string	mDescription = "Unknown";

		/// <summary>
		/// Name of the definer object
		/// </summary>
		public virtual string	Name
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
				// Null is stored as an empty string, so Name never returns null once it has been
				// set.
				if ( mName == null )
					mName = "";
			}
		}

		/// <summary>
		/// Definer object's description
		/// </summary>
		public virtual string	Description
		{
			get
			{
				return mDescription;
			}
			set
			{
				mDescription = value;
				if ( mDescription == null )
					mDescription = "";
			}
		}

		/// <summary>
		/// ID of the definer object
		/// </summary>
		public	virtual	string ID
		{
			get
			{
				return mID;
			}
			set
			{
				// The ID can be assigned only while it still equals UnknownID; any later
				// assignment is silently ignored.
				if ( ID == Definer.UnknownID )
					mID = value;
			}
		}

		/// <summary>
		/// Construtor for deserializing the object from a stream or XML
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected Definer( SerializationInfo info, StreamingContext context )
		{
			// Get the ID
			mID = info.GetString( IDName );

			// Goes through the property setter so that a null name read from the stream becomes an
			// empty string.
			Name = info.GetString( NameString );

			// Get the description
			Description = info.GetString( DescriptionName );
		}
		
		/// <summary>
		/// Method for serializing the object into an XML
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public virtual	void	GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Attribute for ID
			info.AddValue( IDName, ID );

			// Attribute for name
			info.AddValue( NameString, Name );
			
			// Attribute for description
			info.AddValue( DescriptionName, Description );
		}
		
		/// <summary>
		/// Method for cloning the the Definer object
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// Subclasses override CreateNew to pick the concrete type and CreateCopy to add their
			// fields, so Clone keeps the runtime type.
			return CreateCopy( CreateNew() );
		}
		
		/// <summary>
		/// Base method for creating a copy of this definer
		/// </summary>
		/// <param name="theCopy">destination for copy</param>
		/// <returns>filled destination</returns>
		protected virtual	IDefiner	CreateCopy( IDefiner	theCopy )
		{
			// The ID is not copied here; CreateNew is expected to have passed it to the
			// constructor.
			theCopy.Description = Description;
			theCopy.Name = Name;
			return theCopy;
		}

		/// <summary>
		/// Base method to create a new IDefiner of this type
		/// </summary>
		/// <returns>New IDefiner</returns>
		protected	virtual	IDefiner	CreateNew()
		{
			return new Definer( ID );
		}
		
		/// <summary>
		/// Returns the Definer Object's name as a string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Method comparing the the Definer object to another Definer object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals( object obj )
		{
			Definer	theDefiner = obj as Definer;
			if ( theDefiner == null )
				return false;

			// Equality needs ID, Name and Description all to match. GetHashCode is not overridden
			// to match this.
			if ( theDefiner.ID != ID )
				return false;

			if ( theDefiner.Name != Name )
				return false;

			if ( theDefiner.Description != Description )
				return false;

			return true;
		}
	}
}
