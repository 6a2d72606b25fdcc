#region Using Directives


#endregion

namespace Renlerix
{
	/// <summary>
	/// Namespace covering Renlerix Modules and helper classes.
	/// </summary>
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
