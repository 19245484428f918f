using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;

#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{
    /// <summary>
    /// 仮想ネットワークブリッジ情報管理クラス
    /// </summary>
    [DataContract()]
    public class VirtualBridgeInfo : VirtualNodeInfo
    {
        private NetworkDevice m_Bridge;
        private IList<DeviceVlan> m_VlanList = new List<DeviceVlan>();

        /// <summary>
        /// ブリッジ情報
        /// </summary>
        [DataMember()]
        public NetworkDevice Bridge
        {
            get { return m_Bridge; }
            set { m_Bridge = value; }
        }

        /// <summary>
        /// ブリッジが持つVLAN
        /// </summary>
        [DataMember()]
        public IList<DeviceVlan> VlanList
        {
            get {
                if (m_VlanList == null)
                {
                    m_VlanList = new List<DeviceVlan>();
                }
                return m_VlanList;  
            }
            set{ m_VlanList = value; }
        }

        /// <summary>
        /// 該当VLANを検索
        /// </summary>
        /// <param name="id">VLAN ID</param>
        /// <param name="externalId">VLAN 外部ID</param>
        /// <returns>該当VLAN</returns>
        public DeviceVlan FindVlan(int id, string externalId)
        {
            List<DeviceVlan> list = new List<DeviceVlan>(this.VlanList);
            return list.Find(delegate(DeviceVlan vlan)
            {
                return vlan.VlanId == id && string.Equals(vlan.ExternalId, externalId, StringComparison.CurrentCultureIgnoreCase);
            });
        }
    }
}
