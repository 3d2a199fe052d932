/*
 * Declares the advapi32 CryptoAPI calls and their constants for acquiring a provider, hashing,
 * deriving or importing keys and encrypting, plus GetUserName and GetLastError. A caller acquires
 * a provider context first, then creates a hash or key from it and uses that to encrypt or
 * decrypt. The hash and key are destroyed before the context is released. Each Crypt call reports
 * failure only by returning false.
 */
using System;
using System.Runtime.InteropServices;

namespace Dorvinor.SM.Common.Objects.Fullname {
    internal class CryptoAPI {

        // Define constants
        // Hash algorithms
        internal const uint ALG_CLASS_HASH = (4 << 13);
        internal const uint ALG_TYPE_ANY = (0);
        internal const uint ALG_CLASS_DATA_ENCRYPT = (3 << 13);
        internal const uint ALG_TYPE_STREAM = (4 << 9);
        internal const uint ALG_TYPE_BLOCK = (3 << 9);

        // Block ciphers
        internal const uint ALG_SID_DES = 1;
        /// <summary>
        /// DES and RC4 share sub-id 1, and only the block and stream type bits keep CALG_DES
        /// (0x6601) and CALG_RC4 (0x6801) apart.
        /// </summary>
        internal const uint ALG_SID_RC4 = 1;
        internal const uint ALG_SID_RC2 = 2;

        /// <summary>
        /// An identifier is class bits ORed with type bits and a sub-id. CALG_MD5 = 0x8000 | 0 | 3
        /// = 0x8003, and CALG_DES = 0x6000 | 0x600 | 1 = 0x6601. CALG_MD5 can use ALG_SID_MD5,
        /// declared further down, because that value is a const fixed at compile time.
        /// </summary>
        internal static readonly uint CALG_MD5 = (ALG_CLASS_HASH | ALG_TYPE_ANY | ALG_SID_MD5);
        internal static readonly uint CALG_DES = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_BLOCK | ALG_SID_DES);
        internal static readonly uint CALG_RC2 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_BLOCK | ALG_SID_RC2);
        internal static readonly uint CALG_RC4 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_STREAM | ALG_SID_RC4);

        // Algorithm identifiers
        internal const uint ALG_SID_MD5 = 3;

        // Provider name
        internal const string MS_DEF_PROV = "Microsoft Base Cryptographic Provider v1.0";

        // Provider type
        internal const uint PROV_RSA_FULL = 1;

        // Flags values
        internal const uint CRYPT_VERIFYCONTEXT = 0xF0000000;
        internal const uint CRYPT_NEWKEYSET = 0x00000008;
        internal const uint CRYPT_EXPORTABLE = 0x00000001;
        internal const uint CRYPT_MACHINE_KEYSET = 0x00000020;

        // Key spec
        internal const uint AT_KEYEXCHANGE = 1;

        /// <summary>
        /// Opens a provider handle in phProv; it is released with CryptReleaseContext after every
        /// key and hash made from it has been destroyed.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern bool CryptAcquireContext(ref IntPtr phProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

        [DllImport("advapi32.dll")]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [DllImport("advapi32.dll")]
        public static extern bool CryptGetUserKey(IntPtr hProv, uint dwKeySpec, ref IntPtr phUserKey);

        [DllImport("advapi32.dll")]
        public static extern bool CryptImportKey(IntPtr hProv, byte[] pbData, uint dwDataLen, IntPtr hPubKey, uint dwFlags, ref IntPtr phKey);

        [DllImport("advapi32.dll")]
        public static extern bool CryptDeriveKey(IntPtr hProv, uint Algid, IntPtr hBaseData, uint dwFlags, ref IntPtr phKey);

        [DllImport("advapi32.dll")]
        public static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

        [DllImport("advapi32.dll")]
        public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

        /// <summary>
        /// Encrypts pbData in place. pdwDataLen goes in as the plaintext length and comes out as
        /// the ciphertext length. With Final set on a block cipher that length can grow by up to
        /// one block, so dwBufLen has to leave room for it.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern bool CryptEncrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen, uint dwBufLen);

        /// <summary>
        /// Decrypts in place; pdwDataLen comes back as the plaintext length once padding is
        /// removed.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern bool CryptDecrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen);

        /// <summary>
        /// Fills lpBuffer with the account name as ANSI bytes; nSize goes in as the buffer size and
        /// comes out as the number of characters written, including the terminating null.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern bool GetUserName(byte[] lpBuffer, ref uint nSize);

        [DllImport("advapi32.dll")]
        public static extern bool CryptDestroyHash(IntPtr hHash);

        [DllImport("advapi32.dll")]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();

    }
}
