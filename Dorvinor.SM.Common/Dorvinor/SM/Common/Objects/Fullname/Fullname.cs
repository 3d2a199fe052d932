/*
 * Looks up the display name of the account held in the stored sync settings, choosing the source
 * by their key type. The LDAP and AD paths read a name attribute over a directory connection. The
 * ADAM and file paths go through NetData and the Windows network user calls. Directory errors are
 * traced and give an empty string, while the NetData paths return whatever NetData holds, which is
 * null when its lookup fails.
 */
using System;
using System.Text;
using Dorvinor.SM.Common.Objects.Directory;
using Dorvinor.SM.Common.Controls.Settings;
using Dorvinor.SM.Localization;


namespace Dorvinor.SM.Common.Objects.Fullname {

    public class Fullname {

        private const int   INT_LDAP_PORT      = 636;   // LDAP over SSL
        private const string SZ_LDAP_ATTR_CN    = "cn";
        private const string SZ_AD_ATTR_DISPLAYNAME = "displayName";

        private SyncData m_SyncData;

        public Fullname() {
            m_SyncData = new SyncData();
        }

        /// <summary>
        /// A key type outside the four cases leaves the result as an empty string.
        /// </summary>
        public string FullUsername {
            get {
                string szUsername = "";
                switch (m_SyncData.KeyType) {
                    case KeyType.KT_LDAP:
                        szUsername = GetUsernameFromLDAP();
                        break;
                    case KeyType.KT_AD:
                        szUsername = GetUsernameFromAD();
                        break;
                    case KeyType.KT_ADAM:
                        szUsername = GetUsernameFromADAM();
                        break;
                    case KeyType.KT_FILE:
                        szUsername = GetUsernameFromFile();
                        break;
                }
                return szUsername;
            }
        }

        /// <summary>
        /// Uses the stored user both as the bind DN and as the entry whose cn is read, taking the
        /// first cn value; an empty server or user skips that work and yields an empty string.
        /// </summary>
        private string GetUsernameFromLDAP() {
            string szName = "";
            LdapConnection connection = null;
            try {
                string szHost       = m_SyncData.Server;
                if ("" != szHost) {
                    string szUser   = m_SyncData.User;
                    string szPass   = m_SyncData.Password;
                    connection = new LdapConnection();
                    // LDAP over SSL, so the bind password is not sent in the clear. Bind must
                    // succeed before the attribute read.
                    connection.Connect(szHost, INT_LDAP_PORT);
                    connection.Bind(szUser, szPass);
                    // read the full name attribute.
                    if ("" != szUser) {
                        System.Collections.ArrayList values = connection.GetAttributeValues(szUser, SZ_LDAP_ATTR_CN);
                        if (0 < values.Count) {
                            szName = (string)values[0];
                        }
                    }
                    // All done now
                    connection.Disconnect();
                }
            }
            catch (Exception eX) {
                // Disconnecting here as well means a failure after Connect does not leave the
                // session open.
                if (null != connection) connection.Disconnect();
                if (SMTrace.Enabled) SMTrace.TraceEvent(SMTraceLevel.Verbose, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), eX, new System.Diagnostics.StackTrace());
            }
            return szName;
        }

        private string GetUsernameFromAD() {
            string szName = "";
            try {
                string szPassword       = m_SyncData.Password;
                string szUser           = m_SyncData.User;
                string szServer         = m_SyncData.Server;
                string szStem;
                string szMethod;
                string szUserID = SyncData.GetNameFromDN(szUser, out szMethod, out szStem);
                string szPath = "LDAP://" + szServer + @"/" + szStem;
                // The entry, the searcher and the results are disposed on every path.
                using (System.DirectoryServices.DirectoryEntry entry =
                    new System.DirectoryServices.DirectoryEntry(szPath, szUser, szPassword,
                                    System.DirectoryServices.AuthenticationTypes.Secure))
                using (System.DirectoryServices.DirectorySearcher ds = new System.DirectoryServices.DirectorySearcher(entry)) {
                    // Escaping stops the user name from adding filter syntax: a*b becomes
                    // (samaccountname=a\2ab) and matches only that literal name.
                    ds.Filter = "(samaccountname=" + EscapeFilterValue(szUserID) + ")";
                    using (System.DirectoryServices.SearchResultCollection res = ds.FindAll()) {
                        // With no match res[0] throws, and a missing displayName makes the [0]
                        // index throw; both end in the catch, which leaves the name empty.
                        szName = res[0].Properties[SZ_AD_ATTR_DISPLAYNAME][0].ToString();
                    }
                }
            }
            catch (Exception eX) {
                if (SMTrace.Enabled) SMTrace.TraceEvent(SMTraceLevel.Verbose, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), eX, new System.Diagnostics.StackTrace());
            }

            return szName;
        }

        // Escapes the characters that have a special meaning in an LDAP search filter.
        private static string EscapeFilterValue(string szValue) {
            // A null value stays null, and concatenating it into the filter leaves an empty match
            // value.
            if (szValue == null) {
                return szValue;
            }
            StringBuilder sb = new StringBuilder(szValue.Length);
            foreach (char c in szValue) {
                switch (c) {
                    // Each special character becomes a backslash plus two hex digits. The
                    // backslash itself must be escaped too, or it would start an escape of its
                    // own. For example, j(s) becomes j\28s\29.
                    case '\\': sb.Append(@"\5c"); break;
                    case '*':  sb.Append(@"\2a"); break;
                    case '(':  sb.Append(@"\28"); break;
                    case ')':  sb.Append(@"\29"); break;
                    case '\0': sb.Append(@"\00"); break;
                    default:   sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private string GetUsernameFromADAM() {
            return new NetData(m_SyncData.User).Username;
        }

        private string GetUsernameFromFile() {
            // Dots become backslashes before splitting, so CORP.jdoe is read as domain CORP and
            // account jdoe; a.b.c yields three parts, for which NetData keeps no account.
            return new NetData(m_SyncData.User.Replace(".", "\\")).Username;
        }

    }
}
