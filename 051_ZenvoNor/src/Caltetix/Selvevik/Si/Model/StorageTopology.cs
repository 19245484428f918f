using System;
using System.Collections.Generic;


#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{
    /// <summary>
    /// ストレージトポロジで使用するデータクラス
    /// </summary>
    public class StorageTopology
    {
        private Guid m_ArrayIdentifier;
        private String m_ArrayName;

        private Guid m_PoolIdentifier;
        private String m_PoolId;
        private String m_PoolName;

        private Guid m_VolumeIdentifier;
        private String m_VolumeName;
        private int m_VolumeNumber;
        private DiskType m_VolumeType;
        private ManagedStatus m_VolumeManagedStatus;
        private ManagedSubStatus m_VolumeManagedSubStatus;

        private Guid m_DatastoreIdentifier;
        private String m_DatastoreName;
        private DiskType m_PartitionType;

        private Guid m_MachineIdentifier;
        private String m_MachineName;
        private MachineType m_MachineType;
        private MachineSubType m_MachineSubType;
        private ManagedStatus m_MachineManagedStatus;
        private ManagedSubStatus m_MachineManagedSubStatus;

        private Guid m_VmDiskIdentifier;
        private String m_VmDiskName;

        private Guid m_VmIdentifier;
        private String m_VmName;
        private MachineType m_VmMachineType;
        private MachineSubType m_VmMachineSubType;
        private ManagedStatus m_VmManagedStatus;
        private ManagedSubStatus m_VmManagedSubStatus;

        private NodeStatus m_ArrayNodeStatus;

        /// <summary>ストレージ筐体ID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid ArrayIdentifier
        {
            get { return m_ArrayIdentifier; }
            set { m_ArrayIdentifier = value; }
        }

        /// <summary>ストレージ筐体名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String ArrayName
        {
            get { return m_ArrayName; }
            set { m_ArrayName = value; }
        }


        /// <summary>ストレージプールID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid PoolIdentifier
        {
            get { return m_PoolIdentifier; }
            set { m_PoolIdentifier = value; }
        }

        /// <summary>ストレージプールID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String PoolId
        {
            get { return m_PoolId; }
            set { m_PoolId = value; }
        }

        /// <summary>ストレージプール名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String PoolName
        {
            get { return m_PoolName; }
            set { m_PoolName = value; }
        }


        /// <summary>ストレージボリュームID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid VolumeIdentifier
        {
            get { return m_VolumeIdentifier; }
            set { m_VolumeIdentifier = value; }
        }

        /// <summary>ストレージボリューム名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String VolumeName
        {
            get { return m_VolumeName; }
            set { m_VolumeName = value; }
        }

        /// <summary>ボリューム番号</summary>
        [global::System.Runtime.Serialization.DataMember]
        public int VolumeNumber
        {
            get { return m_VolumeNumber; }
            set { m_VolumeNumber = value; }
        }

        /// <summary>ストレージボリュームタイプ</summary>
        [global::System.Runtime.Serialization.DataMember]
        public DiskType VolumeType
        {
            get { return m_VolumeType; }
            set { m_VolumeType = value; }
        }

        /// <summary>ボリュームに対する操作の管理状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public ManagedStatus VolumeManagedStatus
        {
            get { return m_VolumeManagedStatus; }
            set { m_VolumeManagedStatus = value;  }
        }

        /// <summary>ボリュームに対する操作の管理状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public ManagedSubStatus VolumeManagedSubStatus
        {
            get { return m_VolumeManagedSubStatus; }
            set { m_VolumeManagedSubStatus = value;  }
        }

        /// <summary>データストアID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid DatastoreIdentifier
        {
            get { return m_DatastoreIdentifier; }
            set { m_DatastoreIdentifier = value; }
        }

        /// <summary>データストア名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String DatastoreName
        {
            get { return m_DatastoreName; }
            set { m_DatastoreName = value; }
        }

        /// <summary>パーティション種別</summary>
        [global::System.Runtime.Serialization.DataMember]
        public DiskType PartitionType
        {
            get { return m_PartitionType; }
            set { m_PartitionType = value; }
        }


        /// <summary>物理サーバID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid MachineIdentifier
        {
            get { return m_MachineIdentifier; }
            set { m_MachineIdentifier = value; }
        }
    
        /// <summary>物理サーバ名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String MachineName
        {
            get { return m_MachineName; }
            set { m_MachineName = value; }
        }

        /// <summary>物理サーバ種別</summary>
        [global::System.Runtime.Serialization.DataMember]
        public MachineType MachineType {
            get { return m_MachineType; }
            set { m_MachineType = value; }
        }

        /// <summary>物理サーバサブ種別</summary>
        [global::System.Runtime.Serialization.DataMember]
        public MachineSubType MachineSubType
        {
            get { return m_MachineSubType; }
            set { m_MachineSubType = value; }
        }


        /// <summary>物理サーバの管理状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public ManagedStatus MachineManagedStatus
        {
            get { return m_MachineManagedStatus; }
            set { m_MachineManagedStatus = value; }
        }

        /// <summary>物理サーバの管理状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public ManagedSubStatus MachineManagedSubStatus
        {
            get { return m_MachineManagedSubStatus; }
            set { m_MachineManagedSubStatus = value; }
        }

        /// <summary>仮想ディスクID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid VmDiskIdentifier
        {
            get { return m_VmDiskIdentifier; }
            set { m_VmDiskIdentifier = value; }
        }

        /// <summary>仮想ディスク名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String VmDiskName
        {
            get { return m_VmDiskName; }
            set { m_VmDiskName = value; }
        }


        /// <summary>仮想サーバ(インスタンス)ID</summary>
        [global::System.Runtime.Serialization.DataMember]
        public Guid VmIdentifier
        {
            get { return m_VmIdentifier; }
            set { m_VmIdentifier = value; }
        }

        /// <summary>仮想サーバ(インスタンス)名</summary>
        [global::System.Runtime.Serialization.DataMember]
        public String VmName
        {
            get { return m_VmName; }
            set { m_VmName = value; }
        }

        /// <summary>仮想サーバ種別</summary>
        [global::System.Runtime.Serialization.DataMember]
        public MachineType VmMachineType
        {
            get { return m_VmMachineType; }
            set { m_VmMachineType = value; }
        }

        /// <summary>仮想サーバサブ種別</summary>
        [global::System.Runtime.Serialization.DataMember]
        public MachineSubType VmMachineSubType
        {
            get { return m_VmMachineSubType; }
            set { m_VmMachineSubType = value; }
        }

        /// <summary>仮想サーバ(インスタンス)の管理状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public ManagedStatus VmManagedStatus
        {
            get { return m_VmManagedStatus; }
            set { m_VmManagedStatus = value; }
        }

        /// <summary>仮想サーバ(インスタンス)の管理状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public ManagedSubStatus VmManagedSubStatus
        {
            get { return m_VmManagedSubStatus; }
            set { m_VmManagedSubStatus = value; }
        }
        

        /// <summary>ストレージ筐体状態</summary>
        [global::System.Runtime.Serialization.DataMember]
        public NodeStatus ArrayNodeStatus
        {
            get { return m_ArrayNodeStatus; }
            set { m_ArrayNodeStatus = value;  }
        }

    }

    /// <summary>
    /// ストレージトポロジにリレーションを持たせたデータクラス
    /// </summary>
    [global::System.Runtime.Serialization.DataContract()]
    public class StorageTopologyHierarchy
    {
        private StorageTopologyNodeType m_nodeType;
        private StorageTopology m_nodeData;
        private List<StorageTopologyHierarchy> m_nestedNodeList;

        private NodeStatus m_NodeStatus;

        /// <summary>リレーション関係のトポロジレイヤー種別</summary>
        [global::System.Runtime.Serialization.DataMember]
        public StorageTopologyNodeType NodeType
        {
            get { return m_nodeType; }
            set { m_nodeType = value; }
        }

        /// <summary>リレーション上のノード</summary>
        [global::System.Runtime.Serialization.DataMember]
        public StorageTopology NodeData
        {
            get { return m_nodeData; }
            set { m_nodeData = value; }
        }

        /// <summary>リレーション上の子ノード</summary>
        [global::System.Runtime.Serialization.DataMember]
        public List<StorageTopologyHierarchy> NestedNodeList
        {
            get { return m_nestedNodeList; }
            set { m_nestedNodeList = value; }
        }

        /// <summary>ストレージ筐体状態取得</summary>
        [global::System.Runtime.Serialization.DataMember]
        public NodeStatus NodeStatus
        {
            get { return m_NodeStatus; }
            set { m_NodeStatus = value;  }
        }
    }

}
