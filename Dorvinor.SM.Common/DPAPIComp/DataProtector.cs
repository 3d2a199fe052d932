using System.Security.Cryptography;

namespace DPAPIComp
{
	/// <summary>
	/// Decrypts data protected with DPAPI for the machine or for the current user.
	/// </summary>
	public class DataProtector
	{
		public enum Store { USE_MACHINE_STORE, USE_USER_STORE }

		private Store m_store;

		public DataProtector(Store store)
		{
			m_store = store;
		}

		public byte[] Decrypt(byte[] cipherText, byte[] optionalEntropy)
		{
			DataProtectionScope scope = (m_store == Store.USE_MACHINE_STORE) ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
			return ProtectedData.Unprotect(cipherText, optionalEntropy, scope);
		}
	}
}
