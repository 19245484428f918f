/*
 * Turns an XML document into a string whose declaration says UTF-8, either from an XmlDocument or
 * by first loading one.
 */
using System.Text;
using System.Xml;
using System.IO;

namespace ZenvoNor.ConfigurationManagement
{
    public static class XmlStringConverter
    {
        public static string ToStringXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Load(string) reads from the file path or URL the argument names, not from XML text
            // given in it.
            doc.Load(xml);
            return doc.ToStringXml();
        }

        public static string ToStringXml(this XmlDocument doc)
        {
            string result = string.Empty;

            using (StringWriterUTF8 stringWriter = new StringWriterUTF8())
            {
                doc.Save(stringWriter);
                result = stringWriter.ToString();
                stringWriter.Close();
            }

            return result;
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default; this override makes Save declare utf-8.
        /// </summary>
        private class StringWriterUTF8 : StringWriter
        {
            public override System.Text.Encoding Encoding
            {
                get { return System.Text.Encoding.UTF8; }
            }
        }
    }
}
