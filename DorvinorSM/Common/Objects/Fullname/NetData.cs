using System;
using System.Runtime.InteropServices;
using Dorvinor.SM.Common.Controls.Settings;

namespace Dorvinor.SM.Common.Objects.Fullname
{
	internal class NetData
	{
		private string m_szAccount;
		private string m_szDomain;
		private string m_szDomainServer;
		private string m_szUsername;

		/// <summary>
		/// Splits "DOMAIN\account". A bare "account" leaves the domain to be resolved later. Any
		/// other shape, such as "a\b\c" or an empty path, leaves both fields null.
		/// </summary>
		internal NetData(string szPath)
		{
			string[] path = SettingsMonitorControl.StringSplit(szPath, "\\");

			switch (path.Length)
			{
				case 2:
					m_szAccount = path[1];
					m_szDomain = path[0];
					break;
				case 1:
					m_szAccount = path[0];
					m_szDomain = null;
					break;
				default:
					m_szAccount = null;
					m_szDomain = null;
					break;
			}
		}

		internal string Account
		{
			get
			{
				return m_szAccount;
			}
		}

		/// <summary>
		/// A null domain is filled in from Environment.UserDomainName on first read and cached from
		/// then on.
		/// </summary>
		internal string Domain
		{
			get
			{
				if (m_szDomain == null)
				{
					m_szDomain = Environment.UserDomainName;
				}

				return m_szDomain;
			}
		}

		/// <summary>
		/// The domain controller is queried on every read. If the query fails, the last successful
		/// value is returned, or null if none has succeeded.
		/// </summary>
		internal string DomainServer
		{
			get
			{
				IntPtr bufptr;

				if (NetAPI.NetGetDCName(null, Domain, out bufptr) == (uint)NetAPI.NetStatus.NERR_Success)
				{
					m_szDomainServer = Marshal.PtrToStringAuto(bufptr);
					NetAPI.NetApiBufferFree(bufptr);
				}

				return m_szDomainServer;
			}
		}

		/// <summary>
		/// Level 10 asks for a USER_INFO_10 record. The full name from the last successful lookup
		/// is kept, so a failed lookup returns the earlier value or null.
		/// </summary>
		internal string Username
		{
			get
			{
				IntPtr bufptr;

				if (NetAPI.NetUserGetInfo(DomainServer, Account, 10, out bufptr) == (uint)NetAPI.NetStatus.NERR_Success)
				{
					USER_INFO_10 info = (USER_INFO_10)Marshal.PtrToStructure(bufptr, typeof(USER_INFO_10));
					m_szUsername = info.usri10_full_name;
					NetAPI.NetApiBufferFree(bufptr);
				}

				return m_szUsername;
			}
		}
	}
}
