// ===============================================================================
// このコードはツールにより生成されました。
//     ランタイム バージョン:4.0.30319.36255
//
//     このファイルへの変更は、以下の状況下で不正な動作の原因になったり、
//     コードが再生成されるときに損失したりします。 
// ===============================================================================
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Net;
    using System.Runtime.Serialization;

    #region ResourceEventInformation

    /// <summary>
    /// ResourceEventInformation
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourceEventInformation", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class ResourceEventInformation : ResourceEvent
    {
        #region Itself Propertyies

        private string HostNameField;

        /// <summary>
        /// HostName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName
        {
            get
            {
                return this.HostNameField;
            }
            set
            {
                this.HostNameField = value;
            }
        }

        private System.Net.IPAddress IpAddressField;

        /// <summary>
        /// IpAddress
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress IpAddress
        {
            get
            {
                return this.IpAddressField;
            }
            set
            {
                this.IpAddressField = value;
            }
        }

        private string MacAddressField;

        /// <summary>
        /// MacAddress
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddress
        {
            get
            {
                return this.MacAddressField;
            }
            set
            {
                this.MacAddressField = value;
            }
        }

        private string ManagerTypeField;

        /// <summary>
        /// ManagerType
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManagerType
        {
            get
            {
                return this.ManagerTypeField;
            }
            set
            {
                this.ManagerTypeField = value;
            }
        }

        private System.Guid MangerGuidOfPvmField;

        /// <summary>
        /// MangerGuidOfPvm
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MangerGuidOfPvm
        {
            get
            {
                return this.MangerGuidOfPvmField;
            }
            set
            {
                this.MangerGuidOfPvmField = value;
            }
        }

        private string ServerGroupNameField;

        /// <summary>
        /// ServerGroupName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ServerGroupName
        {
            get
            {
                return this.ServerGroupNameField;
            }
            set
            {
                this.ServerGroupNameField = value;
            }
        }

        private System.Guid UuidField;

        /// <summary>
        /// Uuid
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Uuid
        {
            get
            {
                return this.UuidField;
            }
            set
            {
                this.UuidField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion ResourceEventInformation
}
