using System;
using System.Runtime.Serialization;

namespace Renlerix.Status
{
	/// <summary>
	/// Summary description for BasicStatus.
	/// </summary>
	[ Serializable() ] 
	public class BasicStatus : Definer, IStatus
	{
		// Serialization information
		const		string					StatusTypeName = "statustype";
		/// <summary>
		/// Marker ID meaning that there is no status.
		/// </summary>
		public	const	string	NoStatusID = "2B5B925A-2B97-4294-B8FA-2DA0A788269F";
			
		/// <summary>
		/// ID Of the type of status
		/// </summary>
		string									mStatusTypeID;
		
		/// <summary>
		/// Members to determine when the object was created, last accessed,
		/// and last modified
		/// </summary>
		DateTime								mDateCreated;
		DateTime								mDateAccessed;
		DateTime								mDateModified;
		
		// Serialization information
		const		string					DateCreatedName = "datecreated";
		const		string					DateModifiedName = "datemodified";
		const		string					DateAccessedName = "dateaccessed";

		public	BasicStatus( string statusTypeID, string id ):base( id )
		{
			mStatusTypeID = statusTypeID;
			// Each timestamp takes its own reading of DateTime.Now, so the three can differ
			// slightly.
			mDateCreated = DateTime.Now;
			mDateAccessed = DateTime.Now;
			mDateModified = DateTime.Now;
		}

		/// <summary>
		/// Accessor to the status' creation date
		/// </summary>
		public DateTime DateCreated
		{
			get
			{
				return mDateCreated;
			}
		}

		/// <summary>
		/// Accessor to the status' date modified
		/// </summary>
		public DateTime DateModified
		{
			get
			{
				return mDateModified;
		}
		}

		/// <summary>
		/// Accessor to the status' last access date
		/// </summary>
		public DateTime DateAccessed
		{
			get
			{
				return mDateAccessed;
			}
		}

		/// <summary>
		/// Accessor to the status' ID
		/// </summary>
		public string StatusTypeID
		{
			get
			{
				return mStatusTypeID;
			}
		}

		/// <summary>
		/// Deserialize the status
		/// </summary>
		/// <param name="info">Serialization object</param>
		/// <param name="context">Serialization stream</param>
		protected BasicStatus( SerializationInfo info, StreamingContext context ): base( info, context)
		{
			mStatusTypeID = info.GetString( StatusTypeName );			

			// Streams without date fields fall back to the time of deserialization instead of
			// failing.
			try
			{
				mDateCreated = info.GetDateTime( DateCreatedName );
				mDateModified = info.GetDateTime( DateModifiedName );			
				mDateAccessed = info.GetDateTime( DateAccessedName );
			}
			catch ( Exception e )
			{
				// A missing later date also resets dates already read, so all three become the
				// current time.
				mDateCreated = DateTime.Now;
				mDateModified = DateTime.Now;			
				mDateAccessed = DateTime.Now;
			}
		}
		
		/// <summary>
		/// Write status data into serializer
		/// </summary>
		/// <param name="info">Serialization object</param>
		/// <param name="context">Serialization stream</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData (info, context);

			// Attribute out ID
			info.AddValue( StatusTypeName, StatusTypeID );
	
			// Attributes to save dates
			info.AddValue( DateCreatedName, DateCreated );
			info.AddValue( DateModifiedName, DateModified );
			info.AddValue( DateAccessedName, DateAccessed );
		}
		
		/// <summary>
		/// Copy operation for duplicating a status
		/// </summary>
		/// <param name="theCopy">Copy object</param>
		/// <returns>The copy</returns>
		protected override IDefiner CreateCopy(IDefiner theCopy)
		{
			// The dates are not copied; the clone gets fresh timestamps from its constructor.
			return base.CreateCopy (theCopy);
		}

		/// <summary>
		/// Copy operation for creating a new status
		/// </summary>
		/// <returns>New status object</returns>
		protected override IDefiner CreateNew()
		{
			return new BasicStatus( StatusTypeID, ID );
		}
		
		/// <summary>
		/// Equal operator
		/// </summary>
		/// <param name="obj">Sattus object to be compared</param>
		/// <returns>true if equal</returns>
		public override bool Equals(object obj)
		{
			if ( base.Equals(obj) == false )
				return false;
			
			// Dates are not part of equality, so statuses created at different times can still be
			// equal.
			if ( obj as BasicStatus == null )
				return false;

			if ( ( obj as BasicStatus ).StatusTypeID != StatusTypeID )
				return false;


			return true;
		}
	}
}
