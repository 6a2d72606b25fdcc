using System;
using System.Runtime.Serialization;

namespace Renlerix
{
    /// <summary>
    /// The base definition object. Only the ID is fixed at construction, while Name and Description
    /// can be set at any time.
    /// </summary>
    [Serializable]
    public class Definer : ISerializable, ICloneable, IDefiner
    {		
        #region IDefiner Members

        public string Description
        {
            get { return mDescription;}
            set { mDescription = value;}
        }		

        public string Name
        {
            get {return mName;}
            set {mName = value;}
    }

        public string ID
    {
            get {return mID;}
    }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor. The value names must match those written by GetObjectData.
        /// </summary>
        protected Definer(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new System.ArgumentNullException("info");
            mID = info.GetString(ID_VALUENAME);
            mName = info.GetString(NAME_VALUENAME);
            mDescription = info.GetString(DESC_VALUENAME);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {	
            info.AddValue(ID_VALUENAME, ID);
            info.AddValue(NAME_VALUENAME, Name);
            info.AddValue(DESC_VALUENAME, Description);
        }
        #endregion

        #region ICloneable Members

        protected Definer(string id)
        {
            mID = id;
        }

        public Definer(IDefiner theDefiner) 
        {
            mID = theDefiner.ID;
            mName = theDefiner.Name;
            mDescription = theDefiner.Description;
        }

        /// <summary>
        /// Copies only Name and Description, because the ID is already set by CreateNew. Subclasses
        /// extend the copy and call this base version first.
        /// </summary>
        protected virtual IDefiner CreateCopy(IDefiner theCopy)
        {
            theCopy.Name = this.Name;
            theCopy.Description = this.Description;
            return theCopy;
        }

        /// <summary>
        /// Subclasses override this to build an instance of their own type, so that Clone keeps the
        /// runtime type.
        /// </summary>
        virtual protected IDefiner CreateNew()
        {
            return new Definer(ID);
        }

        /// <summary>
        /// Clone builds a new instance with the same ID, then fills in the rest of the state
        /// through CreateCopy.
        /// </summary>
        public object Clone()
        {
            return CreateCopy(CreateNew());
        }
		#endregion

		#region Member Vars

		private string mID;
		private string mName;
		private string mDescription;

        #endregion
        #region statics

        private const string ID_VALUENAME = "id";
        private const string NAME_VALUENAME = "name";
        /// <summary>
        /// The value name differs in case from the others. Changing it breaks reading data that was
        /// already serialized.
        /// </summary>
        private const string DESC_VALUENAME = "Description";
		#endregion
	}
}
