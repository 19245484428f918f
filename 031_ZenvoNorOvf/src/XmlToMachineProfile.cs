/*
 * Deserializes the intermediate XML produced by the XSL transform into XmlMachineProfile and maps
 * it to the MachineProfile model.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ZenvoNor.Model;

namespace ZenvoNor.Ovf
{
    /// <summary>
    /// XmlからMachineProfile形式への変換
    /// </summary>
    public class XmlToMachineProfile
    {
        /// <summary>
        /// 変換します。
        /// </summary>
        /// <param name="stream">XMLのストリームが格納されている、メモリストリーム</param>
        public MachineProfile Convert(Stream stream)
        {
            // XmlReaderの設定
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Deserialize reads from the stream's current position, so the caller must pass a
            // stream rewound to the start, as XmlToXml.Convert leaves it.
            XmlSerializer serializer = new XmlSerializer(typeof(XmlMachineProfile));
            // XMLからクラスオブジェクトに変換
            XmlMachineProfile profile = (XmlMachineProfile) serializer.Deserialize(stream);

            // デフォルト値が挿入される。
            return profile.ConvertToModel();
        }

    }
}
