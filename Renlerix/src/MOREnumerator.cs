using System;
using System.Collections;

namespace Renlerix
{
	/// <summary>
	/// Summary description for MOREnumerator.
	/// </summary>
	public class MOREnumerator : IEnumerator
	{
		public MOREnumerator( ManagedObjectRepository theRepository )
		{
			mRepository = theRepository;
			mVersion = mRepository.Version;/* to throw an exception in MoveNext() 
				if the list changes during the enumeration*/
			ICollection listLists = mRepository.GetManagedObjectLists();
			// Takes a snapshot of the list references; the lists themselves are shared and not
			// copied.
			mManagedObjectLists = new ArrayList[listLists.Count];
			mRepository.GetManagedObjectLists().CopyTo( mManagedObjectLists, 0);
			mCurrentList = 0;
			mCurrentManagedObject = -1;
			mReset = true;
			mEnd = false;
		}
		
		protected ArrayList CurrentMOList
		{
			get
			{
				return mManagedObjectLists[mCurrentList];
			}
		}
		public void Reset() // (THIS IS IEnumerable)
		{
			// Throws when the repository changed after this enumerator was created.
			if ( mVersion != mRepository.Version )
				throw new System.InvalidOperationException(); /* thrown because
				the underlying repository changed after MOREnumerator was created*/
			mCurrentList = 0;
			mCurrentManagedObject = -1;
			mReset = true;
            mEnd = false;
		}

		public object Current /* current IManagedObject */ // (THIS IS IEnumerable)
		{
			get
			{
				if (( mReset ) || ( mEnd ))
					throw new System.InvalidOperationException(); /* thrown because
				the enumeration has not started or has already ended*/
				return CurrentMOList [ mCurrentManagedObject ];
			}
		}
		
		public bool MoveNext()
		{
			if ( mManagedObjectLists.Length == 0 )
			{
				mEnd = true;
				return false;
			}
			// Throws when the snapshot lists shrank, or when MoveNext is called again after the
			// end has been reached.
			if ( mCurrentManagedObject == CurrentMOList.Count )
				throw new System.InvalidOperationException(); /* thrown because
				the underlying repository changed after MOREnumerator was created OR
				and exception occurs when uer tries to MoveNext() after MOR reached
				the end: should return false, instead change for compabillity accordingly */
			mReset = false;
			++mCurrentManagedObject;
			// Skips empty lists by moving on until an item or the end is found.
			while ( mCurrentManagedObject == CurrentMOList.Count )
			{
				// Once the last list is passed, the enumeration ends and Current throws.
				++ mCurrentList;
				if ( mCurrentList == mManagedObjectLists.Length )
				{
					mEnd = true;
					return false;
				}
				mCurrentManagedObject = 0;
			}
			return true;
		}
		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// These ICollection-style members are not part of IEnumerator and return placeholder
		/// values.
		/// </summary>
		public int Count
		{
			get
			{
				return 0;
			}
		}

		public void CopyTo(Array array, int index)
		{
		}

		public object SyncRoot
		{
			get
			{
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return null;
		}
		#endregion

		#region PRIVATE DATA
		ManagedObjectRepository mRepository;
		int mVersion;
		ArrayList[]  mManagedObjectLists;

		int mCurrentList;
		int mCurrentManagedObject;
		bool mReset;
		bool mEnd;
		#endregion
	}
}
