using Microsoft.Win32;
using Dorvinor.SM.Common.Objects.Fullname;
using Xunit;

namespace Dorvinor.Tests
{
	public class SyncDataTests : RegistryScope
	{
		private const string SYNCS = @"Software\Dorvinor\Extensions\SyncManager\Syncs\";

		[Fact]
		public void TheFirstKnownSyncGivesTheKeyTypeAndSyncOrderComesFirst()
		{
			Set(Registry.LocalMachine, SYNCS + "A", "Path", @"C:\Sync\other.dll");
			Set(Registry.LocalMachine, SYNCS + "B", "Path", @"C:\Sync\ADSYNC.DLL");
			// other.dll is not a known sync and is skipped. The DLL name matches regardless of
			// case.
			Assert.Equal(KeyType.KT_AD, new SyncData().KeyType);

			Set(Registry.LocalMachine, SYNCS + "C", "Path", @"C:\Sync\AdamSyncExt.dll");
			// SyncOrder ranks C before B, so ADAM now wins over AD.
			Set(Registry.LocalMachine, @"Software\Dorvinor\Extensions\SyncManager", "SyncOrder", "A,C,B");
			Assert.Equal(KeyType.KT_ADAM, new SyncData().KeyType);
		}

		[Fact]
		public void GetNameFromDNKeepsAnEscapedComma()
		{
			string szType, szRoot;
			// The name ends at the first unescaped comma and keeps its backslash.
			Assert.Equal(@"Smith\, John", SyncData.GetNameFromDN(@"CN=Smith\, John,OU=Staff,DC=corp", out szType, out szRoot));
			Assert.Equal("CN", szType);
			Assert.Equal("OU=Staff,DC=corp", szRoot);
		}
	}
}
