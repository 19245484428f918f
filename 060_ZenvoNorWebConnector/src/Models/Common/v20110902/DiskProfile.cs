using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DiskProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [DebuggerStepThrough]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfile))]
    public class DiskProfile : IExtensibleDataObject
    {
        private string DeviceSlotField;
        private string RequestTypeField;
        private string TypeField;
        private string DiskTypeField;
        private int SizeField;
        private StringCollection DatastoreTagsField;

        private ExtensionDataObject extensionDataField;

        public ExtensionDataObject ExtensionData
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

        [DataMember]
        public string DeviceSlot
        {
            get
            {
                return this.DeviceSlotField;
            }
            set
            {
                this.DeviceSlotField = value;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string RequestType
        {
            get
            {
                return this.RequestTypeField;
            }
            set
            {
                this.RequestTypeField = value;
            }
        }

        [DataMember]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        [DataMember(Order = 3)]
        public string DiskType
        {
            get
            {
                return this.DiskTypeField;
            }
            set
            {
                this.DiskTypeField = value;
            }
        }

        [DataMember(Order = 4)]
        public int Size
        {
            get
            {
                return this.SizeField;
            }
            set
            {
                this.SizeField = value;
            }
        }

        [DataMember(Order = 5)]
        public StringCollection DatastoreTags
        {
            get
            {
                return this.DatastoreTagsField;
            }
            set
            {
                this.DatastoreTagsField = value;
            }
        }
    }
}
