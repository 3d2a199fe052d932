/*
 * Loads an embedded XML table of languages, which is validated against an embedded schema. Each
 * entry goes into two static case-insensitive dictionaries, one keyed by RFC 1766 tag and one
 * keyed by transform code. LoadLanguageXML returns the transform code for the current culture, or
 * "ENG" if no match is found. TransformMap and RFC1766Map stay empty until LoadLanguageXML has
 * run. Each LanguageInfo instance is a read-only record of one table row.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using Microsoft.Win32;

using Dorvinor.SM.Common;
using Dorvinor.SM.Common.Objects.Directory;
using Dorvinor.SM.Localization;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Dorvinor.SM
{
    public class LanguageInfo
    {
        public static string LoadLanguageXML()
        {
            // Fallback returned when the culture has no entry or schema validation fails.
            string currentLanguageTransform = "ENG";

            try
            {
                string resourcefile = "Dorvinor.SM.Common.Localization.language.xml";
                Stream xsdstream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"Dorvinor.SM.Common.Localization.language.xsd");
                // A schema failure surfacing as XmlSchemaValidationException is caught below,
                // which leaves the maps partly or wholly empty.
                SMCommon.ValidateXML(resourcefile, xsdstream);
                StreamReader resourcestream = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcefile));
                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the document are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(resourcestream);
                XmlNodeList languagenodes = doc.GetElementsByTagName("Language");
                foreach (XmlNode xn in languagenodes)
                {
                    String rfc1766 = xn["rfc1766"].InnerText;
                    string country = xn["country"].InnerText;
                    string language = xn["language"].InnerText;
                    string transform = xn["transform"].InnerText;
                    LanguageInfo info = new LanguageInfo(rfc1766, country, language, transform);
                    // Indexer assignment lets a repeated tag or transform overwrite the earlier
                    // entry instead of throwing.
                    m_languageRFC1766Map[rfc1766] = info;
                    m_languageTransformMap[transform] = info;
                }
                resourcestream.Close();

                try
                {
                    // Looks up the current culture's IETF tag, for example "en-US"; if the tag is
                    // missing, KeyNotFoundException is swallowed and the result stays "ENG".
                    currentLanguageTransform = m_languageRFC1766Map[System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag].m_transform;
                }
                catch (System.Exception)
                {
                }
            }
            catch (System.Xml.Schema.XmlSchemaValidationException exp)
            {
                // The error is traced only when tracing is enabled; otherwise it is silently
                // dropped.
                if (SMTrace.Enabled)
                {
                    SMTrace.TraceEvent(SMTraceLevel.Error, LocalizedStrings.TraceLogging.Get("ExceptionCaught"), exp, new StackTrace());
                }
            }

            return currentLanguageTransform;
        }

        public static Dictionary<string, LanguageInfo> TransformMap
        {
            get
            {
                return m_languageTransformMap;
            }
        }

        public static Dictionary<string, LanguageInfo> RFC1766Map
        {
            get
            {
                return m_languageRFC1766Map;
            }
        }

        public LanguageInfo(String rfc1766, string country, string language, string transform)
        {
            m_rfc1766 = rfc1766;
            m_country = country;
            m_language = language;
            m_transform = transform;
        }

        /// <summary>
        /// With CurrentCultureIgnoreCase, a lookup of "EN-us" finds an entry stored as "en-US".
        /// </summary>
        private static Dictionary<string, LanguageInfo> m_languageRFC1766Map =
            new Dictionary<string, LanguageInfo>(StringComparer.CurrentCultureIgnoreCase);

        private static Dictionary<string,LanguageInfo> m_languageTransformMap = 
            new Dictionary<string,LanguageInfo>(StringComparer.CurrentCultureIgnoreCase);
        //rfc1766,country,language,transform

        public readonly string m_rfc1766;
        public readonly string m_country;
        public readonly string m_language;
        public readonly string m_transform;
    }

}
