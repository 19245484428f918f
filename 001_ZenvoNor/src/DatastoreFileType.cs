using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// ファイルの種類
    /// </summary>
    [DataContract(Name = "DatastoreFileType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DatastoreFileType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// フォルダ
        /// </summary>
        [EnumMember]
        Folder,
        /// <summary>
        /// 一般ファイル
        /// </summary>
        [EnumMember]
        File,
        /// <summary>
        /// 仮想ディスク
        /// </summary>
        [EnumMember]
        VirtualDisk,
        /// <summary>
        /// Floppy イメージ
        /// </summary>
        [EnumMember]
        FloppyImage = 9,
        /// <summary>
        /// Isoイメージ
        /// </summary>
        [EnumMember]
        IsoImage,
        /// <summary>
        /// VMコンフィグレーション
        /// </summary>
        [EnumMember]
        VmConfig,
        /// <summary>
        /// VM仮想ディスク
        /// </summary>
        [EnumMember]
        VmDisk,
        /// <summary>
        /// VMログ
        /// </summary>
        [EnumMember]
        VmLog,
        /// <summary>
        /// VM NVRAM
        /// </summary>
        [EnumMember]
        VmNvram,
        /// <summary>
        /// VMスナップショット
        /// </summary>
        [EnumMember]
        VmSnapshot,
        /// <summary>
        /// テンプレートコンフィグレーション
        /// </summary>
        [EnumMember]
        TemplateConfig,

    }
}
