/*
 * Serializes the TemplateManifest given at construction as XML into a caller-supplied stream,
 * which this code neither positions nor disposes.
 */
using System.IO;
using System.Xml.Serialization;

namespace ZenvoNor.Manifest
{
    public class TemplateManifestWriter
    {
        private readonly TemplateManifest Manifest;
        public TemplateManifestWriter(TemplateManifest manifest)
        {
            this.Manifest = manifest;
        }

        public void Write(Stream output)
        {
            var serializer = new XmlSerializer(typeof(TemplateManifest));
            serializer.Serialize(output, Manifest);
        }
    }
}
