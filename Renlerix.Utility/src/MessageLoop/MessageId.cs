namespace Renlerix.Utility.MessageLoop
{
	/// <summary>
	/// Summary description for MessageId.
	/// </summary>
	public class MessageId
	{
		public const int MsgStart		= 1;
		public const int MsgExiting		= 2;
		public const int MsgTimerTick	= 3;
		public const int MsgQuit		= 10;
		/// <summary>
		/// Ids from 11 upward are for user messages, for example MsgUser + 1 for the second one.
		/// </summary>
		public const int MsgUser		= 11;   // this is the start number for user defined messages..
	}
}
