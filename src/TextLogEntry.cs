namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// A log entry simply consisting of a text message.
	/// </summary>
	public class TextLogEntry : EventLogEntry
	{
		public TextLogEntry(string TargetMessage, string TargetDetails)
			: base()
		{
			// The Title setter turns control characters into spaces, and the Details setter strips
			// the delimiter.
			this.Title		= "Message = " + TargetMessage;
			base.Details	= TargetDetails;
		}
	}
}
