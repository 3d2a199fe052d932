using System;
using System.Runtime.InteropServices;

namespace Dorvinor.SM.Common.Objects.Fullname {

    // Implements the native methods from netapi32.
    internal class NetAPI {

        // List of constants
        internal const int NERR_Success = 0;

        /// <summary>
        /// A null servername targets the local machine. On NERR_Success, bufptr points to the
        /// structure for the requested level.
        /// </summary>
        [DllImport("Netapi32.dll")]
        internal static extern int NetUserGetInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string servername, 
            [MarshalAs(UnmanagedType.LPWStr)] string username, 
            Int32 level, out IntPtr bufptr);

        /// <summary>
        /// On success, bufptr holds the domain controller name as a wide string.
        /// </summary>
        [DllImport("Netapi32.dll")]
        internal static extern int NetGetDCName(
            [MarshalAs(UnmanagedType.LPWStr)] string servername, 
            [MarshalAs(UnmanagedType.LPWStr)] string domainname, 
            out IntPtr bufptr);

        /// <summary>
        /// Frees a buffer that NetUserGetInfo or NetGetDCName returned.
        /// </summary>
        [DllImport("Netapi32.dll")]
        internal static extern int NetApiBufferFree(IntPtr Buffer);

    }
}
