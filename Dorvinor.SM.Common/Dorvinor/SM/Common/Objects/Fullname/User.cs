/*
 * Declares five key kinds and a Unicode, sequentially laid-out struct whose four strings marshal
 * as wide-string pointers, matching the Windows USER_INFO_10 user record.
 */
using System.Runtime.InteropServices;

namespace Dorvinor.SM.Common.Objects.Fullname
{
	public enum KeyType
	{
		KT_UNKNOWN,
		KT_LDAP,
		KT_AD,
		KT_ADAM,
		KT_FILE
	};
	
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct USER_INFO_10
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri10_name;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri10_comment;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri10_usr_comment;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string usri10_full_name;
	}
}
