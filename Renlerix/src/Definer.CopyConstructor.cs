/*
 * Adds a constructor that builds a Definer by copying the ID, name and description of any
 * IDefiner.
 */
using System;
using System.Runtime.Serialization;

namespace Renlerix
{
    [Serializable]
    public partial class Definer : ISerializable, ICloneable, IDefiner
    {		
        #region ICloneable Members

        public Definer(IDefiner theDefiner) 
        {
            mID = theDefiner.ID;
            mName = theDefiner.Name;
            mDescription = theDefiner.Description;
        }
		#endregion
	}
}
