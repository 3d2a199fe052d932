using Microsoft.Win32;
using Dorvinor.SM.Common.Objects.Fullname;
using Xunit;

namespace Dorvinor.Tests
{
	/// <summary>
	/// The full name from each kind of sync. ADAM and FILE read the local account dana, whose
	/// GECOS full name is "Dana Example".
	/// </summary>
	public class FullnameTests : RegistryScope
	{
		private const string ALICE = "cn=alice,dc=dorvinor,dc=test";

		[Fact]
		public void LdapGivesTheEntrysCn()
		{
			ConfigureSync("ldapsync.dll", ALICE, SECRET);
			Assert.Equal("Alice Example", new Fullname().FullUsername);
		}

		[Fact]
		public void AWrongPasswordGivesNoName()
		{
			// "wrong", uuencoded.
			ConfigureSync("ldapsync.dll", ALICE, "%=W)O;F< ");
			Assert.Equal("", new Fullname().FullUsername);
		}

		[Fact]
		public void AdGivesTheDisplayNameFoundByAccountName()
		{
			ConfigureSync("adsync.dll", ALICE, SECRET);
			Assert.Equal("Alice E. Example", new Fullname().FullUsername);
		}

		[Fact]
		public void AdamGivesTheAccountsFullName()
		{
			ConfigureSync("AdamSyncExt.dll", @"CORP\dana", "");
			Assert.Equal("Dana Example", new Fullname().FullUsername);
		}

		[Fact]
		public void FileGivesTheAccountsFullNameAndFileSystemUserWins()
		{
			ConfigureSync("filesync.dll", "corp.root", "");
			Assert.Equal("root", new Fullname().FullUsername);

			Set(Registry.CurrentUser, @"Software\Dorvinor\Extensions\SyncManager\Corp", "FileSystemUser", "corp.dana");
			Assert.Equal("Dana Example", new Fullname().FullUsername);
		}
	}
}
