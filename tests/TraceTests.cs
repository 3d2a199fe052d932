using System;
using System.IO;
using Microsoft.Win32;
using Dorvinor.SM.Common;
using Xunit;

namespace Dorvinor.Tests
{
	public class TraceTests : RegistryScope
	{
		/// <summary>
		/// A fresh directory per test instance keeps one test's logs out of another's.
		/// </summary>
		private string m_szLogPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public TraceTests()
		{
			Directory.CreateDirectory(m_szLogPath);
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "LogPath", m_szLogPath);
		}

		public override void Dispose()
		{
			Directory.Delete(m_szLogPath, true);
			base.Dispose();
		}

		private string LogFile
		{
			// Log files are named by the UTC date.
			get { return Path.Combine(m_szLogPath, "SMErrors-" + DateTime.UtcNow.ToString("yyyy-MM-dd") + ".log"); }
		}

		[Fact]
		public void ALineIsWrittenUpToTheLoggingLevel()
		{
			// Levels up to LoggingLevel are written; Information lies past Warning.
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "LoggingLevel", (int)SMTraceLevel.Warning);
			SMTrace.TraceEvent(SMTraceLevel.Warning, "written {0}", 1);
			SMTrace.TraceEvent(SMTraceLevel.Information, "not written {0}", 2);

			string[] lines = File.ReadAllLines(LogFile);
			Assert.Single(lines);
			Assert.EndsWith("{Warning} [" + System.Diagnostics.Process.GetCurrentProcess().Id + "] written 1", lines[0]);
		}

		[Fact]
		public void LevelZeroWritesNothing()
		{
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "LoggingLevel", 0);
			// Level 0 turns tracing off entirely, and no file is created.
			Assert.False(SMTrace.Enabled);
			SMTrace.TraceEvent(SMTraceLevel.Critical, "not written");
			Assert.False(File.Exists(LogFile));
		}

		/// <summary>
		/// The run sets a time zone west of UTC, where a local creation time would make every log
		/// look half a day older.
		/// </summary>
		[Fact]
		public void CleanupRemovesLogsPastTheMaximumAgeInUtc()
		{
			string szOld = Path.Combine(m_szLogPath, "SMErrors-2000-01-01.log");
			string szWeekOld = Path.Combine(m_szLogPath, "SMErrors-2000-01-02.log");
			File.WriteAllText(szOld, "old");
			File.WriteAllText(szWeekOld, "a week old");
			// A file's creation time here is the earlier of its change and write times.
			File.SetLastWriteTimeUtc(szOld, DateTime.UtcNow.AddDays(-8).AddHours(-1));
			File.SetLastWriteTimeUtc(szWeekOld, DateTime.UtcNow.AddDays(-7).AddHours(-13));

			SMTrace.CleanupLogs(7);
			Assert.False(File.Exists(szOld));
			Assert.True(File.Exists(szWeekOld));
		}
	}
}
