using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Disk Volume割当FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="AssignDiskVolume", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class AssignDiskVolume : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private CaltetixWebConnectorModelBase.StringCollection HostsField;

        private CaltetixWebConnectorModelBase.StringCollection NamesField;

        private CaltetixWebConnectorModelBase.IntCollection NumbersField;

        private string DiskArrayField;

        private string SerialNumberField;

        private CaltetixWebConnectorModelBase.IntCollection HBANumbersField;

        private string OSTypeField;

        private System.Nullable<int> LUNField;

        private string ExportIPAddressField;

        private System.Nullable<bool> ForceField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// Host名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.StringCollection Hosts
        {
            get
            {
                return this.HostsField;
            }
            set
            {
                this.HostsField = value;
            }
        }

        /// <summary>
        /// Disk Volume名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.StringCollection Names
        {
            get
            {
                return this.NamesField;
            }
            set
            {
                this.NamesField = value;
            }
        }

        /// <summary>
        /// Disk Volume番号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.IntCollection Numbers
        {
            get
            {
                return this.NumbersField;
            }
            set
            {
                this.NumbersField = value;
            }
        }

        /// <summary>
        /// Export先ディスクアレイ名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string DiskArray
        {
            get
            {
                return this.DiskArrayField;
            }
            set
            {
                this.DiskArrayField = value;
            }
        }

        /// <summary>
        /// Export先ディスクアレイのシリアル番号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string SerialNumber
        {
            get
            {
                return this.SerialNumberField;
            }
            set
            {
                this.SerialNumberField = value;
            }
        }

        /// <summary>
        /// HBA番号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public CaltetixWebConnectorModelBase.IntCollection HBANumbers
        {
            get
            {
                return this.HBANumbersField;
            }
            set
            {
                this.HBANumbersField = value;
            }
        }

        /// <summary>
        /// OSのタイプ
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string OSType
        {
            get
            {
                return this.OSTypeField;
            }
            set
            {
                this.OSTypeField = value;
            }
        }

        /// <summary>
        /// LUN番号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Nullable<int> LUN
        {
            get
            {
                return this.LUNField;
            }
            set
            {
                this.LUNField = value;
            }
        }

        /// <summary>
        /// ExportしたHostのIPアドレス
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public string ExportIPAddress
        {
            get
            {
                return this.ExportIPAddressField;
            }
            set
            {
                this.ExportIPAddressField = value;
            }
        }

        /// <summary>
        /// Force
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public System.Nullable<bool> Force
        {
            get
            {
                return this.ForceField;
            }
            set
            {
                this.ForceField = value;
            }
        }
    }
}
