using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20121020;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name = "DatastoreDetail", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    public class DatastoreDetail: ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetail
    {
        
        private string PathField;
        
        [DataMemberAttribute()]
        public string Path
        {
            get
            {
                return this.PathField;
            }
            set
            {
                this.PathField = value;
            }
        }
    }
}
