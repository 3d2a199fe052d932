/*
 * Reads settings from the registry through the SettingsWrapper registry class, and keeps a parser
 * loaded with the app-list file whose path is itself a registry setting. Location strings are
 * split into hive, key path and value name by the private helpers, and GetSetting returns its
 * Default whenever the read throws. The constructor first makes sure the app data folder exists,
 * then creates the parser and loads the file if a path is set; GetData and RefreshData reload that
 * file on each call.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using Dorvinor.SM.Common.Controls.Settings;

namespace Dorvinor.SM.Common.Controls.Settings
{
	// Types of setting values
	public enum SettingType { STString, STInt, STBinary };

    public class SettingsMonitorControl
    {
        /// <summary>
        /// Created once in the constructor and reloaded from the AppList path by GetData and
        /// UpdateAppList.
        /// </summary>
        private SettingsWrapper.ManagedCMemParser memParser;

        public SettingsMonitorControl()
        {
            // The returned path is unused here; the call creates the Dorvinor app data folder if
            // needed.
            GetAppDataPath();
            memParser = new SettingsWrapper.ManagedCMemParser(false);
            string path = GetSetting(SettingsKeys.Path.AppList, SettingType.STString, "");
            // An unset AppList comes back as the "" default, so loading is skipped then; GetData
            // and UpdateAppList load without this check.
            if (path != null && !path.Equals(""))
            {
                memParser.LoadFile(path);
            }
        }

        /// <summary>
        /// Gets a setting from the registry
        /// </summary>
        /// <param name="szLocation">Registry path</param>
        /// <param name="Type">Type of value to get</param>
        /// <param name="Default">Default Value to return</param>
        /// <returns>The setting value, or Default if reading it failed</returns>
        public static SettingValue GetSetting(string szLocation, SettingType Type, SettingValue Default)
        {
            SettingsWrapper.eRoot RegRoot = GetRegistryRoot(szLocation);
            string sPath = GetRegistryPath(szLocation);
            string szEntry = GetRegistryEntry(szLocation);

            try
            {
                SettingsWrapper.ManagedCWinRegistry regCtrl;

                // HKLM keys get read and execute rights and false as the third argument; HKCU keys
                // get full access and true.
                if (RegRoot == SettingsWrapper.eRoot.ROOT_LOCAL_MACHINE)
                {
                    regCtrl = new SettingsWrapper.ManagedCWinRegistry(RegRoot, sPath, false, SettingsWrapper.SecurityFlags.KEY_READ | SettingsWrapper.SecurityFlags.KEY_EXECUTE);	// READ|EXEC
                }
                else
                {
                    regCtrl = new SettingsWrapper.ManagedCWinRegistry(RegRoot, sPath, true, SettingsWrapper.SecurityFlags.KEY_ALL_ACCESS);		// ALL
                }

                switch (Type)
                {
                    case SettingType.STInt:
                        {
                            // Default converts implicitly to int here, which throws if it holds no
                            // int; the catch below then returns Default itself.
                            int dwVal = regCtrl.MGetProfileInt(null, szEntry, Default);
                            return new SettingValue(dwVal);
                        }
                    case SettingType.STString:
                        {
                            // Default converts to string; a Default built from an int or bytes
                            // passes null.
                            string szVal = regCtrl.MGetProfileString(null, szEntry, Default, true);
                            return new SettingValue(szVal);
                        }
                    case SettingType.STBinary:
                        {
                            // Default must carry a non-null BinaryValue. Without one the call throws
                            // and Default is returned. The stored value comes back whole.
                            byte[] pbValue = regCtrl.MGetProfileBinary(null, szEntry, Default.BinaryValue, Default.BinaryValue.Length);
                            return new SettingValue(pbValue);
                        }
                    default:
                        // Not reached for the three SettingType values; outside debug builds it
                        // yields an int 0.
                        Debug.Assert(false, "SettingsMonitorControl.GetSetting()");
                        return new SettingValue(0);
                }
            }
            catch (Exception ex)
            {
                if (SMTrace.Enabled)
                {
                    SMTrace.TraceEvent(SMTraceLevel.Error, Localization.LocalizedStrings.TraceLogging.Get("ExceptionCaught"), new Object[] { ex, new StackTrace() });
                    SMTrace.TraceEvent(SMTraceLevel.Verbose, Localization.LocalizedStrings.TraceLogging.Get("SettingsMonitorControl.GetSettingFailedGetting"), new Object[] { szLocation });
                }
            }
            // Reached only after an exception; the same Default object is returned.
            return Default;
        }

        /// <summary>
        /// Loads the file named by AppList on every call, then returns the parser's table for the
        /// section.
        /// </summary>
        public Hashtable GetData(string szSection)
        {
            string path = GetSetting(SettingsKeys.Path.AppList, SettingType.STString, "");
            memParser.LoadFile(path);
            return memParser.Root(szSection);
        }

        public static string[] Enumerate(string szLocation)
        {
            SettingsWrapper.eRoot rRoot = GetRegistryRoot(szLocation);
            string sPath = GetRegistryPath(szLocation);

            // Only the key path is used; the last token is dropped, so "HKLM\A\B" lists key A and
            // a location needs a value name or trailing backslash after the key to list it.
            SettingsWrapper.ManagedCWinRegistry regCtrl = new SettingsWrapper.ManagedCWinRegistry(rRoot, sPath, false, SettingsWrapper.SecurityFlags.KEY_READ | SettingsWrapper.SecurityFlags.KEY_EXECUTE);

            return regCtrl.MEnumerate(null, true);
        }

        public static string[] StringSplit(string szIn, string szDel)
        {
            // Each character of szDel is a separate delimiter, and at most 50 pieces are made, the
            // last keeping the rest of the string unsplit.
            return szIn.Split(szDel.ToCharArray(), 50);
        }

        public static string GetAppDataPath()
        {
            string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            // Example: a roaming folder "C:\Users\x\AppData\Roaming" gives
            // "C:\Users\x\AppData\Roaming\Dorvinor". CreateDirectory does nothing if the folder
            // already exists.
            string dirPath = appDataPath + "\\Dorvinor";
            System.IO.Directory.CreateDirectory(dirPath);
            return dirPath;
        }

        public void RefreshData()
        {
            // A new registry wrapper is created and released before the app list is reloaded.
            SettingsWrapper.ManagedCWinRegistry win = new SettingsWrapper.ManagedCWinRegistry();
            win.Release();
            UpdateAppList();
        }

        private static SettingsWrapper.eRoot GetRegistryRoot(string szLoc)
        {
            SettingsWrapper.eRoot eRoot = SettingsWrapper.eRoot.ROOT_GLOBAL;				// Current User
            string[] tokens = StringSplit(szLoc, @"\");
            // A location with no backslash gives one token and keeps the current user root, as
            // does any first token other than HKLM or HKCU.
            if (1 < tokens.Length)
            {
                switch (tokens[0])
                {
                    case "HKLM":
                        eRoot = SettingsWrapper.eRoot.ROOT_LOCAL_MACHINE;	// Local Machine

                        break;
                    case "HKCU":
                        eRoot = SettingsWrapper.eRoot.ROOT_GLOBAL;				// Current User
                        break;
                }
            }

            return eRoot;
        }

        private static string GetRegistryPath(string szLoc)
        {
            string szPath = "";
            string[] tokens = StringSplit(szLoc, @"\");
            if (1 < tokens.Length)
            {
                // Joins tokens 1 to n-2. "HKLM\Software\Dorvinor\Shell\Path" gives
                // "Software\Dorvinor\Shell", and "HKLM\X" gives "".
                for (int nPath = 1; nPath < tokens.Length - 1; nPath++)
                {
                    szPath += tokens[nPath];

                    if (nPath != tokens.Length - 2)
                    {
                        szPath += @"\";
                    }
                }
            }

            return szPath;
        }

        private static string GetRegistryEntry(string szLoc)
        {
            string szEntry = "";

            string[] tokens = StringSplit(szLoc, @"\");
            if (1 < tokens.Length)
            {
                // "HKLM\Software\Dorvinor\Shell\Path" gives "Path"; a trailing backslash gives "".
                szEntry = tokens[tokens.Length - 1];
            }

            return szEntry;
        }

        private void UpdateAppList()
        {
            // Errors reading the path or loading the file are logged when tracing is on and
            // otherwise dropped, so a refresh never throws.
            try
            {
                string path = GetSetting(SettingsKeys.Path.AppList, SettingType.STString, "");
                memParser.LoadFile(path);
            }
            catch (Exception ex)
            {
                if (SMTrace.Enabled)
                {
                    SMTrace.TraceEvent(SMTraceLevel.Error, Localization.LocalizedStrings.TraceLogging.Get("ExceptionCaught"), new Object[] { ex, new StackTrace() });
                }
            }
        }
    }
}
