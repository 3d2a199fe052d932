/*
 * Groups string constants for the settings code. Path holds registry locations, each written as
 * hive, key path and value name joined by backslashes, which SettingsMonitorControl splits apart
 * before reading. The nested classes after it hold default texts, list values, entry key names,
 * match type names and section names.
 */
using System;
using System.Collections.Generic;

namespace Dorvinor.SM.Common.Controls.Settings
{
	public class SettingsKeys
	{
		/// <summary>
		/// SettingsMonitorControl splits each location at backslashes: the first token picks the
		/// hive (HKLM, or HKCU and anything else for current user), the last token is the value
		/// name, and the tokens between form the key path.
		/// </summary>
		public class Path
		{
			/// <summary>
			/// Example: this splits into root HKLM, key "Software\Dorvinor\SM\Agent" and value
			/// "WhiteProcesses".
			/// </summary>
			public const string WhiteProcesses  = @"HKLM\Software\Dorvinor\SM\Agent\WhiteProcesses";
			public const string BlackProcesses  = @"HKLM\Software\Dorvinor\SM\Agent\BlackProcesses";
			/// <summary>
			/// SettingsMonitorControl reads this as a string and loads the file it names into its
			/// parser.
			/// </summary>
			public const string AppList         = @"HKLM\Software\Dorvinor\Extensions\AccessManager\AppList";
			public const string ShellPath       = @"HKLM\Software\Dorvinor\Shell\Path";
			public const string SMPath          = @"HKLM\Software\Dorvinor\SM\Agent\Path";
			/// <summary>
			/// HKCU locations such as this one are opened by GetSetting with full access, while
			/// HKLM locations are opened with read and execute rights only.
			/// </summary>
			public const string Selected        = @"HKCU\Software\Dorvinor\AUI\Selected";
			public const string Usage           = @"HKCU\Software\Dorvinor\Shell\Usage";
			public const string Ver             = @"HKCU\Software\Dorvinor\Shell\Ver";
			public const string NewSession      = @"HKLM\Software\Dorvinor\SM\Agent\ConfirmNewSession";
			public const string Shutdown        = @"HKLM\Software\Dorvinor\SM\Agent\ConfirmShutdown";
			public const string Restart         = @"HKLM\Software\Dorvinor\SM\Agent\ConfirmRestart";

			public const string ScreenSaverLock		 = @"HKLM\Software\Dorvinor\SM\Agent\LockOnScreenSaver";
		
			/// <summary>
			/// $NAME stays literal in these strings; passed unchanged, GetSetting would look under
			/// a key segment named "$NAME".
			/// </summary>
			public const string SyncPassword    = @"HKCU\Software\Dorvinor\Extensions\SyncManager\$NAME\Pwd";
			public const string SyncSession     = @"HKCU\Software\Dorvinor\Extensions\SyncManager\$NAME\SMSession";
			public const string SyncUser        = @"HKCU\Software\Dorvinor\Extensions\SyncManager\$NAME\User";
			public const string FileSystemUser  = @"HKCU\Software\Dorvinor\Extensions\SyncManager\$NAME\FileSystemUser";
			/// <summary>
			/// The trailing backslash leaves an empty last token, so the value name is "" and the
			/// key path is Software\Dorvinor\Extensions\SyncManager\Syncs, which Enumerate can
			/// list.
			/// </summary>
			public const string SyncManager     = @"HKLM\Software\Dorvinor\Extensions\SyncManager\Syncs\";
			public const string SyncServer      = @"HKLM\Software\Dorvinor\Extensions\SyncManager\Syncs\$NAME\Servers\Server1";
			public const string SyncOrder       = @"HKLM\Software\Dorvinor\Extensions\SyncManager\SyncOrder";
			public const string SyncPath        = @"HKLM\Software\Dorvinor\Extensions\SyncManager\Syncs\$NAME\Path";
			public const string SyncMgrPath     = @"HKLM\Software\Dorvinor\Extensions\SyncManager\Path";

			/// <summary>
			/// $NUM stays in the value name unless a caller replaces it; the key path here is
			/// Software\Dorvinor\SM\Agent\Tasks.
			/// </summary>
			public const string PreSyncTask      = @"HKLM\Software\Dorvinor\SM\Agent\Tasks\PreSyncTask$NUM";
			public const string PostSyncTask     = @"HKLM\Software\Dorvinor\SM\Agent\Tasks\PostSyncTask$NUM";
			public const string PostTermSessTask = @"HKLM\Software\Dorvinor\SM\Agent\Tasks\PostTermSessTask$NUM";

			/// <summary>
			/// The space in "EPIC Support" is kept because splitting is on backslashes only, giving
			/// key Software\Dorvinor\SM\Agent\EPIC Support and value Path.
			/// </summary>
			public const string EPICSupportPath	 = @"HKLM\Software\Dorvinor\SM\Agent\EPIC Support\Path";

			public const string LogoPath			= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\LogoPath";
			public const string LogoX				= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\LogoX";
			public const string LogoY				= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\LogoY";
			public const string LogoWidth			= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\LogoWidth";
			public const string LogoHeight			= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\LogoHeight";
			
			public const string MOTDText			= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\MOTDText";
			public const string MOTDX				= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\MOTDX";
			public const string MOTDY				= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\MOTDY";
			public const string MOTDWidth			= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\MOTDWidth";
			public const string MOTDHeight			= @"HKLM\Software\Dorvinor\SM\Agent\Desktop\MOTDHeight";

			/// <summary>
			/// These two sit directly under Agent, not under Agent\Desktop like the logo and MOTD
			/// values above.
			/// </summary>
			public const string DesktopStatusX		= @"HKLM\Software\Dorvinor\SM\Agent\DesktopStatusX";
			public const string DesktopStatusY		= @"HKLM\Software\Dorvinor\SM\Agent\DesktopStatusY";
			public const string AuthTerm            = @"HKLM\Software\Dorvinor\SM\Agent\AuthTerm";
            public const string DeviceMonitoring    = @"HKLM\Software\Dorvinor\SM\Agent\DeviceMonitoring";
            public const string Prepopulate         = @"HKLM\Software\Dorvinor\SM\Agent\Prepopulate";
            public const string DeviceMonitorShutdownGrace = @"HKLM\Software\Dorvinor\SM\Agent\DeviceMonitorShutdownGrace";

			public const string SSOVersion = @"HKLM\Software\Dorvinor\Version\SSO";
			public const string DisableEnterKey = @"HKLM\Software\Dorvinor\SM\Agent\DisableEnterKey";

			/// <summary>
			/// The same value name exists under both hives; GetSetting opens the HKCU key with full
			/// access and the HKLM key read-only.
			/// </summary>
			public const string VgoLanguageCU       = @"HKCU\Software\Dorvinor\Language";
			public const string VgoLanguageLM       = @"HKLM\Software\Dorvinor\Language";

            public const string CachedCredentialPath = @"HKLM\Software\Dorvinor\SM\Agent\CachedCredentialsStoragePath";
            public const string UseCachedCredentials = @"HKLM\Software\Dorvinor\SM\Agent\UseCachedCredentials";
            public const string CachedCredentialExpiration = @"HKLM\Software\Dorvinor\SM\Agent\CachedCredentialExpiration";

            public const string SkipExtensions = @"HKLM\Software\Dorvinor\SM\Agent\CachedCredentialSkipExtensions";
            public const string SkipFiles = @"HKLM\Software\Dorvinor\SM\Agent\CachedCredentialSkipFiles";
            public const string StealForegroundProcessList = @"HKLM\Software\Dorvinor\SM\Agent\StealForegroundProcessList";
            public const string SkipStealForegroundProcessList = @"HKLM\Software\Dorvinor\SM\Agent\SkipStealForegroundProcessList";

            public const string TransparentLock = @"HKLM\Software\Dorvinor\SM\Agent\TransparentLock";
            public const string TransparentLockTime = @"HKLM\Software\Dorvinor\SM\Agent\TransparentLockTime";
        }

		public class Defaults
		{
			public const string Empty = "";
			public const string None = "None";
		}

		public class Values
		{
			public const string White = "WHITE";
			public const string Black = "BLACK";
		}

		public class Keys
		{
			public const string List          = "LIST";
			public const string SessItem      = "SESSITEM";
			public const string ProcessName   = "PROCESSNAME";
			public const string WindowTitle   = "WINDOWTITLE";
			public const string MatchType     = "MATCHTYPE";
			public const string DotNetKeys    = "KEYS";
			public const string SSOKeys       = "VTABKEY1";

			public const string SendKeysType  = "SENDKEYSTYPE";
		}

		/// <summary>
		/// Lower-case names of the three match methods.
		/// </summary>
		public class MatchTypes
		{
			public const string Exact      = "exact";
			public const string Wildcard   = "wild";
			public const string RegularExp = "regex";
		}

		public class Sections
		{
			public const string SessionManager = "*SessionManager";
			public const string SessionState   = "*SessionState";
		}
	}
}
