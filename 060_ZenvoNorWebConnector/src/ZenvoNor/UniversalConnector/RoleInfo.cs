using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ユーザー権限情報
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "RoleInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class RoleInfo : IExtensibleDataObject
    {
        /// <summary>
        /// 拡張データ
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// ユーザー権限 識別子
        /// </summary>
        [DataMember]
        public System.Guid Identifier { get; set; }

        /// <summary>
        /// 説明 
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// ユーザー権限名 
        /// </summary>
        [DataMember]
        public string RoleName { get; set; }

        /// <summary>
        /// ユーザー権限情報 
        /// </summary>
        [DataMember]
        public UserAccountType RolePermission { get; set; }
    }

}
