namespace Renlerix
{
	/// <summary>
	/// Simple base managed object that an item can be wrapped in
	/// for repositories.
	/// </summary>
	public class BaseManagedObject : IManagedObject
	{
		string	mName;
		string	mID;
		object	mObject;

		/// <summary>
		/// Construct a new basic managed object
		/// </summary>
		/// <param name="theID">ID of object</param>
		/// <param name="theName">name of object</param>
		/// <param name="theObject">wrapped object</param>
		public	BaseManagedObject( string theID, string theName, object theObject )
		{
			// Wraps any object so it can be stored in the repository. ID and name are fixed at
			// construction.
			mName = theName;
			mID = theID;
			mObject = theObject;
		}


		#region IManagedObject Members

		public string MOName
		{
			get
			{
				return mName;
			}
		}

		public string MOID
		{
			get
			{
				return mID;
			}
		}

		public bool Local
		{
			get
			{
				return true;
			}
		}

		public object ManagedObject
		{
			get
			{
				return mObject;
			}
		}

		public bool Create()
		{
			// Reports success without doing anything.
			return true;
		}
		
		public void ShuttingDown()
		{
		}

		#endregion

	}
}
