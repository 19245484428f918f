///  SystemProvisioning Web/CLI API
/// 
/// SystemProvisioning Web/CLI API
/// 
/// OpenAPI spec version: v1
/// 

using System;
using System.Collections;
using System.Collections.Generic;

using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Source, SourceName, Identifier and IpAddressDefinitions are stored without AddDiff. Every
    /// other setter assigns its field first and then, unless IgnoreDiffFlag is set, reports the
    /// property name, a type-name string and the new value.
    /// </summary>
    [DataContract]
    public class NetworkCustomDefinition : ModelBase
    {
        
        private ProfileSource m_Source;
        private string m_SourceName;
        private System.Guid m_Identifier;
        private System.Guid m_ParentId;
        private System.Net.IPAddress m_PrimaryIpAddress;
        private System.Net.IPAddress m_SecondaryIpAddress;
        private System.Net.IPAddress m_TertiaryIpAddress;
        private NameServerType m_NameServerType;
        private int m_NicNumber;
        private IpVersionType m_IpVersion;
        /// <summary>
        /// This initializer does not run under DataContract deserialization, so the field can be
        /// null until the getter first reads it.
        /// </summary>
        private System.Collections.Generic.IList<IpAddressDefinition> m_IpAddressDefinitions = new System.Collections.Generic.List<IpAddressDefinition>();
        
        /// <summary>
        /// プロファイルの識別子です。
        /// </summary>
        [DataMember]
        public ProfileSource Source { get { return m_Source; } set { m_Source = value; } }
        /// <summary>
        /// プロファイルの名前です。
        /// </summary>
        [DataMember]
        public string SourceName { get { return m_SourceName; } set { m_SourceName = value; } }
        /// <summary>
        /// ProfileNetworkCustomIpAddressDefinition
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<IpAddressDefinition> IpAddressDefinitions { get {
            // A null field, whether left by deserialization or stored by the private setter, is
            // replaced with an empty List on the first read. Callers therefore never get null.
            if(m_IpAddressDefinitions == null)
            {
                m_IpAddressDefinitions = new System.Collections.Generic.List<IpAddressDefinition>();
            }
            // This is the stored list itself, and the private setter keeps whatever list it is
            // given without copying. Entries added or removed through it change this object and
            // are never passed to AddDiff.
            return m_IpAddressDefinitions;
            
        } private set {  m_IpAddressDefinitions = value;
            } }

        /// <summary>
        /// 要素ID
        /// </summary>
        [DataMember]
        public override System.Guid ElementId {  get
        {
            // ElementId is a view over Identifier, so writing either one changes both, and neither
            // write goes through AddDiff.
            return Identifier;
        } set
        {
            Identifier = value;
        } }
        /// <summary>
        /// Gets or Sets Identifier
        /// </summary>
        [DataMember]
        public System.Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        /// <summary>
        /// プロファイルの親要素の識別子です。
        /// </summary>
        [DataMember]
        public System.Guid ParentId { get { return m_ParentId; } set {  m_ParentId = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("ParentId", "System.Guid", m_ParentId);
                }
             } }
        /// <summary>
        /// プライマリのIPアドレスです。
        /// </summary>
        [DataMember]
        public System.Net.IPAddress PrimaryIpAddress { get { return m_PrimaryIpAddress; } set {  m_PrimaryIpAddress = value;
                if(!IgnoreDiffFlag)
                {
                    // IPAddress is a reference type, so AddDiff receives the same instance held in
                    // the field. A null address is accepted and passed through as null.
                    AddDiff("PrimaryIpAddress", "System.Net.IPAddress", m_PrimaryIpAddress);
                }
             } }
        /// <summary>
        /// セカンダリのIPアドレスです。
        /// </summary>
        [DataMember]
        public System.Net.IPAddress SecondaryIpAddress { get { return m_SecondaryIpAddress; } set {  m_SecondaryIpAddress = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("SecondaryIpAddress", "System.Net.IPAddress", m_SecondaryIpAddress);
                }
             } }
        /// <summary>
        /// ターシャリのIPアドレスです。
        /// </summary>
        [DataMember]
        public System.Net.IPAddress TertiaryIpAddress { get { return m_TertiaryIpAddress; } set {  m_TertiaryIpAddress = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("TertiaryIpAddress", "System.Net.IPAddress", m_TertiaryIpAddress);
                }
             } }
        /// <summary>
        /// ネームサーバーの種類です。 &lt;br/&gt;
        /// </summary>
        [DataMember]
        public NameServerType NameServerType { get { return m_NameServerType; } set {  m_NameServerType = value;
                if(!IgnoreDiffFlag)
                {
                    // For enum properties the type string is the bare enum name, while built-in
                    // types use their System-qualified names.
                    AddDiff("NameServerType", "NameServerType", m_NameServerType);
                }
             } }
        /// <summary>
        /// NICの番号です。
        /// </summary>
        [DataMember]
        public int NicNumber { get { return m_NicNumber; } set {  m_NicNumber = value;
                if(!IgnoreDiffFlag)
                {
                    // NicNumber accepts any int, zero and negative values included.
                    AddDiff("NicNumber", "System.Int32", m_NicNumber);
                }
             } }
        /// <summary>
        /// ネットワークのバージョンです。 &lt;br/&gt;
        /// </summary>
        [DataMember]
        public IpVersionType IpVersion { get { return m_IpVersion; } set {  m_IpVersion = value;
                if(!IgnoreDiffFlag)
                {
                    // Any underlying value of IpVersionType can be assigned, including one with no
                    // named member, and it is reported unchanged.
                    AddDiff("IpVersion", "IpVersionType", m_IpVersion);
                }
             } }
    }
}
