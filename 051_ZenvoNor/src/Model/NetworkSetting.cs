///  SystemProvisioning Web/CLI API
/// 
/// SystemProvisioning Web/CLI API
/// 
/// OpenAPI spec version: v1
/// 

using System;
using System.Collections;
using System.Collections.Generic;

using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ネットワークの設定情報です。
    /// </summary>
    [DataContract]
    public class NetworkSetting
    {
        
        /// <summary>
        /// This class does not derive from ModelBase and has no AddDiff or IgnoreDiffFlag, so none
        /// of its setters report changes.
        /// </summary>
        private Network m_Network;
        /// <summary>
        /// NicNumber and TagType are plain stored values with no range or consistency check against
        /// the VLAN or pool lists.
        /// </summary>
        private int m_NicNumber;
        private bool m_TagType;
        /// <summary>
        /// These initializers give a newly constructed object empty lists and a fresh
        /// VirtualTenantNetworkSetting. Deserialization skips them, which is why each getter checks
        /// for null.
        /// </summary>
        private System.Collections.Generic.IList<VlanDefinition> m_VlanDefinitions = new System.Collections.Generic.List<VlanDefinition>();
        private System.Collections.Generic.IList<IpAddressPool> m_IpAddressPools = new System.Collections.Generic.List<IpAddressPool>();
        private System.Collections.Generic.IList<FirewallSetting> m_FirewallSettings = new System.Collections.Generic.List<FirewallSetting>();
        /// <summary>
        /// The public setter accepts null. The next read of VirtualTenantNetworkSetting then stores
        /// and returns a new instance instead, so readers never see the null that was assigned.
        /// </summary>
        private VirtualTenantNetworkSetting m_VirtualTenantNetworkSetting = new VirtualTenantNetworkSetting();
        private System.Collections.Generic.IList<RouterDefinition> m_RouterDefinitions = new System.Collections.Generic.List<RouterDefinition>();
        
        /// <summary>
        /// ネットワーク定義ファイルで定義するネットワークの情報です。
        /// </summary>
        [DataMember]
        public Network Network { get { return m_Network; } set { m_Network = value; } }
        /// <summary>
        /// ネットワーク定義ファイルで定義する VLAN の定義情報です。
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<VlanDefinition> VlanDefinitions { get {
            // The private setter, used when deserializing, keeps the serializer's array as a list. A null
            // list is replaced with an empty one on read. The same pattern applies to the other
            // lists below.
            if(m_VlanDefinitions == null)
            {
                m_VlanDefinitions = new System.Collections.Generic.List<VlanDefinition>();
            }
            return m_VlanDefinitions;
            
        } private set {  m_VlanDefinitions = value == null ? null : new System.Collections.Generic.List<VlanDefinition>(value);
            } }
        /// <summary>
        /// ネットワーク定義ファイルで定義する、ネットワーク接続するNICの数です。
        /// </summary>
        [DataMember]
        public int NicNumber { get { return m_NicNumber; } set { m_NicNumber = value; } }
        /// <summary>
        /// ネットワーク定義ファイルで定義するVLANタグ付けの有無です。
        /// </summary>
        [DataMember]
        public bool TagType { get { return m_TagType; } set { m_TagType = value; } }
        /// <summary>
        /// ネットワーク定義ファイルで定義する、IP アドレスプールの情報です。
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<IpAddressPool> IpAddressPools { get {
            if(m_IpAddressPools == null)
            {
                m_IpAddressPools = new System.Collections.Generic.List<IpAddressPool>();
            }
            // Because the private setter copies into a new List, the list the serializer built is
            // not kept. Outside code can change the contents only through the list returned here.
            return m_IpAddressPools;
            
        } private set {  m_IpAddressPools = value == null ? null : new System.Collections.Generic.List<IpAddressPool>(value);
            } }
        /// <summary>
        /// ネットワーク定義ファイルで定義する、ファイアウォールの情報です。
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<FirewallSetting> FirewallSettings { get {
            if(m_FirewallSettings == null)
            {
                m_FirewallSettings = new System.Collections.Generic.List<FirewallSetting>();
            }
            return m_FirewallSettings;
            
        } private set {  m_FirewallSettings = value == null ? null : new System.Collections.Generic.List<FirewallSetting>(value);
            } }
        /// <summary>
        /// ネットワーク定義ファイルで定義するVTN設定の情報です。
        /// </summary>
        [DataMember]
        public VirtualTenantNetworkSetting VirtualTenantNetworkSetting { get {
            
            if(m_VirtualTenantNetworkSetting == null)
            {
                m_VirtualTenantNetworkSetting = new VirtualTenantNetworkSetting();
            }
            // The stored instance is returned, not a copy, so edits made through it change this
            // setting and can change ExistVTNSetting.
            return   m_VirtualTenantNetworkSetting; 
            } set { m_VirtualTenantNetworkSetting = value; }}
        /// <summary>
        /// VTN設定があるか否かのチェックです。
        /// </summary>
        [DataMember]
        public bool ExistVTNSetting { get
            {
                // This reads through the property rather than the field, so it never dereferences
                // null. When the field is null, though, the read creates and stores a new
                // VirtualTenantNetworkSetting as a side effect. The result is true only when
                // ControllerId differs from Guid.Empty. The empty private setter discards any
                // serialized value, so the flag is always recomputed.
                return VirtualTenantNetworkSetting.ControllerId != Guid.Empty;
            } private set {}}
        /// <summary>
        /// ネットワーク定義ファイルで定義する、ルータの情報です。
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<RouterDefinition> RouterDefinitions { get {
            if(m_RouterDefinitions == null)
            {
                m_RouterDefinitions = new System.Collections.Generic.List<RouterDefinition>();
            }
            // As with the other lists, this returns the stored list, and changes made through it
            // need no setter call.
            return m_RouterDefinitions;
            
        } private set {  m_RouterDefinitions = value == null ? null : new System.Collections.Generic.List<RouterDefinition>(value);
            } }
    }
}
