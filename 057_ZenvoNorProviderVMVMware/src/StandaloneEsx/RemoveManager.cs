/*
 * Deletes a VM manager from the configuration database, then removes event monitors and closes
 * connections for the VMS-managed ESX managers beneath it. The list of those managers is collected
 * under all four VMware mutexes, right before the deletion. The disconnect phase runs outside the
 * locks and ignores every failure for each manager, so one unreachable host neither stops the loop
 * nor fails the operation. Progress goes from 10 to 50 around the deletion, and the rest up to 100
 * is spread evenly across the managers.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VMマネージャの削除
    /// </summary>
    public class RemoveManager : ManagerOperation, IRemoveManager
    {
        /// <summary>
        /// VMマネージャの削除コンストラクタ
        /// </summary>
        /// <param name="manager">VMマネージャ</param>
        public RemoveManager(Manager manager) : base(manager, 60) { }

        /// <summary>
        /// VMマネージャの削除操作本体
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + this.Manager.HostName);

            // VM管理先リストの作成
            List<Manager> vmsManagers = null;
            lock (VMwareMutex.VirtualManager)
            {
                lock (VMwareMutex.Datacenter)
                {
                    lock (VMwareMutex.Machine)
                    {
                        lock (VMwareMutex.Template)
                        {
                            // This is read inside the same locks as the deletion, so no other
                            // operation holding these mutexes can change the stored managers in
                            // between.
                            vmsManagers = GetEsxManagers(); // 削除開始前に格納しておく

                            this.ProgressPercentage = 10;
                            CmdbUtility.DeleteVMManager(this.Manager, this.NotifyMessage);
                        }
                    }
                }
            }

            this.ProgressPercentage = 50;

            // VMマネージャ以下の配下データの切断
            for (int i = 0; i < vmsManagers.Count; i++)
            {
                // Each manager gets its own try block, so a failure while removing its monitor,
                // connecting or disconnecting skips only that manager's remaining steps.
                try
                {
                    EventManage.Instance.RemoveEventMonitor(vmsManagers[i]);

                    // The limit is the floor of 100 × (i + 1) / count. With 3 managers this gives
                    // 33, 66 and 100. An empty list skips the loop, so no division by zero occurs.
                    this.ProgressLimit = (int)Math.Floor((100.0m * (i + 1)) / vmsManagers.Count);
                    Connection connection = this.GetConnection(vmsManagers[i]);
                    this.InterpolateProgress(10);
                    connection.Disconnect();
                    this.InterpolateProgress(100);
                }
                catch (Exception)
                {
                }
            }
            this.ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + this.Manager.HostName);
        }

        /// <summary>
        /// VMS管理先のVMマネージャを取得
        /// </summary>
        /// <returns>VMS管理先VMマネージャのリスト</returns>
        private List<Manager> GetEsxManagers()
        {
            try
            {
                // Walks every datacenter of this manager and every machine in each datacenter. The
                // manager found for a machine is kept only if its type is VMwarevMS. All reads
                // share one transaction.
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Manager dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
                    List<Manager> vmsManagerCollection = new List<Manager>();
                    foreach (PhysicalGroup datacenter in physicalDao.Enumerate(this.Manager))
                    {
                        foreach (Machine vmServer in machineDao.Enumerate(datacenter))
                        {
                            Manager esx = dao.Find(vmServer);
                            // vMS管理対象のみ
                            if (esx != null && esx.Type == ManagerType.VMwarevMS)
                            {
                                vmsManagerCollection.Add(esx); // VMS管理対象を列挙（格納）
                            }
                        }
                    }

                    return vmsManagerCollection;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ThreadAbortException is rethrown unchanged. Any other error is wrapped in a
                // CmdbOperationException.
                throw;
            }
            catch (Exception e)
            {
                throw new CmdbOperationException(e);
            }
        }
    }
}
