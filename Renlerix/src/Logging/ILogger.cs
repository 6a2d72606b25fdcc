/*
 * Contract for loggers whose methods report whether an error, alarm, info, warning or exception
 * was logged, with settable module and case values.
 */
using System;

namespace Renlerix.Logging
{
	public interface ILogger
	{
		bool LogError(string message);
		bool LogAlarm(string message);
		bool LogInfo(string message);
		bool LogWarning(string message);
		bool LogException(Exception e);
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
	public enum LoggingExceptionType
	{
		InitializeFail,
		MessageFailed,
		UnknownError
	}
}
