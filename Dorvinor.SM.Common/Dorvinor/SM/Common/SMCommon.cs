using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.IO;

namespace Dorvinor.SM.Common
{
	public class SMCommon
	{
		/// <summary>
		/// Passed to XmlSchema.Read so that schema warnings and errors go here instead of being
		/// thrown. This handler ignores them.
		/// </summary>
		internal static void XML_Validation(object o, ValidationEventArgs e)
		{
		}

		/// <summary>
		/// Validates an XML file, or an embedded resource of that name, against a schema.
		/// </summary>
		/// <param name="xmlFile">The file to validate</param>
		/// <param name="sSchema">The schema to validate the file</param>
		public static void ValidateXML(string xmlFile, Stream sSchema)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.Schema;

			XmlSchema schema = XmlSchema.Read(sSchema, new ValidationEventHandler(XML_Validation));
			settings.Schemas.Add(schema);
			
			
			XmlTextReader reader;
			
			// An embedded resource with this name wins; the name is read as a file path only when
			// no such resource exists.
			Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(xmlFile);
			if(resource != null)
			{
				reader = new XmlTextReader(resource);
			}
			else
			{
				reader = new XmlTextReader(xmlFile);
			}
			// With no resolver, external DTDs and entities are not fetched.
			reader.XmlResolver = null;

			// The settings have no ValidationEventHandler, so the first validation error throws
			// out of Read; the readers and the schema are closed either way.
			XmlReader vreader = XmlReader.Create(reader, settings);
			try
			{
				while (vreader.Read());
			}
			finally
			{
				vreader.Close();
				reader.Close();
				sSchema.Close();
			}
		}
	}
}
