/*
 * Wraps a DiskPartition with LUN, bus, controller type, UUID and volume details, and provides a
 * collection base that adds list helpers to Collection<T> for model types. A detail's identity is
 * the wrapped partition's Identifier, and the partition is created on first read whenever none is
 * set. DiskPartitionDetailCollection is a serializable list of these details under the model
 * namespace.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクパーティション詳細エンティティ
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class DiskPartitionDetail : ModelBase
    {
        #region private変数

        private int m_Lun;

        private int m_BusNumber;

        private ControllerType m_ControllerType;

        private Guid m_Uuid;

        private DiskVolumeType m_VolumeType;

        private Guid m_VolumeId;

        /// <summary>
        /// Created up front and again by the getter after a null assignment, so DiskPartition and
        /// ElementId never meet a null partition.
        /// </summary>
        private DiskPartition m_DiskPartition = new DiskPartition();
        #endregion

        #region DataMemberプロパティ

        /// <summary>
        /// ディスクパーティション
        /// </summary>
        [DataMember]
        public DiskPartition DiskPartition
        {
            get
            {
                if (m_DiskPartition == null)
                {
                    m_DiskPartition = new DiskPartition();
                }
                return m_DiskPartition;
            }
            set
            {
                m_DiskPartition = value;
            }
        }

        /// <summary>
        /// 論理ユニット番号
        /// </summary>
        [DataMember]
        public int Lun
        {
            get { return m_Lun; }
            set { m_Lun = value; }
        }

        /// <summary>
        /// バス番号
        /// </summary>
        [DataMember]
        public int BusNumber
        {
            get { return m_BusNumber; }
            set { m_BusNumber = value; }
        }

        /// <summary>
        /// コントローラタイプ
        /// </summary>
        [DataMember]
        public ControllerType ControllerType
        {
            get { return m_ControllerType; }
            set { m_ControllerType = value; }
        }

        /// <summary>
        /// UUID
        /// </summary>
        [DataMember]
        public Guid Uuid
        {
            get { return m_Uuid; }
            set { m_Uuid = value; }
        }

        /// <summary>
        /// ElementIdの拡張
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId has no field of its own: it reads and writes the wrapped partition's
            // Identifier. Two details sharing one partition object therefore share one id, and
            // reading ElementId after DiskPartition was set to null creates a new empty partition.
            get { return DiskPartition.Identifier; }
            set { DiskPartition.Identifier = value; }
        }

        /// <summary>
        /// ボリュームタイプ
        /// </summary>
        [DataMember]
        public DiskVolumeType VolumeType
        {
            get { return m_VolumeType; }
            set { m_VolumeType = value; }
        }

        /// <summary>
        /// ボリュームID
        /// </summary>
        [DataMember]
        public Guid VolumeId
        {
            get { return m_VolumeId; }
            set { m_VolumeId = value; }
        }
        #endregion
    }

    /// <summary>
    /// モデルのコレクション
    /// </summary>
    /// <typeparam name="T">モデルの型</typeparam>
    public class ModelCollection<T> : Collection<T> where T : ModelBase
    {
        // The list operations that the web console (061) calls on the model's collections.
        public T[] ToArray()
        {
            // The array is sized to Count at call time and filled in index order; an empty
            // collection yields a zero-length array.
            T[] array = new T[Count];
            CopyTo(array, 0);
            return array;
        }

        public void Sort(Comparison<T> comparison)
        {
            // Sorts a copy and writes it back through Items, so the item count is unchanged and
            // InsertItem or SetItem overrides are not invoked; List.Sort is not stable, so equal
            // items may change order.
            System.Collections.Generic.List<T> sorted = new System.Collections.Generic.List<T>(this);
            sorted.Sort(comparison);
            for (int i = 0; i < sorted.Count; i++)
            {
                Items[i] = sorted[i];
            }
        }

        public void AddRange(System.Collections.Generic.IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                // Each item goes through Add, so any InsertItem override runs once per item; items
                // is enumerated once.
                Add(item);
            }
        }

        public bool Exists(Predicate<T> match)
        {
            foreach (T item in Items)
            {
                // Returns at the first match; an empty collection returns false without calling
                // match.
                if (match(item))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// ディスクパーティション詳細リスト
    /// </summary>
    [CollectionDataContract(Namespace = ModelBase.NameSpace)]
    public class DiskPartitionDetailCollection : ModelCollection<DiskPartitionDetail>
    {
    }
}
