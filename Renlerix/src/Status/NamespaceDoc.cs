#region Using Directives


#endregion

namespace Renlerix.Status
{
	/// <summary>
	/// Namespace containing classes for keeping track of the status of various items in a system.
	/// </summary>
	/// <remarks>
	/// 	<para>
	/// The Status namespace is used by developers to be able to track the status of virtually
	/// any object they want.  
	/// </para>
	/// 	<seealso cref="BasicStatus"/>
	/// </remarks>
	public class NamespaceDoc
	{
		/// <summary>
		/// Exists only as a documentation anchor for the namespace.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}
