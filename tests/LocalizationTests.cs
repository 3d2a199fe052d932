using System;
using System.IO;
using System.Reflection;
using System.Xml.Schema;
using Dorvinor.SM;
using Dorvinor.SM.Common;
using Dorvinor.SM.Localization;
using Xunit;

namespace Dorvinor.Tests
{
	public class LocalizationTests
	{
		[Fact]
		public void EveryLocalizedStringHasItsText()
		{
			foreach (Type type in typeof(LocalizedStrings).Assembly.GetTypes())
			{
				// Nested classes of LocalizedStrings carry a '+' in their full names.
				if (type.FullName.StartsWith("Dorvinor.SM.Localization.LocalizedStrings+"))
				{
					foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
					{
						string szText = (string)property.GetValue(null);
						// Only EmptyString may be empty. A null text also fails, by throwing on
						// Length.
						Assert.True(szText.Length > 0 || property.Name == "EmptyString", type.Name + "." + property.Name);
					}
				}
			}
		}

		[Fact]
		public void ProductNamesAreFilledInAndShortcutsFixed()
		{
			Assert.Equal("Dorvinor SSO Configuration", LocalizedStrings.Manager.TrayForm.menuSSOConfig);
			Assert.Equal("Dorvinor SSO Se&tting Manager", LocalizedStrings.Manager.TrayForm.menuSSOSettings);
			// No letter of the text matches the shortcut, so the string stays as it is.
			Assert.Equal("Dorvinor SSO Help... (&A)", LocalizedStrings.Manager.TrayForm.menuSSOHelp);
			Assert.Equal("Lock Session", LocalizedStrings.DesktopStatus.Get("LockSession"));
			// An unknown key throws rather than returning null.
			Assert.Throws<MissingMemberException>(() => LocalizedStrings.DesktopStatus.Get("NoSuchKey"));
		}

		[Fact]
		public void TheLanguageListPassesItsSchema()
		{
			// Fills static maps that stay shared by every test in the process.
			LanguageInfo.LoadLanguageXML();
			Assert.Equal("de-DE", LanguageInfo.TransformMap["DEU"].m_rfc1766);
			Assert.Equal("ENG", LanguageInfo.RFC1766Map["en-US"].m_transform);
		}

		[Fact]
		public void AFileThatFailsTheSchemaThrows()
		{
			string szFile = Path.GetTempFileName();
			// A Language lacking country, language and transform fails the schema.
			File.WriteAllText(szFile, "<Languages><Language><rfc1766>en-US</rfc1766></Language></Languages>");
			Stream schema = typeof(LanguageInfo).Assembly.GetManifestResourceStream("Dorvinor.SM.Common.Localization.language.xsd");
			Assert.Throws<XmlSchemaValidationException>(() => SMCommon.ValidateXML(szFile, schema));
			File.Delete(szFile);
		}
	}
}
