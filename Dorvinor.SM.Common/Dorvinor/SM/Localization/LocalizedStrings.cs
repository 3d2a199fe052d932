/*
 * Turns resource section names and keys into display strings. Each nested class pairs a fixed
 * _RESOURCE_NAME with static getters that call LocalizationManager.GetString on every read, with
 * no caching in this code. Some getters pass the text through ReplaceProductNames to fill in
 * product names from BrandedStrings. Menu and label getters then pass it through FixShortcut to
 * move a trailing "(&x)" accelerator into the word itself. A few properties return another
 * property or a branded constant instead of their own key. TraceLogging.Get and DesktopStatus.Get
 * accept any key from the caller.
 */
using System;
using System.Resources;
using System.Text.RegularExpressions;
using TLS=Dorvinor.SM.Localization.LocalizedStrings;
using Dorvinor.SM.Branded;

namespace Dorvinor.SM.Localization
{
    /// <summary>
    /// This class contains instances of localized strings exposed from the resource files.
    /// </summary>
	public class LocalizedStrings
	{
        #region Utility functions
        /// <summary>
        /// takes a resource string with a "%SSOPRODUCTNAME%" in it and replaces it with a
        /// branded Product Name.
        /// </summary>
        private static string ReplaceProductNames(string resName, string key)
        {
            // The key is looked up in the named resource section first; the placeholders are
            // filled in only after the localized text has been chosen.
            string val = LocalizationManager.GetString(resName,key);
            // Both tokens are matched literally and case-sensitively, so "%smproductname%" stays
            // as it is. Here Common is the nested LocalizedStrings.Common, whose getters return
            // the BrandedStrings constants. For example, "Welcome to %SSOPRODUCTNAME%" becomes
            // "Welcome to Dorvinor SSO".
            val = val.Replace(@"%SMPRODUCTNAME%",Common.SMProductName);
            val = val.Replace(@"%SSOPRODUCTNAME%",Common.SSOProductName);
            return val;
        }
        /// <summary>
        /// Alters the keyboard shortcut from the format "menu string (&x)" to
        /// "Menu &string" if the shortcut is embedded in the string; text after the
        /// marker, such as "...", is kept. If there is no embedded shortcut, the
        /// string remains unchanged.
        /// </summary>
        /// <param name="menuString">Menu string to transform</param>
        /// <returns>Transformed menu string</returns>
        private static string FixShortcut(string menuString) 
        {
            // Group 1 is the text before the marker, group 2 is the single word character after
            // "&", and group 3 is whatever follows the closing parenthesis. The leading (.*) is
            // greedy, so if several "(&x)" markers appear, the last one is matched. Because "."
            // does not match a newline, only text on the marker's own line takes part.
            Regex r = new Regex(@"(.*)\(\&(\w)\)(.*)");
            Match m = r.Match(menuString);
            if (m.Success) 
            {
                // The parenthesised marker itself is dropped from the result. Only groups 1 and 3
                // are rebuilt, and only if the letter is found in group 1.
                string text = m.Groups[1].ToString();
                string accelerator = m.Groups[2].ToString();
                // A string that is only the marker, such as "(&F)", has an empty group 1 and is
                // returned unchanged, marker and all.
                if (text.Length > 0 && accelerator.Length > 0) 
                {
                    // The upper-case form of the letter is searched first, then the lower-case
                    // form, and the first occurrence wins. For example, in "Open (&p)" no "P" is
                    // found, so the lower-case "p" at index 1 is used, giving "O&pen".
                    int index = text.IndexOf(accelerator.ToUpper());
                    if (index == -1) 
                    {
                        index = text.IndexOf(accelerator.ToLower());
                    }
                    // If the letter does not occur in the text at all, as in "Datei (&Q)", the
                    // original string is returned with its "(&Q)" marker still in place.
                    if(index != -1)
                    {
                        // Trace: "Open File (&F)..." gives text "Open File ", accelerator "F" and
                        // tail "...". "F" is found at index 5, the inserted "&" gives "Open &File
                        // ", Trim removes the trailing space, and the tail is appended to give
                        // "Open &File...".
                        menuString = text.Insert(index, "&").Trim() + m.Groups[3].ToString();
                    }
                }
            }
            return menuString;
        }
        #endregion
        /// <summary>
        /// ReplaceProductNames reads its product names through this class, so these two properties
        /// control the branding of every string that has placeholders.
        /// </summary>
        public class Common
        {
            public Common() {;}
            /// <summary>
            /// Exposes the ResourceManager for this section so callers can look up keys that have
            /// no property here. The other nested classes provide the same method for their own
            /// sections.
            /// </summary>
            public static ResourceManager GetResourceManager( )
            {
                return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
            }

            public static readonly string _RESOURCE_NAME = @"Common";

            /// <summary>
            /// Retrieves the Self Management product name.
            /// </summary>
            public static string SMProductName
            {
                get
                {
                    // This comes from a compiled-in constant, not from the resource file, so it is
                    // the same in every language.
                    return BrandedStrings.Common.SMProductName;
                }
            }
            public static string SSOProductName
            {
                get
                {
                    return BrandedStrings.Common.SSOProductName;
                }
            }
            public static string EmptyString
            {
                get
                {
                    // The value is whatever the "Common" section holds for the key "EmptyString".
                    // This code does not itself make it the empty string.
                    return LocalizationManager.GetString(_RESOURCE_NAME, @"EmptyString"); 
                }
            }
        }

	    public class Messages
	    {
	        public Messages() {;}
            /// <summary>
            /// These button captions are also reused by AuthenticationForm.buttonCancel and
            /// buttonOK, so changing a key here changes that form too.
            /// </summary>
            public class MessageBox
            {        
                public static ResourceManager GetResourceManager( )
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Messages.MessageBox";
                /// <summary>
                /// The getters in this class return the resource text as stored, with no
                /// product-name or shortcut processing.
                /// </summary>
                public static string Abort
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Abort");
                    }
                }
                public static string Cancel
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Cancel"); 
                    }
                }
                public static string Ignore
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Ignore");
                    }
                }
                public static string No
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"No");
                    }
                }
                public static string Ok
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Ok"); 
                    }
                }
                public static string Retry
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Retry");
                    }
                }
                public static string Yes
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Yes");
                    }
                }
            }            // </MessageBox>

		    /// <summary>
		    /// Texts for confirmation prompts, looked up in the "Messages.Confirm" section. None of
		    /// them have their placeholders replaced.
		    /// </summary>
		    public class Confirm
		    {
                public static ResourceManager GetResourceManager( )
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Messages.Confirm";
                /// <summary>
                /// Body is returned raw, so any "%SMPRODUCTNAME%" in the resource would reach the
                /// user unreplaced.
                /// </summary>
                public static string Body
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Body"); 
                    }
                }
                public static string Restart
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Restart");
                    }
                }
                public static string Shutdown
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Shutdown"); 
                    }
                }
                public static string NewSession
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"NewSession"); 
                    }
                }
            }            // </Confirm>
	    }           // </Messages>
        public class Objects
        {
            public Objects() {;}
            /// <summary>
            /// Messages for the event log, stored in the "Objects.EventLog" section. Source is read
            /// from resources like the other keys, so it can differ between languages.
            /// </summary>
            public class EventLog
            {
                public static ResourceManager GetResourceManager( )
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Objects.EventLog";
                public static string Source
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Source");
                    }
                }
                public static string SuccessClose
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"SuccessClose"); 
                    }
                }
                public static string NotYetClosed
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"NotYetClosed"); 
                    }
                }
                public static string NotTerminated
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"NotTerminated"); 
                    }
                }
                public static string Started
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Started");
                    }
                }
                public static string Shutdown
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Shutdown");
                    }
                }
                public static string NotStarted
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"NotStarted"); 
                    }
                }
            }           // </EventLog>
        }           // </Objects>
        public class Manager
        {
            public Manager() {;}
            /// <summary>
            /// Captions for the management form. The keys mostly match control names, and a few
            /// entries either reuse other sections or replace product names.
            /// </summary>
            public class MgmtForm
            {
                public static ResourceManager GetResourceManager( )
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Manager.MgmtForm";
                public static string NoOwner
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"NoOwner");
                    }
                }
                public static string lblSessionOwner
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"lblSessionOwner"); 
                    }
                }
                public static string textNewUser
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"textNewUser");
                    }
                }
                public static string textSessionOwner
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"textSessionOwner"); 
                    }
                }
                public static string linkSameUser
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkSameUser"); 
                    }
                }
                public static string linkDifferentUser
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkDifferentUser"); 
                    }
                }
                public static string linkShutdown
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkShutdown");
                    }
                }
                public static string linkRestart
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkRestart"); 
                    }
                }
                public static string linkCloseSession
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkCloseSession"); 
                    }
                }
                public static string linkClose
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkClose"); 
                    }
                }
                public static string groupBoxHelp
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"groupBoxHelp");
                    }
                }
                public static string lblExpiration
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"lblExpiration");
                    }
                }
                /// <summary>
                /// This has no key of its own and reuses TrayForm.menuSSOHelp. It therefore reads
                /// the TrayForm section and gets both product-name replacement and shortcut
                /// processing.
                /// </summary>
                public static string linkLabelHelp
                {
                    get
                    {
                        return LocalizedStrings.Manager.TrayForm.menuSSOHelp;
                    }
                }
                public static string waitBar
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"waitBar");
                    }
                }
                public static string Title
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Title"); 
                    }
                }
                /// <summary>
                /// The resource key contains a dot, which is not allowed in an identifier, so the
                /// property name uses an underscore in its place. The same pattern is used by every
                /// _AccessibleDescription property below.
                /// </summary>
                public static string lblSessionOwner_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"lblSessionOwner.AccessibleDescription");
                    }
                }
                public static string textSessionOwner_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"textSessionOwner.AccessibleDescription"); 
                    }
                }
                public static string linkSameUser_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkSameUser.AccessibleDescription"); 
                    }
                }
                public static string linkDifferentUser_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkDifferentUser.AccessibleDescription"); 
                    }
                }
                public static string linkShutdown_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkShutdown.AccessibleDescription"); 
                    }
                }
                public static string linkRestart_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkRestart.AccessibleDescription"); 
                    }
                }
                public static string linkCloseSession_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkCloseSession.AccessibleDescription"); 
                    }
                }
                public static string linkClose_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkClose.AccessibleDescription"); 
                    }
                }
                public static string lblExpiration_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"lblExpiration.AccessibleDescription"); 
                    }
                }
                public static string linkSSPR_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkSSPR.AccessibleDescription"); 
                    }
                }
                public static string SSPRNotRunning
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"SSPRNotRunning"); 
                    }
                }
                public static string LogonFailure
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"LogonFailure"); 
                    }
                }
                /// <summary>
                /// This is one of only two MgmtForm strings that have their product-name
                /// placeholders replaced; the other texts on this form are returned as stored.
                /// </summary>
                public static string UserIsNotAdministrator
                {
                    get
                    {
                        return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"UserIsNotAdministrator"); 
                    }
                }
                public static string linkReset
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkReset");
                    }
                }
                public static string linkReset_AccessibleDescription
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"linkReset.AccessibleDescription"); 
                    }
                }
                public static string lblStatus
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"lblStatus"); 
                    }
                }
            }           // </MgmtForm>
            /// <summary>
            /// The text for the credentials prompt. The title and message get product names, and
            /// the three field labels get shortcut processing.
            /// </summary>
            public class AuthenticationForm
            {
                public static ResourceManager GetResourceManager()
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Manager.AuthenticationForm";
                public static string AuthenticateMessage
                {
                    get
                    {
                        return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"AuthenticateMessage"); 
                    }
                }
                public static string AuthenticateTitle
                {
                    get
                    {
                        return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"AuthenticateTitle"); 
                    }
                }
                /// <summary>
                /// FixShortcut runs on the raw resource text here, with no product-name
                /// replacement. A label such as "Domain (&amp;D)" therefore becomes "&amp;Domain".
                /// </summary>
                public static string labelDomain
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizationManager.GetString(_RESOURCE_NAME, @"labelDomain")); 
                    }
                }
                public static string labelUserName
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizationManager.GetString(_RESOURCE_NAME, @"labelUserName")); 
                    }
                }
                public static string labelPassword
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizationManager.GetString(_RESOURCE_NAME, @"labelPassword")); 
                    }
                }
                /// <summary>
                /// Both button captions come from the shared Messages.MessageBox section rather
                /// than from this form's own section.
                /// </summary>
                public static string buttonCancel
                {
                    get
                    {
                        return LocalizedStrings.Messages.MessageBox.Cancel;
                    }
                }
                public static string buttonOK
                {
                    get
                    {
                        return LocalizedStrings.Messages.MessageBox.Ok;
                    }
                }
            }           // </AuthenticationForm>
            /// <summary>
            /// Tray menu texts. Most of them replace product names first and only then fix the
            /// shortcut. In the reverse order, a letter like "D" would be found inside the
            /// "%SMPRODUCTNAME%" token and the "&amp;" would break it. Trace: "About
            /// %SMPRODUCTNAME% (&amp;D)" becomes "About Dorvinor SM (&amp;D)", and "D" is found at
            /// index 6, giving "About &amp;Dorvinor SM".
            /// </summary>
            public class TrayForm
            {
                public static ResourceManager GetResourceManager( )
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Manager.TrayForm";
                public static string AdminOpen
                {
                    get
                    {
                        return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"AdminOpen"); 
                    }
                }
                public static string XmlInvalid
                {
                    get
                    {
                        return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"XmlInvalid"); 
                    }
                }
                public static string menuSSO
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSO")); 
                    }
                }
                public static string menuSSOConfig
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSOConfig")); 
                    }
                }
                public static string menuSSOManager
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSOManager")); 
                    }
                }
                public static string menuSSOSettings
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSOSettings")); 
                    }
                }
                public static string menuPauseSSO
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuPauseSSO")); 
                    }
                }
                /// <summary>
                /// MgmtForm.linkLabelHelp also returns this value, so the help link shows the same
                /// text as this menu item.
                /// </summary>
                public static string menuSSOHelp
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSOHelp")); 
                    }
                }
                public static string menuSSOAbout
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSOAbout")); 
                    }
                }
                public static string menuSSOLogon
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuSSOLogon")); 
                    }
                }
                public static string menuLockSession
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuLockSession")); 
                    }
                }
                public static string menuHelp
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuHelp")); 
                    }
                }
                public static string menuAboutSM
                {
                    get
                    {
                        return LocalizedStrings.FixShortcut(LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, @"menuAboutSM")); 
                    }
                }
                /// <summary>
                /// Unlike the other menu items, this one is returned as stored, with no
                /// product-name replacement or shortcut processing.
                /// </summary>
                public static string menuSSOLanguage
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"menuSSOLanguage"); 
                    }
                }
            }           // </TrayForm>
            public class AboutForm
            {
                public static ResourceManager GetResourceManager()
                {
                    return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
                }
                public static readonly string _RESOURCE_NAME = @"Manager.AboutForm";
                public static string btnOK
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"btnOK"); 
                    }
                }
                public static string labelCopyright
                {
                    get
                    {
                        return BrandedStrings.Common.Copyright;
                    }
                }
                public static string labelVersion
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"labelVersion");
                    }
                }
                public static string Title
                {
                    get
                    {
                        return LocalizationManager.GetString(_RESOURCE_NAME, @"Title");
                    }
                }
            }           // </AboutForm>
        }           // </Manager>
        /// <summary>
        /// Looks up trace messages by a key chosen by the caller, such as the "ExceptionCaught" key
        /// used by ErrorLogger. Product-name placeholders are replaced, but the shortcut is not
        /// processed.
        /// </summary>
        public class TraceLogging
        {
			public static ResourceManager GetResourceManager()
			{
				return LocalizationManager.GetResourceManager(_RESOURCE_NAME);
			}

			public static readonly string _RESOURCE_NAME = @"TraceLogging.TraceLogging";

			/// <summary>
			/// No key is checked against a fixed list, so any name goes straight to the
			/// "TraceLogging.TraceLogging" section.
			/// </summary>
			public static string Get(string name)
			{
			    return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, name);
			}
        }

		/// <summary>
		/// Status texts selected by a key from the caller. Two keys are taken from the tray menu
		/// instead of this class's own section.
		/// </summary>
		public class DesktopStatus
		{
			public static ResourceManager GetResourceManager()
			{ return LocalizationManager.GetResourceManager(_RESOURCE_NAME); }
			public static readonly string _RESOURCE_NAME = @"DesktopStatus.DesktopStatus";

			/// <summary>
			/// The comparisons are exact and case-sensitive, so "locksession" or "help" fall
			/// through to the "DesktopStatus.DesktopStatus" section. The redirected values also get
			/// FixShortcut processing, so they may contain "&amp;".
			/// </summary>
			public static string Get(string name)
			{
				//  move these over from the SSO menu to avoid displaying
				//  "Logon to ..." in the tray icon context menu
				if(name =="LockSession")
					return LocalizedStrings.Manager.TrayForm.menuLockSession;
				if(name == "Help")
					return LocalizedStrings.Manager.TrayForm.menuHelp;

			    // Every other key is read from this class's own section, with product-name
			    // placeholders replaced but no shortcut processing.
			    return LocalizedStrings.ReplaceProductNames(_RESOURCE_NAME, name);
			}
		}
	}               // </LocalizedStrings>
}               // </Dorvinor.SM.Localization>
