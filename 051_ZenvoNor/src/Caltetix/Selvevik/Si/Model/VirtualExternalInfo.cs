using System.Collections.Generic;
using System.Runtime.Serialization;

#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{
    /// <summary>
    /// 仮想ネットワーク外側情報管理クラス
    /// </summary>
    [DataContract()]
    public class VirtualExternalInfo : VirtualNodeInfo
    {
        /// <summary>
        /// 外向き情報
        /// </summary>
        [DataMember()]
        public LogicalDeviceInfo VirtualNode
        {
            get { return m_VirtualNode; }
            set { m_VirtualNode = value; }
        }

        /// <summary>
        /// クラウドアイテムのVLAN
        /// </summary>
        [DataMember()]
        public DeviceVlan Vlan
        {
            get { return m_Vlan; }
            set { m_Vlan = value;  }
        }


        /// <summary>
        /// クラウドとOFS間のチャンネル情報
        /// </summary>
        [DataMember()]
        public Dictionary<DevicePort, DeviceVlan> OfsmapList
        {
            get { return m_OfsmapList; }
            set { m_OfsmapList = value; }
        }

        private LogicalDeviceInfo m_VirtualNode;
        private DeviceVlan m_Vlan;
        private Dictionary<DevicePort, DeviceVlan> m_OfsmapList = new Dictionary<DevicePort,DeviceVlan>();
    }
}
