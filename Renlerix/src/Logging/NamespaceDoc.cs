namespace Renlerix.Logging
{
	/// <summary>
	/// Summary description for NamespaceDoc.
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
