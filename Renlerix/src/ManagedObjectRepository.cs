/*
 * Keeps one process-wide registry of managed objects in named lists: a synchronized Hashtable maps
 * each list name to an ArrayList of IManagedObject entries. Callers reach it through Instance, add
 * or remove by list name, and find objects by name or ID within a list or by a flat index across
 * lists. Each add and each remove of a found item increments Version, which MOREnumerator from
 * GetEnumerator checks to detect changes.
 */
using System;
using System.Collections;

namespace Renlerix
{
	/// <summary>
	/// Summary description for ManagedObjectRepository.
	/// </summary>
	public class ManagedObjectRepository : IEnumerable
	{
		private	static	ManagedObjectRepository	mInstance;
		private	static	readonly	object	mInstanceLock = new object();
		public	static	ManagedObjectRepository	Instance
		{
			get
			{
				// Lazy creation under a lock, so concurrent first access creates one instance.
				lock ( mInstanceLock )
				{
					if ( mInstance == null )
						mInstance = new ManagedObjectRepository();
					return mInstance;
				}
			}
		}		
		
		protected ManagedObjectRepository()
		{
			// Only individual Hashtable calls are synchronized; a caller that needs several calls
			// to act together can lock SyncRoot.
			mTable = Hashtable.Synchronized( mUnsynchronizedTable );
			mVersion = 0; // to keep track when the list gets changed

		}
		protected int	mVersion;

		public	int	Version
		{
			get
			{
				return mVersion;
			}
			set
			{
				mVersion = value;
			}
		}
			
		public virtual	object	SyncRoot
		{
			get
			{
				return mTable.SyncRoot;
			}
		}
		
		public	ICollection	GetManagedObjectLists()
		{
			return mTable.Values;
		}
		
		public	int		GetMoCount()
		{
			int	theCount = 0;
			foreach ( object o in mTable.Values )
			{
				theCount = theCount + ( ( ArrayList )o ).Count;
			}
			return theCount;
		}
		
		/// <summary>
		/// Walks the lists in the order Values yields them, subtracting each list's count until the
		/// index fits. With lists of 2 and 3 items, index 3 passes the first list, becomes 1, and
		/// returns item 1 of the second list; an index past the end returns null.
		/// </summary>
		public	IManagedObject	getMOAt( int	theIndex )
		{
			foreach ( object o in mTable.Values )
			{
				 
				if ( theIndex < ( ( ArrayList )o ).Count )
				{
					return ( IManagedObject )( ( ArrayList )o )[theIndex];
				}

				theIndex = theIndex - ( ( ArrayList )o ).Count;
			}
			return null;
		}
		
		public	bool	ListExists( string	theListName )
		{
			return mTable.ContainsKey( theListName );
		}

		public	IManagedObject	GetManagedObjectByName( string	theListName, string	theObjectName )
		{
			if ( ListExists( theListName ) )
			{
				ArrayList	theList = ( ArrayList )mTable[theListName];
				if ( theList != null )
				{
					foreach ( object o in theList )
					{
						IManagedObject theMo = ( IManagedObject )o;
						if ( theMo.MOName == theObjectName )
							return theMo;
					}
				}
			}
			return null;
		}
		
		public	IManagedObject	GetManagedObjectByID( string	theListName, string	theID )
		{
			if ( ListExists ( theListName ) )
			{
				ArrayList	theList = ( ArrayList )mTable[theListName];
				if ( theList != null )
				{
					foreach ( object o in theList )
					{
						IManagedObject theMo = ( IManagedObject )o;
						if ( theMo.MOID == theID )
							return theMo;
					}
				}
			}
			return null;
		}
		
		public	ArrayList	GetManagedObjectList( string	theListName )
		{
			if ( ListExists( theListName ) )
			{
				ArrayList	theList = ( ArrayList	)mTable[theListName];
				return theList;
			}
			// A missing list yields a new empty ArrayList that is not stored, so adding to it
			// leaves the repository unchanged.
			return new ArrayList();
		}

		public	bool	AddManagedObject( string	theListName, IManagedObject theItem )
		{
			// Creates the list on first use of a name; the item is then appended without checking
			// for an existing ID, so duplicates are kept.
			if ( !ListExists( theListName ) )
				mTable.Add ( theListName, new ArrayList() );
			
			if ( ListExists( theListName ) )
			{
				ArrayList	theList = ( ArrayList )mTable[theListName];
				if ( theList != null )
				{
					theList.Add( theItem );
					mVersion++;
					return true;
				}
			}
			return false;
		}
		
		public	void	RemoveManagedObject( string	theListName, IManagedObject	theItem )
		{
			IManagedObject	manObj = GetManagedObjectByID( theListName, theItem.MOID );
			if ( manObj == null )
				return;

			ArrayList	theList = ( ArrayList )mTable[theListName];
			if ( theList != null )
			{
				theList.Remove( theItem );
				mVersion++;
			}
		}

		private Hashtable mUnsynchronizedTable = new Hashtable();

		private Hashtable mTable;

		public IEnumerator GetEnumerator() // (THIS IS IEnumerable)
		{
			return new MOREnumerator(this);
		}//GetEnumerator

	}
}
