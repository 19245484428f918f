namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "Resource", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902")]
    public class Resource : System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string nameField;

        private string unitField;

        private long capacityField;

        private long consumedField;

        private long unusedField;

        private long reservedField;

        private long actuallyUsedField;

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
        /// リソース名を表します。CPU、メモリ、ディスクなどが指定可能です。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <summary>
        /// リソースの単位を表します。CPUの場合はMHz、メモリやディスクの場合はMBbが使われます。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }

        /// <summary>
        /// リソースのキャパシティを表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public long Capacity
        {
            get
            {
                return this.capacityField;
            }
            set
            {
                this.capacityField = value;
            }
        }

        /// <summary>
        /// リソースの使用量を表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public long Consumed
        {
            get
            {
                return this.consumedField;
            }
            set
            {
                this.consumedField = value;
            }
        }

        /// <summary>
        /// リソースの未使用量を表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public long Unused
        {
            get
            {
                return this.unusedField;
            }
            set
            {
                this.unusedField = value;
            }
        }

        /// <summary>
        /// リソースの予約量を表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public long Reserved
        {
            get
            {
                return this.reservedField;
            }
            set
            {
                this.reservedField = value;
            }
        }

        /// <summary>
        /// リソースの実際の使用量を表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public long ActuallyUsed
        {
            get
            {
                return this.actuallyUsedField;
            }
            set
            {
                this.actuallyUsedField = value;
            }
        }
    }
}
