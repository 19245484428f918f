/*
 * Reports UTF-8 as its encoding, so XML written through it declares utf-8 instead of
 * StringWriter's UTF-16 default.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// UTF8 表現であるテキストストリーム
    /// </summary>
    internal class StringWriterUTF8 : StringWriter
    {
        public override System.Text.Encoding Encoding
        {
            get
            {
                return System.Text.Encoding.UTF8;
            }
        }

    }

}
