namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// A log entry for the Trace system.
	/// </summary>
	public class TraceLogEntry : EventLogEntry
	{
		public TraceLogEntry(string Message)
			: base()
		{
			// Details stay empty, so duplicates are matched on time, thread and title alone.
			Title = "Trace = " + Message;
		}
	}
}
