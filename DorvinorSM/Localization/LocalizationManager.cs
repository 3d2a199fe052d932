using System;
using System.Resources;
using System.Collections;
using System.Reflection;

namespace Dorvinor.SM.Localization {
    
    ///<summary>This class is designed to manage string localization within the C# implementation.</summary>
    public class LocalizationManager
    {
        #region Privates and Constructor
        
        ///<summary>Prefix of the embedded resource names holding the localized strings</summary>
        private const string ResourceDirectory = "Dorvinor.SM.Localization.Strings.";
        ///<summary>Stores the list of all resource managers for localized strings</summary>
        private static Hashtable _resources;
        ///<summary>Gets the resource manager for a given class type</summary>
        internal static ResourceManager GetResourceManager(string szResource) {
            // A name that was never registered in Init yields null.
            return (ResourceManager) _resources[szResource];
        }

        ///<summary>Gets a localized string for a specified key from the specified resource</summary>
        ///<param name="szResource">The resource that contains the text to process</param>
        ///<param name="szKey">The string key from the specified resource</param>
        ///<remarks>
        ///This method gets a localized string value from the specified resource and key.  Returning
        ///the string value, perfomring any text transformations that do not produce new strings.
        ///<b><i>NOTE:</i></b> Known text transformations include, handling control character transformations
        ///</remarks>
        public static string GetString(string szResource, string szKey) {
            // Init must run first because the table is built lazily on the first lookup.
            Init();
            ResourceManager rm = GetResourceManager(szResource);
            string szValue = rm.GetString(szKey);
            if(szValue == null) {
                // A missing key throws instead of returning null. Every caller relies on the key
                // existing in the current culture's resources or the fallback.
                throw new MissingMemberException();
            } else {
                //Replace \n control characters with newline
                szValue = szValue.Replace(@"\n", "\n");

                //Replace \t control characters with tab
                szValue = szValue.Replace(@"\t", "\t");
            }
            return szValue;
        }
        #endregion

        /// <summary>
        /// The table is built only once, when it is still null. A new resource class must be
        /// registered here or its lookups find no manager.
        /// </summary>
        private static void Init() {
            if (_resources == null) {
                //Create a list to store the resource managers in
                _resources = new Hashtable();
                //Adds the common strings 
                AddResource(typeof(LocalizedStrings.Common), LocalizedStrings.Common._RESOURCE_NAME); //Adds the Common resource

                //Add Dialog/Forms resources
                AddResource(typeof(LocalizedStrings.Messages.Confirm), LocalizedStrings.Messages.Confirm._RESOURCE_NAME); //Adds the Messages.Confirm resource
                AddResource(typeof(LocalizedStrings.Objects.EventLog), LocalizedStrings.Objects.EventLog._RESOURCE_NAME); //Adds the Objects.EventLog resource
                
                //Add Manager resources
                AddResource(typeof(LocalizedStrings.Manager.MgmtForm), LocalizedStrings.Manager.MgmtForm._RESOURCE_NAME); //Adds the Manager.MgmtForm resource
                AddResource(typeof(LocalizedStrings.Manager.TrayForm), LocalizedStrings.Manager.TrayForm._RESOURCE_NAME); //Adds the Manager.TrayForm resource
                AddResource(typeof(LocalizedStrings.Manager.AboutForm), LocalizedStrings.Manager.AboutForm._RESOURCE_NAME); //Adds the Manager.AboutForm resource

                //Add MessageBox Resource
                AddResource(typeof(LocalizedStrings.Messages.MessageBox), LocalizedStrings.Messages.MessageBox._RESOURCE_NAME); //Adds the MessageBox resource
            }
        }
        /// <summary>
        /// The manifest base name is ResourceDirectory plus the name, for example
        /// "Dorvinor.SM.Localization.Strings.Manager.TrayForm". Hashtable.Add throws if the same
        /// name is registered twice.
        /// </summary>
        private static void AddResource(Type oResource, string szResource) {
            //The resources are loaded from this executable
            _resources.Add(szResource, 
                new ResourceManager(ResourceDirectory + szResource,
                        Assembly.GetExecutingAssembly()));
        }
    }
}
