/*
 * A definer with a status type ID and timestamps for creation, modification and access.
 */
using System;

namespace Renlerix.Status
{
	/// <summary>
	/// Status object interface.
	/// </summary>
	public interface IStatus : IDefiner
	{
		string StatusTypeID
		{
			get;
		}
        DateTime DateCreated { get; }
        DateTime DateModified { get; }
        DateTime DateAccessed { get; }
	}
}
