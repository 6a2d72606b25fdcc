/*
 * Contract for a named object with a Create that reports success, a shutdown hook and an
 * underlying object.
 */
namespace Renlerix
{
	public interface IManagedObject
	{        
        string MOName
        {
            get;
        }
        string MOID
        {
            get;
        }
        bool Local
		{
			get;
		}
        bool Create();
		void ShuttingDown();
		
		object ManagedObject
		{
			get;
		}
	}
}
