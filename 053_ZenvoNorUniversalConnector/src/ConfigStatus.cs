using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// Status Enum
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public enum ConfigStatus : int {
        /// <summary>Enum Unknown.</summary>
        [System.Runtime.Serialization.EnumMember]
        Unknown = 0x00,
        /// <summary>Enum Indispensable.</summary>
        [System.Runtime.Serialization.EnumMember]
        Indispensable = 0x01,
        /// <summary>Enum Unestablished.</summary>
        [System.Runtime.Serialization.EnumMember]
        Unestablished = 0x02,
        /// <summary>Enum Established.</summary>
        [System.Runtime.Serialization.EnumMember]
        Established = 0x03
    }
}
