using System;
using System.IO;
using System.Diagnostics;

namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// Environmental error and trace logging system.
	/// </summary>
	/// <remarks>
	/// Public calls are to create the singleton instance with a log file and then reference the 
	/// <see cref="Current"/> singleton from anywhere in the code.
	/// </remarks>
	public class InfoLog
	{
        /// <summary>
        /// Singleton instance of the log class.
        /// </summary>
		private static InfoLog singleton;
        /// <summary>
        /// This is created and added to the Trace listeners.
        /// </summary>
		public static void SetLogFile(string sFile)
		{
			// Each call creates a new instance and adds another LogTraceListener. Earlier
			// listeners stay registered and log through the newest Current.
			singleton = new InfoLog(sFile);
		}
		/// <summary>
		/// Reference to singleton instance.
		/// </summary>
		public static InfoLog Current
		{
			get
			{
				if(singleton == null)
				{
					// Tracing before SetLogFile throws here, from inside the listener.
					throw new Exception("Log file not set");
				}
				return singleton;
			}
		}

		private string		sFile = string.Empty;

		// log entries should be created inside of 5 seconds of each other in order to match.
		private DateTime		dtStart = DateTime.Now;
		/// <summary>
		/// A blank starting entry gives IsDup something to compare with on the first call.
		/// </summary>
		private EventLogEntry	entryLast = new TextLogEntry(string.Empty, string.Empty); // prevent null exceptions

		/// <summary>
		/// Private constructor is only to be invoked by Singleton path.
		/// </summary>
		/// <param name="TargetFile">The name of the file that the log will stored in.</param>
		private InfoLog(string TargetFile)
		{
			this.sFile		= TargetFile;
			Trace.Listeners.Add(new LogTraceListener());
		}

		public string Filename
		{
			get { return sFile; }
		}

		public void Log(EventLogEntry Target)
		{
			if (Target == null) {
				return;
			}
            // Only a repeat of the immediately preceding entry is dropped.
            if (Target.IsDup(entryLast))
            {
                return;
            }
			entryLast = Target;

			// The file is opened in append mode and closed after each entry.
			using (StreamWriter log = new StreamWriter(sFile, true))
			{
				try
				{
					log.WriteLine(Target.Encode());
				}
				catch (Exception ex)
				{
                    if (log != null)
                    {
                        log.WriteLine(string.Format("Error writing log entry [{0}]", ex.Message));
                    }
				}
			}
		}
	}
}
