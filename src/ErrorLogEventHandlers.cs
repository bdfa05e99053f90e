/*
 * Signatures for the error log's events: three take the exception, one the message text.
 */
using System;

namespace Obvivia.Interfaces.ErrorLog
{
	public delegate void ErrorServiceEventHandler(Exception ex);
	public delegate void MessageEventHandler(string Message);
	public delegate void ShowErrorHandler(Exception ex);
	public delegate void ShowTraceHandler(Exception ex);
}
