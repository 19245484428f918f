/*
 * Turns OVF descriptor text into a MachineProfile in two stages. First, an XSL file from the conf
 * directory rewrites the OVF XML into an intermediate XML held in memory. That XML is then
 * deserialized and mapped to the model. Parsing happens in the constructor, so malformed text
 * fails there, before Convert is called.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using ZenvoNor.Model;

namespace ZenvoNor.Ovf
{
    /// <summary>
    /// OVF用XMLからMachineProfileへ変換する。
    /// </summary>
    public class ToMachineProfile
    {
        internal XmlDocument OvfContents
        {
            get;
            private set;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="ovfContents">OVFメタファイル</param>
        public ToMachineProfile(string ovfContents)
        {
            // ドキュメントのロード
            OvfContents = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the text are not fetched
            // while loading.
            OvfContents.XmlResolver = null;
            OvfContents.LoadXml(ovfContents);
        }

        /// <summary>
        /// 変換する
        /// </summary>
        public ZenvoNor.Model.MachineProfile Convert() 
        {
            // OVFのルートドキュメントで無いと変換しない。
            if (!OvfUtility.IsOvf(OvfContents))
            {
                // Well-formed XML that is not an OVF Envelope gives null rather than an exception.
                return null;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                XmlToXml toMachineProfileXml = new XmlToXml(OvfContents);
                toMachineProfileXml.Convert(
                    this.GetXslFilePath(),
                    stream);
                XmlToMachineProfile xml2MachineProfile = new XmlToMachineProfile();
                return xml2MachineProfile.Convert(stream);
            }
        }

        /// <summary>
        /// Xslファイルパスの取得
        /// </summary>
        private string GetXslFilePath()
        {
            // conf
            string confDirPath = Utility.GetConfDirectoryPath();
            // conf/ToMachineProfile.xsl
            return Path.Combine(confDirPath, @"ToMachineProfile.xsl");
        }

    }
}
