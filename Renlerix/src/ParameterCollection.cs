using System;
using System.Collections;

namespace Renlerix
{
	/// <summary>
	/// Summary description for ParameterCollection.
	/// </summary>
	public class ParameterCollection : ICollection
	{
		// Table to hold parameters
		private	Hashtable	mParameters;
		
		/// <summary>
		/// Public constructor
		/// </summary>
		public	ParameterCollection()
		{
			mParameters = new Hashtable();
		}
		
		/// <summary>
		/// Method to add individual parameters
		/// </summary>
		/// <param name="theParam">The parameter to add</param>
		public	void	AddParameter(Parameter theParam)
		{
			// A null parameter is ignored; a second parameter with the same ID replaces the first
			// rather than throwing.
			if (theParam != null)
				mParameters[theParam.ID] = theParam;
		}
		
		/// <summary>
		/// Method to remove individual parameters
		/// </summary>
		/// <param name="theParam"></param>
		public	void	RemoveParameter(Parameter theParam)
		{
			if (theParam != null)
				mParameters.Remove(theParam.ID);
		}
		
		/// <summary>
		/// Inbdexer to access parameters from collection
		/// </summary>
		public	Parameter	this[string theID]
		{
			get
			{
				// Returns null when no parameter has this ID, and when a non-Parameter value is
				// stored under it.
				return mParameters[theID] as Parameter;
			}
		}

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return mParameters.IsSynchronized;
			}
		}

		public int Count
		{
			get
			{
				return mParameters.Count;
			}
		}

		public void CopyTo(Array array, int index)
		{
			// Only the Parameter values are copied, not key/value entries, in the table's
			// unordered sequence.
			mParameters.Values.CopyTo(array, index);			
		}

		public object SyncRoot
		{
			get
			{
				return mParameters.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return mParameters.Values.GetEnumerator();
		}

		#endregion

	}
}
