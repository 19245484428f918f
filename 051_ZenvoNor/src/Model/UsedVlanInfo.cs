/*
 * Records where a VLAN is in use: the VLAN, the port and the device, each by Guid id and by name.
 * The properties are plain pairs over private fields, with no checks or links between them.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// VLANの利用情報のクラス
    /// </summary>
    public class UsedVlanInfo
    {
        /// <summary>
        /// Ids that are never set stay Guid.Empty and names stay null. Nothing here ties the port
        /// id to the device id, so keeping them consistent rests with whoever fills the object.
        /// </summary>
        private Guid m_DeviceVlanId;
        private string m_VlanName;
        private Guid m_DevicePortId;
        private string m_PortName;
        private Guid m_NetworkDeviceId;
        private string m_DeviceName;
                   
        /// <summary>
        /// VLAN ID
        /// </summary>
        [DataMember]
        public Guid DeviceVlanId
        {
            get {return m_DeviceVlanId; }
            set { m_DeviceVlanId = value; }
        }

        /// <summary>
        /// VLAN名称
        /// </summary>
        [DataMember]
        public string VlanName
        {
            get { return m_VlanName; }
            set { m_VlanName = value; }
        }

        /// <summary>
        /// ポートID
        /// </summary>
        [DataMember]
        public Guid DevicePortId
        {
            get { return m_DevicePortId; }
            set { m_DevicePortId = value; }
        }
        /// <summary>
        /// ポート名称
        /// </summary>
        [DataMember]
        public string PortName
        {
            get { return m_PortName; }
            set { m_PortName = value; }
        }

        /// <summary>
        /// ネットワークデバイスID
        /// </summary>
        [DataMember]
        public Guid NetworkDeviceId
        {
            get { return m_NetworkDeviceId; }
            set { m_NetworkDeviceId = value; }
        }
        /// <summary>
        /// デバイス名称
        /// </summary>
        [DataMember]
        public string DeviceName
        {
            get { return m_DeviceName; }
            set { m_DeviceName = value; }
        }
    }
}
