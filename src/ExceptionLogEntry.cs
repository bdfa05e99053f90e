using System;
using System.Text;

namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// This class specializes an EventLogEntry to store exception information.
	/// </summary>
	public class ExceptionLogEntry : EventLogEntry
	{
		/// <summary>
		/// Constructor simply intializes the error message into the title and details.
		/// </summary>
		/// <param name="Target"></param>
		public ExceptionLogEntry(Exception Target)
			: base()
		{
			Title = "Exception: " + Target.Message;

			StringBuilder s = new StringBuilder();
			s.AppendFormat("Source:  {0}", Target.Source);
			s.AppendLine();
			// Details hold the outer source, then each stack trace followed by the next inner
			// exception's source, down the whole chain.
			FormatDetails(s, Target);

			base.Details = s.ToString();
		}

		public ExceptionLogEntry(Exception Target, string AltTitle) : base()
		{
			// The exception message is left out unless AltTitle carries it.
			Title = AltTitle;

			StringBuilder s = new StringBuilder();
			s.AppendFormat("Source:  {0}", Target.Source);
			s.AppendLine();
			FormatDetails(s, Target);

			base.Details = s.ToString();
		}

		/// <summary>
		/// Recursive helper to add all the exception information.
		/// </summary>
		/// <param name="s"></param>
		/// <param name="ex"></param>
		private void FormatDetails(StringBuilder s, Exception ex)
		{
			// A null stack trace appends nothing here, leaving an empty line.
			s.Append(ex.StackTrace);		// causality, call stack
			s.AppendLine();
			if (ex.InnerException != null)
			{
				s.Append("Inner exception source: " + ex.InnerException.Source);		// causality
				s.AppendLine();
				FormatDetails(s, ex.InnerException);
			}
		}
	}
}
