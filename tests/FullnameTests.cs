/*
 * Each test writes one sync configuration into the registry through ConfigureSync and then checks
 * the name that a new Fullname reports. RegistryScope clears the Dorvinor keys before and after
 * each test, so no configuration carries over. One test drives two LdapConnection objects
 * directly.
 */
using System;
using Microsoft.Win32;
using Dorvinor.SM.Common.Objects.Directory;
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
			// For ldapsync.dll, ConfigureSync picks the LDAPS_PORT server; every other module gets
			// LDAP_PORT.
			ConfigureSync("ldapsync.dll", ALICE, SECRET);
			Assert.Equal("Alice Example", new Fullname().FullUsername);
		}

		[Fact]
		public void AConnectionKeepsItsSessionWhenAnotherConnects()
		{
			LdapConnection first = new LdapConnection();
			LdapConnection other = new LdapConnection();
			first.Connect("127.0.0.1:" + Environment.GetEnvironmentVariable("LDAPS_PORT"), 0);
			first.Bind(ALICE, "secret");
			// Nothing listens there: a search on that connection fails.
			other.Connect("127.0.0.1:1", 0);
			// The search comes after the other connection failed to reach its port, so a result
			// here shows the first connection kept its bind.
			Assert.Equal("Alice Example", first.GetAttributeValues(ALICE, "cn")[0]);
			first.Disconnect();
			other.Disconnect();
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

			// This is the same key that ConfigureSync wrote User into, so FileSystemUser sits
			// beside User.
			Set(Registry.CurrentUser, @"Software\Dorvinor\Extensions\SyncManager\Corp", "FileSystemUser", "corp.dana");
			Assert.Equal("Dana Example", new Fullname().FullUsername);
		}
	}
}
