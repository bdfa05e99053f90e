/*
 * Drives the logging library end to end. It takes the log file from the first argument and an
 * optional support page from the second, and sets dev mode. It hooks both events to console
 * output, writes entries through each logging call, shows the dialogs, then parses the same file
 * and prints its entries. Catch supplies exceptions that were really thrown.
 */
using System;
using Obvivia.Interfaces.ErrorLog;

namespace Obvivia.Interfaces.ErrorLog.Example
{
	/// <summary>
	/// A caller's part: sets the log file, logs through each logging call, shows the four
	/// dialogs in turn, then reads the log file back.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] aArgs)
		{
			// With no arguments the log goes to example.log, relative to the working directory.
			string sLogFile = (aArgs.Length > 0) ? aArgs[0] : "example.log";
			// This is done before any logging call below.
			InfoLog.SetLogFile(sLogFile);
			ErrorLog.DevMode = true;
			if (aArgs.Length > 1)
				ErrorLog.SupportPageUri = aArgs[1];
			ErrorLog.ErrorSignaled += delegate(Exception ex) { Console.WriteLine("ErrorSignaled: " + ex.Message); };
			ErrorLog.RequestSendReport += delegate(object sender, EventArgs e) { Console.WriteLine("RequestSendReport: the user asked to send a report"); };

			#region Logging

			ErrorLog.Log("Example started");
			ErrorLog.Log("Example started with {0} argument(s)", aArgs.Length);
			ErrorLog.LogDetails("Log file set", sLogFile);
			ErrorLog.LogKeyValuePairs("Settings", "DevMode", ErrorLog.DevMode, "SupportPageUri", ErrorLog.SupportPageUri);
			ErrorLog.TraceWrite("Program.Main", "a trace of {0}", "the example");
			ErrorLog.Log(Catch("An exception logged with its call stack", false), true);

			#endregion

			#region Dialogs

			ErrorLog.Show(Catch("The order could not be saved.", true), "The example threw this exception on purpose.");
			ErrorLog.ShowAsWarning(Catch("The printer is not ready.", true));
			ErrorLog.ShowAsError("A message shown as an error.");
			ErrorLog.ShowTrace(Catch("The report could not be built.", false));

			#endregion

			// Each parsed entry prints as timestamp | thread ID | title.
			foreach (EventLogEntry entry in EventLogEntry.Parse(sLogFile))
				Console.WriteLine("{0} | {1} | {2}", entry.Timestamp, entry.ThreadID, entry.Title);
		}

		/// <summary>
		/// Throws and catches an exception, with a FormatException inside it when asked.
		/// </summary>
		static Exception Catch(string sMessage, bool bWithInner)
		{
			try
			{
				if (bWithInner)
				{
					// Parsing "twelve" throws a FormatException, which becomes the inner exception
					// of the rethrown InvalidOperationException, so the throw after this block is
					// skipped in that case.
					try { int.Parse("twelve"); }
					catch (FormatException exInner) { throw new InvalidOperationException(sMessage, exInner); }
				}
				throw new InvalidOperationException(sMessage);
			}
			catch (Exception ex)
			{
				// Returning the caught object, rather than building a new one, keeps the stack
				// trace that the throw filled in.
				return ex;
			}
		}
	}
}
