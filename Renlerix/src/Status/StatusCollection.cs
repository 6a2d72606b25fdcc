/*
 * Keeps at most one status per status type ID in a synchronized hashtable, and serializes, clones
 * and compares collections by those statuses. Single lookups, adds and removals rely on the
 * table's own synchronization, while the methods that walk the table lock its SyncRoot and hand
 * back array or list copies that callers can enumerate freely.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Renlerix.Status
{
	/// <summary>
	/// A collection of name value statuses that can be accessed by name type id
	/// </summary>
	[Serializable]
	public class StatusCollection : Definer
    {
        const string StatusesName = "statuses";
        /// <summary>
        /// Values are IStatus objects keyed by their StatusTypeID.
        /// </summary>
        Hashtable mStatuses;

        #region Constructors

        public StatusCollection(string id) : base(id)
        {
            mStatuses = Hashtable.Synchronized(new Hashtable());
        }

        #endregion

        #region IStatusCollection Members

        public int Count
        {
            get {return mStatuses.Count;}
        }

        /// <summary>
        /// Null when no status has this type ID.
        /// </summary>
        public IStatus GetStatus(string typeID)
        {
            return mStatuses[typeID] as IStatus;
        }

        /// <summary>
        /// A status with an existing type ID replaces the old one.
        /// </summary>
        public void AddStatus(IStatus status)
        {
            mStatuses[status.StatusTypeID] = status;
        }

        public void ClearStatus(string typeID)
        {
            mStatuses.Remove(typeID);
        }

        /// <summary>
        /// Snapshot of the type IDs in hash order, not insertion order.
        /// </summary>
        public IList StatusTypeIDs
        {
            get
            {
                lock(mStatuses.SyncRoot)
                {
                    string[] keys = new string[mStatuses.Keys.Count];
                    mStatuses.Keys.CopyTo(keys, 0);
                    return keys;
                }
            }
        }

        public IList Statuses()
        {
            // The array is sized under the lock, so an add from another thread cannot make CopyTo
            // overflow it.
            lock(mStatuses.SyncRoot)
            {
                IStatus[] theStatusList = new IStatus[mStatuses.Count];
                mStatuses.Values.CopyTo(theStatusList, 0);
                return theStatusList;
            }
        }

        /// <summary>
        /// Follows the caller's order, giving null for an absent ID and repeats for repeated IDs:
        /// IDs a, x, a with only a stored give [a, null, a]. A null or empty list returns all
        /// statuses instead.
        /// </summary>
        public IList Statuses(IList typeIDsInOrder)
        {
            ArrayList theList = new ArrayList();
            if (typeIDsInOrder == null || typeIDsInOrder.Count == 0)
            {
                return Statuses();
            }
            lock(mStatuses.SyncRoot)
            {
                foreach(string theID in typeIDsInOrder)
                {
                    theList.Add(mStatuses[theID]);
                }
            }
            return theList;
        }
        #endregion

        #region IDefiner members

        protected StatusCollection(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The table read back from the stream is wrapped as synchronized, as the constructor
            // wraps it.
            mStatuses = Hashtable.Synchronized(info.GetValue(StatusesName, typeof(Hashtable)) as System.Collections.Hashtable);
        }		
        /// <summary>
        /// Writes the table under the name the serialization constructor reads back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData (info, context);
            info.AddValue(StatusesName, mStatuses);
        }

        /// <summary>
        /// Adds a clone of each status, taken from a snapshot, to the base's copy; null comes back
        /// if that copy is not a StatusCollection.
        /// </summary>
        protected override IDefiner CreateCopy(IDefiner theCopy)
        {
            StatusCollection aCopy = base.CreateCopy(theCopy) as StatusCollection;
            if(aCopy != null)
            {
                foreach(IStatus theStatus in Statuses())
                {
                    aCopy.AddStatus(theStatus.Clone() as IStatus);
                }
            }
            return aCopy;
        }

        /// <summary>
        /// An empty collection carrying this ID.
        /// </summary>
        protected override IDefiner CreateNew()
        {
            return new StatusCollection(ID);
        }
        #endregion
        /// <summary>
        /// Only statuses are compared: with equal counts and unique type IDs, finding an equal
        /// status under every type ID here means both hold the same set.
        /// </summary>
        public override bool Equals(object obj)
        {
            StatusCollection theCompareCollection = obj as StatusCollection;
            if(theCompareCollection == null)
                return false;

            if(theCompareCollection.Count != this.Count)
                return false;

            lock(mStatuses.SyncRoot)
            {
                foreach(IStatus theStatus in this.mStatuses.Values)
                {
                    IStatus theOtherStatus = theCompareCollection.GetStatus(theStatus.StatusTypeID);
                    if(theOtherStatus == null || !theOtherStatus.Equals(theStatus))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
