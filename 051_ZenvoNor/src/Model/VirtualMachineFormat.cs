using System;
using System.Runtime.Serialization;


namespace ZenvoNor.Model
{
    /// <summary>
    /// This describes one virtual machine file format. Extension may be null unless it is set, and
    /// DirectoryRecurcive keeps its spelling because it is part of the data contract name.
    /// </summary>
    [DataContract()]
    public class VirtualMachineFormat
    {
        /// <summary>
        /// 仮想マシンファイル種別
        /// </summary>
        [DataMember()]
        public FileExtensionType Type { get; set; }

        /// <summary>
        /// 表示名称
        /// </summary>
        [DataMember()]
        public string DisplayName { get; set; }

        /// <summary>
        /// 拡張子
        /// </summary>
        [DataMember()]
        public string[] Extension { get; set; }

        /// <summary>
        /// ディレクトリリカーシブ
        /// </summary>
        [DataMember()]
        public bool DirectoryRecurcive { get; set; }

        /// <summary>
        /// 変換可能
        /// </summary>
        [DataMember()]
        public bool IsConvertable { get; set; }

        /// <summary>
        /// 構成取得可能
        /// </summary>
        [DataMember()]
        public bool IsConfigurable { get; set; }
    }
}
