/*
 * Defines the exception for logging failures. The overloads taking a LoggingExceptionType use its
 * integer value as an index into mErrorStrings to get a fixed message, then add ": " and any
 * caller message.
 */
using System;

namespace Renlerix.Logging
{
	/// <summary>
	/// Summary description for LoggingException.
	/// </summary>
	public class LoggingException : Exception
	{
		public LoggingException() : base()	{	}

		public LoggingException(string message) : base (message)	{	}

		public LoggingException(string message , Exception innerException) : base (message , innerException)	{	}
	
		public LoggingException(LoggingExceptionType type) : base (mErrorStrings[(int)type])	{	}

		/// <summary>
		/// For example, type value 1 with "disk full" gives "Could not add message to log file:
		/// disk full".
		/// </summary>
		public LoggingException(LoggingExceptionType type , string message) : base (mErrorStrings[(int)type] + ": " + message 	) {	}

		public LoggingException(LoggingExceptionType type, string message, Exception innerException) : base (mErrorStrings[(int)type] + ": " + message  , innerException )		{	}

		//Strings that correspond to the different errors
		static string[] mErrorStrings = new string[] 
		{"Could not initialize log file", 
			"Could not add message to log file" ,
			"An unknown logging error occurred"};
	}
}
