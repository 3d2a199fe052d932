/*
 * Declares the wldap32 entry points, the constants passed to them and an enum for their result
 * codes, so that callers can drive a directory session. A session starts from ldap_init or
 * ldap_sslinit. These return the handle that every other call takes. The session then goes through
 * ldap_connect and a bind, and ends with ldap_unbind. A search result is walked with
 * ldap_first_entry and ldap_next_entry, then per entry with the attribute and value calls. Each
 * buffer the library allocates goes back through its matching free call, and no CharSet is given,
 * so string arguments marshal as ANSI.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Dorvinor.SM.Common.Objects.Directory {
    /// <summary>
    /// Declares the wldap32 entry points and constants. Connection and message handles are native
    /// pointers, passed as IntPtr throughout so that they keep their full size in a 64-bit process.
    /// </summary>
    public class WinLdap {

        // consts from winber.h
        internal const int LDAP_SCOPE_BASE      = 0x00;
        /// <summary>
        /// Search scopes for ldap_search_s: base reads only the named entry, one-level reads its
        /// direct children, and subtree reads the entry and everything below it.
        /// </summary>
        internal const int LDAP_SCOPE_ONELEVEL  = 0x01;
        internal const int LDAP_SCOPE_SUBTREE   = 0x02;

        // consts from lfdapi.h, defines some commonly used constants mapped to values
        internal const int LDAP_BIND_CMD        = 0x60; /* 96 */
        /// <summary>
        /// Protocol operation tags, one per request type; none of the calls declared here takes
        /// them as an argument.
        /// </summary>
        internal const int LDAP_UNBIND_CMD      = 0x42; /* 66 */
        internal const int LDAP_SEARCH_CMD      = 0x63; /* 99 */
        internal const int LDAP_MODIFY_CMD      = 0x66; /* 102 */
        internal const int LDAP_ADD_CMD         = 0x68; /* 104 */
        internal const int LDAP_DELETE_CMD      = 0x4a; /* 74 */
        internal const int LDAP_MODRDN_CMD      = 0x6c; /* 108 */
        internal const int LDAP_COMPARE_CMD     = 0x6e; /* 110 */
        internal const int LDAP_ABANDON_CMD     = 0x50; /* 80 */
        internal const int LDAP_SESSION_CMD     = 0x71; /* 113 */
        internal const int LDAP_EXTENDED_CMD    = 0x77; /* 119 */

        // LDAP authentication option
        internal const int LDAP_AUTH_NEGOTIATE  = 0x486; /* 1158 */

        // consts for "mod_op"
        internal const int LDAP_MOD_ADD         = 0x0000;
        /// <summary>
        /// mod_op values for LDAPMod take exactly one of add, delete or replace, optionally ORed
        /// with LDAP_MOD_BER, which says the value array holds berval pointers instead of strings;
        /// for example, replace with binary values is 0x0002 | 0x0080 = 0x0082.
        /// </summary>
        internal const int LDAP_MOD_DELETE      = 0x0001;
        internal const int LDAP_MOD_REPLACE     = 0x0002;
        internal const int LDAP_MOD_BER         = 0x0080;

        // consts for "ldap_get_option" API
        internal const int LDAP_OPT_SIZELIMIT                   = 0x03;
        /// <summary>
        /// Option codes for ldap_get_option and ldap_set_option, both of which move the value
        /// through an IntPtr-sized slot.
        /// </summary>
        internal const int LDAP_OPT_PROTOCOL_VERSION            = 0x11;
        internal const int LDAP_OPT_SSL                         = 0x0A;

        // Version of LDAP we support
        internal const int LDAP_VERSION1        = 1;
        internal const int LDAP_VERSION2        = 2;
        internal const int LDAP_VERSION3        = 3;

        /// <summary>
        /// Resolves to 2 at compile time, since it is a const bound to LDAP_VERSION2.
        /// </summary>
        internal const int LDAP_VERSION         = LDAP_VERSION2;

        // no size limit
        internal const int LDAP_NO_LIMIT        = 0;

        // for return codes
        internal const int LDAP_SUCCESS                                 = 0x00;
        /// <summary>
        /// Result codes kept as loose constants so they compare directly with the uint the calls
        /// return; the same values appear in LDAP_RETCODE, and LDAP_ALREADY_EXISTS is the only one
        /// typed uint.
        /// </summary>
        internal const int LDAP_NO_SUCH_ATTRIBUTE                       = 0x10;
        internal const int LDAP_NO_SUCH_OBJECT                          = 0x20;
        internal const int LDAP_SIZELIMIT_EXCEEDED                      = 0x04;
        internal const int ERROR_UNKNOWN                                = 0xFF;
        internal const uint LDAP_ALREADY_EXISTS                         = 0x44;
        
        /// <summary>
        /// Reads the error code of the last failing call, which is the only reason available for
        /// calls such as ldap_init that report failure just by returning IntPtr.Zero.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint LdapGetLastError();
        [DllImport("wldap32.dll")]
        internal static extern string ldap_err2string(uint err);

        /// <summary>
        /// Opens the connection for a handle from ldap_init or ldap_sslinit; passing IntPtr.Zero as
        /// timeout leaves the library default in place.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_connect(IntPtr ldap, IntPtr timeout);
        /// <summary>
        /// Synchronous add: attrs points to a null-terminated array of LDAPMod pointers, each
        /// carrying LDAP_MOD_ADD.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_add_s(IntPtr ldap, string dn, IntPtr attrs);
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_delete_s(IntPtr ldap, string dn);
        /// <summary>
        /// Synchronous modify with the DN as a managed string; the overload further down takes the
        /// DN as a raw pointer, and C# picks between them by the type of the argument.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_modify_s(IntPtr ldap, string dn, IntPtr modify);
        /// <summary>
        /// Creates a session handle without contacting the server; IntPtr.Zero means failure, with
        /// the reason available from LdapGetLastError.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_init(string host, uint port);
        /// <summary>
        /// Works like ldap_init, with a nonzero secure argument turning on SSL for the session.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_sslinit(string host, uint port, int secure);
        /// <summary>
        /// Reads an option into an IntPtr-sized slot, which holds the number itself for numeric
        /// options such as LDAP_OPT_SIZELIMIT.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_get_option(IntPtr ldap, int option, out IntPtr outvalue);
        /// <summary>
        /// Writes an option from a slot passed by reference, so a numeric option goes in as an
        /// IntPtr holding the number, for example new IntPtr(3) for protocol version 3.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_set_option(IntPtr ldap, uint option, ref IntPtr invalue);
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_simple_bind_s(IntPtr ldap, string dn, string password);
        /// <summary>
        /// Synchronous search: attribs is a null-terminated array of attribute names or IntPtr.Zero
        /// for all attributes, a nonzero attrs_only returns names without values, and result
        /// receives a message that is released with ldap_msgfree.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_search_s(IntPtr ld, string search_base, uint scope, string filter, IntPtr attribs, uint attrs_only, ref IntPtr result);
        /// <summary>
        /// Returns a null-terminated array of string pointers for one attribute of an entry, or
        /// IntPtr.Zero when the entry has none; the array goes back through ldap_value_free.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_get_values(IntPtr ldap, IntPtr message, string attribute);
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_value_free(IntPtr values_ptr);
        /// <summary>
        /// Frees the BerElement that ldap_first_attribute filled in, once attribute iteration for
        /// an entry is over.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern void ber_free(IntPtr pBerElement, int fbuf);
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_msgfree(IntPtr msg_ptr);
        /// <summary>
        /// Closes the session and frees the handle, which cannot be used afterwards.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_unbind(IntPtr ldap);
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_modify_s(IntPtr ldap, IntPtr dn, IntPtr mods);
        /// <summary>
        /// Renames or moves an entry: a null newParent keeps it under its current parent, and a
        /// nonzero DeleteOldRDN removes the old naming value from the entry.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_rename_ext_s(IntPtr ldap, string dn, string newRDN, string newParent, int DeleteOldRDN, IntPtr ServerControls, IntPtr ClientControls);
        /// <summary>
        /// Entry iteration over a search result: the first call gives the first entry, the next
        /// call gives the one after a given entry, and IntPtr.Zero marks the end.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_first_entry(IntPtr ldap, IntPtr message);
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_next_entry(IntPtr ldap, IntPtr message);
        /// <summary>
        /// Attribute iteration within one entry: the first call returns a name and fills
        /// pBerElement, which each next call then takes as its cursor; every returned name is
        /// released with ldap_memfree.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_first_attribute(IntPtr ldap, IntPtr message, ref IntPtr pBerElement);
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_next_attribute(IntPtr ldap, IntPtr message, IntPtr pBerElement);
        [DllImport("wldap32.dll")]
        internal static extern uint ldap_memfree(IntPtr mem_ptr);
        /// <summary>
        /// Returns the DN of an entry in a library buffer, which is released with ldap_memfree.
        /// </summary>
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_get_dn(IntPtr ldap, IntPtr message);
        [DllImport("wldap32.dll")]
        internal static extern IntPtr ldap_dn2ufn(string dn);

        /// <summary>
        /// Binary attribute value, laid out as a byte count followed by a pointer to the bytes; in
        /// a 64-bit process sequential layout puts four bytes of padding before the pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        protected class berval {
            public uint bv_len;
            public IntPtr bv_val;
        }

        /// <summary>
        /// One modification for ldap_add_s or ldap_modify_s: the operation, a pointer to the
        /// attribute name, and a pointer to a null-terminated array of value pointers, which are
        /// berval pointers when mod_op includes LDAP_MOD_BER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        protected class LDAPMod {
            public uint mod_op;
            public IntPtr mod_type;
            public IntPtr modv_strvals;
        }

        /// <summary>
        /// Names for the uint result codes, so that a return value can be cast and then compared or
        /// printed; LDAP_REFERRAL_V2 and LDAP_PARTIAL_RESULTS share 9, so converting 9 to text may
        /// give either name.
        /// </summary>
        public enum LDAP_RETCODE {
            LDAP_SUCCESS = 0x00,
            LDAP_OPERATIONS_ERROR = 0x01,
            LDAP_PROTOCOL_ERROR = 0x02,
            LDAP_TIMELIMIT_EXCEEDED = 0x03,
            LDAP_SIZELIMIT_EXCEEDED = 0x04,
            LDAP_COMPARE_FALSE = 0x05,
            LDAP_COMPARE_TRUE = 0x06,
            LDAP_AUTH_METHOD_NOT_SUPPORTED = 0x07,
            LDAP_STRONG_AUTH_REQUIRED = 0x08,
            LDAP_REFERRAL_V2 = 0x09,
            LDAP_PARTIAL_RESULTS = 0x09,
            LDAP_REFERRAL = 0x0a,
            LDAP_ADMIN_LIMIT_EXCEEDED = 0x0b,
            LDAP_UNAVAILABLE_CRIT_EXTENSION = 0x0c,
            LDAP_CONFIDENTIALITY_REQUIRED = 0x0d,
            LDAP_SASL_BIND_IN_PROGRESS = 0x0e,
            LDAP_NO_SUCH_ATTRIBUTE = 0x10,
            LDAP_UNDEFINED_TYPE = 0x11,
            LDAP_INAPPROPRIATE_MATCHING = 0x12,
            LDAP_CONSTRAINT_VIOLATION = 0x13,
            LDAP_ATTRIBUTE_OR_VALUE_EXISTS = 0x14,
            LDAP_INVALID_SYNTAX = 0x15,
            LDAP_NO_SUCH_OBJECT = 0x20,
            LDAP_ALIAS_PROBLEM = 0x21,
            LDAP_INVALID_DN_SYNTAX = 0x22,
            LDAP_IS_LEAF = 0x23,
            LDAP_ALIAS_DEREF_PROBLEM = 0x24,
            LDAP_INAPPROPRIATE_AUTH = 0x30,
            LDAP_INVALID_CREDENTIALS = 0x31,
            LDAP_INSUFFICIENT_RIGHTS = 0x32,
            LDAP_BUSY = 0x33,
            LDAP_UNAVAILABLE = 0x34,
            LDAP_UNWILLING_TO_PERFORM = 0x35,
            LDAP_LOOP_DETECT = 0x36,
            LDAP_SORT_CONTROL_MISSING = 0x3C,
            LDAP_OFFSET_RANGE_ERROR = 0x3D,
            LDAP_NAMING_VIOLATION = 0x40,
            LDAP_OBJECT_CLASS_VIOLATION = 0x41,
            LDAP_NOT_ALLOWED_ON_NONLEAF = 0x42,
            LDAP_NOT_ALLOWED_ON_RDN = 0x43,
            LDAP_ALREADY_EXISTS = 0x44,
            LDAP_NO_OBJECT_CLASS_MODS = 0x45,
            LDAP_RESULTS_TOO_LARGE = 0x46,
            LDAP_AFFECTS_MULTIPLE_DSAS = 0x47,
            LDAP_OTHER = 0x50,
            LDAP_SERVER_DOWN = 0x51,
            LDAP_LOCAL_ERROR = 0x52,
            LDAP_ENCODING_ERROR = 0x53,
            LDAP_DECODING_ERROR = 0x54,
            LDAP_TIMEOUT = 0x55,
            LDAP_AUTH_UNKNOWN = 0x56,
            LDAP_FILTER_ERROR = 0x57,
            LDAP_USER_CANCELLED = 0x58,
            LDAP_PARAM_ERROR = 0x59,
            LDAP_NO_MEMORY = 0x5a,
            LDAP_CONNECT_ERROR = 0x5b,
            LDAP_NOT_SUPPORTED = 0x5c,
            LDAP_NO_RESULTS_RETURNED = 0x5e,
            LDAP_CONTROL_NOT_FOUND = 0x5d,
            LDAP_MORE_RESULTS_TO_RETURN = 0x5f,
            LDAP_CLIENT_LOOP = 0x60,
            LDAP_REFERRAL_LIMIT_EXCEEDED = 0x61,
            ERROR_UNKNOWN = 0xFF
        }

    }
}
