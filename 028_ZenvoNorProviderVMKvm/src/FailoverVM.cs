/*
 * Moves a KVM VM to another hypervisor when its current host is disconnected and powered off.
 * CheckTarget confirms that the old host cannot be reached and is off, then connects to the
 * destination. It checks that each datastore pool and the VM's networks exist there, and defines
 * the domain on the destination from the configuration XML stored in the CMDB. WorkerImpl frees
 * that handle, looks the VM up again through TargetConnection, records the move in the CMDB and
 * then adjusts CPU tuning.
 */
using System;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// フェイルオーバーを行うオペレーションです。
	/// </summary>
	public class FailoverVM : KvmMachineOperation, IFailoverVM
	{
		Manager vmServerManager;
		Machine vmServerMachine;

		/// <summary>
		/// フェイルオーバー対象のVM。
		/// </summary>
		public Machine VM
		{
			get { return machine; }
		}

		/// <summary>
		/// 移転先マネージャーを取得する。
		/// </summary>
		public Manager VMServerManager
		{
			get { return vmServerManager; }
		}

        /// <summary>
        /// 移転先マシンを取得する。
        /// </summary>
        public Machine VMServerMachine
        {
			get { return vmServerMachine; }
		}

    	public FailoverVM(
    		Manager manager,
    		Machine vm,
    		Manager vmServerManager, Machine vmServerMachine)
			: base(manager, vm)
		{
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
		}

    	protected override void WorkerImpl()
        {
			// The handle returned here is freed at once below; SearchVM then reloads the VM
			// through TargetConnection, and any error in that block, including the CMDB move, is
			// rethrown as a migrate-failure OperationException.
			LibvirtDomain domain = CheckTarget();

			// フェイルオーバー
			try
			{
				// ドメインを解放
				domain.Free();

				// VMを取得
				SearchVM(TargetConnection);

                //CmndB更新
                CmdbUtility.MoveVM(VM, VMServerManager, VMServerManager.Type);
            }
			catch (Exception ex)
			{
                KvmOperation.Error.Log("VM({0} {1}", this.VM.Name, ex.Message);
                throw new OperationException(string.Format(Resources.MSG_MIGRATE_FAILURE, this.VM.Name, VMServerMachine.Name));
			}

			// Cpuの調整
			try
			{
				// This runs after the CMDB already records the VM on the new host, so a CPU tuning
				// failure leaves the move recorded.
				AdjustCpuTune(Domain);
			}
			catch (Exception ex)
			{
                KvmOperation.Error.Log("VM({0}) {1}", this.VM.Name, ex.Message);
                throw new OperationException(string.Format(Resources.MGS_CPUTUNE_CONFIG_FAILURE, this.VM.Name));
            }
        }

        /// <summary>
        /// 移転先ハイパーバイザーの検査を行う
        /// </summary>
        private LibvirtDomain CheckTarget()
        {
            // 移転元の接続確認

            // VM検索
            Manager vmserver = DaoUtility.GetHostManagerByVM(Machine);

            // VMサーバ状態確認
            if (vmserver.ConnectionStatus != ConnectionStatus.Disconnected)
            {
                throw new InvalidVMServerException(string.Format(Resources.MSG_VMS_NOT_DISCONNECTED, vmserver.HostName));
            }
            // VMサーバ状態確認
            try
            {
                // Connection is cleared first so that a failed GetConnection leaves it null. A
                // connection error is the expected outcome here, and a non-null result means the
                // old host still answers.
                Connection = null;
                Connection = GetConnection(vmserver, true);
            }
            catch (Exception)
            {
                // Nothing
            }

            if (Connection != null)
            {
                throw new InvalidVMServerException(string.Format(Resources.MSG_VMS_NOT_OFF, vmserver.HostName));
            }

            // 移動元のホスト情報
            Machine to = DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(vmserver.InstalledMachineId);
            // The old host's machine record must also show power Off.
            if (to.PowerStatus != PowerStatus.Off)
            {
                throw new InvalidVMServerException(string.Format(Resources.MSG_VMS_NOT_OFF, vmserver.HostName));
            }

            try
            {
                TargetConnection = GetConnection(this.vmServerManager);
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }

            // DataStoreの確認
            // フェイルオーバー先にストレージが無い
            foreach (DiskPartition ptn in DaoUtility.GetDatastore(this.Machine))
            {
                // Each datastore of the VM must exist as a storage pool with the same name on the
                // destination.
                LibvirtStoragePool target = TargetConnection.GetStoragePool(ptn.Name);
                if (target == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, ptn.Name, VMServerMachine.Name));
                }
            }

            MachineConfiguration mconf = DaoUtility.GetVMConfiguration(Machine);
            if (mconf == null || string.IsNullOrEmpty(mconf.Data))
            {
                throw new InvalidVMException(string.Format(Resources.MSG_NOT_FOUND_VM_CONFIG, Machine.Name));
            }

            // NIC情報フェイルオーバー先にネットワークが存在せず
            CheckNetwork(LibvirtDomain.ExtractNicList(mconf.Data));

            Trace.Log("Failover [{0}] from [{1}] to [{2}].",
                machine.Name,
                vmserver.HostName,
                TargetConnection.HostName);

            // Temporary register VM.
            return new LibvirtDomain(
                TargetConnection,
                TargetConnection.DefineDomain(mconf.Data));
        }

    }
}
