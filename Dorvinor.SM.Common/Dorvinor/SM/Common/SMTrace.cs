using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;

namespace Dorvinor.SM.Common
{
	/// <summary>
	/// A message is written when LoggingLevel is at least its level, so 5 writes everything and 0
	/// writes nothing.
	/// </summary>
	public enum SMTraceLevel
	{
		None = 0,
		Critical = 1,
		Error = 2,
		Warning = 3,
		Information = 4,
		Verbose = 5
	}
	
	/// <summary>
	/// Helper class to log traces in a file.
	/// Logging is controlled by the local machine registry value 'LoggingLevel' (dword value).
	/// </summary>
	public class SMTrace
	{
		/// <summary>
		/// The current LoggingLevel as indicated by the local machine
		/// registry key 'LoggingLevel'.
		/// </summary>
		static public int LoggingLevel                  
		{
			get
			{
				// The registry is read on every access, so a level change takes effect on the next
				// trace without a restart.
				using (RegistryKey key = GetLocalMachineRegKey())
				{
					if (key != null)
					{
						// A missing value means 2 (Error). A missing key or a non-DWORD value means
						// None.
						object value = key.GetValue("LoggingLevel", (int)SMTraceLevel.Error);
						if (value is Int32)
						{
							return (int)value;
						}
					}
				}
				return (int)SMTraceLevel.None;
			}
		}
		
		/// <summary>
		/// Determines if logging is enabled given the current LoggingLevel
		/// </summary>
		static public bool  Enabled                     {get{return LoggingLevel > (int)SMTraceLevel.None;}}
		
		/// <summary>
		/// Traces with this TraceEvent should be guarded by a test with 'if SMTrace.Enabled {...}'
		/// </summary>
		static public void TraceEvent(SMTraceLevel traceLevel, string format, params object[] args)
		{
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
			if (args == null)
			{
				throw new ArgumentNullException("args");
			}

			if (LoggingLevel >= (int)traceLevel)
			{
				string message = string.Format(format, args);
				// Frame 1 is the caller of this method. Its file name is null without debug
				// symbols, which drops the prefix below.
				System.Diagnostics.StackFrame stack = new System.Diagnostics.StackFrame(1, true);
				TraceEvent(stack.GetFileName(), stack.GetFileLineNumber(), traceLevel, message);
			}
		}

		private const string defaultLogFilename = @"SMErrors-{0}.log";
		private const string defaultDateFormat = @"yyyy-MM-dd";
		/// <summary>
		/// The pattern has the same shape as defaultDateFormat, so CleanupLogs matches only
		/// date-named default logs.
		/// </summary>
		private const string defaultWildcardFmt = @"????-??-??";
		/// <summary>
		/// Kept per process; it limits CleanupLogs to one scan per UTC day.
		/// </summary>
		static private DateTime m_lastCleanup = DateTime.MinValue;

		static public void  TraceEvent(string filename, int line, SMTraceLevel traceLevel, string message)
		{
			
			//
			// Use a using() wrapper so that we are more likely to get a
			// dispose when we exit even in error scenarios.
			//
			using (StreamWriter log = OpenLogFile())
			{
				if (log != null)
				{
					string prefix = String.Empty;
					if (filename != null && filename.Length > 0)
					{
						// Example: "C:\src\SM\Agent\Main.cs" becomes "Agent\Main.cs".
						int skipindex = filename.IndexOf(@"\Agent\");
						if (skipindex != -1)
						{
							filename = filename.Substring(skipindex + 1);
						}
						prefix = filename + "(" + line.ToString() + ") ";
					}
					
					DateTime now = DateTime.UtcNow;
					// The UTC time with milliseconds comes first, then the local time of day.
					string timestamp = String.Format("[{0}.{1}] {2} ", now.ToString("u"), now.Millisecond.ToString("D3"), DateTime.Now.ToString("T"));


					log.WriteLine(prefix + timestamp + "{" + traceLevel + "} [" + Process.GetCurrentProcess().Id + "] " + message);
				}
			}
		}
		
		/// <summary>
		/// Opens the log file for appending, retrying a few times if it is locked.
		/// </summary>
		/// <returns>The writer used to write a message, or null if the file could not be opened.</returns>
		private static StreamWriter  OpenLogFile()
		{
			StreamWriter log = null;

			// At most 5 attempts 200 ms apart, so a locked file can delay the caller by about 1 s.
			// A null result drops the message silently.
			for (int retries = 5; log == null && retries > 0; retries--)
			{
				try
				{
					log = File.AppendText(FileName);
				}
				catch (Exception ex)
				{
                    // try again if the file is locked, but only for up to 5 times
                    Debug.WriteLine(ex);
                    log = null;
                    Thread.Sleep(200);
				}
			}

			return log;
		}

		private static RegistryKey GetLocalMachineRegKey()
		{
			return(Registry.LocalMachine.OpenSubKey(@"Software\Dorvinor\SM\Agent"));
		}

		private static string GetLogPath()
		{	
			string path =  Dorvinor.SM.Common.Controls.Settings.SettingsMonitorControl.GetAppDataPath();
			
			using (RegistryKey key = GetLocalMachineRegKey())
			{
				// A LogPath value replaces the app data folder.
				if(key != null)
					path = key.GetValue("LogPath", path).ToString();
			}

			return path;
		}
				
		private static string GetLogFile(DateTime dt)
		{
			string filename = String.Format(defaultLogFilename, dt.ToString(defaultDateFormat));
			string path = GetLogPath();
			try
			{
				using (RegistryKey key = GetLocalMachineRegKey())
				{
					if(key != null) // disable file logging altogether by setting the 'LogFile' reg key in HKLM\...\Agent to ''
						filename = key.GetValue("LogFile", filename).ToString();
				}
			}
			catch (System.Security.SecurityException) {}
			catch (UnauthorizedAccessException) {}
			catch (IOException) {}
			
			return Path.Combine(path, filename);
		}

		private static string FileName
		{
			get
			{
				// Recomputed on every write from the UTC date, so output moves to a new file at
				// UTC midnight.
				return GetLogFile(DateTime.UtcNow);
			}
		}

		public static void CleanupLogs(int maxLogFileAge)
		{
			string logFile = "";
			using (RegistryKey key = GetLocalMachineRegKey())
			{
				if(key != null)
					logFile = key.GetValue("LogFile", "").ToString();
			}

			// If we're using the defaults..
			if (logFile.Length == 0)
			{
				if(m_lastCleanup.Date != DateTime.UtcNow.Date)
				{
					// Set before the scan, so a scan that fails is not retried until the next UTC
					// day. A GetFiles error propagates to the caller.
					m_lastCleanup = DateTime.UtcNow;
				
					string logPath = GetLogPath();
					string logMask = String.Format(defaultLogFilename, defaultWildcardFmt);
					string[] logFiles = Directory.GetFiles(logPath, logMask);
					foreach (string file in logFiles)
					{
						try
						{
							string logFullPath = Path.Combine(logPath, file);
							DateTime creationTime = File.GetCreationTimeUtc(logFullPath);
							TimeSpan age = DateTime.UtcNow - creationTime;
							// Days counts whole days, so with maxLogFileAge 7 a file goes once it
							// is 8 full days old.
							if (age.Days > maxLogFileAge)
							{
								File.Delete(logFullPath);
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}
	}
}
