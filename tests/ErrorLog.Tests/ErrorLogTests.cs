/*
 * Tests the static ErrorLog library against a file. Each test first points InfoLog at a fresh
 * temporary file with NewLog, then drives logging, tracing or a dialog through ErrorLog, and reads
 * the file back with EventLogEntry.Parse to check titles and details. Dialog tests go through
 * WhileShown, whose WinForms timer finds each modal form as it opens and hands it to an act that
 * inspects and closes it, so the blocking Show call can return. Static settings that a test
 * changes, such as event handlers, Tracing, DevMode, SupportPageUri and HostForm, are restored in
 * finally blocks so that later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Obvivia.Interfaces.ErrorLog;

// The library keeps static state and opens modal dialogs: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obvivia.Interfaces.ErrorLog.Tests
{
	/// <summary>
	/// One test a job of JOBS.md, then the rules that the jobs rest on. Each test logs its own
	/// text, since a repeat of the previous entry within 5 s is dropped by design.
	/// </summary>
	public class ErrorLogTests
	{
		/// <summary>
		/// Expected multi-line texts are built with the platform newline, which the assertions
		/// assume the library also writes.
		/// </summary>
		static readonly string NL = Environment.NewLine;

		#region Logging

		[Fact]
		public void LogExceptionWritesEntriesAndSignals()
		{
			string sFile = NewLog();
			// Thrown gives an exception with a thrown inner exception, so both stack traces exist
			// for the details checks below.
			Exception ex = Thrown("job 1"), exSignaled = null;
			ErrorServiceEventHandler onSignal = delegate(Exception e) { exSignaled = e; };
			ErrorLog.ErrorSignaled += onSignal;
			// With true as the second argument the file gets a callstack dump entry after the
			// exception entry; the handler is removed in finally because ErrorSignaled is static
			// and would otherwise fire in later tests.
			try { ErrorLog.Log(ex, true); }
			finally { ErrorLog.ErrorSignaled -= onSignal; }

			EventLogEntry[] aEntries = EventLogEntry.Parse(sFile);
			Assert.Equal(new[] { "Exception: job 1", "Callstack dump" }, Titles(sFile));
			// The details name the assembly that threw as the source of both the outer and the
			// inner exception.
			Assert.Contains("Source:  ErrorLog.Tests", aEntries[0].Details);
			Assert.Contains(ex.StackTrace.Trim(), aEntries[0].Details);
			Assert.Contains("Inner exception source: ErrorLog.Tests", aEntries[0].Details);
			Assert.Contains(ex.InnerException.StackTrace.Trim(), aEntries[0].Details);
			Assert.Same(ex, exSignaled);
		}

		[Fact]
		public void LogMessagesWriteMessageEntries()
		{
			string sFile = NewLog();
			ErrorLog.Log("job 2 plain");
			// The arguments fill the format, so "job 2 {0} of {1}" becomes "job 2 1 of 2".
			ErrorLog.Log("job 2 {0} of {1}", 1, 2);
			ErrorLog.LogDetails("job 2 details", "job 2 detail text");
			ErrorLog.LogKeyValuePairs("job 2 pairs", "key", "value");

			EventLogEntry[] aEntries = EventLogEntry.Parse(sFile);
			Assert.Equal(4, aEntries.Length);
			Assert.Equal("Message = job 2 plain", aEntries[0].Title);
			Assert.Equal("Message = job 2 1 of 2", aEntries[1].Title);
			Assert.Equal("Message = job 2 details", aEntries[2].Title);
			Assert.Equal("job 2 detail text", aEntries[2].Details.Trim());
			Assert.StartsWith("Message = job 2 pairs", aEntries[3].Title);
			Assert.Contains("key, value", aEntries[3].Title);
		}

		[Fact]
		public void LogKeyValuePairsIgnoresAnOddItemAndABadFormatLogsNothing()
		{
			string sFile = NewLog();
			// The format refers to {2} with only two arguments, so formatting fails; the single
			// title asserted below shows that this call wrote no entry.
			ErrorLog.Log("rules {0} {2}", "two", "items");
			// Five items make the pairs (a, 1) and (b, 2); the fifth item has no partner and is
			// left out of the title.
			ErrorLog.LogKeyValuePairs("rules pairs", "a", 1, "b", 2, "odd");

			string sTitle = Assert.Single(Titles(sFile));
			Assert.Contains("a, 1", sTitle);
			Assert.Contains("b, 2", sTitle);
			Assert.DoesNotContain("odd", sTitle);
		}

		[Fact]
		public void RecursionGuardDropsLoggingFromAnErrorSignaledHandler()
		{
			string sFile = NewLog();
			// This handler runs while ErrorLog is still logging the exception; the guard drops the
			// nested message, so the file holds only the exception entry.
			ErrorServiceEventHandler onSignal = delegate { ErrorLog.Log("guard nested"); };
			ErrorLog.ErrorSignaled += onSignal;
			try { ErrorLog.Log(Thrown("guard")); }
			finally { ErrorLog.ErrorSignaled -= onSignal; }

			Assert.Equal(new[] { "Exception: guard" }, Titles(sFile));
		}

		[Fact]
		public void TraceWriteLogsThroughTheListenerUnlessTracingIsOff()
		{
			string sFile = NewLog();
			// The format and its argument give "once traced", which is prefixed with "Error at"
			// and the location.
			ErrorLog.TraceWrite("job 3", "{0} traced", "once");
			ErrorLog.Tracing = false;
			try { ErrorLog.TraceWrite("job 3", "not traced"); }
			finally { ErrorLog.Tracing = true; }

			Assert.Equal(new[] { "Trace = Error at job 3: once traced" }, Titles(sFile));
		}

		#endregion

		#region Log File

		/// <summary>
		/// The file holding exactly one encoded entry plus a newline shows that the identical
		/// second entry was dropped, and that a pipe in the title survives the round trip.
		/// </summary>
		[Fact]
		public void InfoLogAppendsEncodedEntriesThatParseReadsBack()
		{
			string sFile = NewLog();
			TextLogEntry entry = new TextLogEntry("job 4 | a pipe", "job 4 details");
			InfoLog.Current.Log(entry);
			InfoLog.Current.Log(new TextLogEntry("job 4 | a pipe", "job 4 details"));

			Assert.Equal(entry.Encode() + NL, File.ReadAllText(sFile));
			EventLogEntry read = Assert.Single(EventLogEntry.Parse(sFile));
			Assert.Equal(entry.Timestamp, read.Timestamp);
			Assert.Equal(entry.ThreadID, read.ThreadID);
			Assert.Equal("Message = job 4 | a pipe", read.Title);
			Assert.Equal("job 4 details", read.Details.Trim());

			// The thread name contains a pipe, but the parsed ThreadID starts with "job 4 (", so
			// the pipe does not reach the file as a field separator.
			Thread thread = new Thread(() => InfoLog.Current.Log(new TextLogEntry("job 4 named thread", string.Empty)));
			thread.Name = "job|4";
			thread.Start();
			thread.Join();
			read = EventLogEntry.Parse(sFile)[1];
			Assert.StartsWith("job 4 (", read.ThreadID);
			Assert.Equal("Message = job 4 named thread", read.Title);
		}

		[Fact]
		public void InfoLogDropsOnlyARepeatOfThePreviousEntryWithinFiveSeconds()
		{
			string sFile = NewLog();
			EventLogEntry entryOtherThread = null;
			// An entry built on another thread takes that thread's ID, so it differs from the
			// entries below only in ThreadID.
			Thread thread = new Thread(() => entryOtherThread = new TextLogEntry("dup", "a"));
			thread.Start();
			thread.Join();

			// Trace: this one is written (1), the next is the same and dropped, "b" is written
			// (2), "a" again follows "b" (3), the other thread's entry has a different ID (4), "a"
			// follows it (5), and after more than 5 s the repeat is written again (6).
			InfoLog.Current.Log(new TextLogEntry("dup", "a"));
			InfoLog.Current.Log(new TextLogEntry("dup", "a"));	// dropped
			InfoLog.Current.Log(new TextLogEntry("dup", "b"));
			InfoLog.Current.Log(new TextLogEntry("dup", "a"));
			InfoLog.Current.Log(entryOtherThread);
			InfoLog.Current.Log(new TextLogEntry("dup", "a"));
			Thread.Sleep(5100);
			InfoLog.Current.Log(new TextLogEntry("dup", "a"));

			Assert.Equal(6, EventLogEntry.Parse(sFile).Length);
		}

		[Fact]
		public void ParseStopsAtAMalformedHeaderAndTheSettersKeepEntriesReadable()
		{
			string sFile = NewLog();
			// Each of the CR and LF in the title becomes a space, and the detail line that starts
			// like a header is kept as details instead of being read as a new entry.
			ErrorLog.LogDetails("setters\r\nsecond line", "******  not|a|header" + NL + "detail");
			// A header with only two fields ends parsing, so the entry logged after it is never
			// read.
			File.AppendAllText(sFile, "******  only|two" + NL + NL);
			ErrorLog.Log("after the malformed header");

			EventLogEntry read = Assert.Single(EventLogEntry.Parse(sFile));
			Assert.Equal("Message = setters  second line", read.Title);
			Assert.Contains("not|a|header" + NL + "detail", read.Details);
		}

		#endregion

		#region Dialogs

		[Fact]
		public void ShowOpensTheErrorNotificationAndSendsAReport()
		{
			string sFile = NewLog(), sShowing = null;
			int nReports = 0;
			MessageEventHandler onShowing = delegate(string s)
			{
				// The first call records the message and shows again from inside the handler; only
				// one "Exception" entry and one report are expected, so the nested Show neither
				// logs nor opens a second notification.
				if (sShowing != null) return;	// bounds the recursion that the guard must prevent
				sShowing = s;
				ErrorLog.Show(Thrown("job 5 from the handler"));
			};
			EventHandler onReport = delegate { nReports++; };
			ErrorLog.MessageShowing += onShowing;
			ErrorLog.RequestSendReport += onReport;
			try
			{
				WhileShown(() => ErrorLog.Show(Thrown("job 5"), "job 5 hint"), frm =>
				{
					Assert.IsType<FormError>(frm);
					Assert.Equal("Error Notification", frm.Text);
					// The painted text ends with the message, a blank line and the inner
					// exception's message.
					Assert.EndsWith("job 5" + NL + NL + "job 5 inner", (string)Field(frm, "sErrorMessage"));
					Assert.True(Find(frm, "panelHint").Visible);
					Assert.Equal("job 5 hint", Find(frm, "txtHint").Text);
					Click(frm, "buttonSendReport");
				});
			}
			finally
			{
				ErrorLog.MessageShowing -= onShowing;
				ErrorLog.RequestSendReport -= onReport;
			}
			Assert.Equal("job 5", sShowing);
			Assert.Equal(1, nReports);
			Assert.Equal(new[] { "Exception: job 5" }, Titles(sFile));
		}

		[Fact]
		public void SendReportShowsOnlyWhileBoundAndCloseSendsNone()
		{
			NewLog();
			int nReports = 0;
			EventHandler onReport = delegate { nReports++; };
			ErrorLog.RequestSendReport += onReport;
			try
			{
				WhileShown(() => ErrorLog.Show(Thrown("rules bound"), string.Empty), frm =>
				{
					// The send button is visible only while RequestSendReport has a handler, and
					// an empty hint hides the hint panel.
					Assert.True(Find(frm, "buttonSendReport").Visible);
					Assert.False(Find(frm, "panelHint").Visible);
					Click(frm, "buttonClose");
				});
			}
			finally { ErrorLog.RequestSendReport -= onReport; }
			// With the handler removed the button is hidden; no report was counted in either run
			// because Close raises none.
			WhileShown(() => ErrorLog.Show(Thrown("rules unbound")), frm =>
			{
				Assert.False(Find(frm, "buttonSendReport").Visible);
				Assert.Equal("Close", Find(frm, "buttonClose").Text);
				Click(frm, "buttonClose");
			});
			Assert.Equal(0, nReports);
		}

		[Fact]
		public void RequestHandlersReplaceTheDialogs()
		{
			NewLog();
			Exception exError = null, exTrace = null;
			ShowErrorHandler onError = delegate(Exception ex) { exError = ex; };
			ShowTraceHandler onTrace = delegate(Exception ex) { exTrace = ex; };
			ErrorLog.RequestShowError += onError;
			ErrorLog.RequestShowTrace += onTrace;
			try
			{
				// With RequestShowError and RequestShowTrace bound, no dialog opens: WhileShown
				// with no acts finds none left open, and the handlers receive the exceptions.
				Assert.Equal(0, WhileShown(() => ErrorLog.Show(Thrown("replaced error"))));
				Assert.Equal(0, WhileShown(() => ErrorLog.ShowTrace(Thrown("replaced trace"))));
			}
			finally
			{
				ErrorLog.RequestShowError -= onError;
				ErrorLog.RequestShowTrace -= onTrace;
			}
			Assert.Equal("replaced error", exError.Message);
			Assert.Equal("replaced trace", exTrace.Message);
		}

		[Fact]
		public void DevModeDetailsLinkOpensTheDebugReport()
		{
			NewLog();
			Exception ex = Thrown("job 6");
			// DevMode makes the details link visible, which ClickLink asserts; the second act
			// receives the debug report that the link opens.
			ErrorLog.DevMode = true;
			try
			{
				WhileShown(() => ErrorLog.Show(ex), frm =>
				{
					ClickLink(frm, "linkDetails");
					Click(frm, "buttonClose");
				}, frmReport =>
				{
					Assert.IsType<FormDebugReport>(frmReport);
					string sReport = Find(frmReport, "txtReport").Text;
					Assert.Contains("job 6" + NL + NL + "job 6 inner", sReport);
					Assert.Contains(ex.StackTrace, sReport);
					frmReport.Close();
				});
			}
			finally { ErrorLog.DevMode = false; }
		}

		[Fact]
		public void SolutionLinkOpensTheSupportPageOrSaysItIsNotAvailable()
		{
			NewLog();
			// This machine has no web browser, so ShowPage ends in its message naming the page.
			string[] aUris = { string.Empty, "http://localhost/support" };
			string[] aSaid = { "The online support address is not available.", "'http://localhost/support'" };
			try
			{
				for (int n = 0; n < aUris.Length; n++)
				{
					ErrorLog.SupportPageUri = aUris[n];
					string sSaid = aSaid[n];
					// Putting n in the message keeps the second run from being dropped as a repeat
					// within 5 s; the lambda runs synchronously inside Show, so it reads the
					// current n.
					WhileShown(() => ErrorLog.Show(Thrown("job 7 " + n)), frm =>
					{
						ClickLink(frm, "linkSolution");
						Click(frm, "buttonClose");
					}, frmMessage =>
					{
						Assert.Contains(sSaid, (string)Field(frmMessage, "msgbox_text"));
						frmMessage.Close();
					});
				}
			}
			finally { ErrorLog.SupportPageUri = string.Empty; }
		}

		[Fact]
		public void ShowAsWarningOpensTheWarningDialog()
		{
			string sFile = NewLog();
			// The warning dialog shows the message, a blank line and the inner message; the
			// exception is still logged once.
			WhileShown(() => ErrorLog.ShowAsWarning(Thrown("job 8")), frm =>
			{
				Assert.IsType<FormWarning>(frm);
				Assert.Equal("job 8" + NL + NL + "job 8 inner", Find(frm, "textPrompt").Text);
				Click(frm, "buttonClose");
			});
			Assert.Equal(new[] { "Exception: job 8" }, Titles(sFile));
		}

		[Fact]
		public void ShowAsErrorOpensTheErrorNotificationWithTheMessage()
		{
			NewLog();
			WhileShown(() => ErrorLog.ShowAsError("job 9"), frm =>
			{
				Assert.IsType<FormError>(frm);
				// The message is the last line of the painted text.
				Assert.EndsWith(NL + "job 9", (string)Field(frm, "sErrorMessage"));
				Click(frm, "buttonClose");
			});
		}

		[Fact]
		public void ShowTraceOpensTheDebugReportWhoseMenuCopiesAndExits()
		{
			string sFile = NewLog();
			Exception ex = Thrown("job 10");
			int nLeftOpen = WhileShown(() => ErrorLog.ShowTrace(ex), frm =>
			{
				Assert.IsType<FormDebugReport>(frm);
				Assert.Equal("Error Report", frm.Text);
				string sReport = Find(frm, "txtReport").Text;
				Assert.Contains("--- Error Text ---" + NL + "job 10" + NL, sReport);
				Assert.Contains(ex.StackTrace, sReport);
				Assert.Contains("--- Currently Loaded Assemblies ---", sReport);
				Assert.Contains("ErrorLog, Version=", sReport);
				Assert.Contains("--- Application Information ---", sReport);
				Assert.Contains("--- Environment Information ---", sReport);
				// The first menu item copies the report text to the clipboard and the second
				// closes the form, which is why nothing is left open.
				frm.Menu.MenuItems[0].PerformClick();
				Assert.Equal(sReport, Clipboard.GetText());
				frm.Menu.MenuItems[1].PerformClick();
			});
			Assert.Equal(0, nLeftOpen);
			Assert.Equal(new[] { "Exception: job 10" }, Titles(sFile));

			// ShowMessage with a null first argument shows only the given text.
			using (FormDebugReport frmReport = new FormDebugReport())
				WhileShown(() => frmReport.ShowMessage(null, "job 10 message"), frm =>
				{
					Assert.Equal("job 10 message", Find(frm, "txtReport").Text);
					frm.Close();
				});
		}

		[Fact]
		public void HostFormOwnsTheDialogsOnlyWhileItIsUsable()
		{
			NewLog();
			Form frmOtherThread = null;
			// Reading Handle creates the form's window on that other thread.
			Thread thread = new Thread(() => { frmOtherThread = new Form(); IntPtr h = frmOtherThread.Handle; });
			thread.Start();
			thread.Join();
			Form frmHost = new Form();
			try
			{
				ErrorLog.HostForm = frmHost;
				// HostForm reads null until the form has a handle, returns the form while it is
				// usable, and reads null again after Dispose or for a form whose handle belongs to
				// another thread.
				Assert.Null(ErrorLog.HostForm);
				IntPtr hHost = frmHost.Handle;
				Assert.Same(frmHost, ErrorLog.HostForm);
				WhileShown(() => ErrorLog.ShowAsWarning(Thrown("job 11")), frm =>
				{
					Assert.Same(frmHost, frm.Owner);
					frm.Close();
				});
				frmHost.Dispose();
				Assert.Null(ErrorLog.HostForm);
				ErrorLog.HostForm = frmOtherThread;
				Assert.Null(ErrorLog.HostForm);
			}
			finally { ErrorLog.HostForm = null; }
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Points InfoLog at a new temporary file, as a caller does, and returns its path.
		/// </summary>
		static string NewLog()
		{
			// GetTempFileName creates an empty file, so Parse sees only this test's entries.
			string sFile = Path.GetTempFileName();
			InfoLog.SetLogFile(sFile);
			return sFile;
		}

		static string[] Titles(string sFile)
		{
			return Array.ConvertAll(EventLogEntry.Parse(sFile), e => e.Title);
		}

		/// <summary>
		/// An InvalidOperationException, thrown and caught, around a thrown FormatException.
		/// </summary>
		static Exception Thrown(string sMessage)
		{
			try
			{
				// Both exceptions are really thrown so that their StackTrace is set; tests call
				// Trim on it.
				try { throw new FormatException(sMessage + " inner"); }
				catch (FormatException exInner) { throw new InvalidOperationException(sMessage, exInner); }
			}
			catch (Exception ex)
			{
				return ex;
			}
		}

		/// <summary>
		/// Calls Show and hands each dialog that opens to the next of aActs, which reads and closes
		/// it; a failed act closes its dialog and fails the test. Returns how many dialogs were
		/// still open with no act left, closed here.
		/// </summary>
		static int WhileShown(Action Show, params Action<Form>[] aActs)
		{
			// Show blocks in a modal loop, and a WinForms timer ticks on that same thread, so
			// ticks keep running while the dialog is up.
			int nNext = 0, nLeftOpen = 0;
			Exception exAct = null;
			List<Form> lstSeen = new List<Form>();
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = 300;
				timer.Tick += delegate
				{
					if (Application.OpenForms.Count == 0) return;
					// The newest open form is taken; invisible forms and forms already handled are
					// skipped, so each dialog gets only one act.
					Form frm = Application.OpenForms[Application.OpenForms.Count - 1];
					if (!frm.Visible || lstSeen.Contains(frm)) return;
					lstSeen.Add(frm);
					if (nNext == aActs.Length)
					{
						nLeftOpen++;
						frm.Close();
						return;
					}
					Action<Form> act = aActs[nNext++];
					// The act is posted with BeginInvoke so that it runs after the tick handler
					// has returned.
					frm.BeginInvoke((MethodInvoker)delegate
					{
						try { act(frm); }
						catch (Exception ex) { exAct = exAct ?? ex; frm.Close(); }
					});
				};
				timer.Start();
				Show();
			}
			// The act's failure is rethrown with its own stack trace, so the test reports where
			// the assertion failed.
			if (exAct != null) ExceptionDispatchInfo.Capture(exAct).Throw();
			// Every act must have been used, so a dialog that never opened fails the test.
			Assert.Equal(aActs.Length, nNext);
			return nLeftOpen;
		}

		static Control Find(Form frm, string sName)
		{
			// The search includes nested controls; a missing name leaves an empty array, and
			// indexing it throws.
			return frm.Controls.Find(sName, true)[0];
		}

		static void Click(Form frm, string sName)
		{
			((Button)Find(frm, sName)).PerformClick();
		}

		static void ClickLink(Form frm, string sName)
		{
			LinkLabel link = (LinkLabel)Find(frm, sName);
			Assert.True(link.Visible);
			// OnLinkClicked is protected, so it is called by reflection with the first link to
			// raise LinkClicked as a user's click would.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
		}

		/// <summary>
		/// A private field of a dialog, such as the text that FormError paints.
		/// </summary>
		static object Field(Form frm, string sName)
		{
			// GetField returns null for a missing name, and GetValue then throws.
			return frm.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
		}

		#endregion
	}
}
