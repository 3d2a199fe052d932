using System.Runtime.InteropServices;

namespace Dorvinor.SM.Common.Objects.Fullname
{
	/// <summary>
	/// Field order and the Unicode charset must match the native record of four string pointers
	/// that PtrToStructure reads.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct USER_INFO_10 
	{
		public string usri10_name;
		public string usri10_comment;
		public string usri10_usr_comment;
		public string usri10_full_name;
	}
}
