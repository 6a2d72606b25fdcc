using System;

namespace Renlerix.Utility.MessageLoop
{
	/// <summary>
	/// Wraps the return value to delegates called in the message loop.
	/// </summary>
	public class MessageLoopException : Exception
	{
		/// <summary>
		/// Creates a new MessageLoopException.
		/// </summary>
		public MessageLoopException()
		{
		}

		/// <summary>
		/// Creates a new MessageLoopException.
		/// </summary>
		/// <param name="msg">Error message.</param>
		public MessageLoopException( string msg )
			: base( msg )
		{
		}

		/// <summary>
		/// Creates a new MessageLoopException.
		/// </summary>
		/// <param name="info">serialized data from the exception being thrown</param>
		/// <param name="context">context info of the serialized info stream</param>
		public MessageLoopException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			: base( info, context )
		{
		}

		/// <summary>
		/// Creates a new MessageLoopException.
		/// </summary>
		/// <param name="msg">error message</param>
		/// <param name="exc">the inner exception</param>
		public MessageLoopException( string msg, Exception exc )
			: base( msg, exc )
		{
		}

	}

}
