/*
 * Removes a datacenter group from the CMDB, then detaches the ESX hosts that were under it. After
 * checking the group type, it takes the Datacenter lock, collects the Esx managers of the group's
 * host machines and calls CmdbUtility.DeleteDatacenter. Outside the lock it removes each collected
 * manager from EventManage and disconnects it, ignoring failures per host so one host does not
 * stop the rest. Progress goes to 10, then 50, then climbs host by host to 100.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.VMware.Esx;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// This is provider to delete PhysicalGroup (Datacenter).
    /// </summary>
    public class DeleteDatacenter : EntityOperation, IDeleteDatacenter
    {
        private ZenvoNor.Model.PhysicalGroup datacenter;

        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }

        /// <summary>Constructor require ESX Manager and Physgroup Instance!!
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="datacenter"></param>
        public DeleteDatacenter(ZenvoNor.Model.Manager manager, PhysicalGroup datacenter)
            : base(manager, 60)
        {
            this.datacenter = datacenter;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + datacenter.Name);
            // Only the group type is validated; deletion does not check the name or look for
            // duplicates.
            CheckDatacenter();

            List<ZenvoNor.Model.Manager> esxManagers = null;

            lock (VMwareMutex.Datacenter)
            {
                // The host managers are gathered before the CMDB deletion and kept in a local
                // list, so the disconnect loop below never reads the CMDB again.
                esxManagers = GetEsxManagers();
                ProgressPercentage = 10;
                // CMDBから削除対象の情報を削除する
                CmdbUtility.DeleteDatacenter(datacenter, NotifyMessage);
            }

            ProgressPercentage = 50;
            // 削除したDatacenter配下にあるEsxに関するEventMonitorの管理対象はずしと
            // connectionを解除しておきます
            for (int i = 0; i < esxManagers.Count; i++)
            {
                try
                {
                    // EventManagerの管理対象から除外する
                    EventManage.Instance.RemoveEventMonitor(esxManagers[i]);
                    // ProgressLimit rises in equal per-host steps using integer division: 4 hosts
                    // give 25, 50, 75, 100, and 3 hosts give 33, 66, 100. With zero hosts the loop
                    // never runs, so the division is never reached.
                    ProgressLimit = 100 * (i + 1) / esxManagers.Count;
                    // Connectionを切断する
                    Connection conn = GetConnection(esxManagers[i]);
                    // Progress is interpolated within the current host's share, once before the
                    // disconnect and once after it.
                    InterpolateProgress(10);
                    conn.Disconnect();
                    InterpolateProgress(100);
                }
                catch (Exception)
                {
                    // 切断処理が不正でもとりあえず処理を続行する
                }
            }
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + datacenter.Name);
        }

        /// <summary>
        /// 引数で渡されたパラメータに不正な値がないかどうかをチェックする
        /// <exception cref="NullReferenceException">Datacenterオブジェクトが存在しなかった場合</exception>
        /// <exception cref="OperationException">物理的グループの種類がデータセンターでない場合</exception>
        /// </summary>
        private void CheckDatacenter()
        {
            if (datacenter.Type != PhysicalGroupType.Datacenter)
            {
                throw new OperationException(Resource.InvalidDatacenter);
            }
        }

        private List<ZenvoNor.Model.Manager> GetEsxManagers()
        {
            List<ZenvoNor.Model.Manager > esxManagers = new List<ZenvoNor.Model.Manager>();
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    MachineDao machineDao = transaction.GetDao<MachineDao>();

                    // Machines with no manager record, or whose manager is not of type Esx, are
                    // left out of the disconnect list.
                    foreach (Machine hostMachine in machineDao.Enumerate(datacenter))
                    {
                        ZenvoNor.Model.Manager manager = managerDao.Find(hostMachine);
                        if (manager == null)
                        {
                            continue;
                        }
                        if (manager.Type != ManagerType.Esx)
                        {
                            continue;
                        }
                        esxManagers.Add(manager);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Aborts are rethrown unchanged; any other error becomes a CmdbOperationException,
                // so the deletion never starts with a partial host list.
                throw;
            }
            catch (Exception ex)
            {
                throw new CmdbOperationException(ex);
            }
            return esxManagers;
        }
    }
}
