/*
 * Builds a table of ResourceManager objects lazily, one per named group of strings embedded in the
 * assembly. All groups share the resource name prefix "Dorvinor.SM.Common.Localization.Strings.".
 * GetString fills the table on first use, looks up a key in the chosen group and turns escaped tab
 * and newline sequences into real characters.
 */
using System;
using System.Collections;
using System.Resources;
using System.Reflection;

namespace Dorvinor.SM.Localization
{
  /// <summary>
  /// A class the exposes the resources from the <see cref="LocalizedStrings"/> to the user.
  /// </summary>
	public class LocalizationManager
	{
		/// <summary>
		/// Stays null until the first GetString call; keys are the _RESOURCE_NAME strings.
		/// </summary>
		static Hashtable				_resources;

        #region -------------------- Resources API --------------------
		/// <summary>
		/// Does not call Init, so it needs a prior GetString; a name that is not registered yields
		/// null.
		/// </summary>
		internal static ResourceManager GetResourceManager( string szResource )
		{
			return (ResourceManager) _resources[ szResource ];
		}

		public static string GetString( string szResource, string szKey )
		{
			Init();

			ResourceManager resManager = GetResourceManager( szResource );
			// ResourceManager picks the string for the current UI culture, falling back to the
			// neutral resources.
			string str = resManager.GetString(szKey);
			if (str == null)
			{
				// A missing key throws rather than returning null.
				throw new MissingMemberException();
			}
			// Resource text stores the two characters backslash and n, for example "Line1\nLine2";
			// they become a real newline here, and backslash-t becomes a tab.
			str = str.Replace(@"\n", "\n");
			str = str.Replace(@"\t", "\t");
			return str;
		}
        #endregion

        #region ----------------- Initialization ------------------------
        private static void Init()
        {
            // The table is built only once; later calls reuse it.
            if (_resources == null)
            {
                _resources = new Hashtable();
                AddResource(typeof(LocalizedStrings.Common), LocalizedStrings.Common._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Messages.Confirm), LocalizedStrings.Messages.Confirm._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Objects.EventLog), LocalizedStrings.Objects.EventLog._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Manager.MgmtForm), LocalizedStrings.Manager.MgmtForm._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Manager.TrayForm), LocalizedStrings.Manager.TrayForm._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Manager.AboutForm), LocalizedStrings.Manager.AboutForm._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Messages.MessageBox), LocalizedStrings.Messages.MessageBox._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.Manager.AuthenticationForm), LocalizedStrings.Manager.AuthenticationForm._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.TraceLogging), LocalizedStrings.TraceLogging._RESOURCE_NAME);
                AddResource(typeof(LocalizedStrings.DesktopStatus), LocalizedStrings.DesktopStatus._RESOURCE_NAME);
            }
        }
        #endregion

        #region ------------- Resource Manager Utilities --------------------
		private static void AddResource( Type oResource, string szResource )
		{
			// Hashtable.Add throws if two groups share a resource name.
			_resources.Add(	szResource, 
				new ResourceManager(
                    @"Dorvinor.SM.Common.Localization.Strings." + szResource, 
                    Assembly.GetExecutingAssembly()
                )
			);
		}
        #endregion
    }   // </LocalizationManager>
}       // </Dorvinor.SM.Localization>
