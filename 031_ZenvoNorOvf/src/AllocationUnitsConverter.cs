/*
 * Converts a quantity with a unit name into bytes by multiplying it by the Scale attribute of the
 * first Unit element whose trimmed text matches the unit name, ignoring case. The Unit elements
 * come from an XML definition file under the conf directory. The file path is fixed once in the
 * static constructor, but the file is opened and parsed again on every call.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace ZenvoNor.Ovf
{
    /// <summary>
    /// 単位付きの数量をバイト単位へ変換する
    /// </summary>
    internal class AllocationUnitsConverter
    {
        /// <summary>
        /// 定義ファイルパス
        /// </summary>
        private static string defFilePath;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static AllocationUnitsConverter()
        {
            // 定義ファイルパスの取得
            defFilePath = GetDefFilePath();
        }

        /// <summary>
        /// 単位と数量から、バイト単位の数量を返します。
        /// </summary>
        public Int64 Convet(Int64 value, string units)
        {
            // 変換ファイルをロードし
            XDocument conversion = null;
            XElement unit = null;
            Int64 scale = 1;
            using (FileStream stream = File.OpenRead(AllocationUnitsConverter.defFilePath))
            {
                conversion = XDocument.Load(stream);
            }

            // 変換したい単位の情報を取得する
            unit = conversion.Descendants(XName.Get("Unit"))
                .Where(n => IsMatchUnit(n, units))
                .FirstOrDefault();

            // With no matching Unit element, including when the unit name is null, scale stays 1
            // and the value comes back unchanged.
            if (unit != null)
            {
                // A matching element with no Scale attribute makes this line throw; with Scale
                // 1024, a value of 4 yields 4096.
                scale = Int64.Parse(unit.Attribute(XName.Get("Scale")).Value);
            }

            return value * scale;
        }

        /// <summary>
        /// 単位が一致するか否か
        /// 大文字・小文字は無視する。
        /// </summary>
        private bool IsMatchUnit(XElement elem, string units)
        {
            return string.Compare(elem.Value.Trim(), units, System.StringComparison.CurrentCultureIgnoreCase) == 0;
        }


        /// <summary>
        /// 定義ファイルのパスの取得
        /// </summary>
        private static string GetDefFilePath()
        {
            // conf
            string confDirPath = Utility.GetConfDirectoryPath();
            // conf/AllocationUnits.xml
            return Path.Combine(confDirPath, "AllocationUnits.xml");
        }
    }
}
