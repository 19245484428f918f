using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    ///  個々のOSサービスの構成情報を表すクラスです。
    /// </summary>
    [DataContract(Name = "OsServiceSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class OsServiceSetting : ModelBase
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public Guid MachineId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ServiceStartupType StartupType { get; set; }

        [DataMember]
        public bool WaitForStartup { get; set; }
    }
}
