using System.Collections;
using System.IO;
using Microsoft.Win32;
using Dorvinor.SM.Common.Controls.Settings;
using Xunit;

namespace Dorvinor.Tests
{
	public class SettingsTests : RegistryScope
	{
		[Fact]
		public void GetSettingReadsEachKindFromItsHive()
		{
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "DesktopStatusX", 42);
			// The value is expanded from the environment when read, so a variable set after the
			// write still applies.
			Set(Registry.CurrentUser, @"Software\Dorvinor\Shell", "Ver", "%TEST_DIR%x");
			Set(Registry.CurrentUser, @"Software\Dorvinor\Shell", "Usage", new byte[] { 1, 2, 3 });
			System.Environment.SetEnvironmentVariable("TEST_DIR", "expanded-");

			Assert.Equal(42, (int)SettingsMonitorControl.GetSetting(SettingsKeys.Path.DesktopStatusX, SettingType.STInt, 7));
			Assert.Equal("expanded-x", (string)SettingsMonitorControl.GetSetting(SettingsKeys.Path.Ver, SettingType.STString, ""));
			// The default's length does not limit the read.
			Assert.Equal(new byte[] { 1, 2, 3 }, SettingsMonitorControl.GetSetting(SettingsKeys.Path.Usage, SettingType.STBinary, new byte[1]).BinaryValue);
		}

		[Fact]
		public void GetSettingGivesTheDefaultOnAnyFailure()
		{
			// Assert.Same shows the default object itself comes back when the value is missing.
			SettingValue missingKey = 7;
			Assert.Same(missingKey, SettingsMonitorControl.GetSetting(SettingsKeys.Path.DesktopStatusY, SettingType.STInt, missingKey));

			// The key now exists but the value does not, which still yields the default.
			Set(Registry.LocalMachine, @"Software\Dorvinor\SM\Agent", "Other", 1);
			Assert.Equal(9, (int)SettingsMonitorControl.GetSetting(SettingsKeys.Path.DesktopStatusY, SettingType.STInt, 9));

			// A binary read needs a default that holds bytes.
			SettingValue noBytes = "x";
			Assert.Same(noBytes, SettingsMonitorControl.GetSetting(SettingsKeys.Path.Usage, SettingType.STBinary, noBytes));
		}

		[Fact]
		public void GetSettingSeesWhatAnotherProcessWrote()
		{
			// A full hive-prefixed path works as well as a SettingsKeys.Path constant.
			string szUserName = @"HKCU\Software\Dorvinor\SM\CurrentUser\UserName";
			StartAgent("alice");
			byte[] first = SettingsMonitorControl.GetSetting(szUserName, SettingType.STBinary, new byte[0]).BinaryValue;
			m_agent.StandardInput.WriteLine("bob");
			// Waiting for the agent's report puts its write before the second read.
			WaitFor(() => AgentSaid("owner bob"));
			byte[] second = SettingsMonitorControl.GetSetting(szUserName, SettingType.STBinary, new byte[0]).BinaryValue;
			Assert.NotEmpty(first);
			Assert.NotEqual(first, second);
		}

		[Fact]
		public void EnumerateListsTheSubkeys()
		{
			Set(Registry.LocalMachine, @"Software\Dorvinor\Extensions\SyncManager\Syncs\one", "Path", "a");
			Set(Registry.LocalMachine, @"Software\Dorvinor\Extensions\SyncManager\Syncs\two", "Path", "b");

			string[] syncs = SettingsMonitorControl.Enumerate(SettingsKeys.Path.SyncManager);
			// Subkey order is not guaranteed.
			System.Array.Sort(syncs);
			Assert.Equal(new[] { "one", "two" }, syncs);
		}

		[Fact]
		public void AppListSectionsComeFromTheFileNamedByTheSetting()
		{
			string szFile = Path.GetTempFileName();
			// Names and values are trimmed around '='. A line splits at its first '=', so KEYS
			// gets "a=b".
			File.WriteAllLines(szFile, new[] { "[*SessionManager]", "ProcessName = notepad.exe", "KEYS=a=b" });
			Set(Registry.LocalMachine, @"Software\Dorvinor\Extensions\AccessManager", "AppList", szFile);

			SettingsMonitorControl control = new SettingsMonitorControl();
			Hashtable section = control.GetData(SettingsKeys.Sections.SessionManager);
			Assert.Equal("notepad.exe", section[SettingsKeys.Keys.ProcessName]);
			Assert.Equal("a=b", section[SettingsKeys.Keys.DotNetKeys]);
			// A section absent from the file gives null, not an empty table.
			Assert.Null(control.GetData(SettingsKeys.Sections.SessionState));

			File.WriteAllLines(szFile, new[] { "[*SessionState]", "LIST=1" });
			// RefreshData re-reads the file, bringing in the new section.
			control.RefreshData();
			Assert.Equal("1", control.GetData(SettingsKeys.Sections.SessionState)[SettingsKeys.Keys.List]);
			File.Delete(szFile);
		}

		[Fact]
		public void TheMonitorReportsAChangeMadeRightAfterStart()
		{
			string szKey = @"Software\Dorvinor\SM\CurrentUser";
			// The value exists before Start, and the change follows at once, so Start must already
			// be watching when it returns.
			Set(Registry.CurrentUser, szKey, "UserName", new byte[] { 1 });
			RegistryUtils.RegistryMonitor monitor = new RegistryUtils.RegistryMonitor(RegistryHive.CurrentUser, szKey);
			bool changed = false;
			monitor.RegChanged += delegate { changed = true; };
			monitor.Start();
			Set(Registry.CurrentUser, szKey, "UserName", new byte[] { 2 });
			WaitFor(() => changed);
			monitor.Stop();
		}
	}
}
