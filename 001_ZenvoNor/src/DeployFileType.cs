using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// システムモニタのファイル配置機能が扱うファイルの種類
    /// </summary>
    [DataContract(Name = "DeployFileType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DeployFileType
    {
        /// <summary>
        /// 無し
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// 配置
        /// </summary>
        [EnumMember]
        TransferToTarget,
        /// <summary>
        /// 取得
        /// </summary>
        [EnumMember]
        TransferFromTarget,
        /// <summary>
        /// 実行結果
        /// </summary>
        [EnumMember]
        ExecuteProcess
    }
}
