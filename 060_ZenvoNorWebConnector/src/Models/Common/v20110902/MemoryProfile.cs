using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "MemoryProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MemoryProfile: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private int SizeField;
        
        private string ShareField;
        
        private int LimitField;
        
        private int ReservationField;
        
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
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute(Order=1)]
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
        
        [DataMemberAttribute(Order=2)]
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
        
        [DataMemberAttribute(Order=3)]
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
