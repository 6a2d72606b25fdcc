/*
 * Implements ILogger as a logger that records nothing: every Log method returns false, and Case
 * and Module ignore assignments and always read as null.
 */
#region Using Directives

using System;

#endregion

namespace Renlerix.Logging
{
	public class EmptyLogger : ILogger 
	{
		public EmptyLogger()
		{
		}
					
		public bool LogError(string message)	{		return false;	}
		public bool LogAlarm(string message)	{		return false;	}
		public bool LogInfo(string message)		{		return false;	}
		public bool LogWarning(string  message)	{		return false;	}
		public bool LogException(Exception e)	{		return false;	}

		#region ILogger Members

		public string Case
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string Module
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		#endregion
	}
}
