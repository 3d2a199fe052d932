/*
 * Wraps one native LDAP session handle, passed through WinLdap calls, and reads the attributes of
 * a single directory entry. Connect opens an SSL session with protocol version 3 and no size
 * limit. Bind then authenticates, and GetAttributes or GetAttributeValues each run a base-scope
 * Search on a DN. Disconnect closes the session, and every method shares the hLDAP handle.
 * Failures throw LdapException, which carries the native return code and the name of the operation
 * that failed.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Dorvinor.SM.Common.Objects.Directory
{
	/// <summary>
	/// Summary description for LdapConnection.
	/// </summary>
	#region public class LdapConnection
	public class LdapConnection
	{
		#region private IntPtr hLDAP
		/// <summary>
		/// Native session handle: zero before Connect and after Disconnect, and passed to every
		/// WinLdap call.
		/// </summary>
		private IntPtr hLDAP;
		#endregion
		#region internal LdapConnection()
		/// <summary>
		/// Creates no session; Connect must run before any other method.
		/// </summary>
		internal LdapConnection() { }
		#endregion
		#region internal void Connect(string szHost, uint nPort)
		/// <summary>
		/// Equivilant to native ldap_init() function, over SSL.
		/// </summary>
		internal void Connect(string szHost, uint nPort)
		{
            // The third argument 1 asks for an SSL session.
            hLDAP = WinLdap.ldap_sslinit(szHost, nPort, 1);

            // A zero handle carries no return code, so the error is read from LdapGetLastError.
            if (hLDAP == IntPtr.Zero)
                throw new LdapException(WinLdap.LdapGetLastError(), "Connect");

            IntPtr val;

            // Option values are passed by reference as an IntPtr that holds the integer itself.
            val = new IntPtr(WinLdap.LDAP_VERSION3);
            WinLdap.ldap_set_option(hLDAP, WinLdap.LDAP_OPT_PROTOCOL_VERSION, ref val);

            val = new IntPtr(WinLdap.LDAP_NO_LIMIT);
            WinLdap.ldap_set_option(hLDAP, WinLdap.LDAP_OPT_SIZELIMIT, ref val);
		}
		#endregion
		#region internal void Bind(string szDN, string szPassword)
		/// <summary>
		/// Equivilant to native ldap_bind() function.
		/// </summary>
		internal void Bind(string szDN, string szPassword)
		{
			// A return of 0 means success; any other value is a native LDAP error code.
			uint nReturn = WinLdap.ldap_simple_bind_s(hLDAP, szDN, szPassword);

			if (nReturn != 0)
			{
				// If the bind fails, the session is switched to protocol version 2 and the bind is
				// retried once with the same credentials.
				IntPtr val = new IntPtr(WinLdap.LDAP_VERSION2);
				nReturn = WinLdap.ldap_set_option(hLDAP, WinLdap.LDAP_OPT_PROTOCOL_VERSION, ref val);
				nReturn = WinLdap.ldap_simple_bind_s(hLDAP, szDN, szPassword);

				if (nReturn != 0)
				{
					// After the second failure the handle is released before throwing, so the
					// caller must Connect again before any further use.
					Disconnect();
					throw new LdapException(nReturn, "Bind");
				}
			}
		}
		#endregion
		#region internal ArrayList GetAttributes(string szBase)
		/// <summary>
		/// Equivilant to native ldap_get_next_attribute() function.
		/// </summary>
		internal ArrayList GetAttributes(string szBase)
		{
			ArrayList attributes = new ArrayList();

			IntPtr hAttribute	= IntPtr.Zero;
			IntPtr ppos			= IntPtr.Zero;

			IntPtr hSearchResult;
			// The returned entry lives inside hSearchResult, so the result may be freed only after
			// the attribute walk ends.
			IntPtr hEntry = Search(szBase, out hSearchResult);
			// ppos receives a BER cursor that each ldap_next_attribute call advances.
			hAttribute  = WinLdap.ldap_first_attribute(hLDAP, hEntry, ref ppos);

			while(hAttribute != IntPtr.Zero)
			{
				// The name is copied into a managed string before ldap_memfree releases the native
				// buffer.
				attributes.Add(Marshal.PtrToStringAnsi(hAttribute));
				WinLdap.ldap_memfree(hAttribute);
				hAttribute = WinLdap.ldap_next_attribute(hLDAP, hEntry, ppos);
			}
			// The cursor is freed first, then the search result that owns the entry.
			WinLdap.ber_free(ppos, 0);
			WinLdap.ldap_msgfree(hSearchResult);

			return attributes;
		}
		#endregion
		#region internal ArrayList GetAttributeValues(string szBase, string szAttr)
		/// <summary>
		/// Equivilant to native ldap_get_values() function.
		/// </summary>
		internal ArrayList GetAttributeValues(string szBase, string szAttr)
		{
			ArrayList attributeValues = new ArrayList();
			IntPtr ppAttributeValues = IntPtr.Zero;

			IntPtr hSearchResult;
			IntPtr hEntry = Search(szBase, out hSearchResult);

			// If the entry lacks the attribute, this returns zero and the method returns an empty
			// list.
			ppAttributeValues = WinLdap.ldap_get_values(hLDAP, hEntry, szAttr);

			if (ppAttributeValues != IntPtr.Zero)
			{
				IntPtr pAttributeValue;
				int pTracker = 0;
				// The values form a null-terminated array of pointers; element i is at offset i *
				// IntPtr.Size, so with 8-byte pointers the third value is read at offset 16.
				while ((pAttributeValue = Marshal.ReadIntPtr(new IntPtr(ppAttributeValues.ToInt64() + pTracker * IntPtr.Size))) != IntPtr.Zero)
				{
					attributeValues.Add(Marshal.PtrToStringAnsi(pAttributeValue));
					pTracker++;
				}
				WinLdap.ldap_value_free(ppAttributeValues);
			}
			WinLdap.ldap_msgfree(hSearchResult);
			
			return attributeValues;
		}
        #endregion

        #region internal void Disconnect()
        /// <summary>
        /// Equivilant to native ldap_unbind() function.
        /// </summary>
        internal void Disconnect()
        {
            // Zeroing the handle marks the session as closed.
            WinLdap.ldap_unbind( hLDAP );
            hLDAP = IntPtr.Zero;
        }
        #endregion
        #region private IntPtr Search( string szBase, out IntPtr hSearchResult )
        /// <summary>
        /// Equivilant to native ldap_search() function. The caller frees hSearchResult with
        /// ldap_msgfree once it is done with the entry.
        /// </summary>
        private IntPtr Search( string szBase, out IntPtr hSearchResult )
        {
            IntPtr hFirstEntry	= IntPtr.Zero;
            hSearchResult	= IntPtr.Zero;

            // Base scope with filter "(objectClass=*)" returns only the entry at szBase; a zero
            // attribute list and AttrsOnly 0 ask for every attribute, with its values.
            uint searchReturn = WinLdap.ldap_search_s(
                hLDAP,
                szBase,
                WinLdap.LDAP_SCOPE_BASE,       // Scope
                "(objectClass=*)",             // Filter
                IntPtr.Zero,                   // Attributes
                0,                          // AttrsOnly          
                ref hSearchResult
            );

            if(searchReturn != 0)
            {
                // The result is freed even on failure, so the caller never owns it when an
                // exception is thrown.
                WinLdap.ldap_msgfree( hSearchResult );
                throw new LdapException( searchReturn, "Search" );
            }

            hFirstEntry = WinLdap.ldap_first_entry( hLDAP, hSearchResult );

            if(hFirstEntry == IntPtr.Zero)
            {
                // The error is captured before ldap_msgfree, which could change the last-error
                // value.
                LdapException eX = new LdapException( WinLdap.LdapGetLastError(), "Search" );
                WinLdap.ldap_msgfree( hSearchResult );
                throw eX;
            }

            return hFirstEntry;
        }
        #endregion

	}
	#endregion

	/// <summary>
	/// Summary description for LdapException.
	/// </summary>
	#region public class LdapException : System.Exception
	public class LdapException : System.Exception
	{
		#region protected uint m_retcode = 0xFF
		protected uint m_retcode				= 0xFF;
		#endregion
		#region protected string m_szThrower
		protected string m_szThrower			= null;
		#endregion
		#region internal LdapException( uint retcode, string szThrower )
		internal LdapException( uint retcode, string szThrower )
		{
			m_retcode    = retcode;
			m_szThrower = szThrower;
		}
		#endregion

		#region internal WinLdap.LDAP_RETCODE ReturnCode
		internal WinLdap.LDAP_RETCODE ReturnCode
		{
			// Casts the raw native code to the enum, so a code with no named member still comes
			// through as a number.
			get { return (WinLdap.LDAP_RETCODE) m_retcode; }
		}
		#endregion
		#region internal string Thrower
		/// <summary>
		/// Name of the operation that failed: "Connect", "Bind" or "Search".
		/// </summary>
		internal string Thrower
		{
			get { return m_szThrower; }
		}
		#endregion
	}
	#endregion
}
