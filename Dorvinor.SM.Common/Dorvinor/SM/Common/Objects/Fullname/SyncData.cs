using System;
using System.Text;
using Dorvinor.SM.Common.Controls.Settings;
using Dorvinor.SM.Common.Objects.Exceptions;
using SettingsWrapper;

namespace Dorvinor.SM.Common.Objects.Fullname
{
    /// <summary>
    /// Works on the first configured sync whose Path names a known sync module. Its subkey name is
    /// substituted for $NAME in every registry path below.
    /// </summary>
    internal class SyncData
    {
        private const string SZ_LDAP_KEY_CONTAINER_NAME = "LDAP Authentication ";
        private const string SZ_AD_KEY_CONTAINER_NAME = "AD Authentication ";
        private const string SZ_ADAM_KEY_CONTAINER_NAME = "ADAM Authentication ";
        private const string SZ_LDAP_DLL = "ldapsync.dll";
        private const string SZ_AD_DLL = "adsync.dll";
        private const string SZ_ADAM_DLL = "AdamSyncExt.dll";
        private const string SZ_FILE_DLL = "filesync.dll";
        /// <summary>
        /// Buffer size in bytes for GetUserName. The same value is passed as the in/out length.
        /// </summary>
        private const uint INT_UNLEN = 256;

        private KeyType m_Type;
        private IntPtr m_hProv;
        private IntPtr m_hXchgKey;
        private IntPtr m_hKey;
        private string m_szRegKey;

        /// <summary>
        /// The loop stops at the first recognised sync. If none matches, m_Type keeps the last
        /// KT_UNKNOWN and m_szRegKey stays null.
        /// </summary>
        internal SyncData()
        {
            string[] syncs = GetSyncs();

            if (null != syncs)
            {
                for (int i = 0; i < syncs.Length; i++)
                {
                    m_Type = GetSyncType(syncs[i]);

                    if (KeyType.KT_UNKNOWN != m_Type)
                    {
                        m_szRegKey = syncs[i];
                        break;
                    }
                }
            }

            m_hProv = IntPtr.Zero;
            m_hXchgKey = IntPtr.Zero;
            m_hKey = IntPtr.Zero;
        }

        internal KeyType KeyType
        {
            get
            {
                return m_Type;
            }
        }

        private string RegistryKey
        {
            get
            {
                return m_szRegKey;
            }
        }

        /// <summary>
        /// Returns an empty string when the session key or the encrypted password is empty, or when
        /// acquiring the context or a key, or the decryption, fails.
        /// </summary>
        internal string Password
        {
            get
            {
                string szValue = "";
                bool success = false;
                byte[] sessionKey = SessionKey;
                byte[] encPassword = EncPassword;

                if (0 != sessionKey.Length && 0 != encPassword.Length)
                {
                    // The first attempt opens the user's key container with no flags.
                    success = CryptoAPI.CryptAcquireContext(ref m_hProv, ContainerName, CryptoAPI.MS_DEF_PROV, CryptoAPI.PROV_RSA_FULL, 0);

                    if (false == success)
                    {
                        // The retry looks for the same container in the machine key store.
                        success = CryptoAPI.CryptAcquireContext(ref m_hProv, ContainerName, CryptoAPI.MS_DEF_PROV, CryptoAPI.PROV_RSA_FULL, CryptoAPI.CRYPT_MACHINE_KEYSET);
                    }

                    if (success)
                    {
                        // The stored session key blob is imported with this exchange key.
                        success = CryptoAPI.CryptGetUserKey(m_hProv, CryptoAPI.AT_KEYEXCHANGE, ref m_hXchgKey);
                    }

                    if (success)
                    {
                        success = CryptoAPI.CryptImportKey(m_hProv, sessionKey, (uint)sessionKey.Length, m_hXchgKey, 0, ref m_hKey);
                    }

                    if (success)
                    {
                        uint dwDataLen = (uint)encPassword.Length;

                        // Decryption is in place, so encPassword holds the plaintext bytes
                        // afterwards, dwDataLen of them without the padding. Final is true
                        // because the whole value is one block of data.
                        success = CryptoAPI.CryptDecrypt(m_hKey, IntPtr.Zero, true, 0, encPassword, ref dwDataLen);

                        if (success)
                        {
                            szValue = Encoding.ASCII.GetString(encPassword, 0, (int)dwDataLen);
                        }
                    }

                    // The keys and the context are released, whichever step failed.
                    if (IntPtr.Zero != m_hKey)
                    {
                        CryptoAPI.CryptDestroyKey(m_hKey);
                        m_hKey = IntPtr.Zero;
                    }
                    if (IntPtr.Zero != m_hXchgKey)
                    {
                        CryptoAPI.CryptDestroyKey(m_hXchgKey);
                        m_hXchgKey = IntPtr.Zero;
                    }
                    if (IntPtr.Zero != m_hProv)
                    {
                        CryptoAPI.CryptReleaseContext(m_hProv, 0);
                        m_hProv = IntPtr.Zero;
                    }
                }

                return szValue;
            }
        }

        /// <summary>
        /// FileSystemUser takes precedence. The User value is read only when FileSystemUser is null
        /// or empty.
        /// </summary>
        internal string User
        {
            get
            {
                string regPath = SettingsKeys.Path.FileSystemUser.Replace("$NAME", RegistryKey);
                string user = SettingsMonitorControl.GetSetting(regPath,
                    SettingType.STString,
                    new SettingValue(""));

                if (null == user || "" == user)
                {
                    regPath = SettingsKeys.Path.SyncUser.Replace("$NAME", RegistryKey);
                    user = SettingsMonitorControl.GetSetting(regPath,
                        SettingType.STString,
                        new SettingValue(""));
                }

                return user;
            }
        }

        /// <summary>
        /// Only the first server entry is read, and it comes from HKLM, not HKCU.
        /// </summary>
        internal string Server
        {
            get
            {
                string regPath = SettingsKeys.Path.SyncServer.Replace("$NAME", RegistryKey);
                return SettingsMonitorControl.GetSetting(regPath,
                    SettingType.STString,
                    new SettingValue(""));
            }
        }

        /// <summary>
        /// Builds "&lt;windows user&gt; &lt;type&gt;". For example, user "alice" with KT_AD gives
        /// "alice AD Authentication " with its trailing space. KT_FILE and unknown types give
        /// "alice ".
        /// </summary>
        internal string ContainerName
        {
            get
            {
                string szCryptoKeyContainerType = "";
                byte[] user = new byte[INT_UNLEN];
                uint userLen = INT_UNLEN;

                switch (m_Type)
                {
                    case KeyType.KT_LDAP:
                        szCryptoKeyContainerType = SZ_LDAP_KEY_CONTAINER_NAME;
                        break;
                    case KeyType.KT_AD:
                        szCryptoKeyContainerType = SZ_AD_KEY_CONTAINER_NAME;
                        break;
                    case KeyType.KT_ADAM:
                        szCryptoKeyContainerType = SZ_ADAM_KEY_CONTAINER_NAME;
                        break;
                    default:
                        szCryptoKeyContainerType = "";
                        break;
                }

                CryptoAPI.GetUserName(user, ref userLen);
                // The returned length includes the terminating null, hence the -1. For example,
                // "alice" reports 6 and yields 5 characters.
                return Encoding.ASCII.GetString(user).Substring(0, (int)userLen - 1) + " " + szCryptoKeyContainerType;
            }
        }

        /// <summary>
        /// The stored value is UU-encoded text. An empty setting yields a zero-length array, which
        /// makes Password return "".
        /// </summary>
        internal byte[] EncPassword
        {
            get
            {
                byte[] password = new byte[0];

                string regPath = SettingsKeys.Path.SyncPassword.Replace("$NAME", RegistryKey);
                string enc = SettingsMonitorControl.GetSetting(regPath,
                    SettingType.STString,
                    new SettingValue(""));

                if ("" != enc)
                {
                    password = new UUCodec().UUDecode(enc);
                }

                return password;
            }
        }

        /// <summary>
        /// Binary value. It defaults to a zero-length array when the setting is absent.
        /// </summary>
        private byte[] SessionKey
        {
            get
            {
                string regPath = SettingsKeys.Path.SyncSession.Replace("$NAME", RegistryKey);
                return SettingsMonitorControl.GetSetting(regPath,
                    SettingType.STBinary,
                    new SettingValue(new byte[0])).BinaryValue;
            }
        }

        /// <summary>
        /// LDAP and AD take the first dc= component of the DN. ADAM takes the part before the
        /// backslash, and FILE the part before the first dot. Unknown types give "".
        /// </summary>
        public string Domain
        {
            get
            {
                string szValue = "";
                
                switch(m_Type)
                {
                    case KeyType.KT_LDAP:
                    case KeyType.KT_AD:
                        szValue = GetDomainFromDN(this.User);
                        break;
                    case KeyType.KT_ADAM:
                        szValue = GetFromPath(this.User, @"\", true);
                        break;
                    case KeyType.KT_FILE:
                        szValue = GetFromPath(this.User, ".", true);
                        break;
                }
                return szValue;
            }
        }

        /// <summary>
        /// LDAP and AD take the value of the first RDN. ADAM and FILE take the last separated part,
        /// lowercased.
        /// </summary>
        public string Username
        {
            get
            {
                string szValue = "";

                switch (m_Type)
                {
                    case KeyType.KT_LDAP:
                    case KeyType.KT_AD:
                        string type;
                        string root;
                        szValue = GetNameFromDN(this.User, out type, out root);
                        break;
                    case KeyType.KT_ADAM:
                        szValue = GetFromPath(this.User, @"\", false);
                        break;
                    case KeyType.KT_FILE:
                        szValue = GetFromPath(this.User, ".", false);
                        break;
                }
                return szValue;
            }
        }

        /// <summary>
        /// Gets the name from distinguished name (DN), this should account for commas and slashes inside the name
        /// </summary>
        /// <param name="szDN"></param>
        /// <param name="type">The distinguished type (such as CN or DC) or null</param>
        /// <param name="root">The root of the distinguised name (all but include but not including the first comma) or null</param>
        /// <returns></returns>
        public static string GetNameFromDN(string szDN, out string type, out string root)
        {
            // Example: "CN=Smith\, John,OU=Staff" gives type "CN", root "OU=Staff" and returns
            // "Smith\, John". Escape backslashes are kept, not removed.
            int firstEq = szDN.IndexOf('=');
            int firstComma = -1;
            if (firstEq >= 0)
            {
                bool bHasSlash = false;
                for (int i = firstEq + 1; i < szDN.Length; i++)
                {
                    // The character after a backslash is skipped, so an escaped comma or backslash
                    // never ends the name.
                    if (bHasSlash)
                    {
                        bHasSlash = false;
                        continue;
                    }
                    if (szDN[i] == '\\')
                    {
                        bHasSlash = true;
                        continue;
                    }
                    if (szDN[i] == ',')
                    {
                        firstComma = i;
                        break;
                    }
                }
            }
            // Without an "=", the whole input is returned and both out values are empty.
            if (firstEq < 0)
            {
                type = String.Empty;
                root = String.Empty;
                return szDN;
            }
            type = szDN.Substring(0, firstEq);
            if (firstComma < 0)
            {
                root = String.Empty;
                return szDN.Substring(firstEq + 1);
            }
            root = szDN.Substring(firstComma + 1);
            return szDN.Substring(firstEq + 1, firstComma - (firstEq + 1));
        }

        #region private methods

        /// <summary>
        /// A non-empty SyncOrder, as a comma list, fixes the order. An empty one falls back to
        /// enumerating the Syncs subkeys. A null setting yields null.
        /// </summary>
        private string[] GetSyncs()
        {
            try
            {
                string[] syncs = null;
                
                string syncOrdering = SettingsMonitorControl.GetSetting(SettingsKeys.Path.SyncOrder,
                    SettingType.STString,
                    new SettingValue(""));

                if (null != syncOrdering)
                {
                    if ("" != syncOrdering)
                    {
                        syncs = SettingsMonitorControl.StringSplit(syncOrdering, ",");
                    }
                    else
                    {
                        syncs = SettingsMonitorControl.Enumerate(SettingsKeys.Path.SyncManager);
                    }
                }

                return syncs;
            }
            catch (SMNullReferenceException e)
            {
                new ErrorLogger(e);
            }

            return null;
        }

        /// <summary>
        /// Module names are tested in this order, case-insensitively, and the first substring match
        /// wins.
        /// </summary>
        private KeyType GetSyncType(string szSync)
        {
            KeyType type = KeyType.KT_UNKNOWN;

            string regPath = SettingsKeys.Path.SyncPath.Replace("$NAME", szSync);
            string path = SettingsMonitorControl.GetSetting(regPath,
                SettingType.STString,
                new SettingValue(""));

            if (-1 < path.IndexOf(SZ_LDAP_DLL, StringComparison.CurrentCultureIgnoreCase))
            {
                type = KeyType.KT_LDAP;
            }
            else if (-1 < path.IndexOf(SZ_AD_DLL, StringComparison.CurrentCultureIgnoreCase))
            {
                type = KeyType.KT_AD;
            }
            else if (-1 < path.IndexOf(SZ_ADAM_DLL, StringComparison.CurrentCultureIgnoreCase))
            {
                type = KeyType.KT_ADAM;
            }
            else if (-1 < path.IndexOf(SZ_FILE_DLL, StringComparison.CurrentCultureIgnoreCase))
            {
                type = KeyType.KT_FILE;
            }

            return type;
        }

        /// <summary>
        /// The DN is lowercased first. Example: "CN=A,DC=Corp,DC=com" gives "corp", because only
        /// the first dc= part is used.
        /// </summary>
        private string GetDomainFromDN(string szCN)
        {
            string szDomain = "";

            try
            {
                string[] domains = SettingsMonitorControl.StringSplit(szCN.ToLower(), ",");

                for (int i = 0; i < domains.Length; i++)
                {
                    if (domains[i].StartsWith("dc="))
                    {
                        szDomain = domains[i].Substring(3);
                        break;
                    }
                }
            }
            catch (SMNullReferenceException e)
            {
                new ErrorLogger(e);
            }
            catch (NullReferenceException e)
            {
                new ErrorLogger(e);
            }

            return szDomain;
        }

        /// <summary>
        /// A domain needs at least two parts, so "corp\alice" gives "corp" and "alice", while
        /// "alice" alone gives domain "" and name "alice".
        /// </summary>
        private string GetFromPath(string szPath, string szTerm, bool bDomain)
        {
            string szValue = "";

            string szLower = szPath.ToLower();

            if ("" != szLower)
            {
                string[] values = SettingsMonitorControl.StringSplit(szLower, szTerm);

                if (null != values)
                {
                    if (bDomain)
                    {
                        if (1 < values.Length)
                        {
                            szValue = values[0];
                        }
                    }
                    else if (0 < values.Length)
                    {
                        szValue = values[values.Length - 1];
                    }
                }
            }

            return szValue;
        }


        #endregion
    }
}
