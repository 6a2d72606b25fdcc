using System;
using System.Collections.Generic;
namespace Renlerix.Logging
{
	/// <summary>
	/// Class for logging based on system notifications
	/// </summary>
	public static class CompositeLogger
	{
		private static Dictionary<Type, ILogger> loggers;

		static CompositeLogger()
		{
			loggers = new Dictionary<Type, ILogger>();
		}

		/// <summary>
		/// Method for logging information
		/// </summary>
		/// <param name="loggerClient">Client requeqting the log</param>
		/// <param name="message">Message to log</param>
		public static void LogInfo( object loggerClient, string message )
		{
            // Throws NullReferenceException when loggerClient is null, since its runtime type
            // picks the logger.
            CompositeLogger.ProduceLogger(loggerClient.GetType())
				.LogInfo( message );
		}

		/// <summary>
		/// Method for logging exceptions
		/// </summary>
		/// <param name="loggerClient">Client requeqting the log</param>
		/// <param name="exception">Exception to log</param>
		public static void LogException( object loggerClient, Exception exception )
		{
            CompositeLogger.ProduceLogger(loggerClient.GetType())
                .LogException(exception);
		}

        private static ILogger ProduceLogger(Type type)
        {
            // One logger is cached per runtime type; the cache is locked, as several threads may
            // log for the first time at once.
            lock (loggers)
            {
                if (!loggers.ContainsKey(type))
                {
                    // The namespace becomes the logger module and the type name its case.
                    loggers[type] = Renlerix.Logging.DefaultLoggingFactory.GetLogger(type.Namespace, type.Name);
                }
                return loggers[type];
            }
        }

	}
}
