using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Collections.Generic;

namespace Obvivia.Interfaces.ErrorLog
{
	/// <summary>
	/// Base class for specialized log entriers.
	/// </summary>
	public class EventLogEntry
	{
		private const string LogDelimiter = "******  ";
		/// <summary>
		/// Create and initialize a base class instance.
		/// </summary>
		protected EventLogEntry()
		{
			this.dtCreate	= DateTime.Now;
			// Short date and time follow the current culture and carry no seconds.
			this.sTimestamp = dtCreate.ToShortDateString() + " " + dtCreate.ToShortTimeString();

			Thread t = Thread.CurrentThread;
			this.sThreadID = t.Name;
			if (string.IsNullOrEmpty(sThreadID))
			{
				sThreadID = "<no name>";
			}
			// A '|' in the name becomes a space, as it would end the thread field of the header.
			sThreadID = sThreadID.Replace('|', ' ');
			// For example "<no name> (7)".
			sThreadID += (" (" + t.ManagedThreadId.ToString() + ")");
		}

		/// <summary>
		/// Used by Parse. CreatedTime is the time of parsing, not the time read from the file.
		/// </summary>
		public EventLogEntry(string[] Parts)
		{
			this.sTimestamp	= Parts[0];
			this.sThreadID	= Parts[1];
			this.sTitle		= Parts[2];
		}
		

		private DateTime		dtCreate = DateTime.Now;
		public DateTime CreatedTime
		{
			get { return dtCreate; }
		}

		private string			sTimestamp;
		public string Timestamp
		{
			get { return sTimestamp;}
			set { sTimestamp = value;}
		}

		private string			sThreadID;
		public string ThreadID
		{
			get { return sThreadID;}
			set { sThreadID = value;}
		}

		public override string ToString()
		{
			return Title;
		}

		private string			sTitle	= string.Empty;

		public bool IsDup(EventLogEntry Target)
		{
			// Entries more than 5000 ms apart, in either direction, are never duplicates.
			if (Math.Abs(CreatedTime.Subtract(Target.CreatedTime).TotalMilliseconds) > 5000)
			{
				return false;
			}
            if (sThreadID != Target.sThreadID)
            {
                return false;
            }
            if (sTitle != Target.sTitle)
            {
                return false;
            }
            if (sDetails != Target.sDetails)
            {
                return false;
            }

			return true;
		}

		public string Title
		{
			get { return sTitle; }
			set 
			{
                StringBuilder s = new StringBuilder();
                foreach (char chr in value)
                {
                    // Control characters, including line breaks, become spaces, so the title stays
                    // on the header line that Parse reads.
                    s.Append((chr < 32 ? (char)32 : chr));
                }
                sTitle = s.ToString();
            }
		}

		private string			sDetails = string.Empty;

		public string Details
		{
			get { return sDetails; }
			set
			{
				// Removing the delimiter keeps detail text from being read back as a new entry
				// header.
				sDetails = value.Replace(LogDelimiter, "");
			}
		}

		/// <summary>
		///		Line 1:  Delimiter, TimeStamp|ThreadID|Title
		///		Line 2:  empty
		///		Then:    Details
		/// </summary>
		public string Encode()
		{
			StringBuilder s = new StringBuilder();
			// The header line reads "******  <timestamp>|<thread>|<title>".
			s.Append(LogDelimiter);
			s.Append(sTimestamp);
			s.Append("|");
			s.Append(sThreadID);
			s.Append("|");
			s.AppendLine(sTitle);
			s.AppendLine();
			s.AppendLine(sDetails);
			s.AppendLine();
			
			return s.ToString();
		}

		/// <summary>
		/// Convert an entire log file into a series of EventLogEntry classes.
		/// </summary>
		/// <param name="Filename">File to read in from.</param>
		/// <returns>An array of EventLogEntry</returns>
		public static EventLogEntry[] Parse(string Filename)
		{
			List<EventLogEntry> list = new List<EventLogEntry>();

			string[] lines = File.ReadAllLines(Filename);

			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (line.StartsWith(LogDelimiter))
				{
					line = line.Substring(LogDelimiter.Length);
					// The title is the last field and may hold '|' itself.
					string[] parts = line.Split(new char[] { '|' }, 3);

					// A header without exactly three fields stops parsing, and no later entries
					// are returned.
					if(parts.Length != 3) break; // malformed entry

					EventLogEntry entry = new EventLogEntry(parts);

					StringBuilder b = new StringBuilder();
					while (++i < lines.Length)
					{
						line = lines[i];
						if (line.StartsWith(LogDelimiter))
						{
							// Steps back so the outer loop reads this header next.
							i--;
							break;
						}
						b.AppendLine(line);
					}
					// The details include the blank lines that Encode writes around them.
					entry.Details = b.ToString();
					list.Add(entry);
				}
			}

			return list.ToArray();
		}
	}
}
