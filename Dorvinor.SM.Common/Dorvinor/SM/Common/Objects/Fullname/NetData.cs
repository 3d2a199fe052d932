/*
 * Resolves an account given as domain\account or as a bare account to its full name through the
 * Windows network calls. Username finds a domain controller through DomainServer, which resolves
 * Domain first, then asks that controller for level-10 user info. Each property read repeats the
 * native calls, and each buffer they return is freed after its contents are copied.
 */
using System;
using System.Runtime.InteropServices;
using Dorvinor.SM.Common.Controls.Settings;

namespace Dorvinor.SM.Common.Objects.Fullname {
    class NetData {

        private string m_szAccount;
        private string m_szDomain;
        private string m_szDomainServer;
        private string m_szUsername;

        internal NetData(string szPath) {
            // Two parts mean domain and account. One part means account only, with the domain
            // taken on first use from the process's user domain. Any other count leaves the
            // account null.
            string[] arrSlashed = SettingsMonitorControl.StringSplit(szPath, "\\");
            if (arrSlashed.Length == 2) {
                m_szAccount = arrSlashed[1];
                m_szDomain = arrSlashed[0];
            }
            else if (arrSlashed.Length == 1) {
                m_szAccount = arrSlashed[0];
                m_szDomain = null;    // means define at use
            }
            else {
                m_szAccount = null;
                m_szDomain = null;    // means define at use
            }
        }

        internal string Account {
            get { return m_szAccount; }
        }

        internal string Domain {
            get {
                if (m_szDomain == null) {
                    m_szDomain = System.Environment.UserDomainName;
                }
                return m_szDomain;
            }
        }

        /// <summary>
        /// On failure this returns the server found by an earlier read, or null if there was none;
        /// a null server makes NetUserGetInfo query the local machine.
        /// </summary>
        internal string DomainServer {
            get {
                IntPtr objDomainServerBuffer;
                int iRetVal = NetAPI.NetGetDCName(null, Domain, out objDomainServerBuffer);
                if (iRetVal == NetAPI.NERR_Success) {
                    m_szDomainServer = Marshal.PtrToStringAuto(objDomainServerBuffer);
                    NetAPI.NetApiBufferFree(objDomainServerBuffer);
                }
                return m_szDomainServer;
            }
        }

        internal string Username {
            get {
                IntPtr infoBuffer;
                // Level 10 returns a USER_INFO_10 record whose full-name field is copied before
                // the buffer is freed; on failure the previous result, or null, is returned.
                int iRetVal = NetAPI.NetUserGetInfo(DomainServer, Account, 10, out infoBuffer);
                if (iRetVal == NetAPI.NERR_Success) {
                    USER_INFO_10 objUserInfo = (USER_INFO_10)Marshal.PtrToStructure(infoBuffer, typeof(USER_INFO_10));
                    m_szUsername = objUserInfo.usri10_full_name;
                    NetAPI.NetApiBufferFree(infoBuffer);
                }
                return m_szUsername;
            }
        }

    }
}
