/*
 * Applies an XSL stylesheet to a held XmlDocument and writes the result into a stream the caller
 * supplies. The stylesheet is compiled from its file path on each Convert call.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.IO;

namespace ZenvoNor.Ovf
{
    /// <summary>
    /// XmlをXslで任意のXmlへ変換する。
    /// </summary>
    internal class XmlToXml
    {
        /// <summary>
        /// XMLドキュメント
        /// </summary>
        public XmlDocument XmlContents
        {
            get;
            private set;
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public XmlToXml(XmlDocument xmlContents)
        {
            XmlContents = xmlContents;
        }

        /// <summary>
        /// 変換する
        /// </summary>
        /// <param name="xslFilePath">Xslファイルパス</param>
        /// <param name="stream">変換先ストリーム</param>
        public void Convert(string xslFilePath, Stream stream)
        {
            XslCompiledTransform convertXsl = new XslCompiledTransform();
            convertXsl.Load(xslFilePath);
            // The transform leaves the stream positioned at its end. Rewinding lets the next
            // reader start from the first byte, so the stream must be seekable.
            convertXsl.Transform(this.XmlContents, null, stream);
            // 戻す
            stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
