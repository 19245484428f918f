/*
 * Base for operations that move a VM to another VM server. It holds the destination server's
 * machine and manager next to the VM handled by the base class, defines the progress steps that
 * subclasses report, and offers Collect, which records the move in the database under the machine
 * lock.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// VM移動操作の基底クラス
    /// </summary>
    public abstract class XenVMMoveOperation:XenMachineOperation
    {
        // Progress steps that the move operations report.
        protected const int PERCENTAGE_10 = 10;
        protected const int PERCENTAGE_20 = 20;
        protected const int PERCENTAGE_50 = 50;
        protected const int PERCENTAGE_80 = 80;
        protected const int PERCENTAGE_90 = 90;
        protected const int PERCENTAGE_100 = 100;
        /// <summary>
        /// VM
        /// </summary>
        public Machine VM { get { return Machine; } }
        /// <summary>
        /// VMサーバマシン
        /// </summary>
        public Machine VMServerMachine { get { return vmServerMachine; } }
        /// <summary>
        /// VMサーバマネージャ
        /// </summary>
        public Manager VMServerManager { get { return vmServerManager; } }

        /// <summary>
        /// These are set once by the constructor and exposed read-only. They describe where the VM
        /// is going, not where it is now.
        /// </summary>
        private Machine vmServerMachine;
        private Manager vmServerManager;


        /// <summary>
        /// VM移動操作のコンストラクタ
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="machine">VM</param>
        /// <param name="vmServerManager">移動先のVMサーバのマネージャ</param>
        /// <param name="vmServerMachine">移動先のVMサーバのマシン</param>
        /// <param name="timeout">移動操作のタイムアウト</param>
        protected XenVMMoveOperation(Manager manager, Machine machine, Manager vmServerManager, Machine vmServerMachine, int timeout): base(manager, machine, timeout)
        {
            this.vmServerMachine = vmServerMachine;
            this.vmServerManager = vmServerManager;
        }

        /// <summary>
        /// インベントリ
        /// (DB更新以外を取得した後にロックを取ってDBを更新する)
        /// </summary>
        protected void Collect()
        {
            XenOperation.Debug.Log("start.");

            DateTime start = DateTime.Now;

            // The Machine lock serialises this database update with other Xen operations that take
            // XenMutex.Machine. ExtendTimeout receives the time recorded before waiting on the
            // lock.
            lock (XenMutex.Machine)
            {
                //TimeOut時間延長
                ExtendTimeout(start);

                XenOperation.Trace.Log("Lock Move operation start");

                // The VM is recorded under the destination server's manager, using that manager's
                // Type.
                CmdbUtility.MoveVM(Machine, VMServerManager, VMServerManager.Type);

                XenOperation.Trace.Log("Lock Move operation end");
            }

            XenOperation.Debug.Log("end.");
            return;
        }
        
    }
}
