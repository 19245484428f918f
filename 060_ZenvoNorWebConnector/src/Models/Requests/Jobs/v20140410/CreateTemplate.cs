using CaltetixWebConnectorModel = ZenvoNor.WebConnector.Models;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base.v20140410;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// テンプレート作成FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateTemplate", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CreateTemplate : ZenvoNor.WebConnector.Models.Requests.Jobs.v20121020.CreateTemplate
    {
        private ZenvoNor.WebConnector.Models.Base.v20140410.CustomProperties PropertiesField;

        /// <summary>
        /// カスタムプロパティ
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.v20140410.CustomProperties Properties
        {
            get
            {
                return this.PropertiesField;
            }
            set
            {
                this.PropertiesField = value;
            }
        }
    }
}
