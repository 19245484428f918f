/*
 * Returns the VLANs that the configuration database records under a given manager, read in one
 * transaction with Guest authority. The manager must exist. For a manager that ManagerUtility
 * classifies as a VM server manager, an empty list is returned without enumerating.
 */
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ManagerIDからManagerに属するVLAN一覧を取得するジョブオペレーション
    /// </summary>
    internal class EnumerateDeviceVlanByManagerId : OperationContract<IList<DeviceVlan>>
    {
        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Guest; }
        }

        /// <summary>
        /// Set only by the constructor and Guid.Empty before it runs.
        /// </summary>
        private System.Guid managerId = Guid.Empty;

        public EnumerateDeviceVlanByManagerId(Guid managerId)
        {
            this.managerId = managerId;
        }

        protected override IList<DeviceVlan> InvokeImpl()
        {
            List<DeviceVlan> deviceVlanList = new List<DeviceVlan>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Manager daoMng = tran.GetDao<Dao.Manager>();
                Dao.DeviceVlan daoVlan = tran.GetDao<Dao.DeviceVlan>();

                // Management IDから、対象Managerを取得
                Manager managementService = daoMng.Read(managerId);
                if (managementService == null)
                {
                    throw new ArgumentException(string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound, 
                        "Manager"));
                }

                // Returns a new empty list early; the using block still disposes the transaction.
                if (ManagerUtility.IsVMServerManager(managementService))
                {
                    return new List<DeviceVlan>();
                }

                // Copies the enumeration into a list inside the transaction, so the results are
                // complete before the transaction is disposed.
                foreach (DeviceVlan vlan in daoVlan.Enumerate(managementService))
                {
                    deviceVlanList.Add(vlan);
                }
            }
            return deviceVlanList;
        }
    }
}
