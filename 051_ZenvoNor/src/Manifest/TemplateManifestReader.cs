/*
 * Loads a TemplateManifest from an XML file by deserializing it with XmlSerializer; the file is
 * closed even when deserialization throws.
 */
using System.IO;
using System.Xml.Serialization;

namespace ZenvoNor.Manifest
{
    public class TemplateManifestReader
    {
        public TemplateManifestReader()
        {
        }

        public TemplateManifest Read(string filePath)
        {
            using (var inputStream = File.OpenRead(filePath))
            {
                var serializer = new XmlSerializer(typeof(TemplateManifest));
                return (TemplateManifest)serializer.Deserialize(inputStream);
            }
        }

    }
}
