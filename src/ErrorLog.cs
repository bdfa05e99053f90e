using System;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// Public services for error reporting and logging
	/// </summary>
	public class ErrorLog
	{
		#region Public Event Interface

		/// <summary>
		/// Event signaled when an error is logged.  Informational only.
		/// </summary>
		public static event ErrorServiceEventHandler ErrorSignaled;

		/// <summary>
		/// Event signaled before an error is shown.
		/// </summary>
		public static event MessageEventHandler MessageShowing;

		/// <summary>
		/// Event signaled instead of the default error message display
		/// </summary>
		public static event ShowErrorHandler RequestShowError;

		/// <summary>
		/// Event signaled instead of the default trace message display
		/// </summary>
		public static event ShowTraceHandler RequestShowTrace;

		/// <summary>
		/// Event signaled if the user wants to send an error report
		/// </summary>
		public static event EventHandler RequestSendReport;

		#endregion

		#region Public Properties

		/// <summary>
		/// Prevents the hiding of the support center button
		/// </summary>
		public static bool DevMode
		{
			get { return bDevMode; }
			set { bDevMode = value; }
		}

		/// <summary>
		/// Enables or disables trace messages when errors are logged
		/// </summary>
		public static bool Tracing
		{
			get { return bTraceWrite; }
			set { bTraceWrite = value; }
		}

		/// <summary>
		/// The Uri to the online support center.
		/// </summary>
		public static string SupportPageUri
		{
			get { return sSupportPageUri; }
			set { sSupportPageUri = value; }
		}

		/// <summary>
		/// Returns true if someone has the RequestSendReport event bound.
		/// </summary>
		public static bool SendReportEnabled
		{
			// True only while at least one handler is attached. Removing all handlers makes it
			// false again.
			get { return RequestSendReport != null; }
		}

		/// <summary>
		/// The current form to hook to
		/// </summary>
		public static Control HostForm
		{
			get
			{
				// If the host form is not usable, null is passed, causing Form.ShowDialog(null) to be called, which
				// results in the dialog not being modal.
				if (ctlHostForm == null)
					return null;
				// Each check below makes the getter return null instead of a form that cannot own
				// a dialog on this thread. InvokeRequired rejects calls from a thread other than
				// the one that created the form.
				if (ctlHostForm.IsDisposed)
					return null;
				if (!ctlHostForm.IsHandleCreated)
					return null;
				if (ctlHostForm.InvokeRequired)
					return null;
				return ctlHostForm;
			}
			set { ctlHostForm = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows an error dialogs and log
		/// </summary>
		/// <param name="ex">The exception</param>
		public static void Show(Exception ex)
		{
			Show(ex, string.Empty);
		}

		/// <summary>
		/// Shows an error dialogs and log
		/// </summary>
		/// <param name="ex">The exception</param>
		/// <param name="ErrorInfo">Additional error information to combine with the error dialog</param>
		public static void Show(Exception ex, string ErrorInfo)
		{
			// bInError is set before SignalMessageShowing, so a MessageShowing handler that
			// reports an error is held off by the guard.
			if (bInError) return;
			try
			{
				bInError = true; // Recursion-checking flag
				SignalMessageShowing(ex.Message);
				InternalSignalError(ex);
				ShowErrorForm(ex, ErrorInfo);
			}
			catch // Just in case we're out of memory, or something goofy
			{
				// The fallback also shows only ex.Message, so a null ex throws again from inside
				// this catch.
				MessageBox.Show(string.Format("An error has occurred: {0}", ex.Message));
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Shows an exception as a non-fatal warning dialog, and log
		/// </summary>
		/// <param name="ex">The exception</param>
		public static void ShowAsWarning(Exception ex)
		{
			if (bInError) return;
			try
			{
				bInError = true; // Recursion-checking flag
				SignalMessageShowing(ex.Message);
				InternalSignalError(ex);
				ShowWarningForm(ex);
			}
			catch // Just in case we're out of memory, or something goofy
			{
				MessageBox.Show(string.Format("An error has occurred: {0}", ex.Message));
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Shows a string as a fatal error dialog
		/// </summary>
		/// <param name="Message"></param>
		public static void ShowAsError(string Message)
		{
			// bInError is never set here, yet the finally clears it, which can end a guard held by
			// an outer call.
			if (bInError) return;
			try
			{
				using (FormError f = new FormError())
					f.ShowError(HostForm, Message, string.Empty, string.Empty);
			}
			catch
			{
				MessageBox.Show(string.Format("An error has occurred: {0}", Message));
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Shows an error log and log
		/// </summary>
		/// <param name="ex">The exception</param>
		public static void ShowTrace(Exception ex)
		{
			if (bInError) return;
			try
			{
				bInError = true;	// Recursion-checking flag
				SignalMessageShowing(ex.Message);
				InternalSignalError(ex);
				ShowTraceForm(ex);
			}
			catch // Just in case we're out of memory, or something goofy
			{
				MessageBox.Show(string.Format("An error has occurred: {0}", ex.Message));
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Logs an exception
		/// </summary>
		/// <param name="ex">The exception</param>
        public static void Log(Exception ex)
        {
            Log(ex, false);
        }

		/// <summary>
		/// Logs an exception and optionally logs the call stack
		/// </summary>
		/// <param name="ex">The exception</param>
        /// <param name="IncludeCallStack">Whether or not to include the callstack in the log.</param>
		public static void Log(Exception ex, bool IncludeCallStack)
		{
			// Nothing is shown while another report is already in progress, so a logging call made
			// from a dialog or an event handler is lost.
			if (bInError) return;
			try
			{
				bInError = true;            
                InternalSignalError(ex, IncludeCallStack);
			}
			catch  // Just in case we're out of memory, or something goofy
			{
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Logs a message, and key/value pairs
		/// </summary>
		/// <param name="Message"></param>
		/// <param name="KeyValuePairs"></param>
		public static void LogKeyValuePairs(string Message, params object[] KeyValuePairs)
		{
			if ( bInError ) return;
			try
			{
				bInError = true;
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(Message);
				sb.AppendLine();

				// Shifting right by one halves the count, so an odd trailing item is ignored. Five
				// items give 2 pairs, indices 0/1 and 2/3. A null item throws on ToString and the
				// whole entry is dropped.
				int nPairs = KeyValuePairs.Length >> 1;
				for ( int n = 0; n < nPairs; n++ )
				{
					sb.AppendLine(KeyValuePairs[n << 1].ToString()+", "+KeyValuePairs[(n << 1)+1].ToString());
					sb.AppendLine();
				}
				InfoLog.Current.Log(new TextLogEntry(sb.ToString(), string.Empty));
			}
			catch { /* give up trying to log */ }
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Logs a message
		/// </summary>
		/// <param name="Message"></param>
		public static void Log (string Message)
		{
			if (bInError) return;
			try
			{
				bInError = true;
				InfoLog.Current.Log(new TextLogEntry(Message, string.Empty));
			}
			catch  // Just in case we're out of memory, or something goofy
			{
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Logs a message with custom data
		/// </summary>
		/// <param name="Message"></param>
		/// <param name="Data"></param>
		public static void Log(string Message, params object[] Data)
		{
			if (bInError) return;
			try
			{
				bInError = true;
				// A format error, such as Message naming {2} with only two Data items, is
				// swallowed and nothing is logged.
				InfoLog.Current.Log(new TextLogEntry(string.Format(Message, Data), string.Empty));
			}
			catch  // Just in case we're out of memory, or something goofy
			{
			}
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Logs a message with details
		/// </summary>
		/// <param name="Message">The primary message</param>
		/// <param name="Details">Additional details</param>
		public static void LogDetails(string Message, string Details)
		{
			if (bInError) return;
			try
			{
				bInError = true;
				InfoLog.Current.Log(new TextLogEntry(Message, Details));
			}
			catch { }
			finally
			{
				bInError = false;
			}
		}

		/// <summary>
		/// Writes a message to the trace
		/// </summary>
		/// <param name="sLocation">The current location (method name, etc)</param>
		/// <param name="sMsg">The message to display</param>
		public static void TraceWrite(string sLocation, string sMsg)
		{
			// Tracing defaults to true, so trace output is written until a host turns it off.
			if (bTraceWrite)
			{
				// Put it in the trace log, which can be viewed with DBMon
				Trace.WriteLine(string.Format("Error at {0}: {1}", sLocation, sMsg));
				// Flushes right away so listeners see the line even if the process ends soon
				// after.
				Trace.Flush();
			}
		}

		public static void TraceWrite(string sLocation, string sMsg, params object[] args)
		{
			TraceWrite(sLocation, string.Format(sMsg, args));
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Shows the error form
		/// </summary>
		/// <param name="ex"></param>
		/// <param name="ErrorInfo"></param>
		private static void ShowErrorForm(Exception ex, string ErrorInfo)
		{
			bool bHandled = false;
			if (RequestShowError != null)
			{
				try
				{
					// Once a handler returns without throwing, the built-in dialog is skipped. If
					// any handler throws, the exception is swallowed and the default dialog is
					// shown as well.
					RequestShowError(ex);
					bHandled = true;
				}
				catch
				{
				}
			}

			if (!bHandled)
			{
				using (FormError frm = new FormError()) 
					if (frm.ShowError(HostForm, FormatMessage(ex), ex.StackTrace, ErrorInfo))
					{
						// Send report if needed
						if (RequestSendReport != null)
							RequestSendReport(null, EventArgs.Empty);
					}
			}
		}

		/// <summary>
		/// Builds a nested exception message
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		private static string FormatMessage(Exception ex)
		{
			if (ex.InnerException == null)
				return ex.Message;
			
			// Recurses down the InnerException chain, separating messages with a blank line. For A
			// wrapping B wrapping C this gives "A\r\n\r\nB\r\n\r\nC".
			return ex.Message + Environment.NewLine + Environment.NewLine + FormatMessage(ex.InnerException);
		}

		/// <summary>
		/// Shows a warning in the error form
		/// </summary>
		/// <param name="ex"></param>
		private static void ShowWarningForm(Exception ex)
		{
			using (FormWarning frm = new FormWarning())
				frm.ShowWarning(HostForm, FormatMessage(ex));
		}

		/// <summary>
		/// Shows the stack dump form
		/// </summary>
		/// <param name="ex"></param>
		private static void ShowTraceForm(Exception ex)
		{
			bool bHandled = false;
			if(RequestShowTrace != null)
			{
				try
				{
					RequestShowTrace(ex);
					bHandled = true;
				}
				catch
				{
				}
			}

			if (!bHandled)
			{
				// Only the outer exception's message and stack trace are shown; inner exceptions
				// are not included.
				using (FormDebugReport frm = new FormDebugReport())
					frm.ShowError(HostForm, ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Sends the error message to the host program and logs it
		/// </summary>
		/// <param name="ex"></param>
		private static void InternalSignalError(Exception ex)
		{
			InternalSignalError(ex, false);
		}

		/// <summary>
		/// Sends the error messages to the host program and logs it.
		/// If the bool parameter IncludeCallStack is true then an additional callstack dump entry will also be logged.
		/// </summary>
		private static void InternalSignalError(Exception ex, bool IncludeCallStack)
		{
			try
			{
				// Writes to the console before logging, so the message appears even if InfoLog
				// throws.
				Console.WriteLine(ex.Message);

				InfoLog.Current.Log(new ExceptionLogEntry(ex));
				if (IncludeCallStack)
				{
				    // A second entry is written for the same exception, tagged with that label.
				    InfoLog.Current.Log(new ExceptionLogEntry(ex, "Callstack dump"));
				}
                // ErrorSignaled is raised only after logging succeeds, because a logging exception
                // jumps to the catch and skips it.
                if ( ErrorSignaled != null )
                    ErrorSignaled(ex);
			}
			catch  // Just in case we're out of memory, or something goofy
			{
			}
		}

		/// <summary>
		/// Sends the message to the host program
		/// </summary>
		/// <param name="Message"></param>
		private static void SignalMessageShowing(string Message)
		{
			try
			{
				if (MessageShowing != null)
					MessageShowing(Message);
			}
			catch  // Just in case we're out of memory, or something goofy
			{
			}
		}

		/// <summary>
		/// Formats a call stack for reporting
		/// </summary>
		/// <returns></returns>
		private static string FormatCallStack()
		{
			// If we have a problem, we don't want to throw another exception, so we'll just return 
			// whatever we got
			string sResult;
			try
			{
				string[] aStack = GetCallStack();
				string sStack = string.Empty;
				foreach( string sItem in aStack )
				{
					if( sStack != string.Empty ) sStack += "\r\n";
					sStack += sItem;
				}
				sResult = sStack;
			}
			catch
			{
				sResult = string.Empty;
			}
			return sResult;
		}

		/// <summary>
		/// Builds the trace
		/// </summary>
		/// <returns></returns>
		private static string[] GetCallStack()
		{
			// If we have a problem, we don't want to throw another exception, so we'll just return 
			// whatever we got
			string[] aResult;
			try
			{
				ArrayList oStack = new ArrayList();
				StackTrace oTrace = new StackTrace(true);
				StackFrame[] aFrames = oTrace.GetFrames();
				foreach(StackFrame sf in aFrames)
				{
					MethodBase mb = sf.GetMethod();
					// DeclaringType is null for dynamic methods. The exception that follows is
					// caught and the whole result becomes empty. Without symbols the file name is
					// null and the line and column are 0.
					string sLine = string.Format("{0}.{1} ({2} [{3},{4}])", mb.DeclaringType.Name, mb.Name, sf.GetFileName(), sf.GetFileLineNumber(), sf.GetFileColumnNumber());
					oStack.Add(sLine);
				}
				aResult = (string[])oStack.ToArray(typeof(string));
			}
			catch
			{
				aResult = new string[0];
			}
			return aResult;
		}

		#endregion

		#region Private Static Variables

		// Recursion-checking flag
		static bool bInError = false;	
		static bool bTraceWrite = true;
		static bool bDevMode = false;
		static Control ctlHostForm = null;

		static string sSupportPageUri = String.Empty;

		#endregion
	}
}
