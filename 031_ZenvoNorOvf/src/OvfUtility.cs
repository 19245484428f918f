/*
 * Recognises OVF content in two ways. A document counts as OVF when its root element is Envelope
 * in the OVF envelope namespace. A disk file name counts as belonging to a base file when it
 * equals that name or adds a dot and exactly nine digits to it.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;

namespace ZenvoNor.Ovf
{
    /// <summary>
    /// OVFユーティリティクラス
    /// </summary>
    public static class OvfUtility
    {
        /// <summary>
        /// OVFルート要素名
        /// </summary>
        internal const string OvfRootElementName = @"Envelope";

        /// <summary>
        /// ファイル名フォーマット
        /// </summary>
        internal const string fileNameFormat = @"^\.([0-9]{9})$";

        /// <summary>
        /// OVFネームスペース
        /// </summary>
        internal const string OvfDefaultNamespace = @"http://schemas.dmtf.org/ovf/envelope/1";

        /// <summary>
        /// OVF文書か
        /// </summary>
        /// <returns>文書が有効で、OVFのルートドキュメントだったらtrue。それ以外はfalse</returns>
        internal static bool IsOvf(XmlDocument contents)
        {
            // A document with no root element yields null here and is rejected; both the name and
            // the namespace are compared ignoring case.
            XmlElement root = contents.DocumentElement;
            // ドキュメントが異なっていたら無効
            if (
                root == null
                || string.Compare(root.LocalName, OvfRootElementName, true) != 0
                || string.Compare(root.NamespaceURI, OvfDefaultNamespace, true) != 0
                )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OVFで使用する正規表現
        /// </summary>
        internal static Regex fileNameRegex = new Regex(fileNameFormat);

        /// <summary>
        /// OVFのディスクファイルか
        /// </summary>
        public static bool IsOvfDiskFile(string path, string basepath)
        {
            // ファイル名を抽出
            string file = Path.GetFileName(path);
            // ベースのファイル
            string baseFile = Path.GetFileName(basepath);

            // "."+9桁ならOVF

            string suffix = file.Replace(baseFile, string.Empty);
            // Replace removes every occurrence of the base name, so an identical file name leaves
            // an empty remainder and counts as a match.
            if (suffix == string.Empty)
            {
                return true;
            }
            // For base disk.vhd, the name disk.vhd.000000001 leaves .000000001 and matches, while
            // disk.vhd.1 leaves .1 and does not.
            return fileNameRegex.IsMatch(suffix);
        }
    }
}
