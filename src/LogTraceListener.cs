/*
 * Routes Trace output into the current InfoLog: Write text is buffered until the next WriteLine,
 * which logs buffer plus message as one trace entry.
 */
using System.Diagnostics;

namespace Obvivia.Interfaces.ErrorLog
{
	public class LogTraceListener : TraceListener
	{
		private string sBuffer = string.Empty;
		public LogTraceListener()
			: base()
		{
		}

		public override void Write(string message)
		{
			sBuffer += message;
		}

		public override void WriteLine(string message)
		{
			if (sBuffer.Length > 0)
			{
				message = sBuffer + message;
				sBuffer = string.Empty;
			}

			InfoLog.Current.Log(new TraceLogEntry(message));
		}
	}
}
