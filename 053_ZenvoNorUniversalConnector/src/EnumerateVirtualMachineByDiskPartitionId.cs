/*
 * Maps each requested disk partition to details of the machines attached to it. The constructors
 * record the partition IDs and, optionally, a disk type filter. InvokeImpl walks the IDs inside
 * one transaction and reads each partition, rejecting a missing or non VMFS-extended one with an
 * ArgumentException. For each accepted partition it enumerates the machines for that partition and
 * disk type and expands them into a MachineDetail list keyed by partition ID.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal class EnumerateVirtualMachineByDiskPartitionId : OperationContract<Dictionary<Guid, List<MachineDetail>>>
    {
        Guid[] targetDiskPartitionIds;

        /// <summary>
        /// Left at the enum's default value when the single-argument constructor is used, and
        /// passed unchanged to the machine enumeration as its disk type filter.
        /// </summary>
        DiskType diskType;

        /// <summary>
        /// Gets the authority.
        /// </summary>
        /// <value>The authority.</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// Key under which the partition ID array is stored in ParameterList; InvokeImpl reads the
        /// targetDiskPartitionIds field, not this entry.
        /// </summary>
        string diskpartitionIdParamKey = "diskpartitionIds";

        /// <summary>
        /// Initializes a new instance of the EnumerateVirtualMachineByDiskPartitionId class.
        /// </summary>
        /// <param name="diskpartitionIds">Array of disk partition identifiers for search.</param>
        public EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds)
        {
            // パラメータ設定
            this.ParameterList[this.diskpartitionIdParamKey] = diskpartitionIds;
            targetDiskPartitionIds = diskpartitionIds;
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateVirtualMachineByDiskPartitionId class.
        /// </summary>
        /// <param name="diskpartitionIds">Array of disk partition identifiers for search.</param>
        /// <param name="diskType">Disk type for search.</param>
        public EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds,
            DiskType diskType)
            : this(diskpartitionIds)
        {
            this.diskType = diskType;
        }

        /// <summary>
        /// ディスクパーティションごとに、紐づくマシンの詳細を取得する。
        /// </summary>
        /// <returns>
        /// ディスクパーティションIDごとのマシン詳細。
        /// </returns>
        protected override Dictionary<Guid, List<MachineDetail>> InvokeImpl()
        {
            Dictionary<Guid, List<MachineDetail>> ret = new Dictionary<Guid, List<MachineDetail>>();

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // An empty array gives an empty dictionary, while a null array makes the foreach
                // throw NullReferenceException.
                foreach (var targetDiskPartitionId in this.targetDiskPartitionIds)
                {
                    // The DAOs and both lists are created fresh on each pass, so every partition
                    // gets its own result list.
                    Dao.DiskPartition diskPartitionDao = tran.GetDao<Dao.DiskPartition>();
                    Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                    List<Machine> subSearchMachine = new List<Machine>();
                    List<MachineDetail> alldetails = new List<MachineDetail>();

                    DiskPartition part = diskPartitionDao.Read(targetDiskPartitionId);
                    if (part == null)
                    {
                        // ここには来ないはず
                        throw new ArgumentException(
                string.Format(
                Resource.ArgumentExceptionMessageSpecifyNotFound,
                "DataStore"));
                    }
                    // Bitwise test: the partition's Type must contain every bit of VmfsExtended,
                    // so a type combining it with other flags still passes. A partition without it
                    // aborts the whole call and discards results already gathered.
                    if ((part.Type & DiskType.VmfsExtended) != DiskType.VmfsExtended)
                    {
                        // 念のため
                        throw new ArgumentException(
                string.Format(
                Resource.ArgumentExceptionMessageSpecifyNotFound,
                "DataStore"));
                    }

                    // 紐づくマシンを検索する。
                    subSearchMachine.AddRange(machineDao.Enumerate(part, this.diskType));

                    alldetails.AddRange(MachineUtility.CollectMachineDetail(tran, subSearchMachine));

                    // Dictionary.Add throws ArgumentException if the same partition ID appears
                    // twice in the input array.
                    ret.Add(targetDiskPartitionId, alldetails);
                }
            }
            return ret;
        }
    }
}
