using System;
using Microsoft.Win32;
using Dorvinor.SM.Common.Objects.Exceptions;

namespace SettingsWrapper
{
	public enum eRoot
	{
		ROOT_GLOBAL,			// Current User
		ROOT_LOCAL_MACHINE		// Local Machine
	}

	/// <summary>
	/// Registry access rights, with their Windows values.
	/// </summary>
	[Flags]
	public enum SecurityFlags
	{
		KEY_READ = 0x20019,
		KEY_EXECUTE = 0x20019,
		KEY_ALL_ACCESS = 0xF003F
	}

	/// <summary>
	/// One registry key, read as the profile calls of the settings layer read it. The key is
	/// opened for each call and closed after it, so no handle is left open for the object's
	/// callers to release, and each call sees what other processes wrote.
	/// </summary>
	public class ManagedCWinRegistry
	{
		private const int KEY_SET_VALUE = 0x0002;

		private RegistryKey m_hive;
		private string m_szKeyPath;

		public ManagedCWinRegistry()
		{
			m_hive = null;
		}

		/// <summary>
		/// Creates the key when bCreate is true, else opens it, writable only when the flags ask
		/// for it. A key that can't be had throws SMNullReferenceException.
		/// </summary>
		public ManagedCWinRegistry(eRoot root, string szKeyPath, bool bCreate, SecurityFlags flags)
		{
			m_hive = (root == eRoot.ROOT_LOCAL_MACHINE) ? Registry.LocalMachine : Registry.CurrentUser;
			m_szKeyPath = szKeyPath;
			using (RegistryKey key = bCreate ? m_hive.CreateSubKey(szKeyPath) : m_hive.OpenSubKey(szKeyPath, ((int)flags & KEY_SET_VALUE) != 0))
			{
				new NullVerifier().Verify(key, szKeyPath);
			}
		}

		public int MGetProfileInt(string szSection, string szEntry, int nDefault)
		{
			object value = GetValue(szSection, szEntry);
			return (value == null) ? nDefault : Convert.ToInt32(value);
		}

		/// <summary>
		/// bExpand replaces %NAME% with the value of that environment variable.
		/// </summary>
		public string MGetProfileString(string szSection, string szEntry, string szDefault, bool bExpand)
		{
			string szValue = GetValue(szSection, szEntry) as string;
			if (szValue == null)
			{
				return szDefault;
			}
			return bExpand ? Environment.ExpandEnvironmentVariables(szValue) : szValue;
		}

		/// <summary>
		/// nLength is the length of the default, which the native call needs. It does not limit
		/// the read: the stored value comes back whole.
		/// </summary>
		public byte[] MGetProfileBinary(string szSection, string szEntry, byte[] pbDefault, int nLength)
		{
			byte[] pbValue = GetValue(szSection, szEntry) as byte[];
			return (pbValue == null) ? pbDefault : pbValue;
		}

		/// <summary>
		/// Lists the subkey names when bKeys is true, else the value names.
		/// </summary>
		public string[] MEnumerate(string szSection, bool bKeys)
		{
			using (RegistryKey key = OpenSection(szSection))
			{
				return bKeys ? key.GetSubKeyNames() : key.GetValueNames();
			}
		}

		/// <summary>
		/// Ends the object's use of the key; no handle is held between calls.
		/// </summary>
		public void Release()
		{
			m_hive = null;
		}

		/// <summary>
		/// A null section is the key itself.
		/// </summary>
		private RegistryKey OpenSection(string szSection)
		{
			string szPath = (szSection == null) ? m_szKeyPath : m_szKeyPath + "\\" + szSection;
			RegistryKey key = m_hive.OpenSubKey(szPath);
			new NullVerifier().Verify(key, szPath);
			return key;
		}

		private object GetValue(string szSection, string szEntry)
		{
			using (RegistryKey key = OpenSection(szSection))
			{
				return key.GetValue(szEntry, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
			}
		}
	}
}
