using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CpuProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [DebuggerStepThrough]
    public class CpuProfile : IExtensibleDataObject
    {
        private int CountField;
        private string ShareField;
        private int LimitField;
        private int ReservationField;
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
        public int Count
        {
            get
            {
                return this.CountField;
            }
            set
            {
                this.CountField = value;
            }
        }

        [DataMember]
        public string Share
        {
            get
            {
                return this.ShareField;
            }
            set
            {
                this.ShareField = value;
            }
        }

        [DataMember(Order = 2)]
        public int Limit
        {
            get
            {
                return this.LimitField;
            }
            set
            {
                this.LimitField = value;
            }
        }

        [DataMember(Order = 3)]
        public int Reservation
        {
            get
            {
                return this.ReservationField;
            }
            set
            {
                this.ReservationField = value;
            }
        }
    }
}
