/*
 * Returns software details for the directory-disk scenarios linked to one disk partition. The
 * partition id is kept both in ParameterList and in targetDiskPartitionId, and InvokeImpl uses the
 * field. Inside one transaction the partition is read and its DirectoryDisk scenarios are
 * collected into a list. That list is then converted with the same arguments
 * EnumerateSoftwareDetail uses for all scenarios.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>ソフトウェアのリストを返す。</summary>
    class EnumerateSoftwareDetailByDiskPartitionId : OperationContract<IEnumerable<SoftwareDetail>>
    {
        private Guid targetDiskPartitionId;
        private string diskPartitionIdParmKey = "diskPartitionId";

        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        public EnumerateSoftwareDetailByDiskPartitionId(Guid diskPartitionId)
        {
            ParameterList[diskPartitionIdParmKey] = diskPartitionId;
            targetDiskPartitionId = diskPartitionId;
        }


        /// <summary>ソフトウェアのリストを返す。</summary>
        protected override IEnumerable<SoftwareDetail> InvokeImpl()
        {
            var result = new List<SoftwareDetail>();
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var diskPartitionDao = transaction.GetDao<Dao.DiskPartition>();
                var scenerioDao = transaction.GetDao<Dao.Scenario>();

                //ディレクトリディスクソフトをため放り込む
                var sceneriolist = new List<Model.Scenario>();
                var diskPartition = diskPartitionDao.Read(targetDiskPartitionId);
                if(diskPartition == null)
                {
                  // An unknown partition id is rejected rather than producing an empty list; the
                  // parameter name given to the exception is DataStore.
                  throw new System.ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "DataStore");
                }

                // The scenarios are gathered into sceneriolist before conversion; a partition with
                // no directory-disk scenarios yields an empty result.
                foreach(var item in scenerioDao.Enumerate(diskPartition, ScenarioType.DirectoryDisk))
                {
                    sceneriolist.Add(item);
                }

                result = new List<SoftwareDetail>(
                                 DataAccess.Scenario.ConvertSoftwareDetail(transaction, Guid.Empty, ScenarioPoint.BackRestorePoint, ScenarioRelationType.Exclusive
                                                           , sceneriolist));
            }
            return result;
        }
    }
}
