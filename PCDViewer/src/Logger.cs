using System;

namespace PCDViewer
{
	/// <summary>
	/// Provides the core structure for the projects' error logging system.
	/// </summary>
	public class Logger
	{
		public static Logger Instance
		{
			get
			{
				return Nested.Instance;
			}
		}

		/// <summary>
		/// Trimming stops a doubled backslash when TempPath already ends with one.
		/// </summary>
		public static readonly string Path = Global.TempPath.TrimEnd('\\') + "\\Logs\\Errors.log";

		/// <summary>
		/// Writes an entry to the log.
		/// </summary>
		/// <param name="Entry">A string that must contain both the error, and any exception messages.</param>
		public void WriteLogEntry(string Entry)
		{
			try
			{
				// Append mode adds to an existing file; any failure below is swallowed and that
				// entry is lost.
				System.IO.Directory.CreateDirectory(Global.TempPath + "Logs");
				using (System.IO.StreamWriter Writer = new System.IO.StreamWriter(Path, true))
				{
					//Format for entries is:
					//New Entry: Date + Time
					//String Entry with Error and Exception messages.

					//Write header
					Writer.WriteLine("New Entry: " + DateTime.Now.ToShortDateString() + " " +
						DateTime.Now.ToShortTimeString());
					//Write The Error allong with the original exceptions message.
					Writer.WriteLine(Entry);
				}
			}
			catch { }//Nothing to do if something goes wrong
		}

		/// <summary>
		/// Logger is created once, on the first read of Instance.
		/// </summary>
		private class Nested
		{
			internal static Logger Instance = new Logger();
		}
	}
}
