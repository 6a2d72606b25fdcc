/*
 * Plain mutable pair of an ID and a string value; both start null.
 */
namespace Renlerix
{
	public class Parameter
	{
		private string mID;
		private string mValue;

		public Parameter()
		{
			
		}

		public string ID
		{
			get {return mID;}
			set {mID = value;}
		}

		public string Value
		{
			get {return mValue;}
			set {mValue = value;}
		}
	}
}
