/*
 * Logging contract with four message-level methods and one exception method, each returning bool,
 * plus settable Case and Module strings.
 */
using System;

namespace Renlerix.Utility
{
	public interface ILogger
	{
		bool LogError( string message );
        
		bool LogAlarm( string message );
        
		bool LogInfo( string message );
        
		bool LogWarning( string message );
        
		bool LogException( Exception e );

		string Case
		{
			get;
			set;
		}

		string Module
		{
			get;
			set;
		}
    }
}
