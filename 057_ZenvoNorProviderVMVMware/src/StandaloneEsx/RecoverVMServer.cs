/*
 * Reconnects a standalone ESX host that is marked Disconnected and processes the virtual machines
 * of its datacenter with a SelectAndUnregister helper. It refuses to run unless the manager is
 * disconnected. Under the datacenter, machine and template mutexes, it logs in and marks the
 * manager Connected. It then calls the helper in a fixed order: host specs, virtual machines,
 * build and decide the selection, unregister, and confirm. Warnings from hosts and virtual
 * machines are forwarded as event messages, and a failed confirmation aborts the operation.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class RecoverVMServer : EntityOperation, IRecoverVMServer
    {
        private Manager vmServerManager;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        private Machine vmServerMachine;

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public RecoverVMServer(Manager manager, Manager VMServerManager, Machine VMServerMachine)
            : base(manager, 60 * 60)
        {
            this.vmServerManager = VMServerManager;
            this.vmServerMachine = VMServerMachine;
        }
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("call : " + VMServerMachine.Name);
            if (this.VMServerManager.ConnectionStatus != ConnectionStatus.Disconnected)
            {
                // 切断されていない場合は拒否
                throw new OperationException(string.Format(Resource.VMServerNotDisconnected, this.VMServerMachine.Name));
            }
            this.ProgressPercentage = 5;
            PhysicalGroup parents;
            lock (VMwareMutex.Datacenter)
            {
                lock (VMwareMutex.Machine)
                {
                    lock (VMwareMutex.Template)
                    {
                        // ログインして情報を確認できるのかを確認→失敗したら止める
                        GetConnection(VMServerManager);
                        // 認識できたので、接続中フラグを更新
                        DbUtil.UpdateManagerConnection(vmServerManager, ConnectionStatus.Connected, true);
                        this.ProgressPercentage = 15;
                        // The helper is scoped to the datacenter that currently holds the host
                        // machine, not to the host alone.
                        parents = DbUtil.GetDatacenterByMachine(vmServerMachine);
                        SelectAndUnregister obj = new SelectAndUnregister(parents);
                        obj.GetHostSystemSpec();
                        this.ProgressPercentage = 20;
                        obj.GetVirtualMachines();
                        foreach (HostSystemSpec item in obj.HostInfo)
                        {
                            // Each host spec that carries a message produces one warning event,
                            // and processing continues.
                            if (!string.IsNullOrEmpty(item.Message))
                            {
                                // esxでエラーがある
                                this.NotifyMessage(EventHistoryLevel.Warning, Resource.HappenWarning, item.Message);
                            }
                        }
                        this.ProgressPercentage = 50;
                        obj.CreateSelectManagerSpec();
                        obj.DecideSelectManagerSpec();
                        this.ProgressPercentage = 70;
                        obj.UnregisterVirtualMachine();
                        foreach (SelectManagerSpecList item in obj.VmInfo)
                        {
                            // A null or empty Messages array produces no warning. Otherwise each
                            // message becomes its own warning event.
                            if (item.Messages != null && item.Messages.Length > 0)
                            {
                                // VMワーニング
                                foreach (string msg in item.Messages)
                                {
                                    this.NotifyMessage(EventHistoryLevel.Warning, Resource.HappenWarning, msg);
                                }
                            }
                        }
                        this.ProgressPercentage = 90;
                        // Confirm runs last, so when it returns false the Connected status and the
                        // unregistrations above have already been carried out.
                        if (!obj.Confirm())
                        {
                            throw new OperationException(Resource.VMRemainDuplicated);
                        }
                    }
                }
            }
            this.ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + VMServerMachine.Name);
        }
    }
}
